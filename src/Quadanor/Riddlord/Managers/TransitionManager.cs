using System;
using System.Collections;
using System.Collections.Generic;
using Quadanor.Core;
using Quadanor.Riddlord.CutScene;
using Quadanor.Riddlord.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Quadanor.Riddlord.Managers
{
    /// <summary>
    /// Loads scenes behind the loading screen. The first named scene replaces the loaded ones, the others (UI) are
    /// added to it. Lives in the first scene and survives every load, since it drives them.
    /// </summary>
    public class TransitionManager : Singleton<TransitionManager>
    {
        /// <summary>
        /// Game scenes; names are the scene names. Flags, so a location can come with UI.
        /// </summary>
        [Flags]
        public enum Scenes
        {
            MainMenu = 1,
            Location_01 = 2,
            CutScene_1_2 = 4,
            Location_02 = 8,
            CutScene_2_3 = 16,
            Location_03 = 32,
            OutroScene = 64,
            UI = 128
        }

        [Serializable]
        public class SceneLoadedEvent : UnityEvent<Scenes>
        {
        }

        /// <summary>
        /// The game's order; after the outro the main menu comes again.
        /// </summary>
        private static readonly Scenes[] s_gameOrder =
        {
            Scenes.MainMenu,
            Scenes.Location_01 | Scenes.UI,
            Scenes.CutScene_1_2,
            Scenes.Location_02 | Scenes.UI,
            Scenes.CutScene_2_3,
            Scenes.Location_03 | Scenes.UI,
            Scenes.OutroScene
        };

        /// <summary>
        /// Raised once for each loaded scene, with that scene alone, after all scenes of a transition are loaded.
        /// </summary>
        public SceneLoadedEvent OnSceneLoadedEvent = new SceneLoadedEvent();

        /// <summary>
        /// True while the scenes load, from the end of the loading screen's fade-in until the events are raised.
        /// </summary>
        public bool IsLoading { get; private set; }

        /// <summary>
        /// True from the Transition call until the transition ends.
        /// </summary>
        public bool IsInTransition { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Loads the given scenes: the first in enum order single, the others additively.
        /// </summary>
        public void Transition(Scenes scenes)
        {
            IsInTransition = true;
            StartCoroutine(TransitionCoroutine(scenes));
        }

        private IEnumerator TransitionCoroutine(Scenes scenes)
        {
            // The loading screen covers the old scene before it goes.
            var loadingFX = LoadingFX.Instance;
            if (loadingFX != null)
            {
                loadingFX.Show();
                while (loadingFX != null && loadingFX.FXCG.alpha < 1f)
                {
                    yield return null;
                }
            }

            IsLoading = true;

            var loaded = new List<Scenes>();
            foreach (Scenes scene in Enum.GetValues(typeof(Scenes)))
            {
                if ((scenes & scene) == 0)
                {
                    continue;
                }

                var mode = loaded.Count == 0 ? LoadSceneMode.Single : LoadSceneMode.Additive;
                yield return SceneManager.LoadSceneAsync(scene.ToString(), mode);
                loaded.Add(scene);
            }

            // A cut scene goes on to the scene after it in the game's order.
            foreach (var cutScene in FindObjectsOfType<CutSceneBase>())
            {
                cutScene.LoadOnComplete = GetNextScene(cutScene.CutSceneType);
            }

            foreach (var scene in loaded)
            {
                OnSceneLoadedEvent.Invoke(scene);
            }

            // A single load may have replaced the loading screen with the new scene's one.
            loadingFX = LoadingFX.Instance;
            if (loadingFX != null)
            {
                loadingFX.Hide();
            }

            IsLoading = false;
            IsInTransition = false;
        }

        private static Scenes GetNextScene(Scenes scene)
        {
            var index = Array.FindIndex(s_gameOrder, s => (s & scene) == scene);
            return s_gameOrder[(index + 1) % s_gameOrder.Length];
        }
    }
}
