using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Clears the engine stand-in before and after each test and gives every test run an empty data folder.
    /// The game caches the data folder once, so the path stays the same for the whole run.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

        protected EngineTest()
        {
            Engine.Reset();
            if (Directory.Exists(DataPath))
                Directory.Delete(DataPath, true);
            Application.persistentDataPath = DataPath;
        }

        public virtual void Dispose()
        {
            Engine.Reset();
        }

        /// <summary>
        /// An inactive object, so fields can be set before Awake runs, as a scene file does.
        /// </summary>
        protected static GameObject Inactive(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }
    }
}
