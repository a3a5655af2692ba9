namespace Quadanor.Riddlord.UI.Panels
{
    /// <summary>
    /// Main menu panel that chooses the game's language.
    /// </summary>
    public class SelectLanguagePanel : Panel
    {
    }
}
