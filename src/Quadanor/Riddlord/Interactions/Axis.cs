/*
 * One value per coordinate axis, in X, Y, Z order (0, 1, 2).
 */
namespace Quadanor.Riddlord.Interactions
{
    public enum Axis
    {
        X,
        Y,
        Z
    }
}
