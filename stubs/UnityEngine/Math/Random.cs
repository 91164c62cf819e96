// Stand-in for UnityEngine (Unity's engine, not available here): Random.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Draws from a System.Random that InitState reseeds, so a seed gives other numbers than Unity.
    /// </summary>
    public static class Random
    {
        private static System.Random s_Rng = new System.Random();

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }

        public static float value => s_Rng.Next(0, 16777217) / 16777216f;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + s_Rng.NextInt64((long)maxExclusive - minInclusive));
            if (minInclusive > maxExclusive) return (int)(minInclusive - s_Rng.NextInt64((long)minInclusive - maxExclusive));
            return minInclusive;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Rng.NextDouble() * 2.0 * Math.PI, r = Math.Sqrt(value);
                return new Vector2((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r));
            }
        }
    }
}
