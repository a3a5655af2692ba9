/*
 * Plays a BaseScriptableTrack through this object's AudioSource and scales the track's volume by a
 * user setting from AudioSettings. OnEnable picks the sound or music setting by Type, subscribes
 * to its change event and applies it; OnDisable unsubscribes. Update deactivates the object after
 * a TurnOffAtTheEnd track ends. For Voice players it also lowers the music volume while the voice
 * plays. Play skips delayed playback while a save is loading.
 */
using Quadanor.Core.Settings;
using Quadanor.Core.Saver;
using UnityEngine;
using AudioSettings = Quadanor.Core.Settings.AudioSettings;

namespace Quadanor.Core.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class TrackPlayer : MonoBehaviour
    {
        public SoundType Type = SoundType.Sound;
    
        [HideInInspector]
        public AudioSource AudioSource;

        public BaseScriptableTrack Track;
        public bool TurnOffAtTheEnd;
        public bool PlayOnAwake;
        public int Delay;
        public bool Loop;

        public float Pitch;
        public float Volume;
        /// <summary>
        /// The user volume from AudioSettings, multiplied into the track's own volume.
        /// </summary>
        private float VolumeSetting;

        /// <summary>
        /// PlayTrack sets this flag. Update clears it once the source stops, but only when
        /// TurnOffAtTheEnd is set.
        /// </summary>
        public bool playing;


        /// <summary>
        /// Voice ducking state: whether the source played last frame, and the music volume saved
        /// when the voice began.
        /// </summary>
        private bool prevIsPlaying;
        private float prevMusicVolume;

        

        /// <summary>
        /// Awake runs before OnEnable, so a PlayOnAwake track starts before VolumeSetting is read.
        /// OnEnable's SetVolumePlayer then corrects the volume.
        /// </summary>
        private void Awake()
        {
            Init();
            if (PlayOnAwake)
            {
                Play( Delay);
            }
        }

        private void Start()
        {
           
        }

        private void OnEnable()
        {

            // Sound and Voice follow the sound volume; every other type follows the music volume.
            if (Type == SoundType.Sound || Type == SoundType.Voice)
            {
                VolumeSetting = AudioSettings.GetInstance().SoundVolume;
                AudioSettings.GetInstance().OnSoundVolumeChanged.AddListener(OnVolumeChanged);

            }
            else
            {
                VolumeSetting = AudioSettings.GetInstance().MusicVolume;
                AudioSettings.GetInstance().OnMusicVolumeChanged.AddListener(OnVolumeChanged);
            }


            SetVolumePlayer();
        }

        private void OnDisable()
        {
            if (Type == SoundType.Sound || Type == SoundType.Voice)
            {
                AudioSettings.GetInstance().OnSoundVolumeChanged.RemoveListener(OnVolumeChanged);

            }
            else
            {
                AudioSettings.GetInstance().OnMusicVolumeChanged.RemoveListener(OnVolumeChanged);
            }

            // A voice cut off while playing gives the music its saved volume back.
            if (Type == SoundType.Voice && prevIsPlaying)
            {
                AudioSettings.GetInstance().MusicVolume = prevMusicVolume;
                prevIsPlaying = false;
            }
        }

        private void Update()
        {
            // The object deactivates itself on the first frame after the started source stops,
            // which also runs OnDisable.
            if (TurnOffAtTheEnd && playing)
            {
                if (!AudioSource.isPlaying)
                {
                    // Cleared so a reactivated player waits for its next Play.
                    playing = false;
                    this.gameObject.SetActive(false);
                }
            }

            if (Type == SoundType.Voice)
            {

                // This acts only on the frame playback starts or stops. With music at 0.8, a
                // starting voice saves 0.8 and sets 0.24; when the voice stops, 0.8 is written
                // back.
                if (prevIsPlaying != AudioSource.isPlaying)
                {
                    if (AudioSource.isPlaying)
                    {

                        prevMusicVolume = AudioSettings.GetInstance().MusicVolume;
                        AudioSettings.GetInstance().MusicVolume = AudioSettings.GetInstance().MusicVolume * 0.3f;
                    }
                    else
                    {
                        AudioSettings.GetInstance().MusicVolume = prevMusicVolume;
                    }
                }

                prevIsPlaying = AudioSource.isPlaying;
            }


        }



        /// <summary>
        /// A playing source is updated at once; a stopped one picks up the new value on its next
        /// PlayTrack.
        /// </summary>
        private void OnVolumeChanged(float Value)
        {
            VolumeSetting = Value;

            if (AudioSource.isPlaying)
            {
                SetVolumePlayer();
            }

        }

        /// <summary>
        /// Sets the track volume times the user setting, for example 0.5 × 0.6 = 0.3. With no
        /// Track, the source volume is left as it is.
        /// </summary>
        private void SetVolumePlayer()
        {
            if (Track)
            {
                AudioSource.volume = Track.Volume * VolumeSetting;
            }
        }

        public void Play(float  Delayed)
        {

            // While Saver.isLoading is set, only PlayOnAwake players play, and they start at once,
            // ignoring Delayed. All other calls are dropped.
            if (Saver.Saver.isLoading)
            {
                if (PlayOnAwake)
                {
                    PlayTrack(0);
                }
            }
            else
            {
                PlayTrack(Delayed);
            }
           
        }

        private void PlayTrack(float Delay)
        {
            // Track.Play may write the unscaled track volume, as ScriptableTrack does, so
            // SetVolumePlayer must follow it.
            Track.Play(AudioSource, Delay);
            SetVolumePlayer();
            playing = true;
        }

        /// <summary>
        /// The cast needs Track to be a ScriptableTrack. The new Pitch takes effect when its Play
        /// sets source.pitch.
        /// </summary>
        public void PlayWithPich(float Value)
        {
            ((ScriptableTrack)Track).Pitch = Value;

            Play( 0);
        }

        /// <summary>
        /// Starts only when nothing is playing, so a current track is left to finish rather than
        /// restarted.
        /// </summary>
        public void PlayToEnd(float Delayed)
        {
            if (!AudioSource.isPlaying)
            {
                Play(Delayed);
            }
        }

        /// <summary>
        /// Does nothing while the source is playing. With no clip it goes through Play(0) to pick
        /// one. With a clip it calls AudioSource.Play directly, skipping clip choice, volume
        /// scaling and the playing flag.
        /// </summary>
        public void PlayToPause()
        {
            if (!AudioSource.isPlaying)
            {
                if (!AudioSource.clip)
                {
                    Play(0);
                }
                else
                {
                    AudioSource.Play();
                }
               
            }

        }

        public void Pause()
        {
            AudioSource.Pause();
        }

        public void Stop()
        {
            AudioSource.Stop();


        }

        /// <summary>
        /// Caches the sibling AudioSource that every playback and volume call uses.
        /// </summary>
        public void Init()
        {
            AudioSource = GetComponent<AudioSource>();
        }
    }



}
