// Stand-in for the engine's AudioSource, AudioClip and AudioType, written for this project. Audio is a timer, not sound.
using System;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN, MPEG, OGGVORBIS, WAV }

    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>A clip of lengthSamples / frequency seconds (e.g. 88200 samples at 44100 Hz = 2 s).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    /// <summary>isPlaying holds from Play or PlayDelayed (its delay included) until clip.length seconds of scaled time pass, unless it loops.</summary>
    public sealed class AudioSource : Behaviour
    {
        readonly PlaybackClock m_clock;

        public AudioSource() { m_clock = new PlaybackClock(() => clip != null ? clip.length : 0.0, () => loop); }

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying => m_clock.IsPlaying;

        public float time { get => (float)m_clock.Position; set => m_clock.Position = value; }

        /// <summary>Starts from the beginning; a paused source resumes where it paused.</summary>
        public void Play() { m_clock.Play(0, true); }

        public void PlayDelayed(float delay) { m_clock.Play(delay, true); }

        public void Stop() { m_clock.Stop(); }

        public void Pause() { m_clock.Pause(); }

    }

    /// <summary>
    /// Shared play/pause/stop timer of the audio, animation, video and director stand-ins, read from Time.time when asked
    /// (no per-frame tick). Position = start position + (time since start) x rate; a non-looping play ends at the length.
    /// </summary>
    internal sealed class PlaybackClock
    {
        readonly Func<double> m_length;
        readonly Func<bool> m_loop;
        bool m_playing, m_paused;
        double m_base, m_origin, m_delayLeft, m_rate = 1.0;

        public PlaybackClock(Func<double> length, Func<bool> loop) { m_length = length; m_loop = loop; }

        static double Now => Time.time;

        double Raw => m_playing && !m_paused ? m_base + Math.Max(0.0, Now - m_origin) * m_rate : m_base;

        void Settle()
        {
            if (m_playing && !m_paused && !m_loop() && Now >= m_origin && Raw >= m_length() - 1e-5)
            {
                m_playing = false;
                m_base = 0.0;
            }
        }

        public bool IsPlaying { get { Settle(); return m_playing && !m_paused; } }

        public double Position
        {
            get
            {
                Settle();
                double t = Raw, len = m_length();
                return m_loop() && len > 0.0 && t >= 0.0 ? t % len : t;
            }
            set
            {
                Settle();
                if (m_playing && !m_paused && Now >= m_origin) m_origin = Now;
                m_base = value;
            }
        }

        public double Rate
        {
            get => m_rate;
            set
            {
                Settle();
                if (m_playing && !m_paused && Now >= m_origin) { m_base = Raw; m_origin = Now; }
                m_rate = value;
            }
        }

        /// <summary>Resumes a paused clock; otherwise starts (restarting from 0 when already playing and restart is set).</summary>
        public void Play(double delay, bool restart)
        {
            Settle();
            if (m_paused && delay <= 0.0) { Resume(); return; }
            if (m_playing && !m_paused && !restart) return;
            if (m_playing) m_base = 0.0;
            m_playing = true;
            m_paused = false;
            m_origin = Now + Math.Max(0.0, delay);
        }

        public void Pause()
        {
            Settle();
            if (!m_playing || m_paused) return;
            m_delayLeft = Math.Max(0.0, m_origin - Now);
            m_base = Raw;
            m_paused = true;
        }

        public void Resume()
        {
            if (!m_paused) return;
            m_paused = false;
            m_origin = Now + m_delayLeft;
        }

        public void Stop()
        {
            m_playing = m_paused = false;
            m_base = 0.0;
        }
    }
}
