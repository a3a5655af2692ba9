/*
 * Enables or disables a Behaviour component to match enabledState when the delayed reaction fires.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	public class BehaviourReaction : DelayedReaction
	{
		public Behaviour behaviour;
		public bool enabledState;

		protected override void ImmediateReaction()
		{
			this.behaviour.enabled = enabledState;
		}
	}
}
