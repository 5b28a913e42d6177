// Stand-in for the Unity engine (UnityEngine): Random, numbers from one shared System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random source = new System.Random();

        // min inclusive, max exclusive (max < min counts down from min); min when the two are equal.
        public static int Range(int min, int max)
        {
            return min < max ? min + source.Next(max - min) : min > max ? min - source.Next(min - max) : min;
        }

        // Both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (source.Next(0x1000001) / (float)0x1000000);
        }
    }
}
