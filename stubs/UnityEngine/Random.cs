// Stand-in for Unity's Random (engine not available here).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rnd = new System.Random();

        public static int Range(int min, int max) => min + (int)(rnd.NextDouble() * ((long)max - min));
        public static float Range(float min, float max) => min + (max - min) * (rnd.Next(0x1000001) / 16777216f);
    }
}
