// Stand-in for the engine's VideoPlayer and VideoClip, written for this project. Video is a timer, not pictures.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        /// <summary>Seconds; settable here so a host or test can make a clip of a given length.</summary>
        public double length { get; set; }
    }

    /// <summary>isPlaying holds from Play until the clip's length of scaled time passes (with no clip, until Stop).</summary>
    public sealed class VideoPlayer : Behaviour
    {
        readonly PlaybackClock m_clock;

        public VideoPlayer() { m_clock = new PlaybackClock(() => clip != null ? clip.length : double.PositiveInfinity, () => false); }

        public VideoClip clip { get; set; }

        public bool isPlaying => m_clock.IsPlaying;

        public double time { get => m_clock.Position; set => m_clock.Position = value; }

        public void Play() { m_clock.Play(0, false); }

        public void Pause() { m_clock.Pause(); }

        public void Stop() { m_clock.Stop(); }
    }
}
