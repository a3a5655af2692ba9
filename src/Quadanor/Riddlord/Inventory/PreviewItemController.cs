using System.Collections;
using Quadanor.Core;
using UnityEngine;

namespace Quadanor.Riddlord.Inventory
{
    /// <summary>
    /// Sits on the previewed item; the rotation and scale it wakes with are the ones a reset
    /// returns to.
    /// </summary>
    public class PreviewItemController : Singleton<PreviewItemController>
    {
        private Quaternion m_initialRotation;
        private Vector3 m_initialScale;
        private Coroutine m_resetCoroutine;

        protected override void Awake()
        {
            base.Awake();
            m_initialRotation = transform.localRotation;
            m_initialScale = transform.localScale;
        }

        /// <summary>
        /// Turns and scales the item back over the duration (scaled time); zero resets at once.
        /// </summary>
        public void ResetItemRotationAndScale(float duration = 1f)
        {
            if (m_resetCoroutine != null)
            {
                StopCoroutine(m_resetCoroutine);
            }

            m_resetCoroutine = StartCoroutine(ResetRotationAndScale(duration));
        }

        private IEnumerator ResetRotationAndScale(float duration)
        {
            Quaternion startRotation = transform.localRotation;
            Vector3 startScale = transform.localScale;

            for (float time = 0f; time < duration; time += Time.deltaTime)
            {
                transform.localRotation = Quaternion.Slerp(startRotation, m_initialRotation, time / duration);
                transform.localScale = Vector3.Lerp(startScale, m_initialScale, time / duration);
                yield return null;
            }

            transform.localRotation = m_initialRotation;
            transform.localScale = m_initialScale;
        }
    }
}
