/*
 * Drives one dial of a lock. Each drag past DragThreshold moves the dial one SnappingStep about
 * its local Z, and after the eased snap it checks whether the dial sits at CorrectAngle. Awake
 * derives the step from RotationSteps and starts the dial at a random step. The turn direction
 * comes from how the drag lines up with ParallelCheck's axes on screen.
 */
using Quadanor;
using Quadanor.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    public class FlaskLockBehaviour : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public float RotationSteps = 10;
        public float DragThreshold = 5;
        public Vector2 Drag = Vector2.zero;
        public float RotationSpeed = 1;
        public UnityEvent OnChangedPosition;
        public float Position;
        public float SnapAngle;
        public bool Snapping;
        public float SnappingStep;
        public float CorrectAngle;
        public AnimationCurve SnappingCurve;
        public bool IsInCorrectPosition;
        public Transform ParallelCheck;

        public Camera InvCamera;

        public bool flippedY;
        public Vector3 up;
        public Vector3 right;
        private Transform m_transform;

        private void Awake()
        {
            m_transform = GetComponent<Transform>();
            Position = 0;
            CorrectAngle = 0;
            SnapAngle = CorrectAngle;
            // RotationSteps is a float, so the division keeps fractions; 10 steps give 36 degrees.
            SnappingStep = 360 / RotationSteps;
            Randomize();
            CheckPosition();
        }

        private void Start()
        {
            InvCamera = GameObject.Find("CameraUI").GetComponent<Camera>();
        }

        private void Randomize()
        {
            // The int overload excludes the maximum, so 10 steps give Position 0 to 9. Position 3
            // gives 360 + 108 = 468, shown as 108, and Position 0 gives 360, which CheckPosition
            // counts as correct.
            Position = UnityEngine.Random.Range(0, (int)RotationSteps);
            SnapAngle = 360 - CorrectAngle + SnappingStep * Position;
            m_transform.localEulerAngles = new Vector3(0, 0, SnapAngle);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {

        }

        public void OnDrag(PointerEventData eventData)
        {
            // The non-short-circuit | evaluates both operands, so the FlaskBehaviour singleton is
            // read on every drag event.
            if (Snapping | Singleton<FlaskBehaviour>.Instance.Solved) return;
            Drag += eventData.delta;

            if (Mathf.Abs(Drag.magnitude) > DragThreshold)
            {
                // flippedY is set when ParallelCheck is upside down in world space, and it
                // reverses the turn direction further down.
                flippedY = ParallelCheck.up.y < 0;
                Vector2 screenOrigin = (Vector2)InvCamera.WorldToScreenPoint(ParallelCheck.position);
                Vector2 screenRight = (Vector2)InvCamera.WorldToScreenPoint(ParallelCheck.position + ParallelCheck.right);
                Vector2 screenUp = (Vector2)InvCamera.WorldToScreenPoint(ParallelCheck.position + ParallelCheck.up);
                Vector2 screenForward = (Vector2)InvCamera.WorldToScreenPoint(ParallelCheck.position + ParallelCheck.forward);

                Vector2 dragDirection = eventData.delta.normalized;

                // Each dot product says how closely this frame's drag direction follows one of
                // ParallelCheck's axes as projected on screen.
                var xDrag = Vector2.Dot(dragDirection, (screenRight - screenOrigin).normalized);
                var yDrag = Vector2.Dot(dragDirection, (screenUp - screenOrigin).normalized);
                var zDrag = Vector2.Dot(dragDirection, (screenForward - screenOrigin).normalized);

                Vector3 dragDebug = new Vector3(xDrag, yDrag, zDrag);
                Vector3 dragDebugAbs = new Vector3(Mathf.Abs(dragDebug.x), Mathf.Abs(dragDebug.y), Mathf.Abs(dragDebug.z));

                float multipleSign = 1;

                // A drag mostly along the projected up axis takes its sign from the accumulated
                // vertical drag. Anything else uses the horizontal drag, including a zero delta
                // whose dots are all 0. Mathf.Sign(0) is 1.
                if (dragDebugAbs.y > dragDebugAbs.x && dragDebugAbs.y > dragDebugAbs.z)
                {
                    // Y
                    multipleSign = -Mathf.Sign(Drag.y);
                }
                else
                {
                    // X or Z
                    multipleSign = -Mathf.Sign(Drag.x);
                }

                if (flippedY) multipleSign *= -1;

                // With a step of 36, an upward total drag gives multipleSign -1, so SnapAngle
                // grows by 36. SnapAngle is never wrapped.
                SnapAngle -= (multipleSign) * SnappingStep;
                Drag = Vector2.zero;
                StopAllCoroutines();
                StartCoroutine(SnappingCoroutine(SnapAngle));
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {

        }

        private IEnumerator SnappingCoroutine(float targetEulerAngle)
        {
            Snapping = true;
            float lerp = 0;
            Quaternion startAngle = m_transform.localRotation;
            // Only Z is replaced; X and Y keep their current Euler values. The start is fixed, so
            // SnappingCurve alone shapes the easing over 1/RotationSpeed seconds.
            Quaternion targetAngle = Quaternion.Euler(m_transform.localEulerAngles.x, m_transform.localEulerAngles.y, targetEulerAngle);
            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * RotationSpeed, 0, 1);
                m_transform.localRotation = Quaternion.Lerp(startAngle, targetAngle, SnappingCurve.Evaluate(lerp));
                yield return null;
            }
            Snapping = false;
            // CheckPosition runs before OnChangedPosition, so listeners read the updated
            // IsInCorrectPosition.
            CheckPosition();
            if (OnChangedPosition != null)
            {
                OnChangedPosition.Invoke();
            }
        }
        private void CheckPosition()
        {
            // SnapAngle adds and subtracts steps without wrapping, so both sides are reduced
            // modulo 360. Rounding keeps float drift off, which matters when the step does not
            // divide 360 evenly, e.g. 7 steps of 51.43.
            IsInCorrectPosition = Quadanor.Core.Mathl.Mod(Mathf.RoundToInt(CorrectAngle), 360) == Quadanor.Core.Mathl.Mod(Mathf.RoundToInt(SnapAngle), 360);
        }
    }

}
