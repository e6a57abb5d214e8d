// Stand-in for Unity 4.x Random: real math.
using System;

namespace UnityEngine
{
	/// <summary>Pseudo-random values (one shared generator, as in Unity).</summary>
	public static class Random
	{
		static System.Random s_random = new System.Random();

		/// <summary>Stand-in only: restarts the sequence from a seed, so that a test run repeats (EngineLoop.Reset).</summary>
		internal static void Restart(int seed) { s_random = new System.Random(seed); }

		/// <summary>Random float in 0..1 (both inclusive).</summary>
		public static float value
		{
			get { return (float)(s_random.Next(0, 0x1000001) / (double)0x1000000); }
		}

		/// <summary>Random float between min and max (both inclusive).</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>Random int from min (inclusive) to max (exclusive); min when they are equal.</summary>
		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			if (min < max)
			{
				return s_random.Next(min, max);
			}
			// max < min: result lies in (max, min].
			return max + 1 + s_random.Next(0, min - max);
		}

		/// <summary>Random point on the surface of a sphere of radius 1.</summary>
		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float angle = Range(0f, Mathf.PI * 2f);
				float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
				return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
			}
		}

		/// <summary>Random point inside a sphere of radius 1.</summary>
		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); }
		}

		/// <summary>Random point inside a circle of radius 1.</summary>
		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, Mathf.PI * 2f);
				float r = (float)Math.Sqrt(value);
				return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
			}
		}

		/// <summary>Uniformly distributed random rotation.</summary>
		public static Quaternion rotation
		{
			get
			{
				double u1 = s_random.NextDouble();
				double u2 = s_random.NextDouble() * Math.PI * 2.0;
				double u3 = s_random.NextDouble() * Math.PI * 2.0;
				double a = Math.Sqrt(1.0 - u1);
				double b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
	}
}
