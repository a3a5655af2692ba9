/*
 * Maps pointer drags onto DragBase's AnimationTime in the 0 to 1 range, advancing it by how far
 * each drag follows the on-screen line from DragFrom to DragTo. Addition chooses whether backward
 * motion subtracts, is ignored or counts forward. Releasing can start AutoCompleteCoroutine to
 * ease toward 0 or 1 around AutoCompleteThreshold. While CompleteAllowed is false, crossing the
 * threshold forces the value back to 0.
 */
using Quadanor;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace Quadanor.Riddlord.Interactions
{
    public class LinearDrag : DragBase, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        public Transform DragFrom;
        public Transform DragTo;

        public AdditionType Addition;

        public bool AutoCompleteBackwards;

        [SerializeField]
        public bool AutoCompleteActive = false;
        public Coroutine AutoCompleteCoroutineField;

        [Tooltip("This will keep track user input velocity in calculations. But you need to lower AnimationSpeed instead.")]
        public bool ConsiderMagnitude;

        // Default behaviour
        public bool CompleteAllowed = true;
        [Range(0, 1)]
        public float AutoCompleteThreshold = 0.5f;
        public bool AutoCompleteForward = true;
        public float AutoCompleteSpeed = 5;
        public bool AllowControlsOnAutoComplete = true;

        private void Start()
        {
            base.Start();
        }

        #region Events

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            OnDragBegun();
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            // A drag cancels a running auto-complete only when that run allows controls.
            StopAutoComplete();

            AnimationTimePrevious = AnimationTime;

            Vector2 fromScreen = (Vector2)MainCamera.WorldToScreenPoint(DragFrom.position);
            Vector2 toScreen = (Vector2)MainCamera.WorldToScreenPoint(DragTo.position);
            Vector2 target = (toScreen - fromScreen).normalized;

            Vector2 direction = eventData.delta.normalized;

            // The dot of two unit vectors runs from -1 to 1. A drag straight along the line, with
            // deltaTime 0.02 and AnimationSpeed 2, gives t = 0.04; a perpendicular drag gives 0.
            float t = Vector2.Dot(direction, target) * Time.deltaTime * AnimationSpeed;

            if (ConsiderMagnitude)
            {
                // Scales by pointer speed, capped at 50 pixels, since the magnitude is never
                // negative.
                t *= Mathf.Clamp(eventData.delta.magnitude, -50, 50);
            }

            switch (Addition)
            {
                case AdditionType.Normal:
                    AnimationTime = Mathf.Clamp(AnimationTime + t, 0, 1);
                    break;
                case AdditionType.PreventBackwards:
                    if (t > 0)
                    {
                        AnimationTime = Mathf.Clamp(AnimationTime + t, 0, 1);
                    }
                    break;

                case AdditionType.ModuloBackwards:
                    AnimationTime = Mathf.Clamp(AnimationTime + Mathf.Abs(t), 0, 1);
                    break;
            }

            // This run toward 0 passes allowControls false, so StopAutoComplete cannot cancel it
            // and the drag is pushed back.
            if (!CompleteAllowed && AnimationTime >= AutoCompleteThreshold && !AutoCompleteActive)
            {
                AutoCompleteCoroutineField = StartCoroutine(AutoCompleteCoroutine(0, false));
            }
            if (AnimationHandler != null)
                AnimationHandler.SetAnimationTime(AnimationTime);
            OnDraged();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            OnStopSound.Invoke();

            // OnDragEnded is skipped while an auto-complete is running, and also whenever a
            // backward or forward run starts below.
            if (AutoCompleteActive) return;

            if (AutoCompleteBackwards && AnimationTime < AutoCompleteThreshold)
            {
                AutoCompleteCoroutineField = StartCoroutine(AutoCompleteCoroutine(0));
                return;
            }

            if (AutoCompleteForward && AnimationTime >= AutoCompleteThreshold)
            {
                AutoCompleteCoroutineField = StartCoroutine(AutoCompleteCoroutine(1));
                return;
            }


            OnDragEnded();
        }

        #endregion

        public virtual IEnumerator AutoCompleteCoroutine(float target, bool allowControls = true)
        {
            float startAnimationTime = AnimationTime;
            AutoCompleteActive = true;
            AllowControlsOnAutoComplete = allowControls;

            while (AnimationTime != target)
            {
                // Each frame covers a fraction of the remaining gap, scaled by the starting time.
                // Start 0.6, AutoCompleteSpeed 5 and deltaTime 0.02 give 0.09 of the gap.
                // RoundLerp snaps within 0.005 so the loop can end.
                AnimationTime = RoundLerp(Mathf.Lerp(AnimationTime, target, Time.deltaTime * startAnimationTime * 1.5f * AutoCompleteSpeed), target);
                if (AnimationHandler != null)
                    AnimationHandler.SetAnimationTime(AnimationTime);
                yield return null;
            }
            AutoCompleteActive = false;
        }

        public void StopAutoComplete()
        {
            // AllowControlsOnAutoComplete keeps the value of the last run started, even after that
            // run has finished.
            if (AutoCompleteCoroutineField != null && AllowControlsOnAutoComplete)
            {
                StopCoroutine(AutoCompleteCoroutineField);
                AutoCompleteActive = false;
            }
        }

        public void AllowComplete(bool state)
        {
            CompleteAllowed = state;
        }

        public float RoundLerp(float value, float target)
        {
            if (Mathf.Abs(value - target) < 0.005f)
            {
                return target;
            }
            return value;
        }

        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is added or
        /// reset. It does not stop a running auto-complete.
        /// </summary>
        public void Reset()
        {
            AnimationTime = 0;
            if (AnimationHandler != null)
            {
                AnimationHandler.Reset();
            }
        }

        public enum AdditionType
        {
            Normal,
            PreventBackwards,
            ModuloBackwards
        }
    }
}
