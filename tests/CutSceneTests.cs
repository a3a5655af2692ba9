/*
 * Tests cutscene flow through TransitionManager using scenes registered on the fly. Load registers
 * a builder that creates the cutscene component on an inactive object, gives it a skip CanvasGroup
 * and the caller's fields, activates it, and then waits for the transition. The first test checks
 * that skipping is refused on the first launch. After NewRun, pointer down shows the skip button,
 * the button fades after about three seconds, and Escape still leads to Location_02 with UI. The
 * second test checks that credits scroll and end in MainMenu, and that an animation cutscene moves
 * on to Location_03 when its clip ends.
 */
using System.Reflection;
using Quadanor.Core.Settings;
using Quadanor.Riddlord.CutScene;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Quadanor.Riddlord.Managers.TransitionManager;

namespace Game.Tests
{
    public class CutSceneTests : EngineTest
    {
        [Fact]
        public void SkipGoesToTheNextLocationExceptOnTheFirstLaunch()
        {
            // This first run is the first launch, and the second NewRun reads the same settings
            // data afterwards, which is where skipping becomes allowed.
            NewRun();
            var manager = Manager();
            var cut = Load<CutSceneBase>(manager, Scenes.CutScene_1_2, c => { });
            // The cutscene's LoadOnComplete combines the next location with the UI scene.
            Assert.Equal(Scenes.Location_02 | Scenes.UI, cut.LoadOnComplete);
            ExecuteEvents.Execute(cut.gameObject, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
            // Skip is refused here: the button stays non-interactable, no transition starts and
            // the cutscene scene stays active.
            cut.Skip();
            Engine.Run(3);
            Assert.False(cut.SkipButtonCG.interactable);
            Assert.False(manager.IsInTransition);
            Assert.Equal("CutScene_1_2", SceneManager.GetActiveScene().name);

            NewRun();
            manager = Manager();
            cut = Load<CutSceneBase>(manager, Scenes.CutScene_1_2, c => { });
            ExecuteEvents.Execute(cut.gameObject, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
            // Pointer down shows the skip button at full opacity and lets it catch raycasts.
            Assert.Equal(1f, cut.SkipButtonCG.alpha);
            Assert.True(cut.SkipButtonCG.blocksRaycasts);
            Engine.RunFor(2.9f);
            Assert.True(cut.SkipButtonCG.interactable);
            // Between 2.9 and 3.1 seconds the button fades out and stops being interactable.
            Engine.RunFor(0.2f);
            Assert.Equal(0f, cut.SkipButtonCG.alpha);
            Assert.False(cut.SkipButtonCG.interactable);

            Input.PressKey(KeyCode.Escape);
            // The wait covers both the end of the transition and the UI scene being loaded next to
            // Location_02.
            Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("UI").isLoaded && !manager.IsInTransition, 10));
            Assert.Equal("Location_02", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void CreditsAndAnimationEndThemselvesAndMoveOn()
        {
            var manager = Manager();
            var credits = Load<CreditsController>(manager, Scenes.OutroScene, c =>
            {
                c.Credits = new GameObject("Credits").AddComponent<RectTransform>();
                // The credits are 200 high, scroll at a speed of 100, and finish at a y of 150
                // with Progress 1.
                c.Credits.sizeDelta = new Vector2(0, 200);
                c.Viewport = new GameObject("Viewport").AddComponent<RectTransform>();
                c.CreditsText = c.Credits.gameObject.AddComponent<Text>();
                c.CreditsText.text = "Made by us";
                c.Speed = 100;
            });
            Engine.RunFor(1f);
            // After one second the credits text is shown in upper case and fully opaque.
            Assert.Equal("MADE BY US", credits.CreditsText.text);
            Assert.Equal(1f, credits.CreditsText.color.a);
            Assert.InRange(credits.Credits.anchoredPosition.y, -60f, -40f);
            // The credits end on their own and switch the active scene to MainMenu.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 200));
            Assert.Equal(1f, credits.Progress);
            Assert.Equal(150f, credits.Credits.anchoredPosition.y, 3);

            // The menu transition must finish before Load starts the next one.
            Engine.RunUntil(() => !manager.IsInTransition, 10);
            Load<CutSceneAnimation>(manager, Scenes.CutScene_2_3, c =>
            {
                c.Animation = c.gameObject.AddComponent<Animation>();
                // With a 2-second clip, the cutscene is still active at 1.9 seconds, and
                // Location_03 with UI is loaded by 2.1 seconds.
                c.Animation.clip = new AnimationClip { length = 2f };
            });
            Engine.RunFor(1.9f);
            Assert.Equal("CutScene_2_3", SceneManager.GetActiveScene().name);
            Engine.RunFor(0.2f);
            Assert.Equal("Location_03", SceneManager.GetActiveScene().name);
            Assert.True(SceneManager.GetSceneByName("UI").isLoaded);
        }

        private static TransitionManager Manager()
        {
            var boot = Inactive("[Boot]");
            var manager = boot.AddComponent<TransitionManager>();
            boot.SetActive(true);
            return manager;
        }

        private static T Load<T>(TransitionManager manager, Scenes scene, System.Action<T> setUp) where T : CutSceneBase
        {
            T cut = null;
            // cut stays null until the callback registered for this scene runs during the
            // transition.
            SceneManager.RegisterScene(scene.ToString(), s =>
            {
                var go = Inactive("CutScene");
                cut = go.AddComponent<T>();
                cut.CutSceneType = scene;
                // The object stays inactive until setUp has filled in its fields, so the cutscene
                // starts with them in place.
                cut.SkipButtonCG = Inactive("Skip", go.transform).AddComponent<CanvasGroup>();
                setUp(cut);
                go.SetActive(true);
            });
            manager.Transition(scene);
            Engine.RunUntil(() => !manager.IsInTransition, 10);
            return cut;
        }

        /// <summary>
        /// A new run of the game: the engine starts over and the settings are read again, from the same data.
        /// </summary>
        private static void NewRun()
        {
            Engine.Reset();
            // Clearing the private static instance field makes ApplicationSettings get built again
            // on its next use.
            typeof(ApplicationSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
