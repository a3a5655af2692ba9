/*
 * Reparents child under parent. With worldPositionStays true it keeps its world pose; with false
 * it keeps its local values.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	public class SetParentReaction : DelayedReaction
	{
		public Transform parent;
		public Transform child;
		public bool worldPositionStays = true;

		protected override void ImmediateReaction()
		{
			child.SetParent(parent, worldPositionStays);
		}
	}
}
