/*
 * Decides the eye color puzzle. CheckPuzzle, which each ray calls after it finishes moving, marks
 * the puzzle solved and fires OnSolved once every ray in Rays sits in a socket of its own color;
 * an empty list counts as solved. It also holds the selected ray and the flag that blocks clicks
 * during a move.
 */
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Data;
using Quadanor.Riddlord.Inventory;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    public class EyeColorPuzzleSolver : Singleton<EyeColorPuzzleSolver>
    {
        public bool IsSolved;

        public UnityEvent OnSolved;

        public List<EyeColorRay> Rays;
        public EyeColorRay CurrentRay;

        public LayerMask SocketLayerMask;
        public Camera RaycastCamera;

        public bool IsRayInTransition;

        public void CheckPuzzle()
        {
            foreach (var ray in Rays)
            {
                if (!ray.IsInCorrectSocket())
                    return;
            }

            IsSolved = true;

            if (OnSolved != null) OnSolved.Invoke();
        }
    }
}
