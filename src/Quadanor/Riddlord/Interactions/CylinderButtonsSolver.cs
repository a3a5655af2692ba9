using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

namespace Quadanor.Riddlord.Interactions
{
    /// <summary>
    /// Puzzle where pressing a button toggles it and its two neighbours; solved once every entry in
    /// States is true.
    /// </summary>
    public class CylinderButtonsSolver : MonoBehaviour
    {
        public UnityEvent OnSolved;
        public bool IsSolved;

        public Transform[] Buttons;
        public bool[] States;

        private Coroutine[] m_coroutineInstances;

        private void Awake()
        {
            // States and coroutine slots are sized from Buttons in Awake, so Buttons must be
            // assigned before Awake and not resized afterwards.
            States = new bool[Buttons.Length];
            m_coroutineInstances = new Coroutine[Buttons.Length];
        }

        private float pressedZ = -1.174f;
        private float unpressedZ = -1.164f;

        // This function will be called by the button script. Handles the functioning of the other buttons
        public void OnButtonClick(int index)
        {
            if (IsSolved) return;
            // Toggles index-1, index and index+1; with index 0 only buttons 0 and 1 change,
            // because out-of-range neighbours are skipped.
            for (int i = index - 1; i < index + 2; i++)
            {
                if (i < 0 || i >= Buttons.Length) continue;
                SwitchButtonState(i);
            }
            // Clicks after the puzzle is solved are ignored, so OnSolved fires at most once
            // through this path.
            CheckPuzzle();
        }

        // Toggles the button state
        public void SwitchButtonState(int index)
        {
            // If there is a running press coroutine, it will be stopped immediately
            if (m_coroutineInstances[index] != null)
            {
                // Stopping the old animation first keeps two coroutines from pulling the same
                // button towards opposite depths.
                StopCoroutine(m_coroutineInstances[index]);
            }
            // The value of the states associated with each button will be changed
            States[index] = !States[index];
            // The press coroutine will be run and stored in the m_coroutineInstances
            m_coroutineInstances[index] = StartCoroutine(SwitchButtonStateCoroutine(index));
        }

        /// <summary>
        /// Same toggle without animation; used for the initial setup in Start so those buttons
        /// begin already at their depth.
        /// </summary>
        public void SwitchButtonStateImmediately(int index)
        {
            if (m_coroutineInstances[index] != null)
                StopCoroutine(m_coroutineInstances[index]);

            States[index] = !States[index];
            Buttons[index].localPosition = new Vector3(Buttons[index].localPosition.x, Buttons[index].localPosition.y, States[index] ? pressedZ : unpressedZ);
        }

        // Coroutine to move the button from the current to the expected depth
        private IEnumerator SwitchButtonStateCoroutine(int index)
        {
            float lerp = 0f;
            var buttonTransform = Buttons[index];
            float targetZ = States[index] ? pressedZ : unpressedZ;
            float speed = 1f;
            // Exact comparison works because Clamp returns exactly 1 once the sum passes it,
            // ending after about one second at speed 1.
            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);
                // Lerps from the current z, not the start z, so the motion eases out and still
                // lands exactly on targetZ when lerp reaches 1.
                buttonTransform.localPosition = new Vector3(buttonTransform.localPosition.x, buttonTransform.localPosition.y, Mathf.Lerp(buttonTransform.localPosition.z, targetZ, lerp));
                yield return null;
            }
        }

        // Checks for if all the buttons are active
        private void CheckPuzzle()
        {
            foreach (var state in States)
            {
                if (!state) return;
            }
            Solve();
        }

        public void Solve()
        {
            IsSolved = true;

            if (OnSolved != null)
            {
                OnSolved.Invoke();
            }
        }

        private void Start()
        {
            // Starts with buttons 3 and 5 pressed; Buttons needs at least six entries or this
            // throws.
            SwitchButtonStateImmediately(3);
            SwitchButtonStateImmediately(5);
        }
    }
}
