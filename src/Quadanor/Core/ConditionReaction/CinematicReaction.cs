/*
 * Starts a VideoPlayer when the reaction fires. If none is assigned, or it has been destroyed, it
 * logs a warning instead.
 */
using UnityEngine;
using UnityEngine.Video;

namespace Quadanor.Core.ConditionReaction
{
	public class CinematicReaction : Reaction
	{
		public VideoPlayer player;

		protected override void ImmediateReaction()
		{
			if (player)
			{
				player.Play();
			}
            else Debug.LogWarning("CinematicReaction: VideoPlayer == null");
		}
	}
}
