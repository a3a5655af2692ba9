/*
 * Turns a transform in fixed steps as the pointer circles around it on screen. OnDrag adds up the
 * angle swept around the object's screen point between the previous and current pointer positions.
 * Each time the total passes DragThreshold, a coroutine rotates the transform by SnappingStep
 * about RotationAxis and then raises Turn. Input is ignored while a snap runs, while
 * BlockInputGlobal is set, or after DisableCurrentCircleControl.
 */
using Quadanor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    public class CardBoxCircularRotation : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public delegate void TurnDelegate();

        /// <summary>
        /// Static, so setting it blocks dragging on every instance at once.
        /// </summary>
        public static bool BlockInputGlobal = false;

        public UnityEvent OnPlaySound;
        public Camera Camera;
        public float DragThreshold = 20;
        public float Drag;
        public float SnapAngle;
        public bool Snapping;
        public float SnappingStep = 30;
        public AnimationCurve SnappingCurve;
        [Range(-1, 1)]
        public int Direction = 1;
        public float RotationSpeed = 1;
        public Axis RotationAxis;
        public Transform CustomTransformToRotate;

        private Transform m_transform;
        private Vector2 m_pointerPositionPrevious;
        private bool m_circleSolved;

        public event TurnDelegate Turn;

        private void Awake()
        {
            if(CustomTransformToRotate != null)
            {
                m_transform = CustomTransformToRotate;
            } else
            {
                m_transform = GetComponent<Transform>();
            }

            switch (RotationAxis)
            {
                case Axis.X:
                    SnapAngle = m_transform.localEulerAngles.x;
                    break;
                case Axis.Y:
                    SnapAngle = m_transform.localEulerAngles.y;
                    break;
                case Axis.Z:
                    SnapAngle = m_transform.localEulerAngles.z;
                    break;
            }
        }

        public void DisableCurrentCircleControl()
        {
            m_circleSolved = true;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (m_circleSolved) return;
            Drag = 0;
            m_pointerPositionPrevious = eventData.position;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (Snapping) return;
            if (BlockInputGlobal) return;
            if (m_circleSolved) return;
            // Both pointer positions are made relative to the object's projected screen point
            // before the angle between them is taken.
            Vector2 originScreenPosition = Camera.WorldToScreenPoint(m_transform.position);

            Vector2 pointerPositionPreviousLocal = m_pointerPositionPrevious - originScreenPosition;
            Vector2 pointerPositionCurrentLocal = eventData.position - originScreenPosition;
            float angle = Quadanor.Core.Mathl.GetAngle(pointerPositionCurrentLocal, pointerPositionPreviousLocal);
            Drag += Mathf.Sign(Direction) * angle * Mathf.Deg2Rad;
            // Drag is zeroed after each snap, so every further step needs another full threshold
            // of sweep. The sign of Drag picks the direction: a total of -21 against a threshold
            // of 20 turns by -SnappingStep.
            if (Mathf.Abs(Drag) > DragThreshold)
            {
                OnPlaySound.Invoke();
                StartCoroutine(SnappingCoroutine(Mathf.Sign(Drag) * SnappingStep));
                Drag = 0;
            }
            m_pointerPositionPrevious = eventData.position;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (m_circleSolved) return;
            m_pointerPositionPrevious = Vector2.zero;
            Drag = 0;
        }

        private IEnumerator SnappingCoroutine(float targetAngle)
        {
            Snapping = true;
            float lerp = 0;
            Vector3 targetEuler = Vector3.zero;
            switch (RotationAxis)
            {
                case Axis.X:
                    targetEuler.x = targetAngle;
                    break;
                case Axis.Y:
                    targetEuler.y = targetAngle;
                    break;
                case Axis.Z:
                    targetEuler.z = targetAngle;
                    break;
            }

            // The target is the current rotation followed by a turn about the local axis, so each
            // snap is relative to where the transform stands now.
            Quaternion targetRotation = m_transform.localRotation * Quaternion.Euler(targetEuler);
            // lerp is clamped, so it reaches exactly 1 after about 1/RotationSpeed seconds.
            // Because the start is the moving current rotation, the motion eases out and lands on
            // the target.
            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * RotationSpeed, 0, 1);
                m_transform.localRotation = Quaternion.Lerp(m_transform.localRotation, targetRotation, lerp);
                yield return null;
            }


            // Turn is raised only after the snap lands, and Snapping is cleared afterwards, so
            // drags stay blocked while handlers run.
            if (Turn != null)
            {
                Turn();
            }

            Snapping = false;
        }


    }
}
