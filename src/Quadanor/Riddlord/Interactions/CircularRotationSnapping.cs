using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    /// <summary>
    /// Turns the zodiac base in steps of 30 degrees (twelve slots). Each time the accumulated horizontal drag passes
    /// DragThreshold pixels it moves one step and raises Turn with the step's direction (1 or -1).
    /// </summary>
    public class CircularRotationSnapping : MonoBehaviour, IDragHandler, IEndDragHandler
    {
        public static CircularRotationSnapping Instance;

        /// <summary>
        /// Static, so listeners stay until removed.
        /// </summary>
        public static event Action<int> Turn;

        public float SnappingStep = 30;
        public float DragThreshold = 20;
        public float SnapAngle;

        private float m_drag;

        private void Awake()
        {
            Instance = this;
        }

        public void OnDrag(PointerEventData eventData)
        {
            m_drag += eventData.delta.x;

            if (Mathf.Abs(m_drag) > DragThreshold)
            {
                int direction = m_drag > 0 ? 1 : -1;
                m_drag = 0;
                SnapAngle = Core.Mathl.Mod((int)(SnapAngle + direction * SnappingStep), 360);
                if (Turn != null) Turn(direction);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            m_drag = 0;
        }
    }
}
