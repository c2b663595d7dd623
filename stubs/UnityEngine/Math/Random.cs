// Engine stand-in: seedable Random (xorshift128); unseeded it starts from the clock, so runs differ as the engine's do.
using System;
namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;
		static int s_seed;
		static Random() { seed = Environment.TickCount; }
		public static int seed
		{
			get => s_seed;
			set { s_seed = value; s0 = (uint)value; s1 = s0 * 1812433253u + 1; s2 = s1 * 1812433253u + 1; s3 = s2 * 1812433253u + 1; }
		}
		public struct State { internal uint a, b, c, d; }
		public static State state { get => new State { a = s0, b = s1, c = s2, d = s3 }; set { s0 = value.a; s1 = value.b; s2 = value.c; s3 = value.d; } }
		public static void InitState(int s) => seed = s;
		static uint Next() { uint t = s0 ^ (s0 << 11); s0 = s1; s1 = s2; s2 = s3; s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8); return s3; }
		public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) { if (max <= min) return min; return min + (int)(Next() % (uint)(max - min)); }
		public static Vector2 insideUnitCircle { get { float a = value * Mathf.PI * 2, r = (float)Math.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
		public static Vector3 onUnitSphere { get { float z = Range(-1f, 1f), a = value * Mathf.PI * 2, r = (float)Math.Sqrt(1 - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); } }
		public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3);
		public static Quaternion rotation => Quaternion.Euler(value * 360, value * 360, value * 360);
		public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
	}
}
