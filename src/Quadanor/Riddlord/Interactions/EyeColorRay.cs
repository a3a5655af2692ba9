/*
 * Drives one colored ray in the eye color puzzle. Clicking selects or deselects the ray, shown by
 * scaling its parent by 1.2, and PlaceIntoSocket or PlaceIntoDefault moves it. Each move runs as a
 * coroutine that raises the solver's IsRayInTransition to block clicks, eases the ray to its
 * target, plays a sound, lowers the flag and asks the solver to check the puzzle.
 */
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Data;
using Quadanor.Riddlord.Inventory;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class EyeColorRay : MonoBehaviour
    {
        public SkinnedMeshRenderer MeshRenderer;
        [SerializeField]
        private Transform m_transform;
        /// <summary>
        /// When nothing is assigned, the transform is fetched on first read and then reused.
        /// </summary>
        public Transform Transform
        {
            get
            {
                if (m_transform == null)
                {
                    m_transform = GetComponent<Transform>();
                }
                return m_transform;
            }
        }

        public PuzzleColor Color;

        public EyeColorSocket CurrentSocket;

        public UnityEvent PlayApplyRaySound;
        public UnityEvent PlayOnRayClickSound;

        private Coroutine m_translateCoroutine;
        /// <summary>
        /// The world position captured in Start. PlaceIntoDefault moves the ray back here.
        /// </summary>
        private Vector3 m_defaultPosition;

        private void Start()
        {
            m_defaultPosition = Transform.position;
        }

        /// <summary>
        /// False when the ray has no socket; otherwise true only if the ray's color matches the
        /// socket's color.
        /// </summary>
        public bool IsInCorrectSocket()
        {
            if (CurrentSocket == null)
                return false;
            return Color == CurrentSocket.Color;
        }

        public void OnMouseDown()
        {
            var solver = EyeColorPuzzleSolver.Instance;
            if (solver.IsSolved || solver.IsRayInTransition) return;

            // Clicking the selected ray again deselects it. Dividing by the same 1.2 factor
            // restores its size: 1 becomes 1.2 and then 1 again.
            if (solver.CurrentRay == this)
            {
                var rayParent = solver.CurrentRay.transform.parent;
                rayParent.localScale = rayParent.localScale / 1.2f;
                solver.CurrentRay = null;
            }
            else
            {
                if (PlayOnRayClickSound != null)
                {
                    PlayOnRayClickSound.Invoke();
                }

                // Only one ray stays enlarged: the previous selection shrinks before this one
                // grows.
                if (solver.CurrentRay != null)
                {
                    var rayParent = solver.CurrentRay.transform.parent;
                    rayParent.localScale = rayParent.localScale / 1.2f;
                }

                solver.CurrentRay = this;

                {
                    var rayParent = solver.CurrentRay.transform.parent;
                    rayParent.localScale = rayParent.localScale * 1.2f;
                }
            }
        }

        public void PlaceIntoSocket(EyeColorSocket socket)
        {
            // Shrinks whichever ray is selected, which need not be this one, then clears the
            // selection.
            if (EyeColorPuzzleSolver.Instance.CurrentRay)
            {
                var rayParent = EyeColorPuzzleSolver.Instance.CurrentRay.transform.parent;
                rayParent.localScale = rayParent.localScale / 1.2f;
            }

            EyeColorPuzzleSolver.Instance.CurrentRay = null;

            CurrentSocket = socket;
            socket.Ray = this;
            // A running move is stopped first, so two coroutines never pull the ray toward
            // different targets.
            if (m_translateCoroutine != null) StopCoroutine(m_translateCoroutine);
            m_translateCoroutine = StartCoroutine(Translate(socket.transform.position));
        }

        public void PlaceIntoDefault()
        {
            if (EyeColorPuzzleSolver.Instance.CurrentRay)
            {
                var rayParent = EyeColorPuzzleSolver.Instance.CurrentRay.transform.parent;
                rayParent.localScale = rayParent.localScale / 1.2f;
            }

            EyeColorPuzzleSolver.Instance.CurrentRay = null;

            CurrentSocket = null;
            if (m_translateCoroutine != null) StopCoroutine(m_translateCoroutine);
            m_translateCoroutine = StartCoroutine(Translate(m_defaultPosition));
        }

        private IEnumerator Translate(Vector3 position)
        {
            EyeColorPuzzleSolver.Instance.IsRayInTransition = true;
            float lerp = 0f;
            float speed = 1f;
            // Lerping from the current position with a growing t eases the move. t clamps to
            // exactly 1 after about a second, and that ends the loop.
            while (lerp != 1f)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);
                Transform.position = Vector3.Lerp(Transform.position, position, lerp);
                yield return null;
            }

            if (PlayApplyRaySound != null)
            {
                PlayApplyRaySound.Invoke();
            }

            // If a new move stops this coroutine partway, the flag stays raised until the new move
            // reaches this line.
            EyeColorPuzzleSolver.Instance.IsRayInTransition = false;
            EyeColorPuzzleSolver.Instance.CheckPuzzle();
        }
    }
}
