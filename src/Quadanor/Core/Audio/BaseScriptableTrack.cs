/*
 * Asset base for audio tracks, holding a 0–1 volume, candidate clips and an abstract Play.
 */
using System;
using UnityEngine;

namespace Quadanor.Core.Audio
{
    public abstract class BaseScriptableTrack : ScriptableObject {

        [Range(0f, 1f)]
        public float Volume;

        public AudioClip[] Tracks;

        public abstract void Play(AudioSource source, float Delay = 0);
    }
}
