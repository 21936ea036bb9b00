using System;

namespace SolvoTix
{
    /// <summary>
    /// Two-dimensional simplex noise (after Stefan Gustavson). The same seed always gives the same
    /// noise field.
    /// </summary>
    public static class SimplexNoise
    {
        private static readonly float F2 = 0.5f * ((float)Math.Sqrt(3.0) - 1f);
        private static readonly float G2 = (3f - (float)Math.Sqrt(3.0)) / 6f;

        /// <summary>
        /// The 12 gradient directions, x and y of each.
        /// </summary>
        private static readonly int[,] gradients =
        {
            { 1, 1 }, { -1, 1 }, { 1, -1 }, { -1, -1 },
            { 1, 0 }, { -1, 0 }, { 1, 0 }, { -1, 0 },
            { 0, 1 }, { 0, -1 }, { 0, 1 }, { 0, -1 }
        };

        private static int seed;

        /// <summary>
        /// The permutation of 0..255, repeated once so lookups need no wrapping. It is replaced
        /// whole on a new seed, so a reader on another thread sees the old or the new table.
        /// </summary>
        private static int[] permutation = CreatePermutation(0);

        /// <summary>
        /// Setting the seed shuffles the permutation table with it.
        /// </summary>
        public static int Seed
        {
            get { return seed; }
            set
            {
                seed = value;
                permutation = CreatePermutation(value);
            }
        }

        /// <summary>
        /// The noise at (x, y), between -1 and 1; it changes smoothly over about one unit.
        /// </summary>
        public static float Generate(float x, float y)
        {
            int[] perm = permutation;

            // Skews the input onto the simplex grid to find the cell.
            float s = (x + y) * F2;
            int i = FastFloor(x + s);
            int j = FastFloor(y + s);

            // The cell origin back in input space, and the point's offset from it.
            float t = (i + j) * G2;
            float x0 = x - (i - t);
            float y0 = y - (j - t);

            // The point lies in the lower or upper triangle of the cell.
            int i1 = x0 > y0 ? 1 : 0;
            int j1 = 1 - i1;

            float x1 = x0 - i1 + G2;
            float y1 = y0 - j1 + G2;
            float x2 = x0 - 1f + 2f * G2;
            float y2 = y0 - 1f + 2f * G2;

            int ii = i & 255;
            int jj = j & 255;
            int gi0 = perm[ii + perm[jj]] % 12;
            int gi1 = perm[ii + i1 + perm[jj + j1]] % 12;
            int gi2 = perm[ii + 1 + perm[jj + 1]] % 12;

            float n = Corner(gi0, x0, y0) + Corner(gi1, x1, y1) + Corner(gi2, x2, y2);

            // 70 scales the sum of the three corners to about -1..1.
            float result = 70f * n;
            return result > 1f ? 1f : (result < -1f ? -1f : result);
        }

        private static float Corner(int pGradient, float x, float y)
        {
            float t = 0.5f - x * x - y * y;
            if (t < 0f)
            {
                return 0f;
            }
            t *= t;
            return t * t * (gradients[pGradient, 0] * x + gradients[pGradient, 1] * y);
        }

        private static int FastFloor(float pValue)
        {
            int truncated = (int)pValue;
            return pValue < truncated ? truncated - 1 : truncated;
        }

        private static int[] CreatePermutation(int pSeed)
        {
            int[] table = new int[256];
            for (int i = 0; i < 256; i++)
            {
                table[i] = i;
            }

            // Fisher-Yates shuffle driven by the seed.
            Random random = new Random(pSeed);
            for (int i = 255; i > 0; i--)
            {
                int k = random.Next(i + 1);
                int swap = table[i];
                table[i] = table[k];
                table[k] = swap;
            }

            int[] result = new int[512];
            for (int i = 0; i < 512; i++)
            {
                result[i] = table[i & 255];
            }
            return result;
        }
    }
}
