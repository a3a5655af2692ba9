// Stand-in for the engine's EventSystem and pointer event data, written for this project. No input module runs:
// a host or test fills a PointerEventData and delivers it with ExecuteEvents.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> s_enabled = new List<EventSystem>();

        static EventSystem() { Engine.ResetHooks += () => s_enabled.Clear(); }

        public static EventSystem current => s_enabled.Count > 0 ? s_enabled[0] : null;

        public int pixelDragThreshold { get; set; } = 10;

        void OnEnable() { s_enabled.Add(this); }

        void OnDisable() { s_enabled.Remove(this); }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public InputButton button { get; set; }

        public bool dragging { get; set; }

        public int clickCount { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public Vector3 worldPosition;
    }
}
