/*
 * A lazily created single instance reads each volume straight from PlayerPrefs on every get, so
 * nothing is cached; each setter writes and saves before raising its event, so listeners that read
 * the property see the new value.
 */
using Quadanor.Core.Events;
using UnityEngine;

namespace Quadanor.Core.Settings
{
    /// <summary>
    /// Sound and music volumes (0 to 1, default 1), kept in PlayerPrefs. Setting a volume raises its event with
    /// the new value.
    /// </summary>
    public class AudioSettings
    {
        private const string SoundVolumeKey = "SoundVolume";
        private const string MusicVolumeKey = "MusicVolume";

        private static AudioSettings instance;

        public EventFloat OnSoundVolumeChanged = new EventFloat();
        public EventFloat OnMusicVolumeChanged = new EventFloat();

        public static AudioSettings GetInstance()
        {
            if (instance == null)
            {
                instance = new AudioSettings();
            }
            return instance;
        }

        public float SoundVolume
        {
            get { return PlayerPrefs.GetFloat(SoundVolumeKey, 1f); }
            set
            {
                // The value is stored as given, with no clamping to the 0 to 1 range.
                PlayerPrefs.SetFloat(SoundVolumeKey, value);
                PlayerPrefs.Save();
                OnSoundVolumeChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Works like SoundVolume, with its own key and event.
        /// </summary>
        public float MusicVolume
        {
            get { return PlayerPrefs.GetFloat(MusicVolumeKey, 1f); }
            set
            {
                PlayerPrefs.SetFloat(MusicVolumeKey, value);
                PlayerPrefs.Save();
                OnMusicVolumeChanged.Invoke(value);
            }
        }
    }
}
