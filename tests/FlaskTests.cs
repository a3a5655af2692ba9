/*
 * Builds a flask with three default dials and one seven-step dial. Random is seeded so starting
 * positions repeat, and dials are dragged until the flask reports solved. A vertical drag of 6
 * steps a dial by one position, snapping over the 1.1 s each drag waits, and a default dial's
 * angle is its position × 36 degrees. After solving, deactivating and reactivating the flask
 * samples the final-state clip on the flask model at time 1.
 */
using System.Collections.Generic;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class FlaskTests : EngineTest
    {
        [Fact]
        public void DraggingEveryDialToItsMarkSolvesTheFlask()
        {
            var camera = new GameObject("CameraUI", typeof(Camera));
            camera.transform.position = new Vector3(0f, 0f, -10f);
            Random.InitState(5);
            var root = Inactive("Flask");
            var flask = root.AddComponent<FlaskBehaviour>();
            flask.OnSolved = new UnityEvent();
            flask.Locks = new List<FlaskLockBehaviour>();
            flask.IsFlaskSolved = ScriptableObject.CreateInstance<Condition>();
            flask.OnSolved.AddPersistentListener(() => flask.IsFlaskSolved.satisfied = true);
            flask.FinalStateClip = new AnimationClip();
            flask.FlaskObject = new GameObject("FlaskModel");
            for (int i = 0; i < 3; i++)
            {
                var dial = new GameObject("Dial" + i).AddComponent<FlaskLockBehaviour>();
                dial.transform.SetParent(root.transform, false);
                dial.ParallelCheck = root.transform;
                dial.OnChangedPosition = new UnityEvent();
                dial.SnappingCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
                flask.Locks.Add(dial);
            }
            // With seven steps of 51.43 degrees, turning back from position 5 ends at 359.99997.
            var odd = Inactive("Dial7", root.transform).AddComponent<FlaskLockBehaviour>();
            odd.RotationSteps = 7;
            odd.ParallelCheck = root.transform;
            odd.OnChangedPosition = new UnityEvent();
            odd.SnappingCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            odd.gameObject.SetActive(true);
            flask.Locks.Add(odd);
            // Reseeding right before activation fixes the values drawn during start-up, so dial
            // positions are the same in every run.
            Random.InitState(0);
            root.SetActive(true);
            Engine.Frame();
            Assert.Null(flask.FinalStateClip.LastSampledObject);

            void Drag(FlaskLockBehaviour dial, float dy)
            {
                ExecuteEvents.Execute(dial.gameObject, new PointerEventData(null) { delta = new Vector2(1f, dy) }, ExecuteEvents.dragHandler);
                Engine.RunFor(1.1f);
            }

            var first = flask.Locks[0];
            float position = first.Position;
            // A delta of 4 leaves the angle unchanged. A delta of 6 moves it one position forward,
            // wrapping with % 360, and -6 then undoes that step.
            Drag(first, 4f);
            Assert.Equal(position * 36f, first.transform.localEulerAngles.z, 2);
            Drag(first, 6f);
            Assert.Equal((position + 1f) * 36f % 360f, first.transform.localEulerAngles.z, 2);
            Drag(first, -6f);
            // Each dial is dragged back as many times as its starting position, and the flask
            // stays unsolved until the last of those drags.
            foreach (var dial in flask.Locks)
                for (int step = (int)dial.Position; step > 0; step--)
                {
                    Assert.False(flask.Solved);
                    Drag(dial, -6f);
                }
            Assert.Equal(5f, odd.Position);
            Assert.True(flask.Solved);
            Drag(first, 6f);
            Assert.Equal(0f, first.transform.localEulerAngles.z, 2);

            // Reactivating a solved flask applies its final state, sampling the clip on the flask
            // model at time 1.
            root.SetActive(false);
            root.SetActive(true);
            Assert.Same(flask.FlaskObject, flask.FinalStateClip.LastSampledObject);
            Assert.Equal(1f, flask.FinalStateClip.LastSampledTime);
        }
    }
}
