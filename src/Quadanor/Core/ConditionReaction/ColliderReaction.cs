/*
 * Depending on destroy, either destroys the target Collider or sets its enabled flag; a missing
 * collider makes the reaction do nothing.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	public class ColliderReaction : DelayedReaction
	{
		public Collider collider;

		public bool enabledState;
		public bool destroy;

		protected override void ImmediateReaction()
		{
			if (this.collider == null)
			{
				return;
			}
			if (this.destroy)
			{
				Destroy(this.collider);
			}
			else
			{
				this.collider.enabled = this.enabledState;
			}
		}
	}
}
