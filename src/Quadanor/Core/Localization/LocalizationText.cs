/*
 * Fills a UI Text with the localized string for IDLanguageTitle and refills it whenever the
 * language setting raises its change event.
 */
using Quadanor.Core.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Core.Localization
{
	public class LocalizationText : MonoBehaviour
	{
        public Text Title;
		public ScriptableLocalization LocalizationObject;

		[HideInInspector]
		public int IDLanguageTitle;

        private void Awake()
        {
            // Falls back to a Text on the same object when none is assigned.
            if (!Title)
            {
                Title = GetComponent<Text>();
            }
        }

		private void OnEnable()
		{
			// Listens only while enabled, so disabled labels get no callbacks; Fill runs at once
			// so the text matches the current language.
			LanguageSettings.GetInstance().OnLanguageChanged.AddListener(Fill);
			Fill();
		}
		private void OnDisable()
		{
			LanguageSettings.GetInstance().OnLanguageChanged.RemoveListener(Fill);
		}
		private void Fill()
		{
			Title.text = LocalizationObject.GetText(IDLanguageTitle);
		}
	}
}
