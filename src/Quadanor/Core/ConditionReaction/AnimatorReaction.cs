/*
 * Fires a named Animator trigger. The name is hashed once in SpecificInit, so each reaction passes
 * an int instead of a string.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	public class AnimatorReaction : DelayedReaction
	{
		public Animator animator;
		public string trigger;

		private int triggerHash;

		protected override void SpecificInit()
		{
			triggerHash = Animator.StringToHash(trigger);
		}

		protected override void ImmediateReaction()
		{
			animator.SetTrigger(triggerHash);
		}
	}
}
