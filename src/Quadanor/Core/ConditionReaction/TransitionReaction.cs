/*
 * Asks the TransitionManager singleton to transition to the configured Scenes value when the
 * reaction fires; SpecificInit performs no setup.
 */
using Quadanor.Riddlord.Managers;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction {

    public class TransitionReaction : DelayedReaction
    {
        public TransitionManager.Scenes Scene;

        protected override void SpecificInit()
        {
            
        }

        protected override void ImmediateReaction()
        {
            Singleton<TransitionManager>.Instance.Transition(Scene);
        }
    }
}
