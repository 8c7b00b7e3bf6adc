// Stand-in for the Unity engine (UnityEngine.Random): a seeded generator; Range(int) excludes max, Range(float) includes it.
namespace UnityEngine
{
    public static class Random
    {
        static int seedValue = System.Environment.TickCount;
        static System.Random rng = new System.Random(seedValue);

        public static int seed { get => seedValue; set => InitState(value); }
        public static void InitState(int seed) { seedValue = seed; rng = new System.Random(seed); }
        public static float value => (float)rng.NextDouble();
        public static int Range(int min, int max) => min >= max ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }
}
