// Stands in for part of the Unity engine: the seedable Random source.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private const int DefaultSeed = 0;
        private static System.Random s_random = new System.Random(DefaultSeed);

        static Random()
        {
            EngineLoop.Resetting += () => InitState(DefaultSeed);
        }

        /// <summary>Restarts the sequence from a seed (EngineLoop.Reset seeds it with 0).</summary>
        public static void InitState(int seed) { s_random = new System.Random(seed); }


        /// <summary>An int in [min, max) (min when max &lt;= min).</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }


        /// <summary>A point inside the unit sphere, uniformly by volume.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Signed(), Signed(), Signed());
                    if (p.x * p.x + p.y * p.y + p.z * p.z <= 1f) return p;
                }
            }
        }

        /// <summary>A float in [-1, 1].</summary>
        private static float Signed() { return (float)(s_random.NextDouble() * 2.0 - 1.0); }
    }
}
