/*
 * Checks that one debug-menu action starts a transition that loads Location_02 as the active scene
 * and UI alongside it. The scene-loaded event is raised once for each scene while loading is still
 * flagged.
 */
using System.Collections.Generic;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Quadanor.Riddlord.Managers.TransitionManager;

namespace Game.Tests
{
    public class TransitionTests : EngineTest
    {
        [Fact]
        public void LocationTwoLoadsWithUiAndRaisesAnEventForEach()
        {
            SceneManager.RegisterScene("Location_02", s => new GameObject("Room"));
            SceneManager.RegisterScene("UI", s => new GameObject("Hud"));
            var boot = Inactive("[Boot]");
            var manager = boot.AddComponent<TransitionManager>();
            boot.SetActive(true);
            var raised = new List<(Scenes scene, bool loading, bool inTransition)>();
            // Records both flags at the moment each event fires, so the later assert can show that
            // every event came mid-transition.
            manager.OnSceneLoadedEvent.AddListener(s => raised.Add((s, manager.IsLoading, manager.IsInTransition)));

            new SROptions().LocationTwo();

            // Both flags are already set when LocationTwo returns, before any frame runs.
            Assert.True(manager.IsInTransition);
            Assert.True(manager.IsLoading);
            Assert.True(Engine.RunUntil(() => !manager.IsInTransition, 10));
            Assert.False(manager.IsLoading);
            Assert.Equal(new[] { (Scenes.Location_02, true, true), (Scenes.UI, true, true) }, raised);
            Assert.Equal("Location_02", SceneManager.GetActiveScene().name);
            // UI is loaded alongside the active scene, and the object its builder made ends up in
            // that scene.
            Assert.True(SceneManager.GetSceneByName("UI").isLoaded);
            Assert.Equal("UI", GameObject.Find("Hud").scene.name);
            Assert.True(manager);
        }
    }
}
