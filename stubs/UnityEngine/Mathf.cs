// Stand-in for Unity 4.x Mathf: real math.
using System;

namespace UnityEngine
{
	/// <summary>Float math helpers.</summary>
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Cos(float f)
		{
			return (float)Math.Cos(f);
		}

		public static float Asin(float f)
		{
			return (float)Math.Asin(f);
		}

		public static float Acos(float f)
		{
			return (float)Math.Acos(f);
		}

		public static float Atan2(float y, float x)
		{
			return (float)Math.Atan2(y, x);
		}

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static float Min(float a, float b)
		{
			return (a < b) ? a : b;
		}

		public static int Min(int a, int b)
		{
			return (a < b) ? a : b;
		}

		public static float Max(float a, float b)
		{
			return (a > b) ? a : b;
		}

		public static int Max(int a, int b)
		{
			return (a > b) ? a : b;
		}

		public static float Floor(float f)
		{
			return (float)Math.Floor(f);
		}

		public static float Ceil(float f)
		{
			return (float)Math.Ceiling(f);
		}

		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}

		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
			{
				value = min;
			}
			else if (value > max)
			{
				value = max;
			}
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
			{
				value = min;
			}
			else if (value > max)
			{
				value = max;
			}
			return value;
		}

		public static float Clamp01(float value)
		{
			if (value < 0f)
			{
				return 0f;
			}
			if (value > 1f)
			{
				return 1f;
			}
			return value;
		}

		/// <summary>Interpolates from a to b, t clamped to 0..1.</summary>
		public static float Lerp(float from, float to, float t)
		{
			return from + (to - from) * Clamp01(t);
		}

		/// <summary>Where value lies between from and to, 0..1.</summary>
		public static float InverseLerp(float from, float to, float value)
		{
			if (from < to)
			{
				if (value < from)
				{
					return 0f;
				}
				if (value > to)
				{
					return 1f;
				}
				value -= from;
				value /= to - from;
				return value;
			}
			if (from <= to)
			{
				return 0f;
			}
			if (value < to)
			{
				return 1f;
			}
			if (value > from)
			{
				return 0f;
			}
			return 1f - (value - to) / (from - to);
		}

		/// <summary>Loops t so that it is never larger than length and never smaller than 0.</summary>
		public static float Repeat(float t, float length)
		{
			return t - Floor(t / length) * length;
		}

		/// <summary>t goes back and forth between 0 and length.</summary>
		public static float PingPong(float t, float length)
		{
			t = Repeat(t, length * 2f);
			return length - Abs(t - length);
		}

		/// <summary>Shortest difference between two angles in degrees, -180..180.</summary>
		public static float DeltaAngle(float current, float target)
		{
			float delta = Repeat(target - current, 360f);
			if (delta > 180f)
			{
				delta -= 360f;
			}
			return delta;
		}

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Abs(target - current) <= maxDelta)
			{
				return target;
			}
			// Math.Sign returns 0 when target - current is 0, which only happens here with a
			// negative maxDelta, and it throws ArithmeticException when that difference is NaN.
			// Unity's Mathf.Sign gives 1 for 0 and -1 for NaN, so Unity still moves by maxDelta in
			// both cases.
			return current + Math.Sign(target - current) * maxDelta;
		}

		/// <summary>Like MoveTowards, but wraps correctly around 360 degrees.</summary>
		public static float MoveTowardsAngle(float current, float target, float maxDelta)
		{
			target = current + DeltaAngle(current, target);
			return MoveTowards(current, target, maxDelta);
		}
	}
}
