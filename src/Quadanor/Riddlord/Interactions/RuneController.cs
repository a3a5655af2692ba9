using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    /// <summary>
    /// A rune of the zodiac puzzle. On the base it sits at CurrentAngleOnBase; it is on its correct position when
    /// that angle turned by the base's angle equals CorrectAngle (modulo 360).
    /// </summary>
    public class RuneController : MonoBehaviour
    {
        public float RightSnapAngle;
        public float CorrectAngle;
        public int positionOnBase;
        public float CurrentAngleOnBase;
        public int SlotIndex;
        public Collider myCollider;
        public bool IsOnCorrectPosition;

        /// <summary>
        /// Puts the rune onto the base at its slot and angle.
        /// </summary>
        public void shuffle()
        {
            SlotIndex = positionOnBase;
            Reset();
        }

        public void CheckState(float baseSnapAngle)
        {
            IsOnCorrectPosition = Core.Mathl.Mod(Mathf.RoundToInt(CurrentAngleOnBase + baseSnapAngle), 360) == Core.Mathl.Mod(Mathf.RoundToInt(CorrectAngle), 360);
        }

        /// <summary>
        /// Returns the rune onto the base at its current angle.
        /// </summary>
        public void Reset()
        {
            transform.SetParent(ZodiacBaseRotation.Instance.transform, false);
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = new Vector3(0, CurrentAngleOnBase, 0);
        }

        public void DisableEmission()
        {
            GetComponentInChildren<MeshRenderer>().material.DisableKeyword("_EMISSION");
        }
    }
}
