/*
 * Wobbles an object's local rotation around its starting angles with Perlin noise, easing the
 * wobble in after Start and out when SetActive(false) is called.
 */
using UnityEngine;
namespace Quadanor.Riddlord.Interactions
{
    public class PerlinNoiseRotation : MonoBehaviour
    {
        public bool State;
        public float Amplitude;
        public Vector3 ScaleByAxis = Vector3.one;
        public Vector3 SpeedByAxis;
        public float Speed = 1;
        public float FadeSpeed = 1;

        private Transform m_transform;
        private Vector3 m_staringRotation;

        private void Awake()
        {
            m_transform = transform;
            m_staringRotation = m_transform.localEulerAngles;
        }

        private void Start()
        {
            State = true;
        }
        private void Update()
        {
            // Exponential approach: each frame closes deltaTime * FadeSpeed of the gap, e.g. a
            // sixtieth per frame at FadeSpeed 1 and 60 frames per second. Amplitude therefore
            // nears its target but does not reach it exactly.
            Amplitude = Mathf.Lerp(Amplitude, State ? 1f : 0f, Time.deltaTime * FadeSpeed);
            // Offsets are in degrees; each axis swings within roughly plus or minus ScaleByAxis
            // times Amplitude.
            m_transform.localEulerAngles = m_staringRotation + new Vector3(ScaleByAxis.x * ((Mathf.PerlinNoise((Time.time * SpeedByAxis.x), 0) * 2) - 1),
                                                                       ScaleByAxis.y * ((Mathf.PerlinNoise((Time.time * SpeedByAxis.y), 0) * 2) - 1),
                                                                       ScaleByAxis.z * ((Mathf.PerlinNoise((Time.time * SpeedByAxis.z), 0) * 2) - 1)) * Amplitude;

        }

        public void SetActive(bool state)
        {
            State = state;
        }
    }
}
