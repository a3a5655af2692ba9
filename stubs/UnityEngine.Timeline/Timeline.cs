// Stand-in for the engine's timeline assets (TimelineAsset, TrackAsset, TimelineClip and the track attributes),
// written for this project. A track holds the clips made on it; no timeline is evaluated.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        public enum MediaType { Script }
    }

    public class TimelineClip
    {
        public Object asset { get; set; }
        public string displayName { get; set; }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        readonly List<TimelineClip> m_clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() { return m_clips.ToArray(); }

        /// <summary>Adds a clip on this track whose asset is a new T.</summary>
        public TimelineClip CreateClip<T>() where T : ScriptableObject
        {
            var clip = new TimelineClip { asset = ScriptableObject.CreateInstance<T>() };
            m_clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(graph, inputCount);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute { public TrackClipTypeAttribute(Type clipClass) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute { public TrackBindingTypeAttribute(Type type) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute { public TrackColorAttribute(float r, float g, float b) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackMediaType : Attribute { public TrackMediaType(TimelineAsset.MediaType mediaType) { } }
}
