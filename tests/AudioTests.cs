/*
 * Two TrackPlayer tests. The first checks that a player's volume is the track volume times the
 * matching settings volume. It also checks that a playing voice lowers the music setting, which
 * comes back when the voice ends or is turned off, and that PlayToPause after Pause resumes near
 * where playback stopped. The second checks that an AudioReaction starts its player only while no
 * active GameBot has its load flag set. The helpers build tracks from generated clips of a given
 * length, and they configure players on inactive objects before activating them.
 */
using System.Reflection;
using Quadanor.Core.Audio;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Saver;
using Quadanor.Core.Settings;
using UnityEngine;
using Xunit;
using AudioSettings = Quadanor.Core.Settings.AudioSettings;

namespace Game.Tests
{
    public class AudioTests : EngineTest
    {
        [Fact]
        public void TrackFollowsSettingsVoiceDucksMusicAndPlayerTurnsOff()
        {
            AudioSettings settings = AudioSettings.GetInstance();
            // Listeners already on the shared settings object are removed before this test sets
            // any volumes.
            settings.OnMusicVolumeChanged.RemoveAllListeners();
            settings.OnSoundVolumeChanged.RemoveAllListeners();
            settings.MusicVolume = 0.8f;

            TrackPlayer music = Player("Music", SoundType.Music, Track(0.5f, 10f, true));
            music.Play(0);
            Assert.True(music.AudioSource.isPlaying);
            // The volume is the track volume times the music volume: 0.5 × 0.8 = 0.4, and after
            // the change 0.5 × 0.6 = 0.3.
            Assert.Equal(0.4f, music.AudioSource.volume, 4);
            settings.MusicVolume = 0.6f;
            Assert.Equal(0.3f, music.AudioSource.volume, 4);

            TrackPlayer voice = Player("Voice", SoundType.Voice, Track(1f, 2f, false));
            voice.TurnOffAtTheEnd = true;
            settings.SoundVolume = 0.5f;
            voice.Play(0.5f);
            // The voice uses the sound volume: 1 × 0.5 = 0.5.
            Assert.Equal(0.5f, voice.AudioSource.volume, 4);
            Engine.Frame();
            // One frame after the voice starts, the music setting drops to 0.18, which is 30% of
            // the earlier 0.6, and the music player follows with 0.5 × 0.18 = 0.09.
            Assert.Equal(0.18f, settings.MusicVolume, 4);
            Assert.Equal(0.09f, music.AudioSource.volume, 4);
            // The voice object is still active after 2.1 seconds and has turned itself off by 2.6
            // seconds, when the music setting is back to 0.6.
            Engine.RunFor(2.1f);
            Assert.True(voice.gameObject.activeSelf);
            Engine.RunFor(0.5f);
            Assert.Equal(0.6f, settings.MusicVolume, 4);
            Assert.Equal(0.3f, music.AudioSource.volume, 4);
            Assert.False(voice.gameObject.activeSelf);
            voice.gameObject.SetActive(true);
            voice.Play(0f);
            Engine.Frame();
            Assert.Equal(0.18f, settings.MusicVolume, 4);
            // Deactivating a voice while it plays restores the music setting at once.
            voice.gameObject.SetActive(false);
            Assert.Equal(0.6f, settings.MusicVolume, 4);

            music.Pause();
            // A second passes while paused, and the time range checked below shows that this
            // second is not added to the playback position.
            Engine.RunFor(1f);
            music.PlayToPause();
            Assert.True(music.AudioSource.isPlaying);
            Assert.InRange(music.AudioSource.time, 2.6f, 2.7f);
        }

        [Fact]
        public void AudioReactionPlaysUnlessASaveIsLoading()
        {
            TrackPlayer player = Player("Player", SoundType.Sound, null);
            var reaction = ScriptableObject.CreateInstance<AudioReaction>();
            reaction.player = player;
            reaction.track = Track(1f, 5f, false);
            var host = new GameObject("Reactions").AddComponent<ReactionCollection>();
            host.reactions = new Reaction[] { reaction };

            // A save replay in progress; GameBot's own loop is left out.
            var bot = Inactive("GameBot").AddComponent<GameBot>();
            // The private field is set by reflection, and later only the object's active state is
            // toggled, so the flag stays true throughout.
            typeof(GameBot).GetField("load", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bot, true);
            bot.enabled = false;
            bot.gameObject.SetActive(true);
            host.React();
            Assert.False(player.AudioSource.isPlaying);

            // With the bot object inactive, the same reaction plays and also assigns its track to
            // the player.
            bot.gameObject.SetActive(false);
            host.React();
            Assert.True(player.AudioSource.isPlaying);
            Assert.Same(reaction.track, player.Track);
        }

        static ScriptableTrack Track(float volume, float seconds, bool loop)
        {
            var track = ScriptableObject.CreateInstance<ScriptableTrack>();
            track.Volume = volume;
            track.Pitch = 1f;
            track.Loop = loop;
            // The clip is mono at 44100 Hz, so the sample count is seconds × 44100; for example,
            // 10 seconds gives 441000.
            track.Tracks = new[] { AudioClip.Create("clip", (int)(seconds * 44100), 1, 44100, false) };
            return track;
        }

        static TrackPlayer Player(string name, SoundType type, BaseScriptableTrack track)
        {
            // Type and Track are set while the object is inactive, so they are in place when the
            // player is activated.
            var go = Inactive(name);
            var player = go.AddComponent<TrackPlayer>();
            player.Type = type;
            player.Track = track;
            go.SetActive(true);
            return player;
        }
    }
}
