using System.Collections;
using Quadanor.Core.User;
using Quadanor.Riddlord.Managers;
using UnityEngine;

namespace Quadanor.Core.App
{
    /// <summary>
    /// The game's start, placed in the first scene beside the TransitionManager: starts Steam and the achievement
    /// watcher, keeps the watcher's data on the current user, then opens the main menu.
    /// </summary>
    public class AppStart : MonoBehaviour
    {
        private void Start()
        {
            SteamWrapper.Init();
            AchievementWatcher.Instance.Init();

            // Asked before hooking: the first call restores the last active user and raises the event.
            if (ProfilesManager.GetCurrentUser() != null)
            {
                AchievementWatcher.Instance.Load();
            }

            ProfilesManager.OnCurrentProfileChanged.AddListener(() =>
                AchievementWatcher.Instance.StartCoroutine(LoadAchievementsNextFrame()));

            Singleton<TransitionManager>.Instance.Transition(TransitionManager.Scenes.MainMenu);
        }

        /// <summary>
        /// Checked a frame later: DeleteUser raises the event before it clears the saved last user, and
        /// GetCurrentUser called then would restore the deleted user from that file.
        /// </summary>
        private static IEnumerator LoadAchievementsNextFrame()
        {
            yield return null;

            if (ProfilesManager.GetCurrentUser() != null)
            {
                AchievementWatcher.Instance.Load();
            }
        }
    }
}
