/*
 * Checks button presses against a fixed four-step sequence. Each correct press toggles that button
 * and advances Index, while any wrong press sets Index back to 0 and raises every button.
 * Completing the sequence presses all buttons, moves Bottom under NewParent and raises OnSolved.
 */
using System.Collections.Generic;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;
namespace Quadanor.Riddlord.Interactions
{
    public class HiddenStashPuzzleSolver : Singleton<HiddenStashPuzzleSolver>
    {
        // Invoked from the method HiddenStashPuzzleSolver.OnButtonClick
        public UnityEvent OnSolved;

        public bool IsSolved;

        public List<HiddenStashPuzzleButton> Buttons;

        public int[] CodeSequence;

        public int Index;

        public Transform Bottom;
        public Transform NewParent;

        public UnityEvent PlaySoundButtonClick;

        protected override void Awake()
        {
            // Replaces any value set in the inspector.
            CodeSequence = new int[4] { 1, 6, 1, 8 };
        }

        public void OnButtonClick(HiddenStashPuzzleButton button)
        {
            // Buttons are numbered from 1 in list order; a button missing from the list gives 0,
            // which matches no step.
            int buttonIndex = Buttons.IndexOf(button) + 1;

            if (CodeSequence[Index] == buttonIndex)
            {
                if (PlaySoundButtonClick != null)
                    PlaySoundButtonClick.Invoke();
                // Toggles rather than sets, so button 1, used at steps one and three, goes down
                // and then back up.
                button.Pressed = !button.Pressed;
                Index++;
            }
            else
            {
                Index = 0;
                foreach (var item in Buttons)
                {
                    item.Pressed = false;
                }
                return;
            }

            if (Index == CodeSequence.Length)
            {
                IsSolved = true;

                foreach (var item in Buttons)
                {
                    item.Pressed = true;
                }
                ReparentBottom();

                if (OnSolved != null)
                    OnSolved.Invoke();
            }
        }

        public void ReparentBottom()
        {
            // worldPositionStays keeps Bottom at the same place in the world while its parent
            // changes.
            Bottom.SetParent(NewParent, true);
        }
    }
}
