/*
 * Runs the first stage of the cylinder puzzle. On wake it keeps the first piece's rotation as the
 * reference and gives every other piece a random z angle. The drag handlers call CheckPuzzle when
 * a drag ends. Once all pieces' angles agree within 15 degrees, it marks the puzzle solved, fires
 * OnSolved, resets the preview item and eases each piece back to the reference rotation.
 */
using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class CylinderFocusSolver : Singleton<CylinderFocusSolver>
    {
        public UnityEvent OnSolved;
        public bool IsSolved;

        public Transform[] Details;
        public Transform Container;
        public Material DetailsMaterial;

        private Quaternion m_defaultDetailRotation;

        protected override void Awake()
        {
            // Details[0] is never scrambled, so its starting rotation is both the reference and
            // the pose that AlignDetails returns every piece to.
            m_defaultDetailRotation = Details[0].localRotation;
            for (int i = 1; i < Details.Length; i++)
            {
                Transform detail = Details[i];
                detail.localEulerAngles = new Vector3(detail.localEulerAngles.x, detail.localEulerAngles.y, Random.Range(0f, 360f));
            }
        }
        private void Start()
        {
            DetailsMaterial.SetFloat("_DissolveAmount", 0f);
        }

        public void CheckPuzzle()
        {
            if (IsSolved) return;

            float min = 180;
            float max = -180;
            for (int i = 0; i < Details.Length; i++)
            {
                // Euler angles read back in the 0–360 range, so values above 180 are moved into
                // -180..180. For example, 350 becomes -10, which sits 14 degrees from 4 instead of
                // 346.
                float rotation = Details[i].localEulerAngles.y;
                if (rotation < -180)
                {
                    rotation = rotation + 360;
                }
                else if (rotation > 180)
                {
                    rotation = rotation - 360;
                }

                if (rotation < min) min = rotation;
                if (rotation > max) max = rotation;
            }

            float difference = Mathf.Abs(max - min);
            if (difference > -15 && difference < 15)
            {
                IsSolved = true;

                if (OnSolved != null) OnSolved.Invoke();

                PreviewItemController.Instance.ResetItemRotationAndScale();
                StartCoroutine(AlignDetails());
            }
        }

        IEnumerator AlignDetails()
        {
            float lerp = 0f;
            float speed = 1f;
            while (lerp != 1f)
            {
                // Each frame slerps from the current rotation with a growing t, which eases the
                // motion. t clamps to exactly 1 after about one second, and that ends the loop.
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);
                foreach (var detail in Details)
                {
                    detail.localRotation = Quaternion.Slerp(detail.localRotation, m_defaultDetailRotation, lerp);
                }
                yield return null;
            }
        }
    }
}
