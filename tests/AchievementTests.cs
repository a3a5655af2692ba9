/*
 * Boots the game through TransitionManager and AppStart, then plays Location_01 twice under two
 * profiles to check that achievements are kept per user. Bob's run calls HelpUsed before the
 * cutscene and Ann's does not. Every scene change goes through Go, which waits for the transition
 * to end, so each later step sees the loaded scene. Each user's achievement record is then read
 * back from MetaSerializer.
 */
using Quadanor.Core.App;
using Quadanor.Core.Saver;
using Quadanor.Core.User;
using Quadanor.Riddlord.Managers;
using Steamworks;
using UnityEngine;
using Xunit;
using static Quadanor.Riddlord.Managers.TransitionManager;

namespace Game.Tests
{
    public class AchievementTests : EngineTest
    {
        [Fact]
        public void PassingLocationOneReportsItsAchievementsPerUser()
        {
            var bob = ProfilesManager.CreateUser("Bob");
            ProfilesManager.SetCurrentUser(bob);
            var boot = Inactive("[Boot]");
            var manager = boot.AddComponent<TransitionManager>();
            boot.AddComponent<AppStart>();
            boot.SetActive(true);
            // One frame lets the boot components start, and SteamAPI must already report
            // initialized before the first transition.
            Engine.Frame();
            Assert.True(SteamAPI.Initialized);
            Go(manager, Scenes.MainMenu);

            Go(manager, Scenes.Location_01 | Scenes.UI);
            // Advances sixty seconds of play, which is why Ann's stored Time is later expected to
            // begin with 60.
            Engine.RunFor(60f, 0.5f);
            AchievementWatcher.Instance.HelpUsed();
            Go(manager, Scenes.CutScene_1_2);
            // With help used, only the time achievement is expected in the stored list.
            Assert.Equal(new[] { "COMPLETE_LVEL_1_IN_20_MIN" }, SteamUserStats.Stored);

            var ann = ProfilesManager.CreateUser("Ann");
            ProfilesManager.SetCurrentUser(ann);
            Go(manager, Scenes.Location_01 | Scenes.UI);
            Engine.RunFor(60f, 0.5f);
            Go(manager, Scenes.CutScene_1_2);
            // Stored accumulates across users, so Ann's run adds the no-hints entry after the one
            // from Bob's run.
            Assert.Equal(new[] { "COMPLETE_LVEL_1_IN_20_MIN", "COMPLETE_LVEL_1_WITHOUT_HINTS" }, SteamUserStats.Stored);

            // The key is the user's ID plus a suffix, so each profile gets its own record and
            // Bob's HelpUsed flag must not appear in Ann's.
            string bobData = MetaSerializer.GetJson(bob.UserID + "Achievements", "Achievements");
            string annData = MetaSerializer.GetJson(ann.UserID + "Achievements", "Achievements");
            Assert.Contains("\"HelpUsed\":true", bobData);
            Assert.DoesNotContain("\"HelpUsed\":true", annData);
            Assert.Matches("\"Time\":60\\.", annData);
        }

        private static void Go(TransitionManager manager, Scenes scenes)
        {
            manager.Transition(scenes);
            // The test fails if the transition is still running when RunUntil's limit of 10 is
            // reached.
            Assert.True(Engine.RunUntil(() => !manager.IsInTransition, 10));
        }

        public override void Dispose()
        {
            // The static profile event outlives this test instance, so its listeners are removed
            // before the base teardown.
            ProfilesManager.OnCurrentProfileChanged.RemoveAllListeners();
            base.Dispose();
        }
    }
}
