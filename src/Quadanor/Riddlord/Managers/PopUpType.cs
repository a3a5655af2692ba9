namespace Quadanor.Riddlord.Managers
{
    /// <summary>
    /// Kind of pop-up: a text hint, a picture hint, or the name of a location.
    /// </summary>
    public enum PopUpType
    {
        Hint,
        Picture,
        LocationInfo
    }
}
