using System.Collections.Generic;
using System.Linq;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class HiddenStashTests : EngineTest
    {
        float m_pointerAngle;

        HiddenStashLock Dial(System.Action onSolved)
        {
            new GameObject("CameraMain").AddComponent<Camera>();
            var go = Inactive("Dial");
            go.transform.position = new Vector3(0, 0, 10);
            var dial = go.AddComponent<HiddenStashLock>();
            dial.Highlights = Enumerable.Range(0, 9).Select(i => Inactive("Highlight" + i)).ToArray();
            dial.SnappingCurve = AnimationCurve.Linear(0, 0, 1, 1);
            dial.DragThreshold = 0.5f;
            dial.OnSolved = new UnityEngine.Events.UnityEvent();
            dial.OnSolved.AddListener(() => onSolved());
            go.SetActive(true);
            return dial;
        }

        // Sweeps the pointer around the dial (+1 counter-clockwise on screen) until it has snapped `notches` times.
        void Turn(HiddenStashLock dial, int notches, int dir)
        {
            ExecuteEvents.Execute(dial.gameObject, Pointer(), ExecuteEvents.beginDragHandler);
            for (int n = 0; n < notches; n++)
            {
                float snap = dial.SnapAngle;
                for (int i = 0; i < 36 && dial.SnapAngle == snap; i++)
                {
                    m_pointerAngle += dir * 10f;
                    ExecuteEvents.Execute(dial.gameObject, Pointer(), ExecuteEvents.dragHandler);
                }
                Assert.NotEqual(snap, dial.SnapAngle);
                Assert.True(Engine.RunUntil(() => !dial.Snapping));
            }
            ExecuteEvents.Execute(dial.gameObject, Pointer(), ExecuteEvents.endDragHandler);
        }

        PointerEventData Pointer()
        {
            float r = m_pointerAngle * Mathf.Deg2Rad;
            return new PointerEventData(null) { pointerCurrentRaycast = new RaycastResult { worldPosition = new Vector3((float)System.Math.Cos(r), (float)System.Math.Sin(r), 10f) } };
        }

        [Fact]
        public void DialTurnedOneSixOneEightSolves()
        {
            int solved = 0;
            var dial = Dial(() => solved++);
            Turn(dial, 1, 1);
            Assert.Equal(40f, dial.transform.localEulerAngles.z, 2);
            Turn(dial, 6, -1);
            Turn(dial, 1, 1);
            Turn(dial, 7, -1);
            Assert.False(dial.IsSolved);
            Turn(dial, 1, -1);

            Assert.True(dial.IsSolved);
            Assert.Equal(1, solved);
            Assert.Equal(240f, dial.transform.localEulerAngles.z, 2);
            Assert.Equal(new[] { 1, 4, 5, 6 }, Enumerable.Range(0, 9).Where(i => dial.Highlights[i].activeSelf));
        }

        [Fact]
        public void DialOvershootRestartsTheEntry()
        {
            int solved = 0;
            var dial = Dial(() => solved++);
            Turn(dial, 1, 1);
            Turn(dial, 7, -1);

            // The overshooting notch counts as the first digit of a new entry.
            Assert.Equal(0, dial.CodeIndex);
            Assert.Equal(new[] { 1, 0, 0, 0 }, dial.InputCode);
            Assert.Equal(1, dial.Highlights.Count(h => h.activeSelf));

            Turn(dial, 6, 1);
            Turn(dial, 1, -1);
            Turn(dial, 8, 1);
            Assert.True(dial.IsSolved);
            Assert.Equal(1, solved);
        }

        [Fact]
        public void ButtonsPressedOneSixOneEightSolveAndAWrongPressReleasesAll()
        {
            var root = Inactive("Stash");
            var solver = root.AddComponent<HiddenStashPuzzleSolver>();
            solver.Buttons = new List<HiddenStashPuzzleButton>();
            for (int i = 0; i < 9; i++)
            {
                var b = Inactive("Button" + (i + 1), root.transform);
                b.transform.localPosition = new Vector3(i, -0.4013091f, 0);
                b.SetActive(true);
                solver.Buttons.Add(b.AddComponent<HiddenStashPuzzleButton>());
            }
            solver.Bottom = Inactive("Bottom", root.transform).transform;
            solver.Bottom.position = new Vector3(1, 2, 3);
            solver.NewParent = new GameObject("Chest").transform;
            solver.OnSolved = new UnityEngine.Events.UnityEvent();
            int solved = 0;
            solver.OnSolved.AddListener(() => solved++);
            root.SetActive(true);
            void Press(int n) => ExecuteEvents.Execute(solver.Buttons[n - 1].gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);

            Press(1);
            Press(6);
            Engine.RunFor(1.2f);
            Assert.Equal(-0.377f, solver.Buttons[5].transform.localPosition.y, 4);
            Press(2);
            Assert.Equal(0, solver.Index);
            Assert.DoesNotContain(solver.Buttons, b => b.Pressed);
            Engine.RunFor(1.2f);
            Assert.Equal(-0.4013091f, solver.Buttons[5].transform.localPosition.y, 4);

            foreach (int n in new[] { 1, 6, 1, 8 })
                Press(n);
            Engine.RunFor(1.2f);
            Assert.True(solver.IsSolved);
            Assert.Equal(1, solved);
            Assert.All(solver.Buttons, b => Assert.Equal(-0.377f, b.transform.localPosition.y, 4));
            Assert.Same(solver.NewParent, solver.Bottom.parent);
            Assert.Equal(new Vector3(1, 2, 3), solver.Bottom.position);
            Press(3);
            Assert.True(solver.Buttons[2].Pressed);
        }
    }
}
