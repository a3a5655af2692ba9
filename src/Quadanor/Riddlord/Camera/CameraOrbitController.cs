using System.Collections;
using UnityEngine;

namespace Quadanor.Riddlord.Camera
{
    /// <summary>
    /// Sits on the camera and moves it: to the orbit of the active center or to a fixed snapshot.
    /// IsInTransition is true while the camera is on its way.
    /// </summary>
    public class CameraOrbitController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last controller to wake is the one used.
        /// </summary>
        public static CameraOrbitController Instance;

        /// <summary>
        /// Seconds the camera takes to reach a newly activated orbit center.
        /// </summary>
        public float TransitionTime = 1f;

        private CameraOrbitCenter m_orbitCenter;
        private Coroutine m_moveCoroutine;

        public bool IsInTransition { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        private void LateUpdate()
        {
            // Between transitions the camera stays on the active orbit, so radius and YMin changes
            // show at once.
            if (!IsInTransition && m_orbitCenter != null)
            {
                transform.position = m_orbitCenter.CameraPosition;
                transform.rotation = m_orbitCenter.CameraRotation;
            }
        }

        /// <summary>
        /// Leaves any orbit and moves the camera to the snapshot's pose over time seconds; zero
        /// places it at once.
        /// </summary>
        public void ActivateSnapshot(Snapshot snapshot, float time)
        {
            m_orbitCenter = null;
            MoveTo(snapshot.transform.position, snapshot.transform.rotation, time);
        }

        public void ActivateOrbitCenter(CameraOrbitCenter orbitCenter)
        {
            m_orbitCenter = orbitCenter;
            MoveTo(orbitCenter.CameraPosition, orbitCenter.CameraRotation, TransitionTime);
        }

        private void MoveTo(Vector3 position, Quaternion rotation, float time)
        {
            if (m_moveCoroutine != null)
            {
                StopCoroutine(m_moveCoroutine);
            }

            m_moveCoroutine = StartCoroutine(Move(position, rotation, time));
        }

        private IEnumerator Move(Vector3 position, Quaternion rotation, float time)
        {
            IsInTransition = true;
            Vector3 startPosition = transform.position;
            Quaternion startRotation = transform.rotation;

            for (float elapsed = 0f; elapsed < time; elapsed += Time.deltaTime)
            {
                transform.position = Vector3.Lerp(startPosition, position, elapsed / time);
                transform.rotation = Quaternion.Slerp(startRotation, rotation, elapsed / time);
                yield return null;
            }

            transform.position = position;
            transform.rotation = rotation;
            IsInTransition = false;
        }
    }
}
