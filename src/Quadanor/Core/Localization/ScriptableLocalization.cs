using Quadanor.Core.Settings;
using UnityEngine;
namespace Quadanor.Core.Localization
{
	/// <summary>
	/// Holds all languages parsed from JSON and returns lines for the current language.
	/// </summary>
	public class ScriptableLocalization:ScriptableObject
    {
		private string[] localizationLanguages;
		//Параметры для чтения файлов локализации(редактируемые, Internal)
		public metaLanguage defaultLanguage;
		public metaLanguage[] allLanguage;
		public void AddLanguages(string[] Languages)
		{
			localizationLanguages = Languages;
			// Each string must be a JSON metaLanguage; array order defines the language IDs.
			allLanguage = new metaLanguage[localizationLanguages.Length];
			for (int i = 0; i < localizationLanguages.Length; i++)
			{
				allLanguage[i] = JsonUtility.FromJson<metaLanguage>(localizationLanguages[i]);
			}

			//Настройка языка по умолчанию(Editor)
			defaultLanguage = allLanguage[1];
		}
		//Работа ScriptableLocalization(Игровой цикл)
		public string GetText(int ID)
		{
			//берем нужный язык
			int CurrentLanguage = LanguageSettings.GetInstance().GetLangugeID();
			//берем строку с ID
			// Split on '_' keeps only the piece after the first underscore, so text containing
			// '_' is cut there.
			string[] CurrentLanguageString = allLanguage[CurrentLanguage].line[ID].Split('_');
			//отсекаем ID строки
			if (CurrentLanguageString[1] == "none")
			{
				// The literal "none" marks an intentionally blank line.
				CurrentLanguageString[1] = string.Empty;
			}
			return CurrentLanguageString[1];
		}
	}
}
