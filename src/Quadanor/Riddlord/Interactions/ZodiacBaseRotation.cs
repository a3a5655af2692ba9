using System.Collections;
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    /// <summary>
    /// The zodiac base: follows CircularRotationSnapping's steps about its local Y axis and keeps the snapped angle.
    /// </summary>
    public class ZodiacBaseRotation : MonoBehaviour
    {
        public static ZodiacBaseRotation Instance;

        public float SnappingStep = 30;
        public float SnapAngle;

        private void Awake()
        {
            Instance = this;
        }

        private void OnEnable()
        {
            CircularRotationSnapping.Turn += OnTurn;
        }

        private void OnDisable()
        {
            CircularRotationSnapping.Turn -= OnTurn;
        }

        private void OnTurn(int direction)
        {
            SetAngle(SnapAngle + direction * SnappingStep);
        }

        private void SetAngle(float angle)
        {
            SnapAngle = Core.Mathl.Mod((int)angle, 360);
            transform.localEulerAngles = new Vector3(0, SnapAngle, 0);
        }

        /// <summary>
        /// Snaps back to 0 degrees at once, so callers read the new angle; the base turns back after the delay.
        /// </summary>
        public void ResetRotation(float delay)
        {
            SnapAngle = 0;
            StartCoroutine(ResetRotationCoroutine(delay));
        }

        private IEnumerator ResetRotationCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            SetAngle(0);
        }
    }
}
