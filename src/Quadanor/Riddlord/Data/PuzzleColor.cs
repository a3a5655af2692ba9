namespace Quadanor.Riddlord.Data
{
    /// <summary>
    /// Colour of an eye ray and of the socket that accepts it.
    /// </summary>
    public enum PuzzleColor
    {
        Red,
        Green,
        Blue,
        Yellow
    }
}
