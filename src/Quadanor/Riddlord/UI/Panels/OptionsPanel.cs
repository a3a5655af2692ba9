namespace Quadanor.Riddlord.UI.Panels
{
    /// <summary>
    /// Main menu panel that holds the game's options.
    /// </summary>
    public class OptionsPanel : Panel
    {
    }
}
