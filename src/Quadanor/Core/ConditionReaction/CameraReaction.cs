/*
 * Moves the camera when the reaction fires. With a Snapshot assigned, it applies that snapshot
 * through the CameraOrbitController singleton; otherwise it activates the given orbit center or,
 * with activation off, only changes its radius multiplier.
 */
using Quadanor.Riddlord.Camera;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Quadanor.Core.ConditionReaction {

	public class CameraReaction : DelayedReaction
    {
        public Transform Target;
        public CameraOrbitCenter CameraOrbit;
        public Snapshot Snapshot;
        public bool ActivateOrbitCenter = true;
        public float RadiusMultiplier = 1f;

        private CameraOrbitController m_cameraOrbitController;

        protected override void SpecificInit()
        {
            
        }

        protected override void ImmediateReaction()
        {
            // Looked up on each reaction rather than in SpecificInit; Target serves only as the
            // context object of the error logs.
            m_cameraOrbitController = CameraOrbitController.Instance;
            // Only logs; without a controller the snapshot is not applied.
            if (m_cameraOrbitController == null)
            {
                Debug.LogError("m_cameraOrbitController not specified!!!! SCENE: " + SceneManager.GetActiveScene().name, Target);
            }

            if (Snapshot)
            {
                if (m_cameraOrbitController != null)
                {
                    // Applied with 0 as the second argument.
                    m_cameraOrbitController.ActivateSnapshot(Snapshot, 0f);
                }
            }
            else
            {
				// Without an orbit center there is nothing to activate or scale.
				if (CameraOrbit == null)
                {
                    Debug.LogError("CameraOrbit not specified!!!! SCENE: " + SceneManager.GetActiveScene().name, Target);
                    return;
                }

                if (ActivateOrbitCenter)
                {
                    // Passes the delay value inherited from DelayedReaction; RadiusMultiplier is
                    // not applied on this path.
                    CameraOrbit.ActivateThisOrbitCenter(delay);
                }
                else
                {
                    // A multiplier of exactly 1 skips the call, leaving the current radius as it
                    // is.
                    if (RadiusMultiplier != 1f)
                    {
                        CameraOrbit.SetRadiusMultiplier(RadiusMultiplier);
                    }
                }
            }
        }
    }
}
