// Engine stand-in: Unity's value types (real maths), for building the scripts without Unity.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        // Inclusive [0, 1].
        public static float value
        {
            get { lock (rng) return rng.Next(0, 16777217) / 16777216f; }
        }

        // Inclusive of both ends.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // Max exclusive; if max < min the range is (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            lock (rng)
            {
                if (minInclusive < maxExclusive) return (int)rng.NextInt64(minInclusive, maxExclusive);
                return (int)rng.NextInt64((long)maxExclusive + 1, (long)minInclusive + 1);
            }
        }
    }
}
