// Stand-in for UnityEngine.Random (Unity engine): System.Random behind Unity's calls; repeatable once InitState is called.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // Between 0 and 1, both included.
        public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);

        // Between min and max, both included.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // From min up to max, max excluded; with max below min, from max (excluded) up to min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return rng.Next(minInclusive, maxExclusive);
            return maxExclusive + 1 + rng.Next(minInclusive - maxExclusive);
        }
    }
}
