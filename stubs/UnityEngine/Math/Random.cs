// Part of the Unity engine stand-in: UnityEngine.Random (one shared generator; set seed for a repeatable run).
namespace UnityEngine
{
    public sealed class Random
    {
        static int s_seed = System.Environment.TickCount;
        static System.Random s_rng = new System.Random(s_seed);

        public static int seed
        {
            get => s_seed;
            set { s_seed = value; s_rng = new System.Random(value); }
        }

        // 0..1 inclusive of both ends.
        public static float value => (float)(s_rng.Next(0, 0x1000000 + 1) / (double)0x1000000);

        // Inclusive of both min and max.
        public static float Range(float min, float max) => min + (max - min) * value;

        // Min inclusive, max exclusive; returns min when they are equal; when min > max the result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return (int)(min + s_rng.NextInt64((long)max - min));
            return (int)(min - s_rng.NextInt64((long)min - max));
        }
    }
}
