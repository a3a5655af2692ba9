/*
 * Turns a dial by dragging and reads a combination from the notches turned. OnDrag measures how
 * far the pointer has swept around the dial's screen centre. Each time the sweep passes
 * DragThreshold, it moves the dial one SnappingStep, animated by SnappingCoroutine. Turns in one
 * direction count up the current digit, and reversing direction moves on to the next digit, so the
 * code is dialled like a safe lock. A digit that goes past its target, or a wrong earlier digit,
 * restarts entry; matching the final digit sets IsSolved and raises OnSolved.
 */
using System.Collections;
using System.Linq;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    public class HiddenStashLock : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public UnityEvent OnSolved;

        public bool IsSolved;

        [SerializeField]
        private int m_currentPositionIndex;

        /// <summary>
        /// Dial position, stepped once per notch; the setter passes every value through Mathl.Mod
        /// with 9.
        /// </summary>
        public int CurrentPositionIndex { get { return m_currentPositionIndex; } set { m_currentPositionIndex = Mathl.Mod(value, 9); } }

        /// <summary>
        /// Indexed by CurrentPositionIndex. One entry is lit each time a digit matches, and all are
        /// cleared on restart.
        /// </summary>
        public GameObject[] Highlights;

        public int[] CorrectCode;
        public int[] InputCode;
        /// <summary>
        /// Every character must be a digit; Awake parses this into CorrectCode, so "1618" gives 1,
        /// 6, 1, 8.
        /// </summary>
        public string CodeSequence = "1618";
        /// <summary>
        /// Starts at -1. Because InputDirection starts at 0, the first notch always counts as a
        /// direction change and raises this to 0.
        /// </summary>
        public int CodeIndex = -1;

        /// <summary>
        /// Sign of the last notch, +1 or -1; a different sign starts the next digit.
        /// </summary>
        public float InputDirection;
        public float RotationSpeed = 1;

        [Range(-1, 1)]
        public int Direction = 1;
        public Camera Camera;

        /// <summary>
        /// Sweep accumulated since the last notch; its sign gives the notch direction.
        /// </summary>
        public float Drag = 0;

        public float SnappingStep = 40;
        public float DragThreshold = 20;

        /// <summary>
        /// Target z angle, moved by SnappingStep per notch; each snap animates toward it.
        /// </summary>
        public float SnapAngle;
        public bool Snapping;

        public AnimationCurve SnappingCurve;


        private Transform m_transform;

        public Vector3 previousPointerPosition = Vector3.zero;
        public Vector3 currentPointerPosition;

        public bool BlockInput;

        public UnityEvent SoundPlayer;

        private void Awake()
        {
            // Non-digit characters make int.Parse throw a FormatException.
            CorrectCode = CodeSequence.ToCharArray().Select(i => int.Parse(i.ToString())).ToArray();

            m_transform = GetComponent<Transform>();

            // Snapping starts from the dial's current z angle.
            SnapAngle = m_transform.localEulerAngles.z;

            Camera = GameObject.Find("CameraMain").GetComponent<Camera>();

            InputCode = new int[CorrectCode.Length];
        }

        public void OnBeginDrag(PointerEventData eventData)
        {

        }

        // Invoked from the event Drag of the UI
        public void OnDrag(PointerEventData eventData)
        {
            // Input is ignored while a reset animation runs, after solving, and during a snap, so
            // a notch cannot start a second snap partway through the first.
            if (BlockInput || IsSolved || Snapping)
                return;

            Vector3 objectCenter = Camera.WorldToScreenPoint(m_transform.position);



            // The pointer's world-space hit on the dial is projected back to screen space, so both
            // offsets are measured from the dial centre's screen position.
            currentPointerPosition = Camera.WorldToScreenPoint(eventData.pointerCurrentRaycast.worldPosition);


            // Vector3.zero means no earlier sample exists; the first frame then measures zero
            // sweep.
            if (previousPointerPosition == Vector3.zero)
                previousPointerPosition = currentPointerPosition;

            Vector3 currentOffset = currentPointerPosition - objectCenter;
            Vector3 previousOffset = previousPointerPosition - objectCenter;

            // Direction flips the sign, so either turning sense can be configured to count as
            // positive.
            float angle = Mathl.GetAngle(currentOffset, previousOffset) / Mathf.Rad2Deg * Direction;

            Drag += angle;

            if (Mathf.Abs(Drag) > DragThreshold)
            {
                if (SoundPlayer != null)
                    SoundPlayer.Invoke();

                // Example: with SnapAngle 0, SnappingStep 40 and a positive Drag, the new target
                // is -40.
                SnapAngle -= Mathf.Sign(Drag) * SnappingStep;


                StartCoroutine(SnappingCoroutine(SnapAngle));

                float direction = Mathf.Sign(Drag);

                Drag = 0;

                // Clearing the sample makes the next frame start a fresh sweep from the pointer's
                // new position.
                previousPointerPosition = Vector3.zero;

                if (InputDirection != direction)
                {
                    InputDirection = direction;
                    CodeIndex++;
                    // Turning past the last digit restarts the entry; this notch is counted
                    // once, below.
                    if (CodeIndex > InputCode.Length - 1)
                    {
                        Reset();
                        InputCode[CodeIndex] = 0;
                    }
                }

                CurrentPositionIndex -= (int)direction;


                // Counts this notch toward the current digit.
                InputCode[CodeIndex]++;

                // Reset counts the offending notch as the first notch of a new entry. With code 1,
                // 6, 1, 8, a seventh notch on the second digit resets the first digit to 1, which
                // matches at once and lights a highlight.
                if (!IsInputCorrect())
                    Reset();

                if (InputCode[CodeIndex] == CorrectCode[CodeIndex])
                {
                    EnableHighlight(CurrentPositionIndex);
                    // Solving happens as soon as the last digit reaches its target; no confirming
                    // turn is needed.
                    if (CodeIndex == InputCode.Length - 1)
                    {
                        IsSolved = true;

                        if (OnSolved != null)
                            OnSolved.Invoke();
                    }
                }

            }

            previousPointerPosition = currentPointerPosition;

        }

        /// <summary>
        /// True when every earlier digit equals the code and the current digit has not gone past
        /// its target.
        /// </summary>
        private bool IsInputCorrect()
        {
            if (CodeIndex > 0)
            {
                for (int i = 0; i < CodeIndex; i++)
                {
                    if (InputCode[i] != CorrectCode[i])
                        return false;
                }
            }

            if (InputCode[CodeIndex] > CorrectCode[CodeIndex])
                return false;

            return true;
        }

        /// <summary>
        /// InputDirection is kept, so the next reversal moves on to the second digit.
        /// </summary>
        private void Reset()
        {
            CodeIndex = 0;
            InputCode = new int[CorrectCode.Length];
            InputCode[CodeIndex] = 1;
            ResetAllHighlights();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Clears the sweep so a later drag does not continue an old one.
            previousPointerPosition = Vector3.zero;
            currentPointerPosition = Vector3.zero;
            Drag = 0;

        }

        private void ResetAllHighlights()
        {
            for (int i = 0; i < Highlights.Length; i++)
            {
                Highlights[i].SetActive(false);
            }
        }
        private void EnableHighlight(int index)
        {
            Highlights[index].SetActive(true);
        }

        private void DisableHighlight(int index)
        {
            Highlights[index].SetActive(false);
        }

        /// <summary>
        /// lerp rises by RotationSpeed per second and is clamped to exactly 1, which ends the loop,
        /// so at RotationSpeed 1 a snap lasts one second. LerpAngle takes the short way round, and
        /// SnappingCurve shapes the easing.
        /// </summary>
        private IEnumerator SnappingCoroutine(float targetAngle)
        {
            Snapping = true;

            float lerp = 0;
            float startAngle = m_transform.localEulerAngles.z;

            while (lerp != 1.0f)
            {
                lerp = Mathf.Clamp(lerp + (Time.deltaTime * RotationSpeed), 0.0f, 1.0f);
                Vector3 eulerAngles = m_transform.localEulerAngles;
                eulerAngles.z = Mathf.LerpAngle(startAngle, targetAngle, SnappingCurve.Evaluate(lerp));
                m_transform.localEulerAngles = eulerAngles;
                yield return null;
            }

            Snapping = false;
        }

        /// <summary>
        /// Rotates the dial to angle after delay seconds, blocking input throughout.
        /// </summary>
        public void ResetRotation(float angle, float delay)
        {
            StartCoroutine(ResetRotationCoroutine(angle, delay));
        }

        IEnumerator ResetRotationCoroutine(float angle, float delay)
        {
            BlockInput = true;
            yield return new WaitForSeconds(delay);
            float duration = 1;
            float time = 0;
            float targetZ = angle;
            float lerp = 0;
            while (time < duration)
            {
                time += Time.deltaTime;
                lerp = Mathf.Clamp(time / duration, 0, 1);
                Vector3 eulerAngles = m_transform.localEulerAngles;
                // Each frame covers time/duration of the remaining gap, so the motion eases out
                // and reaches the target exactly when time reaches the one-second duration.
                eulerAngles.z = Mathf.LerpAngle(eulerAngles.z, targetZ, lerp);

                m_transform.localEulerAngles = eulerAngles;
                yield return null;

            }
            // Resynchronises the snap target so later notches step from the reset angle.
            SnapAngle = m_transform.localEulerAngles.z;
            BlockInput = false;
        }
    }
}
