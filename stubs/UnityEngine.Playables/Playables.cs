// Stand-in for the engine's playables (PlayableDirector, PlayableGraph, Playable, ScriptPlayable<T>, PlayableBehaviour,
// PlayableAsset, ExposedReference<T>, IExposedPropertyTable), written for this project. A director is a timer.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public interface IExposedPropertyTable
    {
        void SetReferenceValue(string id, Object value);
        Object GetReferenceValue(string id, out bool idValid);
    }

    /// <summary>A reference a clip holds to a scene object: resolved by name through the graph's table, else defaultValue.</summary>
    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public string exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null && exposedName != null)
            {
                Object value = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid) return value as T;
            }
            return defaultValue as T;
        }
    }

    public class PlayableAsset : ScriptableObject
    {
        /// <summary>Seconds; settable here so a host or test can give a timeline its length.</summary>
        public double duration { get; set; }
    }

    public abstract class PlayableBehaviour { }

    public struct PlayableGraph
    {
        sealed class Data { public IExposedPropertyTable Resolver; }

        Data m_data;

        public static PlayableGraph Create() { return new PlayableGraph { m_data = new Data() }; }

        public IExposedPropertyTable GetResolver() { return m_data?.Resolver; }

        public void SetResolver(IExposedPropertyTable resolver) { (m_data ??= new Data()).Resolver = resolver; }
    }

    internal sealed class PlayableNode
    {
        public int InputCount;
        public PlayableBehaviour Behaviour;
    }

    public struct Playable
    {
        internal PlayableNode m_node;

        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            return new Playable { m_node = new PlayableNode { InputCount = inputCount } };
        }

        public int GetInputCount() { return m_node?.InputCount ?? 0; }
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        PlayableNode m_node;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return new ScriptPlayable<T> { m_node = new PlayableNode { InputCount = inputCount, Behaviour = new T() } };
        }

        public T GetBehaviour() { return (T)m_node?.Behaviour; }

        public int GetInputCount() { return m_node?.InputCount ?? 0; }

        public void SetInputCount(int value) { m_node.InputCount = value; }

        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable { m_node = playable.m_node }; }

        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            if (playable.m_node != null && !(playable.m_node.Behaviour is T)) throw new InvalidCastException("Playable is not a ScriptPlayable<" + typeof(T).Name + ">");
            return new ScriptPlayable<T> { m_node = playable.m_node };
        }
    }

    /// <summary>
    /// Plays its playableAsset as a timer: Play sets state Playing until the asset's duration of scaled time passes
    /// (then Paused, time 0); Pause keeps the time, Play resumes. Also the table exposed references resolve through.
    /// </summary>
    public sealed class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        readonly PlaybackClock m_clock;
        readonly Dictionary<string, Object> m_references = new Dictionary<string, Object>();

        public PlayableDirector() { m_clock = new PlaybackClock(() => duration, () => false); }

        public PlayableAsset playableAsset { get; set; }

        public double duration => playableAsset != null ? playableAsset.duration : 0.0;

        public PlayState state => m_clock.IsPlaying ? PlayState.Playing : PlayState.Paused;

        public double time { get => m_clock.Position; set => m_clock.Position = value; }

        public void Play() { m_clock.Play(0, false); }

        public void Pause() { m_clock.Pause(); }

        public void Stop() { m_clock.Stop(); }

        public void SetReferenceValue(string id, Object value) { m_references[id] = value; }

        public Object GetReferenceValue(string id, out bool idValid)
        {
            idValid = m_references.TryGetValue(id, out Object value);
            return value;
        }
    }
}
