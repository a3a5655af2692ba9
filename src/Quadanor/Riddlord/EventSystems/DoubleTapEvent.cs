/*
 * Turns two pointer clicks within 0.2 seconds into an OnDoubleTap invoke, ignoring clicks during
 * drags or while blocked. Every accepted click schedules SingleTap, which only clears the pending
 * first tap once the window ends; a completed double tap cancels it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;



namespace Quadanor.Riddlord.EventSystems
{

	public class DoubleTapEvent : MonoBehaviour, IPointerClickHandler
	{
		public UnityEvent OnDoubleTap;

		private bool m_blockTaps;
		private float m_timeBetweenTaps = 0.2f;
		private float m_firstTapTime;
		private bool m_doubleTapInitialized;

		public void OnPointerClick(BaseEventData eventData)
		{
			OnPointerClick((PointerEventData)eventData);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.dragging)
			{
				return;
			}

			if (m_blockTaps)
			{
				return;
			}

            // A drag flagged by EventTriggerExtended drops this click and abandons any pending
            // first tap.
            if (EventTriggerExtended.IsDragHappened)
            {
                CancelInvoke("SingleTap");
                m_doubleTapInitialized = false;
                return;
            }

            Invoke("SingleTap", m_timeBetweenTaps);

            // Clicks arriving while two or more touches are down schedule the reset but neither
            // start nor complete a double tap.
            if (Input.touchCount < 2)
            {
				if (!m_doubleTapInitialized)
				{
					m_doubleTapInitialized = true;
					m_firstTapTime = Time.time;
				}
				else
				{
					// Example: taps at 3.00 and 3.15 s are 0.15 apart, under 0.2, so the double
					// tap fires; a gap of 0.2 or more does not.
					if (Time.time - m_firstTapTime < m_timeBetweenTaps)
					{
						CancelInvoke("SingleTap");
						DoubleTap();
					}
				}
            }
        }

        private void SingleTap()
		{
			m_doubleTapInitialized = false;
		}

        private void DoubleTap()
		{
			m_doubleTapInitialized = false;
			if (OnDoubleTap != null)
			{
				OnDoubleTap.Invoke();
			}
		}

        public void BlockTaps(bool state)
		{
			m_blockTaps = state;
		}
    }
}
