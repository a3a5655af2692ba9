// Stand-in for the Steam API binding (Steamworks), written for this project.
// A plain stand-in: no network, no service; it records initialisation and the achievements set and stored so a
// test can read them, and Engine.Reset clears that record.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>Stand-in record: true once Init has run.</summary>
        public static bool Initialized { get; private set; }

        static SteamAPI() { UnityEngine.Engine.ResetHooks += () => Initialized = false; }

        public static bool Init()
        {
            Initialized = true;
            return true;
        }
    }

    public static class SteamUserStats
    {
        static readonly List<string> s_set = new List<string>();
        static readonly List<string> s_stored = new List<string>();

        /// <summary>Stand-in records: achievements set but not yet stored, and achievements stored.</summary>
        public static IReadOnlyList<string> Set => s_set;
        public static IReadOnlyList<string> Stored => s_stored;

        static SteamUserStats() { UnityEngine.Engine.ResetHooks += () => { s_set.Clear(); s_stored.Clear(); }; }

        public static bool SetAchievement(string name)
        {
            if (!SteamAPI.Initialized) return false;
            if (!s_set.Contains(name)) s_set.Add(name);
            return true;
        }

        public static bool StoreStats()
        {
            foreach (string name in s_set)
                if (!s_stored.Contains(name)) s_stored.Add(name);
            s_set.Clear();
            return true;
        }
    }
}
