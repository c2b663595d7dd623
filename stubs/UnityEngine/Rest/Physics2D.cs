// Engine stand-in: 2D physics. Queries test points and casts against the XY bounds of active, enabled 2D colliders; bodies move and
// contacts are sent in Contacts2D.cs.
using System.Collections.Generic;
namespace UnityEngine
{
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public bool usedByEffector { get; set; }
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
		protected virtual Vector2[] LocalPoints() => new[] { offset };
		/// <summary>
		/// Every collider in this stub, circle and edge included, is reduced to the axis-aligned
		/// box around its local points. Physics2D queries and OverlapPoint test that box, so a
		/// point in a box corner counts as a hit. Unity tests the collider's real shape.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				var pts = LocalPoints();
				var b = new Bounds(transform.TransformPoint(pts.Length > 0 ? (Vector3)pts[0] : Vector3.zero), Vector3.zero);
				foreach (var p in pts) b.Encapsulate(transform.TransformPoint(p));
				return b;
			}
		}
		internal bool Live => enabled && gameObject != null && gameObject.activeInHierarchy;
		public bool OverlapPoint(Vector2 point) { var b = bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y; }
		/// <summary>
		/// This stub returns true whenever the two boxes overlap at the moment of the call. Unity
		/// reports contacts from the last physics step, so it can differ between steps.
		/// </summary>
		public bool IsTouching(Collider2D other) => other != null && Intersects2D(bounds, other.bounds);
		internal static bool Intersects2D(Bounds a, Bounds b) => a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		protected override Vector2[] LocalPoints() { Vector2 e = size * 0.5f; return new[] { offset - e, offset + e, offset + new Vector2(e.x, -e.y), offset + new Vector2(-e.x, e.y) }; }
	}
	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		protected override Vector2[] LocalPoints() { var e = new Vector2(radius, radius); return new[] { offset - e, offset + e, offset + new Vector2(e.x, -e.y), offset + new Vector2(-e.x, e.y) }; }
	}
	public class EdgeCollider2D : Collider2D
	{
		Vector2[] _points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
		public Vector2[] points { get => (Vector2[])_points.Clone(); set => _points = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		public int pointCount => _points.Length;
		public float edgeRadius { get; set; }
		protected override Vector2[] LocalPoints() { var r = new Vector2[_points.Length * 2]; var e = new Vector2(edgeRadius, edgeRadius); for (int i = 0; i < _points.Length; i++) { r[2 * i] = _points[i] + offset - e; r[2 * i + 1] = _points[i] + offset + e; } return r; }
	}
	public class PolygonCollider2D : Collider2D
	{
		readonly List<Vector2[]> _paths = new List<Vector2[]> { new Vector2[0] };
		public Vector2[] points { get => (Vector2[])_paths[0].Clone(); set => _paths[0] = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		public int pathCount { get => _paths.Count; set { while (_paths.Count < value) _paths.Add(new Vector2[0]); while (_paths.Count > System.Math.Max(1, value)) _paths.RemoveAt(_paths.Count - 1); } }
		public Vector2[] GetPath(int i) => (Vector2[])_paths[i].Clone();
		public void SetPath(int i, Vector2[] path) { pathCount = System.Math.Max(pathCount, i + 1); _paths[i] = (Vector2[])path.Clone(); }
		protected override Vector2[] LocalPoints() { var r = new List<Vector2>(); foreach (var p in _paths) foreach (var v in p) r.Add(v + offset); return r.Count > 0 ? r.ToArray() : new[] { offset }; }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float gravityScale { get; set; } = 1f;
		public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		public RigidbodyType2D bodyType { get; set; }
		public bool simulated { get; set; } = true;
		public bool freezeRotation { get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
		public RigidbodyConstraints2D constraints { get; set; }
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		public float rotation { get => transform.eulerAngles.z; set => transform.eulerAngles = new Vector3(0f, 0f, value); }
		bool _sleeping;
		public void MovePosition(Vector2 p) => position = p;
		public void MoveRotation(float angle) => rotation = angle;
		public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if (isKinematic) return;
			float m = mass > 0f ? mass : 1f;
			velocity += mode == ForceMode2D.Impulse ? force / m : force * (Time.fixedDeltaTime / m);
			_sleeping = false;
		}
		public void AddRelativeForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => AddForce(transform.TransformDirection(force), mode);
		/// <summary>
		/// The position argument is ignored in this stub, which only changes velocity. In Unity an
		/// off-centre force also adds torque.
		/// </summary>
		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) => AddForce(force, mode);
		public void AddTorque(float torque) => AddTorque(torque, ForceMode2D.Force);
		/// <summary>
		/// This stub divides the torque by mass. Unity scales angular change by the body's
		/// rotational inertia instead.
		/// </summary>
		public void AddTorque(float torque, ForceMode2D mode)
		{
			if (isKinematic) return;
			float m = mass > 0f ? mass : 1f;
			angularVelocity += mode == ForceMode2D.Impulse ? torque / m : torque * (Time.fixedDeltaTime / m);
		}
		public void Sleep() { _sleeping = true; velocity = Vector2.zero; angularVelocity = 0f; }
		public void WakeUp() => _sleeping = false;
		public bool IsSleeping() => _sleeping;
		public bool IsAwake() => !_sleeping;
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public Collider2D collider { get; set; }
		public Collider2D otherCollider { get; set; }
	}

	public class Collision2D
	{
		public Collider2D collider { get; set; }
		public Collider2D otherCollider { get; set; }
		public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];
		public Vector2 relativeVelocity { get; set; }
		public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
		public Transform transform => collider != null ? collider.transform : null;
		public GameObject gameObject => collider != null ? collider.gameObject : null;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public Vector2 centroid { get; set; }
		public float distance { get; set; }
		public float fraction { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
		public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
		public static implicit operator bool(RaycastHit2D h) => h.collider != null;
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		public static bool queriesHitTriggers { get; set; } = true;
		public static bool queriesStartInColliders { get; set; } = true;
		static readonly HashSet<int> _ignoredLayers = new HashSet<int>();
		public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { int k = System.Math.Min(a, b) * 32 + System.Math.Max(a, b); if (ignore) _ignoredLayers.Add(k); else _ignoredLayers.Remove(k); }
		public static bool GetIgnoreLayerCollision(int a, int b) => _ignoredLayers.Contains(System.Math.Min(a, b) * 32 + System.Math.Max(a, b));
		/// <summary>
		/// This stub has an empty body, so the pair is not recorded and nothing changes. In Unity
		/// the two colliders stop colliding with each other.
		/// </summary>
		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) { }

		static List<Collider2D> Live(int mask)
		{
			var l = new List<Collider2D>();
			foreach (var c in Object.FindObjectsOfType<Collider2D>())
				if (c.Live && ((1 << c.gameObject.layer) & mask) != 0 && (queriesHitTriggers || !c.isTrigger)) l.Add(c);
			return l;
		}

		static bool Cast(Collider2D c, Vector2 o, Vector2 d, float radius, float max, out RaycastHit2D hit)
		{
			hit = default;
			Bounds b = c.bounds;
			Vector2 mn = (Vector2)b.min - new Vector2(radius, radius), mx = (Vector2)b.max + new Vector2(radius, radius);
			// tmin starts at 0, so an origin already inside an expanded box is a hit at distance
			// 0. queriesStartInColliders is never read here, whereas Unity skips such colliders
			// when it is false.
			float tmin = 0f, tmax = max; int axis = -1; float sign = 0f;
			for (int i = 0; i < 2; i++)
			{
				float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, lo = i == 0 ? mn.x : mn.y, hi = i == 0 ? mx.x : mx.y;
				if (Mathf.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) return false; continue; }
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di, s = -1f;
				if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			Vector2 n = axis == 0 ? new Vector2(sign, 0f) : axis == 1 ? new Vector2(0f, sign) : Vector2.zero;
			Vector2 centroid = o + d * tmin;
			hit = new RaycastHit2D { collider = c, distance = tmin, centroid = centroid, point = centroid - n * radius, normal = n, fraction = float.IsInfinity(max) || max <= 0f ? 0f : tmin / max };
			return true;
		}

		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{
			var l = new List<RaycastHit2D>();
			Vector2 d = direction.normalized;
			foreach (var c in Live(layerMask))
			{
				float z = c.transform.position.z;
				if (z < minDepth || z > maxDepth) continue;
				if (Cast(c, origin, d, radius, distance, out var h)) l.Add(h);
			}
			l.Sort((a, b) => a.distance.CompareTo(b.distance));
			return l.ToArray();
		}
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{ var a = CircleCastAll(origin, radius, direction, distance, layerMask, minDepth, maxDepth); return a.Length > 0 ? a[0] : default; }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity) => CircleCastAll(origin, 0f, direction, distance, layerMask, minDepth, maxDepth);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity) => CircleCast(origin, 0f, direction, distance, layerMask, minDepth, maxDepth);
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) { Vector2 d = end - start; return Raycast(start, d, d.magnitude, layerMask); }
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) { var l = new List<Collider2D>(); foreach (var c in Live(layerMask)) if (c.OverlapPoint(point)) l.Add(c); return l.ToArray(); }
		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { var a = OverlapPointAll(point, layerMask); return a.Length > 0 ? a[0] : null; }
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			var l = new List<Collider2D>();
			foreach (var c in Live(layerMask)) { var b = c.bounds; float x = Mathf.Clamp(point.x, b.min.x, b.max.x), y = Mathf.Clamp(point.y, b.min.y, b.max.y); if ((new Vector2(x, y) - point).sqrMagnitude <= radius * radius) l.Add(c); }
			return l.ToArray();
		}
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { var a = OverlapCircleAll(point, radius, layerMask); return a.Length > 0 ? a[0] : null; }
	}
}
