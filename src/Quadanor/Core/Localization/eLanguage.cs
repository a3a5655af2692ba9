namespace Quadanor.Core.Localization
{
    /// <summary>
    /// Game languages; the value is the language ID, the index into ScriptableLocalization.allLanguage.
    /// ID 1 is the default language.
    /// </summary>
    public enum eLanguage
    {
        Russian = 0,
        English = 1,
        Сhinese = 2,
        Japanese = 3
    }
}
