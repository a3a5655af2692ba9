namespace Quadanor.Riddlord.UI.Panels
{
    /// <summary>
    /// Main menu panel that creates a new user profile.
    /// </summary>
    public class CreateUserPanel : Panel
    {
    }
}
