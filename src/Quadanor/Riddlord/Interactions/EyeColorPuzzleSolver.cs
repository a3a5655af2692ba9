using Quadanor.Common.Loading;
using Quadanor.Common.UI;
using Quadanor.Core;
using Quadanor.Core.Camera;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Dialogues;
using Quadanor.DecisionSystem.Data;
using Quadanor.DecisionSystem.Game;
using Quadanor.Riddlord.Cutscenes;
using Quadanor.Riddlord.Data;
using Quadanor.Riddlord.Inventory;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    /// <summary>
    /// Solved when every ray sits in a socket of its colour.
    /// </summary>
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
                // An empty socket counts as wrong, so all rays must be placed.
                if (!ray.IsInCorrectSocket())
                    return;
            }

            IsSolved = true;

            if (OnSolved != null) OnSolved.Invoke();
        }
    }
}
