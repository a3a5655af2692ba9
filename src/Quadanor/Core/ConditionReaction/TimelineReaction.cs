/*
 * Starts the assigned PlayableDirector's timeline when the reaction fires; SpecificInit performs
 * no setup.
 */
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Playables;

namespace Quadanor.Core.ConditionReaction {

    public class TimelineReaction : DelayedReaction
    {
        public PlayableDirector Director;

        protected override void SpecificInit()
        {
            
        }

        protected override void ImmediateReaction()
        {
            Director.Play();
        }
    }
}
