namespace Quadanor.Core.Settings
{
    /// <summary>
    /// Which volume setting a player follows: Sound and Voice the sound volume, Music the music volume.
    /// </summary>
    public enum SoundType
    {
        Sound,
        Voice,
        Music
    }
}
