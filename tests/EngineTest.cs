using System;
using System.IO;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.UI;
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

        /// <summary>
        /// A reaction collection as a scene holds it; one frame runs its Start, which initialises the reactions.
        /// </summary>
        protected static ReactionCollection Collection(params Reaction[] reactions)
        {
            var go = Inactive("Reactions");
            var collection = go.AddComponent<ReactionCollection>();
            collection.reactions = reactions;
            go.SetActive(true);
            Engine.Frame();
            return collection;
        }

        protected static Condition Cond(int hash, bool satisfied)
        {
            var c = ScriptableObject.CreateInstance<Condition>();
            c.hash = hash;
            c.satisfied = satisfied;
            return c;
        }

        protected static PopUpManager BuildPopUpManager()
        {
            var go = Inactive("PopUpManager");
            var manager = go.AddComponent<PopUpManager>();
            manager.Panel = Inactive("Panel", go.transform);
            manager.Title = manager.Panel.AddComponent<Text>();
            manager.Description = new GameObject("Description").AddComponent<Text>();
            manager.Icon = new GameObject("Icon").AddComponent<Image>();
            go.SetActive(true);
            return manager;
        }
    }
}
