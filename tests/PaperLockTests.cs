/*
 * Drives the paper-lock puzzle with simulated drags. Each ring is a CardBoxCircularRotation
 * turning about Z in 30 degree snaps, and the PaperLockCircle on the same object reports whether
 * it is solved. With a fixed random seed both rings are scrambled and then turned back upright,
 * after which the controller raises CirclesSolved once and the second ring's rotation is found
 * disabled.
 */
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class PaperLockTests : EngineTest
    {
        /// <summary>
        /// Shared by Ring and Sweep, so it must be assigned before Ring is called.
        /// </summary>
        Camera m_camera;

        /// <summary>
        /// Sets up the rotation while the object is inactive, then adds PaperLockCircle once it is
        /// active.
        /// </summary>
        PaperLockCircle Ring(float x)
        {
            var go = Inactive("Ring");
            go.transform.position = new Vector3(x, 0, 10);
            go.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            var rotation = go.AddComponent<CardBoxCircularRotation>();
            rotation.Camera = m_camera;
            rotation.RotationAxis = Axis.Z;
            rotation.DragThreshold = 0.4f;
            rotation.OnPlaySound = new UnityEvent();
            go.SetActive(true);
            return go.AddComponent<PaperLockCircle>();
        }

        // Sweeps the pointer around the ring's screen centre (+1 counter-clockwise) until it has snapped `steps` times.
        void Sweep(PaperLockCircle circle, int steps, int dir)
        {
            var ring = circle.GetComponent<CardBoxCircularRotation>();
            Vector2 centre = m_camera.WorldToScreenPoint(ring.transform.position);
            double angle = 0;
            // Each pointer sits 100 pixels from the centre at angle a, in radians.
            PointerEventData At(double a) => new PointerEventData(null) { position = centre + 100f * new Vector2((float)System.Math.Cos(a), (float)System.Math.Sin(a)) };
            ExecuteEvents.Execute(ring.gameObject, At(angle), ExecuteEvents.beginDragHandler);
            for (int n = 0; n < steps; n++)
            {
                Vector3 up = ring.transform.up;
                // Each drag moves 0.2 radians, about 11.5 degrees. Up to 36 moves are tried, and
                // they stop as soon as a snap starts.
                for (int i = 0; i < 36 && !ring.Snapping; i++)
                    ExecuteEvents.Execute(ring.gameObject, At(angle += dir * 0.2), ExecuteEvents.dragHandler);
                Assert.True(Engine.RunUntil(() => !ring.Snapping));
                // Each finished snap turns the ring's up vector by 30 degrees, within 1 degree.
                Assert.Equal(30f, Vector3.Angle(up, ring.transform.up), 1);
            }
            ExecuteEvents.Execute(ring.gameObject, At(angle), ExecuteEvents.endDragHandler);
        }

        [Fact]
        public void RingsTurnedUprightSolveTheCircles()
        {
            m_camera = new GameObject("CameraMain").AddComponent<Camera>();
            var controller = Inactive("PaperLock").AddComponent<PaperLockPuzzleController>();
            controller.CirclesSolved = new UnityEvent();
            int solved = 0;
            controller.CirclesSolved.AddListener(() => solved++);
            controller.Circles = new[] { Ring(-2), Ring(2) };
            controller.gameObject.SetActive(true);
            Engine.Frame();
            var first = controller.Circles[0];
            var second = controller.Circles[1];
            Vector3 upright = first.transform.up;
            // Seed 34 leaves the first ring 180 degrees and the second ring 120 degrees from
            // upright.
            Random.InitState(34);
            foreach (var circle in controller.Circles)
                circle.TryRandomizeIfNotSolved();
            Assert.Equal(180f, Vector3.Angle(upright, first.transform.up), 1);
            Assert.Equal(120f, Vector3.Angle(upright, second.transform.up), 1);

            // Seven 30 degree steps from 180 degrees leave the first ring 30 degrees off upright,
            // and one step back solves it, without raising the controller event yet.
            Sweep(first, 7, -1);
            Assert.False(first.CircleSolved);
            Sweep(first, 1, 1);
            Assert.True(first.CircleSolved);
            Assert.Equal(0, solved);

            // 4 × 30 = 120, so four steps bring the second ring upright, and with both rings
            // solved the event fires once.
            Sweep(second, 4, -1);
            Assert.Equal(1, solved);
            Assert.False(second.GetComponent<CardBoxCircularRotation>().enabled);
        }
    }
}
