namespace Quadanor.Riddlord.UI.Panels
{
    /// <summary>
    /// Main menu panel that shows the game's help.
    /// </summary>
    public class HelpPanel : Panel
    {
    }
}
