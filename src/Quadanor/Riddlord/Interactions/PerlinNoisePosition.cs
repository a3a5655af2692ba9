/*
 * Jiggles an object around its starting local position with smooth Perlin noise, and fades the
 * effect in or out when State changes. LateUpdate adds a per-axis offset each frame, while
 * SetActive and the State setter start a coroutine that ramps Amplitude between 0 and 1.
 */
using System.Collections;
using UnityEngine;
namespace Quadanor.Riddlord.Interactions
{
    public class PerlinNoisePosition : MonoBehaviour
    {
        public float Amplitude;
        public Vector3 ScaleByAxis = Vector3.one;
        public Vector3 SpeedByAxis;
        public float Speed = 1;

        public float FadeSpeed = 1;

        [SerializeField]
        private bool m_state;

        public bool State { get { return m_state; } set { if (m_state != value) {  m_state = value;

                    // A running fade is stopped, so only one coroutine drives Amplitude at a time.
                    if (m_setStateCoroutineInstance != null)
                        StopCoroutine(m_setStateCoroutineInstance);
                    m_setStateCoroutineInstance = StartCoroutine(SetStateCoroutine(m_state));
                }
            } }

        private Transform m_transform;
        private Vector3 m_staringPosition;


        private Coroutine m_setStateCoroutineInstance;
        private void Awake()
        {
            m_transform = transform;
            // Captured once; every offset is relative to this position.
            m_staringPosition = m_transform.localPosition;
        }

        private void LateUpdate()
        {
            // At zero amplitude the object is left where it last was.
            if (Mathf.Abs(Amplitude) == 0)
                return;

            // Mathf.PerlinNoise gives roughly 0 to 1, mapped here to -1 to 1. All three axes
            // sample the same noise row, so axes with equal SpeedByAxis move in step.
            m_transform.localPosition = m_staringPosition + new Vector3(ScaleByAxis.x * ((Mathf.PerlinNoise((Time.time * SpeedByAxis.x), 0) * 2) - 1),
                                                                       ScaleByAxis.y * ((Mathf.PerlinNoise((Time.time * SpeedByAxis.y), 0) * 2) - 1),
                                                                       ScaleByAxis.z * ((Mathf.PerlinNoise((Time.time * SpeedByAxis.z), 0) * 2) - 1)) * Amplitude;

        }


        private IEnumerator SetStateCoroutine(bool state)
        {
            float lerp = 0;
            while (lerp != 1.0f)
            {
                lerp = Mathf.Clamp(lerp + (Time.deltaTime * FadeSpeed), 0.0f, 1.0f);
                // Ramps between fixed ends, 0 to 1 or 1 to 0, rather than from the current
                // Amplitude; at FadeSpeed 2 a fade takes half a second.
                Amplitude = Mathf.Lerp(state ? 0f : 1f, state ? 1f : 0f, lerp);
                yield return null;
            }
            m_setStateCoroutineInstance = null;
        }
        public void SetActive (bool state)
        {
            State = state;
        }
    }
}
