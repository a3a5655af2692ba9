// Stand-in for the engine's Animation, AnimationState, AnimationClip, AnimationCurve, Keyframe, WrapMode and Animator,
// written for this project. Animation is a timer and a record, not motion.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default, Once, Loop }

    public sealed class AnimationClip : Object
    {
        /// <summary>Seconds; settable here so a host or test can make a clip of a given length.</summary>
        public float length { get; set; }

        public WrapMode wrapMode { get; set; }

        public bool legacy { get; set; }

        /// <summary>Stand-in record of the last SampleAnimation call (no pose is applied).</summary>
        public float LastSampledTime { get; private set; }
        public GameObject LastSampledObject { get; private set; }

        public void SampleAnimation(GameObject go, float time)
        {
            LastSampledObject = go;
            LastSampledTime = time;
        }
    }

    public sealed class AnimationState
    {
        readonly PlaybackClock m_clock;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            m_clock = new PlaybackClock(() => clip != null ? clip.length : 0.0, () => clip != null && clip.wrapMode == WrapMode.Loop);
        }

        public AnimationClip clip { get; }
        public string name { get; }
        public float length => clip != null ? clip.length : 0f;
        public float speed { get => (float)m_clock.Rate; set => m_clock.Rate = value; }
        public float time { get => (float)m_clock.Position; set => m_clock.Position = value; }
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }

        internal PlaybackClock Clock => m_clock;
    }

    /// <summary>Plays a clip as a timer: isPlaying holds until the clip's length of scaled time passes, unless the clip loops.</summary>
    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }

        public bool isPlaying => m_states.Values.Any(s => s.Clock.IsPlaying);

        public AnimationState this[string name] => m_states.TryGetValue(name, out AnimationState s) ? s : null;

        public void AddClip(AnimationClip clip, string newName) { m_states[newName] = new AnimationState(clip, newName); }

        /// <summary>Plays the default clip; a state already playing goes on without rewinding.</summary>
        public bool Play()
        {
            if (clip == null) return false;
            string key = clip.name ?? "";
            if (!m_states.TryGetValue(key, out AnimationState s) || s.clip != clip) AddClip(clip, key);
            return Play(key);
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in m_states.Values) if (s != state) s.Clock.Stop();
            state.Clock.Play(0, false);
            return true;
        }

        public void Stop() { foreach (AnimationState s in m_states.Values) s.Clock.Stop(); }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_keys.Clone();
            set => m_keys = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray();
        }

        public int length => m_keys.Length;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        /// <summary>Cubic Hermite between the surrounding keys using their out/in tangents; held flat beyond the ends.</summary>
        public float Evaluate(float time)
        {
            if (m_keys.Length == 0) return 0f;
            if (time <= m_keys[0].time) return m_keys[0].value;
            Keyframe last = m_keys[m_keys.Length - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (m_keys[i].time < time) i++;
            Keyframe a = m_keys[i - 1], b = m_keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
                 + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }

    /// <summary>Records the parameters set on it; triggers set are listed in Triggers (a stand-in record) by name.</summary>
    public sealed class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        /// <summary>Stand-in record: every trigger set, in order, by name (a hash never made by StringToHash appears as its number).</summary>
        public readonly List<string> Triggers = new List<string>();

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name ?? "") h = (h ^ c) * 16777619;
            lock (s_names) s_names[(int)h] = name;
            return (int)h;
        }

        public void SetTrigger(int id)
        {
            string name;
            lock (s_names) if (!s_names.TryGetValue(id, out name)) name = id.ToString();
            Triggers.Add(name);
        }

        public void SetFloat(string name, float value) { m_floats[name] = value; }

        public float GetFloat(string name) { return m_floats.TryGetValue(name, out float v) ? v : 0f; }
    }
}
