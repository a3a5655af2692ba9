/*
 * Turns a circular pointer drag around this object's screen position into a normalized
 * AnimationTime. Each OnDrag measures the signed angle between the previous and current pointer
 * offsets from that center and scales it by frame time and AnimationSpeed. The result is clamped
 * to 0..1 and passed to the AnimationHandler. DragBase supplies camera, inertia and sound handling
 * through OnDragBegun, OnDraged and OnDragEnded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
    public class CircularDrag : DragBase, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
		/// <summary>
		/// Only the sign is used to flip the turning direction, and Mathf.Sign treats 0 as
		/// positive.
		/// </summary>
		[UnityEngine.Range(-1f, 1f)]
 
        public int Direction = 1;

        Transform m_transform;
        Vector2 pointerPositionPrevious;

        void Awake()
        {
            m_transform = GetComponent<Transform>();
        }

        void Start()
        {
			// Unity calls this Start instead of DragBase's, so the base call is needed to find the
			// camera and handler.
			base.Start();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            pointerPositionPrevious = eventData.position;
			OnDragBegun();
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            // The value before this step lets DragBase compute the release velocity.
            AnimationTimePrevious = AnimationTime;

            var originScreenPosition = (Vector2)MainCamera.WorldToScreenPoint(m_transform.position);
            var pointerPositionPreviousLocal = pointerPositionPrevious - originScreenPosition;
            var pointerPositionCurrentLocal = eventData.position - originScreenPosition;
			var angle = Mathf.Sign(Direction) * Mathl.GetAngle(pointerPositionCurrentLocal, pointerPositionPreviousLocal);

            // Turning further past either end does nothing, and the previous pointer position is
            // then left unchanged.
            if (AnimationTime == 0f && angle < 0f || AnimationTime == 1f && angle > 0f)
                return;

            // An angle of 30 at 0.02 seconds per frame and speed 1 adds 0.6.
            AnimationTime = Mathf.Clamp(AnimationTime + angle * Time.deltaTime * AnimationSpeed, 0f, 1f);            

            pointerPositionPrevious = eventData.position;

            if (this.AnimationHandler != null)
                this.AnimationHandler.SetAnimationTime(AnimationTime);
            OnDraged();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            pointerPositionPrevious = Vector2.zero;
			OnDragEnded();            
        }
    }
}
