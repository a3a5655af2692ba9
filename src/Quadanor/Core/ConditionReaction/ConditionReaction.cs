/*
 * Writes the stored satisfied value into the target Condition when the reaction fires.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	public class ConditionReaction : Reaction
	{
		public Condition condition;
		public bool satisfied;

		protected override void ImmediateReaction()
		{
			this.condition.satisfied = this.satisfied;
		}
	}
}
