/*
 * Extends Unity's EventTrigger so drag and click handling can be shared. Every instance runs its
 * own trigger entries for begin drag, drag and end drag, and unless opted out also broadcasts
 * those drags to static event lists that any code can join through AddGlobalListener. A static
 * flag marks a drag as in progress between begin and end drag; while it is set, every instance
 * drops clicks, and the tap components read it too. Clicks are also dropped during camera
 * transitions, while switched off by SetActive, and for the right mouse button.
 */
using Quadanor.Core;
using Quadanor.Core.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;



namespace Quadanor.Riddlord.EventSystems
{

	public class EventTriggerExtended : EventTrigger
	{
        /// <summary>
        /// Static, so one listener list per drag phase is shared by all instances and outlives any
        /// single instance.
        /// </summary>
        public static EventPointerEventData GlobalOnBeginDrag = new EventPointerEventData();
        public static EventPointerEventData GlobalOnDrag = new EventPointerEventData();
        public static EventPointerEventData GlobalOnEndDrag = new EventPointerEventData();
        /// <summary>
        /// Set by whichever instance begins a drag and cleared only by an end drag; DoubleTapEvent
        /// and TapsEvents read it to discard taps.
        /// </summary>
        public static bool IsDragHappened = false;

        public bool InvokeGlobalDragEvents = true;
        /// <summary>
        /// Gates clicks separately from the component's enabled flag; SetActive keeps both in step.
        /// </summary>
        private bool IsEnable = true;

        private void Awake()
        {
            // Each instance attaches a ScrollFocusEventReceiver to its own object in Awake.
            gameObject.AddComponent<Managers.ScrollFocusEventReceiver>();
        }

		/// <summary>
		/// Each call adds a new entry, even for the same type and callback, so repeated calls make
		/// the callback run once per entry.
		/// </summary>
		public void AddListener(EventTriggerType eventType, UnityAction<BaseEventData> callback)
		{
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = eventType;
			entry.callback.AddListener( (eventData) => { callback(eventData); } );
			triggers.Add(entry);
		}

        public static void AddGlobalListener(EventTriggerType eventType, UnityAction<PointerEventData> callback)
        {
			// Only the three drag phases have global lists; other event types are ignored without
			// error.
			switch (eventType)
            {
				case EventTriggerType.BeginDrag:
                    GlobalOnBeginDrag.AddListener(callback);
                    break;
				case EventTriggerType.Drag:
                    GlobalOnDrag.AddListener(callback);
                    break;
                case EventTriggerType.EndDrag:
                    GlobalOnEndDrag.AddListener(callback);
                    break;
                
                default:
                    break;
            }
        }

        public static void RemoveGlobalListener(EventTriggerType eventType, UnityAction<PointerEventData> callback)
        {
            switch (eventType)
            {
                case EventTriggerType.BeginDrag:
                    GlobalOnBeginDrag.RemoveListener(callback);
                    break;
                case EventTriggerType.Drag:
                    GlobalOnDrag.RemoveListener(callback);
                    break;
                case EventTriggerType.EndDrag:
                    GlobalOnEndDrag.RemoveListener(callback);
                    break;

                default:
                    break;
            }
        }

        private static void InvokeGlobalListener(EventTriggerType eventType, PointerEventData eventData)
        {
            switch (eventType)
            {
                case EventTriggerType.BeginDrag:
                    GlobalOnBeginDrag.Invoke(eventData);
                    break;
                case EventTriggerType.Drag:
                    GlobalOnDrag.Invoke(eventData);
                    break;
                case EventTriggerType.EndDrag:
                    GlobalOnEndDrag.Invoke(eventData);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Runs every entry whose type matches, in list order, and skips entries with a null
        /// callback.
        /// </summary>
        void Execute(EventTriggerType id, BaseEventData eventData)
		{
			for (int i = 0, imax = triggers.Count; i < imax; ++i)
			{
				EventTrigger.Entry ent = triggers[i];
				if (ent.eventID == id && ent.callback != null)
				{
					ent.callback.Invoke(eventData);
				}
			}
		}

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // Set before any listener runs, so handlers and click checks already see the drag.
            IsDragHappened = true;

			Execute(EventTriggerType.BeginDrag, eventData);

            if (InvokeGlobalDragEvents)
            {
                InvokeGlobalListener(EventTriggerType.BeginDrag, eventData);
            }
        }

        public override void OnDrag(PointerEventData eventData)
        {
			Execute(EventTriggerType.Drag, eventData);

            if (InvokeGlobalDragEvents)
            {
                InvokeGlobalListener(EventTriggerType.Drag, eventData);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            IsDragHappened = false;

			Execute(EventTriggerType.EndDrag, eventData);

            if (InvokeGlobalDragEvents)
            {
                InvokeGlobalListener(EventTriggerType.EndDrag, eventData);
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (IsDragHappened)
            {
                return;
            }

			// Reads the camera orbit controller singleton and ignores clicks while it reports a
			// transition.
			if (Camera.CameraOrbitController.Instance.IsInTransition)
			{
				return;
			}

            if (!IsEnable)
            {
                return;
            }

            // Every button except the right one reaches the PointerClick entries.
            if (eventData.button != PointerEventData.InputButton.Right)
            {
                Execute(EventTriggerType.PointerClick, eventData);
            }
		}

        public void SetActive(bool value)
		{
			enabled = value;
            IsEnable = value;
        }

        public void SetInvokeGlobalDragEvents(bool state)
        {
            InvokeGlobalDragEvents = state;
        }
    }
}
