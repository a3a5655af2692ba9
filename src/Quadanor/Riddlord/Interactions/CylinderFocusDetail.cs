/*
 * Turns one cylinder piece about its local z axis while the player drags it, playing the rotation
 * sound on every drag event and ignoring input once CylinderFocusSolver is solved. When the drag
 * ends it asks that solver to check the pieces, so the puzzle can only be solved on release.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class CylinderFocusDetail : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private Transform m_transform;
        public float RotationSpeed = 1f;
        public float Direction = 1f;

        public UnityEvent PlayRotationSound;

        void Awake()
        {
            m_transform = GetComponent<Transform>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (CylinderFocusSolver.Instance.IsSolved) return;

            if (PlayRotationSound != null)
            {
                PlayRotationSound.Invoke();
            }

            // The sign of this dot product flips the spin when the piece's forward points toward
            // world left, so the same vertical drag turns it the same visible way. For example, a
            // dot of -0.7 gives a sign of -1.
            Direction = Vector3.Dot(Vector3.right, m_transform.forward);
            m_transform.localEulerAngles = new Vector3(
                m_transform.localEulerAngles.x, 
                m_transform.localEulerAngles.y, 
                m_transform.localEulerAngles.z + eventData.delta.y * Time.deltaTime * RotationSpeed * Mathf.Sign(Direction));
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            CylinderFocusSolver.Instance.CheckPuzzle();
        }
    }
}
