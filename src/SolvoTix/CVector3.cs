/*
 * Holds fixed Vector3 directions as static readonly fields and measures the straight-line distance
 * between two points, either over x and z only or over all three axes; the squared differences are
 * summed in float, rooted with Math.Sqrt in double and narrowed back to float.
 */
using System;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Cached Vector3 constants and distance helpers.
    /// </summary>
    public static class CVector3
    {
        public static readonly Vector3 zero = new Vector3(0, 0, 0);
        public static readonly Vector3 one = new Vector3(1, 1, 1);
        public static readonly Vector3 up = new Vector3(0, 1, 0);
        public static readonly Vector3 down = new Vector3(0, -1, 0);
        public static readonly Vector3 left = new Vector3(-1, 0, 0);
        public static readonly Vector3 right = new Vector3(1, 0, 0);
        public static readonly Vector3 forward = new Vector3(0, 0, 1);
        public static readonly Vector3 back = new Vector3(0, 0, -1);

        /// <summary>
        /// Distance in the horizontal plane (x and z); height is ignored.
        /// </summary>
        public static float Distance2D(Vector3 pA, Vector3 pB)
        {
            // Example: (0, 5, 0) and (3, -2, 4) give sqrt(9 + 16) = 5, and the y gap of 7 is
            // ignored.
            float dx = pA.x - pB.x;
            float dz = pA.z - pB.z;
            return (float)Math.Sqrt(dx * dx + dz * dz);
        }

        public static float Distance3D(Vector3 pA, Vector3 pB)
        {
            float dx = pA.x - pB.x;
            float dy = pA.y - pB.y;
            float dz = pA.z - pB.z;
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }
}
