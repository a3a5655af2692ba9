/*
 * Drives a six-button cylinder puzzle through OnButtonClick. It checks the solver's state array,
 * the pressed z position of -1.174 that animations reach, that a press interrupting a running
 * animation still ends in place, and that OnSolved fires once with later presses ignored.
 */
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CylinderButtonsTests : EngineTest
    {
        [Fact]
        public void PressTogglesNeighboursAndSolvesOnce()
        {
            var go = Inactive("Cylinder");
            var solver = go.AddComponent<CylinderButtonsSolver>();
            solver.Buttons = new Transform[6];
            for (int i = 0; i < 6; i++)
                solver.Buttons[i] = new GameObject("Button" + i).transform;
            solver.OnSolved = new UnityEngine.Events.UnityEvent();
            int solved = 0;
            solver.OnSolved.AddListener(() => solved++);
            go.SetActive(true);
            Engine.Frame();

            // Start presses 3 and 5 at once.
            Assert.Equal(new[] { false, false, false, true, false, true }, solver.States);
            // -1.174 is the pressed z, and button 3 reaches it within the first frame.
            Assert.Equal(-1.174f, solver.Buttons[3].localPosition.z, 4);

            solver.OnButtonClick(0);
            // Pressing 0 toggles buttons 0 and 1 together.
            Assert.Equal(new[] { true, true, false, true, false, true }, solver.States);
            Engine.RunFor(1.2f);
            // After 1.2 seconds, button 0's press animation has finished.
            Assert.Equal(-1.174f, solver.Buttons[0].localPosition.z, 4);

            // Pressing 4 while 3's press still moves button 4 stops that animation first.
            solver.OnButtonClick(3);
            Engine.RunFor(0.3f);
            solver.OnButtonClick(4);
            Assert.Equal(0, solved);
            solver.OnButtonClick(5);
            Engine.RunFor(1.2f);
            Assert.True(solver.IsSolved);
            Assert.Equal(1, solved);
            // Button 4 ends at the pressed z even though its earlier animation was cut short.
            Assert.Equal(-1.174f, solver.Buttons[4].localPosition.z, 4);

            // Presses after the solve change nothing.
            solver.OnButtonClick(0);
            Assert.Equal(1, solved);
            // State 0 keeps its value through the ignored press.
            Assert.True(solver.States[0]);
        }
    }
}
