// Stand-in for UnityEngine.Random: a System.Random seeded 12345 at start (and by InitState) so that a run repeats.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A given seed yields a different sequence here than in Unity, since Unity uses its own
    /// generator rather than System.Random.
    /// </summary>
    public static class Random
    {
        public const int DefaultSeed = 12345;
        private static System.Random s_Rng = new System.Random(DefaultSeed);

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive > maxExclusive) return maxExclusive + 1 + s_Rng.Next(minInclusive - maxExclusive);
            return s_Rng.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static float value => (float)(s_Rng.Next(0, 16777217) / 16777216.0);

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
