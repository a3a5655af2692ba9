/*
 * Represents one clickable piece of the color flower body puzzle. A click is forwarded to the
 * ColorFlowerBodySolver singleton unless the puzzle is solved or the piece is already placed. The
 * solver then drives IsSelected, which animates the piece between a 1.5 scale and the scale
 * captured in Start. The solver also reads Base, Type, Order and PlacementAnimation to decide
 * whether the piece is placed, and sets IsPlaced when it is.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class ColorFlowerBodyElement : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public bool Base;
        public AnimationClip PlacementAnimation;
        public bool IsPlaced;
        public ColorFlowerElementType Type;
        public int Order;
        
        [SerializeField]
        private Transform m_transform;
        /// <summary>
        /// Looks up the Transform on first use when none was assigned in the inspector, then keeps
        /// it.
        /// </summary>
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
        private Collider m_collider;
        public Collider Collider
        {
            get
            {
                if(m_collider == null)
                {
                    m_collider = GetComponent<Collider>();
                }

                return m_collider;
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
                // Only a real change restarts the animation. The running scale coroutine is
                // stopped first, so two coroutines do not write localScale at once.
                if(m_isSelected != value)
                {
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
            if(ColorFlowerBodySolver.Instance.IsSolved | IsPlaced){return;}
            
            ColorFlowerBodySolver.Instance.OnElementClick(this);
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
            // lerp grows by deltaTime each frame, so with speed 1 the animation lasts about one
            // second; at 60 fps the first step is about 0.017. Each frame blends from the current
            // scale rather than a fixed start, so the change is fast at first and then slows. The
            // clamp to exactly 1 ends the loop on the target scale.
            float lerp = 0;
            float speed = 1;
            Vector3 targetScale = state ? Vector3.one * 1.5f : m_defaultScale;
            while(lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0f, 1f);
                Transform.localScale = Vector3.Lerp(Transform.localScale, targetScale, lerp);
                yield return null;
            }
            m_selectionCoroutineInstance = null;
        }
    }
}
