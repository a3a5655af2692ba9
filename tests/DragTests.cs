/*
 * Checks drag components that scrub an animation (LinearDrag, CircularDrag) and the paired cache
 * doors. Animated equips an object with a two-second Animation clip and an AnimationHandler whose
 * target interactable runs an EventReaction counting into m_interactions. That lets a test see
 * that the interaction fired once the drag carried the clip to its end. Drag sends one pointer
 * event through ExecuteEvents and runs one frame, so each call is one frame of drag. Each test
 * builds its own camera and objects, and the base class resets the engine between tests.
 */
using System;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class DragTests : EngineTest
    {
        /// <summary>
        /// Incremented by the target's reaction; xUnit creates a new instance per test, so every
        /// test starts at zero.
        /// </summary>
        int m_interactions;

        /// <summary>
        /// Adds a CameraMain camera, places the object at z 10 and wires the handler to the
        /// counting interactable; the handler's progress event is left for the test to hook.
        /// </summary>
        AnimationHandler Animated(GameObject go)
        {
            new GameObject("CameraMain").AddComponent<Camera>();
            var reaction = ScriptableObject.CreateInstance<EventReaction>();
            reaction.eventToTrigger = new UnityEvent();
            reaction.eventToTrigger.AddListener(() => m_interactions++);
            var target = new GameObject("Target").AddComponent<Interactable>();
            target.defaultReactionCollection = target.gameObject.AddComponent<ReactionCollection>();
            target.defaultReactionCollection.reactions = new Reaction[] { reaction };
            go.transform.position = new Vector3(0, 0, 10);
            go.AddComponent<Animation>().clip = new AnimationClip { length = 2 };
            var handler = go.AddComponent<AnimationHandler>();
            handler.TargetInteraction = target;
            handler.OnAnimationProgress = new UnityEvent();
            return handler;
        }

        /// <summary>
        /// Frame runs after the event so the drag's update applies the delta before the next step
        /// or assertion.
        /// </summary>
        static void Drag<T>(DragBase drag, ExecuteEvents.EventFunction<T> handler, Vector2 position, Vector2 delta = default) where T : IEventSystemHandler
        {
            ExecuteEvents.Execute(drag.gameObject, new PointerEventData(null) { position = position, delta = delta }, handler);
            Engine.Frame();
        }

        [Fact]
        public void LinearDragCutsAndAutoCompletesToTheInteraction()
        {
            var go = Inactive("Cardboard");
            var handler = Animated(go);
            var knife = new GameObject("Knife").AddComponent<KnifeCardboardCut>();
            knife.RopeAnimator = knife.gameObject.AddComponent<Animator>();
            knife.CutProgressMax = 1;
            handler.OnAnimationProgress.AddListener(knife.OnAnimationProgress);
            var drag = go.AddComponent<LinearDrag>();
            drag.DragFrom = go.transform;
            drag.DragTo = new GameObject("To").transform;
            drag.DragTo.position = new Vector3(1, 0, 10);
            drag.OnStopSound = new UnityEvent();
            drag.AutoCompleteBackwards = true;
            go.SetActive(true);
            Engine.Frame();

            for (int i = 0; i < 20; i++)
                Drag(drag, ExecuteEvents.dragHandler, default, new Vector2(10, 3));
            // Twenty steps give an animation time of 20/60 × 0.958, about 0.319.
            Assert.Equal(20 / 60f * 0.958f, drag.AnimationTime, 3);
            Drag(drag, ExecuteEvents.endDragHandler, default);
            // With AutoCompleteBackwards set, releasing short of the end runs the animation back
            // to zero.
            Assert.True(Engine.RunUntil(() => drag.AnimationTime == 0));

            // Forty flat steps go far enough that release completes forwards. The clip is sampled
            // at its 2 s end, the interaction fires, and the knife, fed by the progress event with
            // CutProgressMax 1, reports the cut complete.
            for (int i = 0; i < 40; i++)
                Drag(drag, ExecuteEvents.dragHandler, default, new Vector2(10, 0));
            Drag(drag, ExecuteEvents.endDragHandler, default);
            Assert.True(Engine.RunUntil(() => m_interactions > 0));
            Assert.Equal(2f, handler.Clip.LastSampledTime);
            Assert.True(knife.IsComplete);
        }

        [Fact]
        public void CircularDragCarriesOnByInertiaToTheInteraction()
        {
            var go = Inactive("Wheel");
            var handler = Animated(go);
            var drag = go.AddComponent<CircularDrag>();
            drag.EnableInertia = true;
            drag.VelocityScale = 5;
            go.SetActive(true);
            Engine.Frame();
            // Pointer positions lie on a circle of radius 100 around (960, 540); At(deg) gives the
            // point at that angle, counter-clockwise from +x.
            var centre = new Vector2(960, 540);
            Vector2 At(float deg) => centre + 100f * new Vector2((float)Math.Cos(deg * Mathf.Deg2Rad), (float)Math.Sin(deg * Mathf.Deg2Rad));

            Drag(drag, ExecuteEvents.beginDragHandler, At(0));
            // Turning from 0 to +10 degrees leaves the time at 0, while turning back in 10-degree
            // steps to -30 reaches 0.5.
            Drag(drag, ExecuteEvents.dragHandler, At(10));
            Assert.Equal(0f, drag.AnimationTime);
            for (int i = 1; i <= 3; i++)
                Drag(drag, ExecuteEvents.dragHandler, At(-10f * i));
            Assert.Equal(0.5f, drag.AnimationTime, 3);
            // Inertia keeps the wheel turning after release until the clip ends at 2 s and the
            // interaction fires, within 600 frames.
            Drag(drag, ExecuteEvents.endDragHandler, At(-30));

            Assert.True(Engine.RunUntil(() => m_interactions > 0, 600));
            Assert.Equal(2f, handler.Clip.LastSampledTime);
        }

        [Fact]
        public void DisallowedCompletionReturnsOnceWhileTheDragGoesOn()
        {
            var go = Inactive("Lid");
            Animated(go);
            var drag = go.AddComponent<LinearDrag>();
            drag.DragFrom = go.transform;
            drag.DragTo = new GameObject("To").transform;
            drag.DragTo.position = new Vector3(1, 0, 10);
            drag.OnStopSound = new UnityEvent();
            // With completion disallowed and speed 15, three steps give (0.5 × 0.9375² + 0.25) ×
            // 0.9375, about 0.6464. Release then returns the time to zero once, the auto-complete
            // ends, and the interaction never fires.
            drag.CompleteAllowed = false;
            drag.AnimationSpeed = 15;
            go.SetActive(true);
            Engine.Frame();

            for (int i = 0; i < 3; i++)
                Drag(drag, ExecuteEvents.dragHandler, default, new Vector2(10, 0));
            Assert.Equal((0.5f * 0.9375f * 0.9375f + 0.25f) * 0.9375f, drag.AnimationTime, 4);
            Drag(drag, ExecuteEvents.endDragHandler, default);
            Assert.True(Engine.RunUntil(() => drag.AnimationTime == 0 && !drag.AutoCompleteActive));
            Assert.Equal(0, m_interactions);
        }

        [Fact]
        public void InertiaCarriesOnWithoutAnAnimationHandler()
        {
            new GameObject("CameraMain").AddComponent<Camera>();
            var go = Inactive("Wheel");
            go.transform.position = new Vector3(0, 0, 10);
            var drag = go.AddComponent<CircularDrag>();
            drag.EnableInertia = true;
            drag.VelocityScale = 5;
            go.SetActive(true);
            Engine.Frame();

            // From (1060, 540) to (960, 440) is a quarter turn about (960, 540). Inertia then
            // carries the time to 1 even with no AnimationHandler present, and no exception is
            // logged.
            Drag(drag, ExecuteEvents.beginDragHandler, new Vector2(1060, 540));
            Drag(drag, ExecuteEvents.dragHandler, new Vector2(960, 440));
            Drag(drag, ExecuteEvents.endDragHandler, new Vector2(960, 440));
            Assert.True(Engine.RunUntil(() => drag.AnimationTime == 1f, 600));
            Assert.DoesNotContain(Debug.Messages, m => m.type == LogType.Exception);
        }

        [Fact]
        public void CacheDoorsStayWithinTheirLimitsAndPushEachOther()
        {
            var left = Inactive("Left").AddComponent<CacheDoorBehaviour>();
            var right = Inactive("Right").AddComponent<CacheDoorBehaviour>();
            foreach (var door in new[] { left, right })
            {
                door.MaxRotation = 90;
                door.Speed = 60;
                door.gameObject.SetActive(true);
            }
            left.NearestDoor = right;
            right.NearestDoor = left;
            right.Side = CacheDoorBehaviour.DoorSide.Right;
            void Slide(CacheDoorBehaviour door, float dx) => ExecuteEvents.Execute(door.gameObject, new PointerEventData(null) { delta = new Vector2(dx, 0) }, ExecuteEvents.dragHandler);
            Engine.Frame();

            void Angles(float l, float r)
            {
                Assert.Equal(l, left.transform.localEulerAngles.y, 3);
                Assert.Equal(r, right.transform.localEulerAngles.y, 3);
            }
            // Left -30 opens left to 30. Right -60 opens right to 60 and pushes left up to match.
            // Another -60 on right would give 120, but both clamp to MaxRotation 90. Left +150
            // would give -60, which clamps to 0, and right is pulled to 0 with it.
            Slide(left, -30);
            Angles(30, 0);
            Slide(right, -60);
            Angles(60, 60);
            Slide(right, -60);
            Angles(90, 90);
            Slide(left, 150);
            Angles(0, 0);
        }
    }
}
