using UnityEngine;

namespace Quadanor.Core
{
    public static class Mathl
    {
        /// <summary>
        /// Signed angle in degrees from a to b, counter-clockwise positive.
        /// </summary>
        public static float GetAngle(Vector2 a, Vector2 b)
        {
            return Mathf.Atan2(a.x * b.y - a.y * b.x, a.x * b.x + a.y * b.y) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Remainder of a divided by n that is never negative (-1 mod 9 = 8).
        /// </summary>
        public static int Mod(int a, int n)
        {
            int r = a % n;
            return r < 0 ? r + n : r;
        }
    }
}
