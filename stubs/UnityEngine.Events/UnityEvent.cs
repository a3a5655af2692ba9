// Stand-in for the engine's UnityEvent and UnityAction, written for this project. Listeners a scene file would hold
// are added with AddPersistentListener (a stand-in call) and counted by GetPersistentEventCount.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal int m_persistent;

        public int GetPersistentEventCount() { return m_persistent; }

        /// <summary>As in the engine, a listener whose target is a destroyed Object is not called.</summary>
        internal static bool Callable(Delegate call) { return !(call.Target is Object target) || target; }

    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_calls.Add(call); }

        public void RemoveListener(UnityAction call) { m_calls.Remove(call); }

        public void RemoveAllListeners() { m_calls.Clear(); }

        /// <summary>Stand-in call: a listener as a scene file holds it.</summary>
        public void AddPersistentListener(UnityAction call) { m_persistent++; m_calls.Add(call); }

        public void Invoke() { foreach (UnityAction a in m_calls.ToArray()) if (Callable(a)) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { m_calls.Remove(call); }

        public void RemoveAllListeners() { m_calls.Clear(); }

        /// <summary>Stand-in call: a listener as a scene file holds it.</summary>
        public void AddPersistentListener(UnityAction<T0> call) { m_persistent++; m_calls.Add(call); }

        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_calls.ToArray()) if (Callable(a)) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1>> m_calls = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) { m_calls.Add(call); }

        public void RemoveListener(UnityAction<T0, T1> call) { m_calls.Remove(call); }

        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in m_calls.ToArray()) if (Callable(a)) a(arg0, arg1); }
    }
}
