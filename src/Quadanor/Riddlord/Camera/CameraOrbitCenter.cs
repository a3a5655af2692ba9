using System.Collections;
using UnityEngine;

namespace Quadanor.Riddlord.Camera
{
    /// <summary>
    /// The point an area's camera orbits. Its rotation sets the view direction, Radius times the
    /// multiplier the distance, and YMin the lowest vertical angle the camera may take.
    /// </summary>
    public class CameraOrbitCenter : MonoBehaviour
    {
        public float Radius = 5f;
        public float YMin;

        private float m_radiusMultiplier = 1f;

        internal Quaternion CameraRotation
        {
            get
            {
                Vector3 angles = transform.eulerAngles;
                float pitch = Mathf.Clamp(Mathf.DeltaAngle(0f, angles.x), YMin, 90f);
                return Quaternion.Euler(pitch, angles.y, 0f);
            }
        }

        internal Vector3 CameraPosition
        {
            get { return transform.position + CameraRotation * new Vector3(0f, 0f, -Radius * m_radiusMultiplier); }
        }

        /// <summary>
        /// After the delay (scaled time) the camera flies to this center and its area, named after
        /// this object, is announced.
        /// </summary>
        public void ActivateThisOrbitCenter(float delay)
        {
            StartCoroutine(ActivateAfterDelay(delay));
        }

        private IEnumerator ActivateAfterDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            CameraOrbitController.Instance.ActivateOrbitCenter(this);
            ActiveObjectResolver.Instance.OnActiveObjectChanged.Invoke(name);
        }

        /// <summary>
        /// Scales the orbit distance; an active orbit follows it on the next frame.
        /// </summary>
        public void SetRadiusMultiplier(float multiplier)
        {
            m_radiusMultiplier = multiplier;
        }
    }
}
