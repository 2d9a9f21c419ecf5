// Stand-in for UnityEngine's Random: one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// 0..1, both ends included.
        public static float value => (float)(generator.Next(0x1000001) / (double)0x1000000);

        /// min..max, both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// min..max-1; min when max is not above min.
        public static int Range(int min, int max)
        {
            return max > min ? generator.Next(min, max) : min;
        }
    }
}
