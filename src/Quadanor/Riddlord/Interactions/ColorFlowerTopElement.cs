/*
 * Represents one loose piece of the color flower top puzzle. A click, ignored once the piece is
 * placed, goes to the ColorFlowerTopSolver singleton, which sets IsSelected. Selection scales the
 * piece up and enables PlacedCollider, the target slot, so the slot only accepts a placement while
 * this piece is selected. Place moves the piece onto that slot over about a second, reveals
 * PlacedMeshRenderer, asks the solver to check for completion and then destroys the piece.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class ColorFlowerTopElement : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public bool IsPlaced;
        public MeshRenderer PlacedMeshRenderer;
        public Collider PlacedCollider;

        [SerializeField]
        private Transform m_transform;
        public Transform Transform
        {
            get
            {
                if (m_transform == null)
                {
                    m_transform = GetComponent<Transform>();
                }

                return m_transform;
            }
        }
        
        [SerializeField]
        private bool m_isSelected;
        private Coroutine m_selectionCoroutineInstance;
        private Vector3 m_defaultScale;
        public bool IsSelected   
        {
            get
            {
                return m_isSelected;
            }

            set
            {               
                if(m_isSelected != value)
                {
                    // The slot collider follows the selection. When the solver clears its
                    // selection right after calling Place, the slot is disabled again.
                    PlacedCollider.enabled = value; // select allow to metch me
                    m_isSelected = value;
                    
                    if(m_selectionCoroutineInstance != null)
                    {
                        StopCoroutine(m_selectionCoroutineInstance);
                    }

                    m_selectionCoroutineInstance = StartCoroutine(SelectionCoroutine(value));
                }
            }
        }

        void Start()
        {
            m_defaultScale = Transform.localScale;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if(IsPlaced){return;}
            ColorFlowerTopSolver.Instance.OnElementClick(this);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {            
        }

        /// <summary>
        /// Lerps to the new size.
        /// </summary>
        /// <param name="state"> true - big, false - normal </param>
        /// <returns></returns>
        IEnumerator SelectionCoroutine(bool state)
        {
            float lerp = 0;
            float speed = 1;
            Vector3 targetScale = state ? Vector3.one * 1.5f : m_defaultScale;
            // lerp rises by deltaTime per frame for roughly one second. Blending from the current
            // scale each frame gives a fast start and a slow finish, and the clamp to exactly 1
            // ends the loop on the target scale.
            while(lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0f, 1f);
                Transform.localScale = Vector3.Lerp(Transform.localScale, targetScale, lerp);
                yield return null;
            }
            m_selectionCoroutineInstance = null;
        }

        public void Place()
        {
            IsPlaced = true;
            StartCoroutine(MoveCoroutine());
        }

        /// <summary>
        /// Lerps to the placed position and rotation.
        /// </summary>
        /// <returns></returns>
        IEnumerator MoveCoroutine()
        {
            // Start and target poses are captured once, so the move is a straight blend between
            // fixed endpoints. The target is the slot's own transform pose.
            Vector3 startPosition = Transform.position;
            Quaternion startRotation = Transform.rotation;
            Vector3 targetPosition = PlacedCollider.transform.position;
            Quaternion targetRotation = PlacedCollider.transform.rotation;
            float lerp = 0;
            float speed = 1;
            while(lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0f, 1f);
                Transform.position = Vector3.Lerp(startPosition, targetPosition, lerp);
                Transform.rotation = Quaternion.Lerp(startRotation, targetRotation, lerp);
                yield return null;
            }
            // The slot collider is turned off and the placed mesh shown before CheckPuzzle runs.
            // CheckPuzzle needs IsPlaced, which Place already set, on every element. The piece
            // destroys itself last.
            PlacedCollider.enabled = false;
            PlacedMeshRenderer.enabled = true;
            ColorFlowerTopSolver.Instance.CheckPuzzle();
            Destroy(gameObject);
        }
    }
}
