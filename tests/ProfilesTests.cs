/*
 * Checks ProfilesManager against its JSON files. A UsersTest scenario runs and logs on activation.
 * The test then reads Profiles and LastActiveUser back through MetaSerializer and compares them
 * with the in-memory list and the current user. Later steps set a current user, clear the cached
 * one to force a read from storage, delete it, and finally delete everyone.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Quadanor.Core.Saver;
using Quadanor.Core.User;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ProfilesTests : EngineTest
    {
        [Fact]
        public void UsersTestScenarioKeepsProfilesAndTheCurrentUserOnDisk()
        {
            ProfilesManager.GetUsersList().Clear();
            // Only log messages after this count are examined, so output from earlier tests cannot
            // satisfy the assertions.
            int logged = Debug.Messages.Count;
            var go = Inactive("UsersTest");
            go.AddComponent<UsersTest>();
            go.SetActive(true);
            Engine.Frame();

            var log = Debug.Messages.Skip(logged).Select(m => m.message).ToList();
            Assert.Contains("Current user: Solaire of Astora", log);
            // The last log line has nothing after the colon, which matches the null current user
            // asserted next.
            Assert.Equal("current user after deleting: ", log.Last());
            Assert.Null(ProfilesManager.GetCurrentUser());
            var stored = (ProfilesContainer)MetaSerializer.DeserializeFromJson<ProfilesContainer>("User", "Profiles");
            Assert.Equal(new[] { "Artorias the Abysswalker", "Patches the Unbreakable" }, stored.Users.Select(u => u.UserName));
            // User IDs on disk keep the same order as the in-memory list.
            Assert.Equal(ProfilesManager.GetUsersList().Select(u => u.UserID), stored.Users.Select(u => u.UserID));

            var artorias = ProfilesManager.GetUsersList()[0];
            ProfilesManager.SetCurrentUser(artorias);
            var lastActive = (Profile)MetaSerializer.DeserializeFromJson<Profile>("User", "LastActiveUser");
            Assert.Equal(artorias.UserID, lastActive.UserID);
            Assert.Same(artorias, ProfilesManager.GetCurrentUser());
            // A restart: the current user is read back from storage, then deleted.
            typeof(ProfilesManager).GetField("m_currentUser", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            ProfilesManager.DeleteUser(ProfilesManager.GetCurrentUser());
            Assert.Null(ProfilesManager.GetCurrentUser());
            Assert.Equal(new[] { "Patches the Unbreakable" }, ProfilesManager.GetUsersList().Select(u => u.UserName));

            ProfilesManager.DeleteAllUsers();
            // Deleting every user removes both files, not just their contents.
            Assert.False(File.Exists(Path.Combine(DataPath, "MetaData", "User", "Profiles.json")));
            Assert.False(File.Exists(Path.Combine(DataPath, "MetaData", "User", "LastActiveUser.json")));
            Assert.Empty(ProfilesManager.GetUsersList());
            Assert.Null(ProfilesManager.GetCurrentUser());
        }
    }
}
