// Engine stand-in: AnimationCurve (Hermite keys), Keyframe, Gradient with real evaluation.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] List<Keyframe> m_keys = new List<Keyframe>();
		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { if (keys != null) { m_keys.AddRange(keys); Sort(); } }
		public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
		public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
		public Keyframe[] keys { get => m_keys.ToArray(); set { m_keys = new List<Keyframe>(value ?? new Keyframe[0]); Sort(); } }
		public int length => m_keys.Count;
		public Keyframe this[int i] => m_keys[i];
		void Sort() => m_keys.Sort((a, b) => a.time.CompareTo(b.time));
		public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
		public int AddKey(Keyframe k) { if (m_keys.Exists(x => x.time == k.time)) return -1; m_keys.Add(k); Sort(); return m_keys.IndexOf(k); }
		public int MoveKey(int i, Keyframe k) { m_keys.RemoveAt(i); return AddKey(k); }
		public void RemoveKey(int i) => m_keys.RemoveAt(i);
		/// <summary>
		/// Empty body, so no tangents change here, unlike Unity, where this smooths the in and out
		/// tangents of the key at index i by the given weight.
		/// </summary>
		public void SmoothTangents(int i, float weight) { }
		public float Evaluate(float t)
		{
			int n = m_keys.Count;
			if (n == 0) return 0;
			if (n == 1) return m_keys[0].value;
			float t0 = m_keys[0].time, t1 = m_keys[n - 1].time, len = t1 - t0;
			if (len > 0)
			{
				if (t < t0 && (preWrapMode == WrapMode.Loop)) t = t0 + Mathf.Repeat(t - t0, len);
				else if (t < t0 && preWrapMode == WrapMode.PingPong) t = t0 + Mathf.PingPong(t - t0, len);
				if (t > t1 && (postWrapMode == WrapMode.Loop)) t = t0 + Mathf.Repeat(t - t0, len);
				else if (t > t1 && postWrapMode == WrapMode.PingPong) t = t0 + Mathf.PingPong(t - t0, len);
			}
			if (t <= t0) return m_keys[0].value;
			if (t >= t1) return m_keys[n - 1].value;
			int k = 0; while (k < n - 2 && t > m_keys[k + 1].time) k++;
			Keyframe a = m_keys[k], b = m_keys[k + 1];
			float dt = b.time - a.time; if (dt <= 0) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
		public static AnimationCurve Linear(float ts, float vs, float te, float ve)
		{
			float m = te != ts ? (ve - vs) / (te - ts) : 0;
			return new AnimationCurve(new Keyframe(ts, vs, 0, m), new Keyframe(te, ve, m, 0));
		}
		public static AnimationCurve EaseInOut(float ts, float vs, float te, float ve) => new AnimationCurve(new Keyframe(ts, vs, 0, 0), new Keyframe(te, ve, 0, 0));
		public static AnimationCurve Constant(float ts, float te, float v) => new AnimationCurve(new Keyframe(ts, v), new Keyframe(te, v));
	}

	[Serializable] public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color col, float time) { color = col; this.time = time; } }
	[Serializable] public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }
	public enum GradientMode { Blend, Fixed }

	[Serializable]
	public class Gradient
	{
		[SerializeField] GradientColorKey[] m_c = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
		[SerializeField] GradientAlphaKey[] m_a = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
		public GradientMode mode { get; set; }
		public GradientColorKey[] colorKeys { get => (GradientColorKey[])m_c.Clone(); set { m_c = Sorted(value, k => k.time); } }
		public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])m_a.Clone(); set { m_a = Sorted(value, k => k.time); } }
		static T[] Sorted<T>(T[] v, Func<T, float> time) { var a = (T[])(v ?? new T[0]).Clone(); Array.Sort(a, (x, y) => time(x).CompareTo(time(y))); return a; }
		public void SetKeys(GradientColorKey[] c, GradientAlphaKey[] a) { colorKeys = c; alphaKeys = a; }
		T Eval<T>(T[] keys, float t, Func<T, float> time, Func<T, T, float, T> lerp, T def)
		{
			if (keys.Length == 0) return def;
			if (t <= time(keys[0])) return keys[0];
			for (int i = 1; i < keys.Length; i++)
				if (t <= time(keys[i]))
				{
					if (mode == GradientMode.Fixed) return keys[i];
					float d = time(keys[i]) - time(keys[i - 1]);
					return lerp(keys[i - 1], keys[i], d > 0 ? (t - time(keys[i - 1])) / d : 1);
				}
			return keys[keys.Length - 1];
		}
		public Color Evaluate(float t)
		{
			var c = Eval(m_c, t, k => k.time, (x, y, f) => new GradientColorKey(Color.Lerp(x.color, y.color, f), 0), new GradientColorKey(Color.white, 0)).color;
			c.a = Eval(m_a, t, k => k.time, (x, y, f) => new GradientAlphaKey(Mathf.Lerp(x.alpha, y.alpha, f), 0), new GradientAlphaKey(1, 0)).alpha;
			return c;
		}
	}
}
