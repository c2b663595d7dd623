// Engine stand-in: Rect, Bounds, Plane, Ray, LayerMask.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		float m_x, m_y, m_w, m_h;
		public Rect(float x, float y, float width, float height) { m_x = x; m_y = y; m_w = width; m_h = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
		public Rect(Rect r) : this(r.x, r.y, r.width, r.height) { }
		public static Rect zero => new Rect(0, 0, 0, 0);
		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		public float x { get => m_x; set => m_x = value; }
		public float y { get => m_y; set => m_y = value; }
		public float width { get => m_w; set => m_w = value; }
		public float height { get => m_h; set => m_h = value; }
		public Vector2 position { get => new Vector2(m_x, m_y); set { m_x = value.x; m_y = value.y; } }
		public Vector2 size { get => new Vector2(m_w, m_h); set { m_w = value.x; m_h = value.y; } }
		public Vector2 center { get => new Vector2(m_x + m_w / 2, m_y + m_h / 2); set { m_x = value.x - m_w / 2; m_y = value.y - m_h / 2; } }
		public Vector2 min { get => new Vector2(xMin, yMin); set { xMin = value.x; yMin = value.y; } }
		public Vector2 max { get => new Vector2(xMax, yMax); set { xMax = value.x; yMax = value.y; } }
		/// <summary>
		/// Gives the lesser of x and x + width, while xMax gives the greater and the y pair works
		/// the same way, so a negative size still leaves the edges in order; Unity's xMin returns x
		/// itself and its xMax returns x + width.
		/// </summary>
		public float xMin { get => Math.Min(m_x, m_x + m_w); set { float o = xMax; m_x = value; m_w = o - m_x; } }
		public float yMin { get => Math.Min(m_y, m_y + m_h); set { float o = yMax; m_y = value; m_h = o - m_y; } }
		public float xMax { get => Math.Max(m_x, m_x + m_w); set => m_w = value - m_x; }
		public float yMax { get => Math.Max(m_y, m_y + m_h); set => m_h = value - m_y; }
		public void Set(float x, float y, float w, float h) { m_x = x; m_y = y; m_w = w; m_h = h; }
		/// <summary>
		/// Because the edges are always in order here, a rect with negative width or height still
		/// contains the points inside it; Unity's Contains returns false for such a rect unless
		/// allowInverse is true.
		/// </summary>
		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
		public bool Contains(Vector3 p) => Contains((Vector2)p);
		/// <summary>
		/// allowInverse is ignored; the result always matches what Unity gives with allowInverse
		/// true, and the same holds for Overlaps below.
		/// </summary>
		public bool Contains(Vector3 p, bool allowInverse) => Contains((Vector2)p);
		public bool Overlaps(Rect o) => o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax;
		public bool Overlaps(Rect o, bool allowInverse) => Overlaps(o);
		public static Vector2 NormalizedToPoint(Rect r, Vector2 n) => new Vector2(Mathf.Lerp(r.x, r.xMax, n.x), Mathf.Lerp(r.y, r.yMax, n.y));
		public static Vector2 PointToNormalized(Rect r, Vector2 p) => new Vector2(Mathf.InverseLerp(r.x, r.xMax, p.x), Mathf.InverseLerp(r.y, r.yMax, p.y));
		public static bool operator ==(Rect a, Rect b) => a.Equals(b);
		public static bool operator !=(Rect a, Rect b) => !a.Equals(b);
		public bool Equals(Rect o) => m_x == o.m_x && m_y == o.m_y && m_w == o.m_w && m_h == o.m_h;
		public override bool Equals(object o) => o is Rect r && Equals(r);
		public override int GetHashCode() => HashCode.Combine(m_x, m_y, m_w, m_h);
		public override string ToString() => $"(x:{m_x:F2}, y:{m_y:F2}, width:{m_w:F2}, height:{m_h:F2})";
	}

	[Serializable]
	public struct Bounds : IEquatable<Bounds>
	{
		Vector3 m_c, m_e;
		public Bounds(Vector3 center, Vector3 size) { m_c = center; m_e = size * 0.5f; }
		public Vector3 center { get => m_c; set => m_c = value; }
		public Vector3 size { get => m_e * 2; set => m_e = value * 0.5f; }
		public Vector3 extents { get => m_e; set => m_e = value; }
		public Vector3 min { get => m_c - m_e; set => SetMinMax(value, max); }
		public Vector3 max { get => m_c + m_e; set => SetMinMax(min, value); }
		public void SetMinMax(Vector3 mn, Vector3 mx) { m_e = (mx - mn) * 0.5f; m_c = mn + m_e; }
		public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public void Expand(float a) { m_e += new Vector3(a, a, a) * 0.5f; }
		public void Expand(Vector3 a) { m_e += a * 0.5f; }
		public bool Contains(Vector3 p) { var a = min; var b = max; return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z; }
		public bool Intersects(Bounds o) { var a = min; var b = max; var c = o.min; var d = o.max; return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z; }
		public Vector3 ClosestPoint(Vector3 p) => Vector3.Max(min, Vector3.Min(max, p));
		public float SqrDistance(Vector3 p) => (ClosestPoint(p) - p).sqrMagnitude;
		public bool IntersectRay(Ray r) => IntersectRay(r, out _);
		public bool IntersectRay(Ray r, out float dist)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; var a = min; var b = max; dist = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = r.origin[i], d = r.direction[i];
				if (Math.Abs(d) < 1e-9f) { if (o < a[i] || o > b[i]) return false; continue; }
				float t1 = (a[i] - o) / d, t2 = (b[i] - o) / d; if (t1 > t2) (t1, t2) = (t2, t1);
				tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2); if (tmin > tmax) return false;
			}
			if (tmax < 0) return false; dist = Math.Max(0, tmin); return true;
		}
		public static bool operator ==(Bounds a, Bounds b) => a.m_c == b.m_c && a.m_e == b.m_e;
		public static bool operator !=(Bounds a, Bounds b) => !(a == b);
		public bool Equals(Bounds o) => m_c.Equals(o.m_c) && m_e.Equals(o.m_e);
		public override bool Equals(object o) => o is Bounds b && Equals(b);
		public override int GetHashCode() => HashCode.Combine(m_c, m_e);
		public override string ToString() => $"Center: {m_c}, Extents: {m_e}";
	}

	public struct Ray
	{
		Vector3 m_o, m_d;
		public Ray(Vector3 origin, Vector3 direction) { m_o = origin; m_d = direction.normalized; }
		public Vector3 origin { get => m_o; set => m_o = value; }
		public Vector3 direction { get => m_d; set => m_d = value.normalized; }
		public Vector3 GetPoint(float d) => m_o + m_d * d;
		public override string ToString() => $"Origin: {m_o}, Dir: {m_d}";
	}

	public struct Plane
	{
		Vector3 m_n; float m_d;
		public Plane(Vector3 inNormal, float d) { m_n = inNormal.normalized; m_d = d; }
		public Plane(Vector3 inNormal, Vector3 inPoint) { m_n = inNormal.normalized; m_d = -Vector3.Dot(m_n, inPoint); }
		public Plane(Vector3 a, Vector3 b, Vector3 c) { m_n = Vector3.Cross(b - a, c - a).normalized; m_d = -Vector3.Dot(m_n, a); }
		public Vector3 normal { get => m_n; set => m_n = value; }
		public float distance { get => m_d; set => m_d = value; }
		public void SetNormalAndPosition(Vector3 n, Vector3 p) { m_n = n.normalized; m_d = -Vector3.Dot(m_n, p); }
		public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(m_n, p) + m_d;
		public bool GetSide(Vector3 p) => GetDistanceToPoint(p) > 0;
		public bool SameSide(Vector3 a, Vector3 b) => GetSide(a) == GetSide(b);
		public Vector3 ClosestPointOnPlane(Vector3 p) => p - m_n * GetDistanceToPoint(p);
		public bool Raycast(Ray ray, out float enter)
		{
			float vd = Vector3.Dot(ray.direction, m_n), nd = -Vector3.Dot(ray.origin, m_n) - m_d;
			if (Math.Abs(vd) < 1e-6f) { enter = 0; return false; }
			enter = nd / vd; return enter > 0;
		}
	}

	[Serializable]
	public struct LayerMask
	{
		int m_Mask;
		static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value { get => m_Mask; set => m_Mask = value; }
		public static implicit operator int(LayerMask m) => m.m_Mask;
		public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
		public static string LayerToName(int layer) => layer >= 0 && layer < s_names.Count ? s_names[layer] : "";
		/// <summary>
		/// Unity returns -1 for a name that is not set in the project's layers; this stub instead
		/// appends an unknown name as a new layer while fewer than 32 exist, and returns its index.
		/// </summary>
		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			int i = s_names.IndexOf(name);
			if (i >= 0) return i;
			if (s_names.Count >= 32) return -1;
			s_names.Add(name); return s_names.Count - 1;
		}
		/// <summary>
		/// Through NameToLayer, an unknown name gets a bit in the mask here, where Unity leaves it
		/// out.
		/// </summary>
		public static int GetMask(params string[] names) { int m = 0; foreach (var n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}
}
