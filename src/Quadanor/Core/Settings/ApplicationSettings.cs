using UnityEngine;

namespace Quadanor.Core.Settings
{
    /// <summary>
    /// Application-wide state kept in PlayerPrefs.
    /// </summary>
    public class ApplicationSettings
    {
        private const string LaunchedKey = "Launched";

        private static ApplicationSettings instance;

        /// <summary>
        /// True for the whole session of the game's first run, false on every later run.
        /// </summary>
        public bool IsFirstLaunch { get; private set; }

        private ApplicationSettings()
        {
            // The flag is written when the settings are first read, so only the next run sees it.
            IsFirstLaunch = PlayerPrefs.GetInt(LaunchedKey, 0) == 0;
            PlayerPrefs.SetInt(LaunchedKey, 1);
            PlayerPrefs.Save();
        }

        public static ApplicationSettings GetInstance()
        {
            if (instance == null)
            {
                instance = new ApplicationSettings();
            }
            return instance;
        }
    }
}
