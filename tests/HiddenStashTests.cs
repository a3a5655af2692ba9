/*
 * Checks the two hidden-stash locks against the sequence 1, 6, 1, 8. For the dial, Turn sweeps a
 * pointer around it in 0.2-radian steps, giving raycast world positions on the unit circle at z
 * 10, until the dial snaps to a new angle. It waits for the snap to finish, repeats per notch,
 * then ends the drag. Digits are entered by alternating direction. For the buttons, each click
 * presses a button in, and one out-of-order press releases every button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class HiddenStashTests : EngineTest
    {
        /// <summary>
        /// Pointer angle in radians, kept across Turn calls so each sweep continues from where the
        /// last one ended.
        /// </summary>
        double m_pointer;

        // Sweeps the pointer around the dial (+1 counter-clockwise on screen) until it has snapped `notches` times.
        void Turn(HiddenStashLock dial, int notches, int dir)
        {
            for (int n = 0; n < notches; n++)
            {
                float snap = dial.SnapAngle;
                // At most 36 steps, 7.2 radians, are tried per notch, so a dial that never snaps
                // fails the assertion instead of looping.
                for (int i = 0; i < 36 && dial.SnapAngle == snap; i++)
                    ExecuteEvents.Execute(dial.gameObject, Pointer(m_pointer += dir * 0.2), ExecuteEvents.dragHandler);
                Assert.True(Engine.RunUntil(() => !dial.Snapping) && snap != dial.SnapAngle);
            }
            ExecuteEvents.Execute(dial.gameObject, Pointer(m_pointer), ExecuteEvents.endDragHandler);
        }

        static PointerEventData Pointer(double rad) => new PointerEventData(null) { pointerCurrentRaycast = new RaycastResult { worldPosition = new Vector3((float)Math.Cos(rad), (float)Math.Sin(rad), 10f) } };

        /// <summary>
        /// Indices of the nine highlights that are currently active.
        /// </summary>
        static int[] Lit(HiddenStashLock dial) => Enumerable.Range(0, 9).Where(i => dial.Highlights[i].activeSelf).ToArray();

        [Fact]
        public void DialTurnedOneSixOneEightSolvesAfterAnOvershootRestartsTheEntry()
        {
            new GameObject("CameraMain").AddComponent<Camera>();
            var go = Inactive("Dial");
            go.transform.position = new Vector3(0, 0, 10);
            var dial = go.AddComponent<HiddenStashLock>();
            dial.Highlights = Enumerable.Range(0, 9).Select(i => Inactive("Highlight" + i)).ToArray();
            dial.SnappingCurve = AnimationCurve.Linear(0, 0, 1, 1);
            dial.DragThreshold = 0.5f;
            dial.OnSolved = new UnityEvent();
            int solved = 0;
            dial.OnSolved.AddListener(() => solved++);
            go.SetActive(true);

            // One notch counter-clockwise enters 1. Seven clockwise goes one past 6, and InputCode
            // shows the entry restarted with highlight 3 lit.
            Turn(dial, 1, 1);
            Turn(dial, 7, -1);
            // The overshooting notch counts as the first digit of a new entry.
            Assert.Equal(new[] { 1, 0, 0, 0 }, dial.InputCode);
            Assert.Equal(new[] { 3 }, Lit(dial));

            // The full sequence in alternating directions fires OnSolved once, leaving the dial at
            // 280 degrees with highlights 0, 3, 7 and 8 lit.
            Turn(dial, 6, 1);
            Turn(dial, 1, -1);
            Turn(dial, 8, 1);
            Assert.Equal(1, solved);
            Assert.Equal(280f, dial.transform.localEulerAngles.z, 2);
            Assert.Equal(new[] { 0, 3, 7, 8 }, Lit(dial));
        }

        [Fact]
        public void ButtonsPressedOneSixOneEightSolveAndAWrongPressReleasesAll()
        {
            var root = Inactive("Stash");
            var solver = root.AddComponent<HiddenStashPuzzleSolver>();
            solver.Buttons = new List<HiddenStashPuzzleButton>();
            for (int i = 0; i < 9; i++)
            {
                var b = Inactive("Button" + i, root.transform);
                // Each button rests at local y -0.4013091, and a pressed button moves to -0.377
                // within 1.2 s.
                b.transform.localPosition = new Vector3(i, -0.4013091f, 0);
                b.SetActive(true);
                solver.Buttons.Add(b.AddComponent<HiddenStashPuzzleButton>());
            }
            solver.Bottom = Inactive("Bottom", root.transform).transform;
            solver.Bottom.position = new Vector3(1, 2, 3);
            solver.NewParent = new GameObject("Chest").transform;
            solver.OnSolved = new UnityEvent();
            int solved = 0;
            solver.OnSolved.AddListener(() => solved++);
            root.SetActive(true);
            void Press(int n) => ExecuteEvents.Execute(solver.Buttons[n - 1].gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
            float Y(int n) => solver.Buttons[n - 1].transform.localPosition.y;

            Press(1);
            Press(6);
            Engine.RunFor(1.2f);
            Assert.Equal(-0.377f, Y(6), 4);
            // Pressing 2 out of order releases every button, and button 6 returns to its rest
            // height.
            Press(2);
            Assert.DoesNotContain(solver.Buttons, b => b.Pressed);
            Engine.RunFor(1.2f);
            Assert.Equal(-0.4013091f, Y(6), 4);

            // The correct sequence solves once and leaves all nine buttons in. The bottom is moved
            // under the chest while keeping its world position.
            foreach (int n in new[] { 1, 6, 1, 8 })
                Press(n);
            Engine.RunFor(1.2f);
            Assert.Equal(1, solved);
            Assert.All(Enumerable.Range(1, 9), n => Assert.Equal(-0.377f, Y(n), 4));
            Assert.Same(solver.NewParent, solver.Bottom.parent);
            Assert.Equal(new Vector3(1, 2, 3), solver.Bottom.position);
        }
    }
}
