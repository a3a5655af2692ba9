/*
 * Turns drags on one second-stage piece into row or column moves on CylinderFocusStageTwoSolver.
 * Pointer deltas are summed until they pass a threshold; then the dominant axis picks the move and
 * the sum starts again. Drags are ignored while a move animates or after solving.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class CylinderFocusStageTwoDetail : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Transform Transform;
        public Vector2 Drag;
        public UnityEvent PlayRotationSound;
        public float m_dragThreshold;

        private void Awake()
        {
            Transform = GetComponent<Transform>();
        }

        private void Start()
        {
            // Assigned here, so this value replaces any threshold set in the inspector.
            m_dragThreshold = 5f;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Drag = Vector2.zero;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (CylinderFocusStageTwoSolver.Instance.IsInTransition || CylinderFocusStageTwoSolver.Instance.IsSolved) return;

            Drag += eventData.delta;
            if (Drag.magnitude > m_dragThreshold)
            {
                if (PlayRotationSound != null)
                {
                    PlayRotationSound.Invoke();
                }

                // For example, deltas (3,1) then (3,1) sum to (6,2), about 6.3 long, which passes
                // 5; x dominates, so the row is reversed. For a vertical move, the sign of y sets
                // the direction.
                if (Mathf.Abs(Drag.x) > Mathf.Abs(Drag.y))
                {
                    CylinderFocusStageTwoSolver.Instance.RotateHorizontally(this);
                }
                else
                {
                    CylinderFocusStageTwoSolver.Instance.RotateVertically(this, Mathf.Sign(Drag.y));
                }

                Drag = Vector2.zero;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
