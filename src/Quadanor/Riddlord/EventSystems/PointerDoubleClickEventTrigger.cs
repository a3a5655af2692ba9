/*
 * Raises OnPointerDoubleClickEvent when a pointer event arrives with a click count of exactly two.
 * The BaseEventData signature lets the method be wired as an EventTrigger callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Quadanor.Core.Events;

namespace Quadanor.Riddlord.EventSystems
{
    /// <summary>
    /// Класс для обработки двойного нажатия
    /// </summary>
    public class PointerDoubleClickEventTrigger : MonoBehaviour
    {
        public EventPointerEventData OnPointerDoubleClickEvent = new EventPointerEventData();

        public void OnPointerDoubleClick(BaseEventData baseEventData)
        {
            PointerEventData pointerEventData = (PointerEventData)baseEventData;

            // A third quick click reports a count of 3 and does not fire the event again.
            if (pointerEventData.clickCount == 2)
            {
                if (OnPointerDoubleClickEvent != null)
                {
                    OnPointerDoubleClickEvent.Invoke(pointerEventData);
                }
            }
        }
    }
}
