// Stand-in for the engine's Random (one shared generator).
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            // Reversed bounds return min here; Unity swaps them.
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return generator.Next(minInclusive, maxExclusive);
        }
    }
}
