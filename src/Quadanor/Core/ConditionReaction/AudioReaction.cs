/*
 * Assigns a track to a TrackPlayer and plays it with the set delay. The whole reaction is skipped
 * while the saver reports that a load is running, so replayed reactions stay silent.
 */
using Quadanor.Core.Audio;
using Quadanor.Core.Saver;
using UnityEngine;
namespace Quadanor.Core.ConditionReaction
{
	public class AudioReaction : Reaction
	{
		public TrackPlayer player;
		public ScriptableTrack track;
		public float delay;
		protected override void ImmediateReaction()
		{
			if (Quadanor.Core.Saver.Saver.isLoading) return;
			player.Track = track;
			player.Play(delay);
		}
	}
}
