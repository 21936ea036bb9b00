// Stand-in for UnityEngine.Random (Unity engine): a seedable xorshift128 generator shared by the
// whole game. Reseeded with a fixed seed on EngineHost.Resetting, so runs are reproducible.
using System;

namespace UnityEngine
{
	public static class Random
	{
		/// <summary>Seed used at start-up and after every engine reset.</summary>
		internal const int DefaultSeed = 12345;

		private static readonly object sync = new object();
		private static uint s0, s1, s2, s3;

		static Random()
		{
			InitState(DefaultSeed);
			EngineHost.Resetting += () => InitState(DefaultSeed);
		}

		/// <summary>Restarts the sequence: the same seed gives the same numbers.</summary>
		public static void InitState(int seed)
		{
			lock (sync)
			{
				s0 = (uint)seed;
				s1 = s0 * 1812433253u + 1u;
				s2 = s1 * 1812433253u + 1u;
				s3 = s2 * 1812433253u + 1u;
			}
		}

		private static uint Next()
		{
			lock (sync)
			{
				uint t = s0 ^ (s0 << 11);
				s0 = s1;
				s1 = s2;
				s2 = s3;
				s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
				return s3;
			}
		}

		/// <summary>A number in 0..1, both ends included.</summary>
		public static float value
		{
			get { return (Next() & 0x7FFFFFu) / 8388607f; }
		}

		/// <summary>A float between min and max, both included.</summary>
		public static float Range(float minInclusive, float maxInclusive)
		{
			float t = value;
			return minInclusive + (maxInclusive - minInclusive) * t;
		}

		/// <summary>An int from min up to but NOT including max; min when max &lt;= min.</summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (maxExclusive <= minInclusive)
			{
				return minInclusive;
			}
			uint span = (uint)((long)maxExclusive - minInclusive);
			return (int)(minInclusive + (long)(Next() % span));
		}

		/// <summary>A point inside (or on) the circle of radius 1, uniformly spread.</summary>
		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = value * 2.0 * Math.PI;
				double radius = Math.Sqrt(value);
				return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
			}
		}
	}
}
