/*
 * Poses GameObject as AnimationClip looks at AnimationTime seconds, using Unity's SampleAnimation,
 * when the reaction fires; nothing keeps playing afterwards.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction {

    public class SampleAnimationReaction : DelayedReaction
    {
        public AnimationClip AnimationClip;
        public GameObject GameObject;
        public float AnimationTime;

        protected override void SpecificInit()
        {
            
        }

        protected override void ImmediateReaction()
        {
            AnimationClip.SampleAnimation(GameObject, AnimationTime);
        }
    }
}
