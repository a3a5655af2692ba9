using Quadanor.Core.Localization;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Core.Settings
{
    /// <summary>
    /// The selected language, kept in PlayerPrefs. English (ID 1) until one is set.
    /// </summary>
    public class LanguageSettings
    {
        private const string LanguageKey = "Language";

        private static LanguageSettings instance;

        public UnityEvent OnLanguageChanged = new UnityEvent();

        public static LanguageSettings GetInstance()
        {
            if (instance == null)
            {
                instance = new LanguageSettings();
            }
            return instance;
        }

        public eLanguage GetLanguge()
        {
            return (eLanguage)PlayerPrefs.GetInt(LanguageKey, (int)eLanguage.English);
        }

        /// <summary>
        /// The language ID, used as the index into ScriptableLocalization.allLanguage.
        /// </summary>
        public int GetLangugeID()
        {
            return (int)GetLanguge();
        }

        /// <summary>
        /// Stores the language and raises OnLanguageChanged so localized texts refill.
        /// </summary>
        public void SetLanguage(eLanguage language)
        {
            PlayerPrefs.SetInt(LanguageKey, (int)language);
            PlayerPrefs.Save();
            OnLanguageChanged.Invoke();
        }
    }
}
