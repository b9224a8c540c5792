// Stand-in for Unity's UnityEngine.Random (the engine is not here; see README).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        // In [0, 1], both ends included.
        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

        // min inclusive, max exclusive; if max < min the result lies in (max, min]; min == max gives min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return rng.Next(minInclusive, maxExclusive);
            }
            if (minInclusive > maxExclusive)
            {
                return maxExclusive + 1 + rng.Next(minInclusive - maxExclusive);
            }
            return minInclusive;
        }

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;
    }
}
