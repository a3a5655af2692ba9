namespace Quadanor.Riddlord.UI.Panels
{
    /// <summary>
    /// The main menu's panels.
    /// </summary>
    public enum PanelType
    {
        MainMenu,
        CreateUser,
        Help,
        SelectLanguage,
        Options
    }
}
