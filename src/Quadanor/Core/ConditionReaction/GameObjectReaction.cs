/*
 * Activates or deactivates a target GameObject and ignores a null target. The field hides the
 * inherited gameObject property, so this.gameObject here means the target, not the reaction's own
 * object.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	public class GameObjectReaction : DelayedReaction
	{
		public GameObject gameObject;
		public bool activeState;

		protected override void ImmediateReaction()
		{
			if (this.gameObject != null)
			{
				this.gameObject.SetActive(activeState);
			}
		}
	}
}
