namespace Quadanor.Riddlord.Interactions
{
    /// <summary>
    /// The flower body takes its spheres first, then its planes.
    /// </summary>
    public enum ColorFlowerElementType
    {
        Sphere,
        Plane
    }
}
