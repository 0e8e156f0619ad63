// Stand-in for UnityEngine's Random: a seedable xorshift generator (seeded from the clock at start, InitState for repeatable runs).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static uint s0;
        private static uint s1;
        private static uint s2;
        private static uint s3;

        static Random()
        {
            InitState(Environment.TickCount);
        }

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = unchecked(s0 * 1812433253u + 1u);
            s2 = unchecked(s1 * 1812433253u + 1u);
            s3 = unchecked(s2 * 1812433253u + 1u);
        }

        private static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // 0..1, both ends included.
        public static float value => (Next() & 0x7FFFFFu) / (float)0x7FFFFF;

        // min..max, both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min..max-1 (max excluded); min when they are equal.
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return (int)(min + Next() % (uint)((long)max - min));
            }
            return (int)(min - Next() % (uint)((long)min - max));
        }
    }
}
