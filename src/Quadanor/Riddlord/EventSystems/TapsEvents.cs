using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;



namespace Quadanor.Riddlord.EventSystems
{

	/// <summary>
	/// Defers each tap by 0.2 s, then fires the single tap event, or the double tap one only when
	/// no single tap targets are set; a second tap within 0.2 s fires the double tap event instead.
	/// </summary>
	public class TapsEvents : MonoBehaviour, IPointerClickHandler
	{
		public UnityEvent OnSingleTap;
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

            // A drag cancels a pending tap.
            if (EventTriggerExtended.IsDragHappened)
            {
                CancelInvoke("Tap");
                m_doubleTapInitialized = false;
                return;
            }

            // A second tap within the window replaces the pending tap with a double tap, when
            // double tap targets are set.
            if (m_doubleTapInitialized && Time.time - m_firstTapTime < m_timeBetweenTaps && OnDoubleTap.GetPersistentEventCount() > 0)
            {
                CancelInvoke("Tap");
                DoubleTap();
                return;
            }

            m_doubleTapInitialized = true;
            m_firstTapTime = Time.time;
            Invoke("Tap", m_timeBetweenTaps);
        }

        private void Tap()
        {
			// Counts only inspector-assigned listeners; listeners added from code are not counted.
			if (OnSingleTap.GetPersistentEventCount() > 0)
			{
				OnSingleTap.Invoke();
			}
			else if (OnDoubleTap.GetPersistentEventCount() > 0)
			{
				OnDoubleTap.Invoke();
			}
        }

        private void SingleTap()
		{
			m_doubleTapInitialized = false;

			if (OnSingleTap != null)
			{
				OnSingleTap.Invoke();
			}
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
