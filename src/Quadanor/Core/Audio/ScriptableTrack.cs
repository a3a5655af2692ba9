/*
 * A track asset that copies its volume, pitch and loop flag onto the source and starts it after
 * Delay seconds.
 */
using System;
using UnityEngine;

namespace Quadanor.Core.Audio
{
    [CreateAssetMenu(menuName = "ScriptableTracks/Track")]
    public class ScriptableTrack : BaseScriptableTrack
    {
        [Range(0f, 2f)]
        public float Pitch;
        public bool Loop;

        public override void Play(AudioSource source, float Delay = 0f)
        {

            // Random.Range excludes the upper int bound, so the index runs from 0 to Length-1. An
            // empty Tracks array throws here.
            source.clip = Tracks[UnityEngine.Random.Range(0, Tracks.Length)];
            source.volume = Volume;
            source.pitch = Pitch;
            source.loop = Loop;

            source.PlayDelayed(Delay);
        }
    }
}
