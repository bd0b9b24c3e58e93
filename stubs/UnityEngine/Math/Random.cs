// Stand-in for Unity's Random (UnityEngine): only the members the game calls, plus a seeding hook.
namespace UnityEngine
{
    /// <summary>Backed by one System.Random; the host may seed it with InitState for reproducible runs.</summary>
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        public static void InitState(int seed) => s_Rng = new System.Random(seed);

        /// <summary>0..1, both included (23 random bits over 2^23 - 1).</summary>
        public static float value => s_Rng.Next(0, 0x800000) / 8388607f;

        /// <summary>min included, max excluded; min when max &lt;= min.</summary>
        public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);

        /// <summary>min and max both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
