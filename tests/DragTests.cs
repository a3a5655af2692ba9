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
        int m_interactions;

        // A clip of 2 s on an inactive object whose handler fires an Interactable counting its reactions.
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
            knife.OnComplete = new UnityEvent();
            int cut = 0;
            knife.OnComplete.AddListener(() => cut++);
            handler.OnAnimationProgress.AddListener(knife.OnAnimationProgress);
            var drag = go.AddComponent<LinearDrag>();
            drag.DragFrom = new GameObject("From").transform;
            drag.DragTo = new GameObject("To").transform;
            drag.DragTo.position = new Vector3(1, 0, 0);
            drag.OnStopSound = new UnityEvent();
            drag.AutoCompleteBackwards = true;
            go.SetActive(true);
            Engine.Frame();

            for (int i = 0; i < 20; i++)
                Drag(drag, ExecuteEvents.dragHandler, default, new Vector2(10, 3));
            Assert.Equal(20 / 60f * 0.958f, drag.AnimationTime, 3);
            Drag(drag, ExecuteEvents.endDragHandler, default);
            Assert.True(Engine.RunUntil(() => !drag.AutoCompleteActive));
            Assert.Equal(0f, drag.AnimationTime);
            Assert.Equal(0f, handler.Clip.LastSampledTime);

            for (int i = 0; i < 40; i++)
                Drag(drag, ExecuteEvents.dragHandler, default, new Vector2(10, 0));
            Drag(drag, ExecuteEvents.endDragHandler, default);
            Assert.Equal(0, m_interactions);
            Assert.True(Engine.RunUntil(() => !drag.AutoCompleteActive));
            Engine.Frame();
            Assert.Equal(1f, drag.AnimationTime);
            Assert.Equal(2f, handler.Clip.LastSampledTime);
            Assert.Equal(1, m_interactions);
            Assert.True(knife.IsComplete);
            Assert.Equal(1, cut);
            Assert.Equal(1f, knife.RopeAnimator.GetFloat("Cut"));

            Drag(drag, ExecuteEvents.dragHandler, default, new Vector2(-10, 0));
            Assert.Equal(2f, handler.Clip.LastSampledTime);
            Assert.Equal(1, m_interactions);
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
            var centre = new Vector2(960, 540);
            Vector2 At(float deg) => centre + 100f * new Vector2((float)System.Math.Cos(deg * Mathf.Deg2Rad), (float)System.Math.Sin(deg * Mathf.Deg2Rad));

            Drag(drag, ExecuteEvents.beginDragHandler, At(0));
            Drag(drag, ExecuteEvents.dragHandler, At(10));
            Assert.Equal(0f, drag.AnimationTime);
            for (int i = 1; i <= 3; i++)
                Drag(drag, ExecuteEvents.dragHandler, At(-10f * i));
            Assert.Equal(0.5f, drag.AnimationTime, 3);
            Drag(drag, ExecuteEvents.endDragHandler, At(-30));
            Assert.True(drag.ApplyInertia);

            Assert.True(Engine.RunUntil(() => m_interactions > 0, 600));
            Assert.Equal(1f, drag.AnimationTime);
            Assert.Equal(2f, handler.Clip.LastSampledTime);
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

            Slide(left, -30);
            Assert.Equal(30f, left.transform.localEulerAngles.y, 3);
            Assert.Equal(0f, right.transform.localEulerAngles.y, 3);
            Slide(right, -60);
            Assert.Equal(60f, left.transform.localEulerAngles.y, 3);
            Slide(right, -60);
            Assert.Equal(90f, right.transform.localEulerAngles.y, 3);
            Assert.Equal(90f, left.transform.localEulerAngles.y, 3);

            Slide(left, 150);
            Assert.Equal(0f, left.transform.localEulerAngles.y, 3);
            Assert.Equal(0f, right.transform.localEulerAngles.y, 3);
        }
    }
}
