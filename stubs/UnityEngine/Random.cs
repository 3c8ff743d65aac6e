// Stand-in for the Unity engine: UnityEngine.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		/// <summary>A whole number in [min, max); min when max is not above it.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			lock (typeof(Random)) return rng.Next(min, max);
		}

		/// <summary>A number in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			float t;
			lock (typeof(Random)) t = (float)rng.NextDouble();
			return min + (max - min) * t;
		}
	}
}
