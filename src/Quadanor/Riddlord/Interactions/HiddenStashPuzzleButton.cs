/*
 * A physical button of the hidden-stash keypad. Clicks are forwarded to HiddenStashPuzzleSolver
 * until it is solved, and the Pressed property animates the button between its pressed and
 * released local heights.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
namespace Quadanor.Riddlord.Interactions
{
    public class HiddenStashPuzzleButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private bool m_pressed;

        public bool Pressed { get { return m_pressed; }
                            set {
                                // Only a real change restarts the animation, and any running move
                                // is stopped first, so two coroutines never fight over the height.
                                if (m_pressed != value)
                                {
                                    m_pressed = value;

                                    if (m_repositioningCoroutineInstance != null)
                                        StopCoroutine(m_repositioningCoroutineInstance);

                                    float y = m_pressed ? -0.377f : -0.4013091f;
                                    m_repositioningCoroutineInstance = StartCoroutine (RepositioningCoroutine (y));
                                }
                            }
        }

        private Coroutine m_repositioningCoroutineInstance;

        private Transform m_transform;
        private void Awake()
        {
            m_transform = GetComponent<Transform>();
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (HiddenStashPuzzleSolver.Instance.IsSolved)
                return;

            HiddenStashPuzzleSolver.Instance.OnButtonClick(this);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }
        public void OnPointerUp(PointerEventData eventData)
        {

        }
        private IEnumerator RepositioningCoroutine(float y)
        {
            float lerp = 0;
            float speed = 1;
            while (lerp != 1.0f)
            {
                lerp = Mathf.Clamp(lerp + (Time.deltaTime * speed), 0.0f, 1.0f);
                // Each frame moves y by a growing fraction of the remaining gap. The motion eases
                // out and lands on y when lerp reaches 1, after about one second.
                m_transform.localPosition = new Vector3(m_transform.localPosition.x, Mathf.Lerp(m_transform.localPosition.y, y, lerp), m_transform.localPosition.z);
                yield return null;
            }
        }

    }
}
