/*
 * Holds a scene name and a delay for the inspector; firing the reaction only logs an error to the
 * Unity console.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    public class SceneReaction : Reaction
    {
        public float delay;
        public string sceneName;

        protected override void SpecificInit()
        {
        }

        protected override void ImmediateReaction()
        {
            Debug.LogError("Please, connect your game Scene Contoller to this reaction!");
        }
    }
}
