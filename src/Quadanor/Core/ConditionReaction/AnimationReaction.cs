/*
 * Plays an Animation component when the reaction fires. If a clip is given, it is swapped in
 * first. Nothing plays unless the component's object is active in the hierarchy.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	public class AnimationReaction : DelayedReaction
	{
		public Animation animationComponent;
		public AnimationClip animationClip;

		protected override void ImmediateReaction()
		{
			// An inactive object cannot play, so the reaction logs a warning and stops here.
			if (!this.animationComponent.gameObject.activeInHierarchy)
			{
				Debug.LogWarning(this.animationComponent.gameObject.name + " is disabled");
				return;
			}

			// With no clip set, Play uses the clip the component already has.
			if (this.animationClip != null)
			{
				this.animationComponent.clip = this.animationClip;
			}

			Debug.Log(this.animationComponent.gameObject.name + ": " + this.animationComponent.clip.name);

			this.animationComponent.Play();
		}
	}
}
