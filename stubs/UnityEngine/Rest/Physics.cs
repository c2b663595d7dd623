// Engine stand-in: physics. No rigid-body solver (Contacts.cs moves bodies and sends contacts); queries test rays/points against the world bounds of active, enabled colliders.
using System.Collections.Generic;
namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public float contactOffset { get; set; } = 0.01f;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		internal bool Live => enabled && gameObject != null && gameObject.activeInHierarchy;
		public Vector3 ClosestPointOnBounds(Vector3 p) => bounds.ClosestPoint(p);
		public Vector3 ClosestPoint(Vector3 p) => bounds.ClosestPoint(p);
		/// <summary>
		/// Tests the ray against the world axis-aligned bounds box, not the collider's shape, so a
		/// sphere, capsule or rotated box is hit at corners where Unity's exact test would miss.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Physics.RayBounds(this, ray, maxDistance, out hit);
		internal static Bounds LocalBox(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 e = size * 0.5f;
			Matrix4x4 m = t.localToWorldMatrix;
			var b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(m.MultiplyPoint3x4(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds => LocalBox(transform, center, size);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds => LocalBox(transform, center, Vector3.one * (radius * 2f));
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		public override Bounds bounds
		{
			get
			{
				float d = radius * 2f, h = Mathf.Max(height, d);
				return LocalBox(transform, center, direction == 0 ? new Vector3(h, d, d) : direction == 2 ? new Vector3(d, d, h) : new Vector3(d, h, d));
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }
		public bool inflateMesh { get; set; }
		public override Bounds bounds => sharedMesh != null ? LocalBox(transform, sharedMesh.bounds.center, sharedMesh.bounds.size) : base.bounds;
	}

	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public float slopeLimit { get; set; } = 45f;
		public float stepOffset { get; set; } = 0.3f;
		public float skinWidth { get; set; } = 0.08f;
		public float minMoveDistance { get; set; }
		public bool detectCollisions { get; set; } = true;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		public override Bounds bounds => LocalBox(transform, center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f));
		/// <summary>
		/// Only downward motion is stopped, and only by the top of a solid collider below; sideways
		/// and upward moves pass through colliders, and collisionFlags is never Sides or Above,
		/// unlike Unity's swept move.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 asked = motion; Bounds b = bounds; float foot = b.min.y; // a downward move stops on the top of a solid collider below
			if (motion.y < 0f)
				foreach (var c in Physics.OverlapBox(b.center + new Vector3(motion.x, motion.y * 0.5f, motion.z), new Vector3(b.extents.x, b.extents.y - motion.y * 0.5f, b.extents.z), default, Physics.AllLayers, QueryTriggerInteraction.Ignore))
					if (c != this && c.bounds.max.y <= foot + 1e-3f && c.bounds.max.y > foot + motion.y) motion.y = c.bounds.max.y - foot;
			transform.position += motion; motion = asked;
			float dt = Time.deltaTime;
			velocity = dt > 0f ? motion / dt : Vector3.zero;
			// isGrounded follows the requested vertical motion, so any move with y at or below
			// zero counts as grounded even in mid-air; Unity sets it only when the move touched
			// ground.
			isGrounded = motion.y <= 0f;
			collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
			return collisionFlags;
		}
		/// <summary>
		/// Unity's SimpleMove applies gravity; here the vertical part is dropped, no gravity is
		/// added and isGrounded is forced true.
		/// </summary>
		public bool SimpleMove(Vector3 speed) { speed.y = 0f; Move(speed * Time.deltaTime); isGrounded = true; return true; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		bool _kinematic;
		// A body made kinematic stops: a kinematic body has no velocity of its own, so it starts from rest when it is dynamic again.
		public bool isKinematic { get => _kinematic; set { if (value && !_kinematic) { velocity = Vector3.zero; angularVelocity = Vector3.zero; } _kinematic = value; } }
		public bool freezeRotation { get; set; }
		public bool detectCollisions { get; set; } = true;
		public float maxAngularVelocity { get; set; } = 7f;
		public float sleepThreshold { get; set; } = 0.005f;
		public Vector3 centerOfMass { get; set; }
		public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
		public RigidbodyConstraints constraints { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		bool _sleeping;
		/// <summary>
		/// Moves the transform at once, whereas Unity applies MovePosition and MoveRotation during
		/// the next physics step.
		/// </summary>
		public void MovePosition(Vector3 p) => transform.position = p;
		public void MoveRotation(Quaternion r) => transform.rotation = r;
		static Vector3 Delta(Vector3 f, ForceMode mode, float mass)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Impulse: return f / m;
				case ForceMode.VelocityChange: return f;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				default: return f * (Time.fixedDeltaTime / m);
			}
		}
		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		/// <summary>
		/// The velocity change is applied immediately, so velocity read right after AddForce
		/// already includes it; Unity applies it in the next physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) { velocity += Delta(force, mode, mass); WakeUp(); } }
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
		public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);
		public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) { angularVelocity += Delta(torque, mode, mass); WakeUp(); } }
		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
		/// <summary>
		/// The position is ignored, so no torque results, unlike Unity, which adds torque when the
		/// point is off the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);
		/// <summary>
		/// Every body within radius gets the full force along the line from the centre, with no
		/// fall-off with distance and upwards ignored; Unity scales the force down with distance.
		/// </summary>
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwards = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 d = transform.position - position;
			if (radius > 0f && d.magnitude > radius) return;
			AddForce(d.normalized * force, mode);
		}
		public void Sleep() { _sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { _sleeping = false; m_still = 0f; }
		internal float m_still; // seconds at rest (see Contacts.Move): a body left at rest that long falls asleep
		public bool IsSleeping() => _sleeping;
		/// <summary>
		/// SweepTest never hits anything in this stub.
		/// </summary>
		public bool SweepTest(Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity) { hit = default; return false; }
	}

	public struct JointSpring { public float spring, damper, targetPosition; }
	public struct JointMotor { public float targetVelocity, force; public bool freeSpin; }
	public struct JointLimits { public float min, max, bounciness, bounceMinVelocity, contactDistance; }

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public Vector3 anchor { get; set; }
		public Vector3 axis { get; set; } = Vector3.right;
		public Vector3 connectedAnchor { get; set; }
		public bool autoConfigureConnectedAnchor { get; set; } = true;
		public float breakForce { get; set; } = Mathf.Infinity;
		public float breakTorque { get; set; } = Mathf.Infinity;
		public bool enableCollision { get; set; }
	}
	public class HingeJoint : Joint
	{
		public JointSpring spring { get; set; }
		public bool useSpring { get; set; }
		public JointMotor motor { get; set; }
		public bool useMotor { get; set; }
		public JointLimits limits { get; set; }
		public bool useLimits { get; set; }
		/// <summary>
		/// angle and velocity are always 0 whatever the bodies do, unlike Unity's measured hinge
		/// values.
		/// </summary>
		public float angle => 0f;
		public float velocity => 0f;
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider thisCollider { get; set; }
		public Collider otherCollider { get; set; }
		public float separation { get; set; }
	}

	public class Collision
	{
		public Collider collider { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Vector3 relativeVelocity { get; set; }
		public Vector3 impulse { get; set; }
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
		public Transform transform => collider != null ? collider.transform : null;
		public GameObject gameObject => collider != null ? collider.gameObject : null;
		public ContactPoint GetContact(int i) => contacts[i];
		public int contactCount => contacts.Length;
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Vector2 textureCoord { get; set; }
		public int triangleIndex { get; set; }
		public Vector3 barycentricCoordinate { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static bool queriesHitTriggers { get; set; } = true;
		public static float bounceThreshold { get; set; } = 2f;
		public static float sleepThreshold { get; set; } = 0.005f;
		public static int defaultSolverIterations { get; set; } = 6;
		static readonly HashSet<int> _ignoredLayers = new HashSet<int>();
		static readonly HashSet<(Collider, Collider)> _ignoredPairs = new HashSet<(Collider, Collider)>();

		public static void IgnoreLayerCollision(int a, int b) => IgnoreLayerCollision(a, b, true);
		public static void IgnoreLayerCollision(int a, int b, bool ignore) { int k = System.Math.Min(a, b) * 32 + System.Math.Max(a, b); if (ignore) _ignoredLayers.Add(k); else _ignoredLayers.Remove(k); }
		public static bool GetIgnoreLayerCollision(int a, int b) => _ignoredLayers.Contains(System.Math.Min(a, b) * 32 + System.Math.Max(a, b));
		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { if (ignore) _ignoredPairs.Add((a, b)); else { _ignoredPairs.Remove((a, b)); _ignoredPairs.Remove((b, a)); } }
		public static bool GetIgnoreCollision(Collider a, Collider b) => _ignoredPairs.Contains((a, b)) || _ignoredPairs.Contains((b, a));

		static List<Collider> Live(int mask, QueryTriggerInteraction q)
		{
			var l = new List<Collider>();
			bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
			foreach (var c in Object.FindObjectsOfType<Collider>())
				if (c.Live && ((1 << c.gameObject.layer) & mask) != 0 && (triggers || !c.isTrigger)) l.Add(c);
			return l;
		}

		internal static bool RayBounds(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default;
			Bounds b = c.bounds;
			Vector3 o = ray.origin, d = ray.direction, mn = b.min, mx = b.max;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float oi = o[i], di = d[i], lo = mn[i], hi = mx[i];
				if (Mathf.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) return false; continue; }
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di; float s = -1f;
				if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (tmin < 0f || tmin > maxDistance || axis < 0) return false;
			var n = Vector3.zero; n[axis] = sign;
			hit = new RaycastHit { collider = c, point = o + d * tmin, normal = n, distance = tmin };
			return true;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var l = new List<RaycastHit>();
			Vector3 dir = ray.direction.normalized;
			if (dir == Vector3.zero) return l.ToArray();
			var r = new Ray(ray.origin, dir);
			foreach (var c in Live(layerMask, q)) if (RayBounds(c, r, maxDistance, out var h)) l.Add(h);
			l.Sort((a, b) => a.distance.CompareTo(b.distance));
			return l.ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => RaycastAll(new Ray(origin, direction), maxDistance, layerMask, q);
		public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var a = RaycastAll(ray, maxDistance, layerMask, q); int n = System.Math.Min(a.Length, results.Length);
			System.Array.Copy(a, results, n); return n;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var a = RaycastAll(ray, maxDistance, layerMask, q);
			hitInfo = a.Length > 0 ? a[0] : default;
			return a.Length > 0;
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(ray, out _, maxDistance, layerMask, q);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, q);

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Linecast(start, end, out _, layerMask, q);
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask, q);
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var l = new List<RaycastHit>();
			Vector3 dir = ray.direction.normalized;
			if (dir == Vector3.zero) return l.ToArray();
			var r = new Ray(ray.origin, dir);
			foreach (var c in Live(layerMask, q))
			{
				// Expand adds to the full size, so radius*2 grows each side by radius; the ray is
				// tested against that grown box, so hit.point lies on it and hit.normal is always
				// the reverse of the ray, not the surface point and normal Unity reports.
				Bounds b = c.bounds; b.Expand(radius * 2f);
				if (RayBoundsOf(b, c, r, maxDistance, out var h)) l.Add(h);
			}
			l.Sort((a, b) => a.distance.CompareTo(b.distance));
			return l.ToArray();
		}
		static bool RayBoundsOf(Bounds b, Collider c, Ray r, float max, out RaycastHit h)
		{
			h = default;
			if (!b.IntersectRay(r, out float dist) || dist > max) return false;
			h = new RaycastHit { collider = c, point = r.GetPoint(dist), normal = -r.direction, distance = dist };
			return true;
		}
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => SphereCastAll(new Ray(origin, direction), radius, maxDistance, layerMask, q);
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var a = SphereCastAll(ray, radius, maxDistance, layerMask, q);
			hitInfo = a.Length > 0 ? a[0] : default;
			return a.Length > 0;
		}
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask, q);

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var l = new List<Collider>();
			// Overlap is judged against each collider's axis-aligned bounds box, so the box
			// corners of a sphere or capsule count as touching.
			foreach (var c in Live(layerMask, q)) if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) l.Add(c);
			return l.ToArray();
		}
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => OverlapSphere(position, radius, layerMask, q).Length > 0;
		/// <summary>
		/// orientation is ignored: the query box is always axis-aligned, unlike Unity, which
		/// rotates it.
		/// </summary>
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var l = new List<Collider>(); var box = new Bounds(center, halfExtents * 2f);
			foreach (var c in Live(layerMask, q)) if (c.bounds.Intersects(box)) l.Add(c);
			return l.ToArray();
		}
	}
}
