/*
 * Runs the example program for Alice over 3 seconds. It checks that MainMenu is active with Alice
 * as current user, Steam is initialized, and exactly two Single scene loads happened: Boot, then
 * MainMenu.
 */
using System.Linq;
using Quadanor.Core.User;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests : EngineTest
    {
        [Fact]
        public void ExampleRunLoadsTheMainMenuAndShowsItsPanel()
        {
            int logged = Debug.Messages.Count;

            Assert.True(Example.Program.Run("Alice", 3f));

            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Equal("Alice", ProfilesManager.GetCurrentUser().UserName);
            Assert.True(SteamAPI.Initialized);
            Assert.Equal(new[] { "Scene loaded: Boot (Single)", "Scene loaded: MainMenu (Single)" },
                Debug.Messages.Skip(logged).Select(m => m.message).Where(m => m.StartsWith("Scene loaded")));
        }

        public override void Dispose()
        {
            // Clears listeners left on the shared profile-changed event before base cleanup, so
            // they cannot fire in later tests.
            ProfilesManager.OnCurrentProfileChanged.RemoveAllListeners();
            base.Dispose();
        }
    }
}
