// Plain stand-in for Unity's Random (engine not on any registry): members the game calls only.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();
        private static readonly object gate = new object();

        // Not called by the game; lets a test make rolls repeatable.
        public static void InitState(int seed) { lock (gate) rng = new System.Random(seed); }

        // [0, 1], both ends included, as in Unity.
        public static float value { get { lock (gate) return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        // Float range includes max.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // Int range excludes max; max below min gives (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            lock (gate)
            {
                if (minInclusive < maxExclusive)
                    return (int)(minInclusive + rng.NextInt64((long)maxExclusive - minInclusive));
                return (int)(minInclusive - rng.NextInt64((long)minInclusive - maxExclusive));
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(value * 2f - 1f, value * 2f - 1f);
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
