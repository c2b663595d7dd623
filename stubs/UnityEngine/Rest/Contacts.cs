// Engine stand-in: contact messages (3D). Once per fixed step, live colliders whose world bounds overlap, one of them on a Rigidbody
// or CharacterController, get OnTriggerEnter/Stay/Exit (either is a trigger; the other Collider) or OnCollisionEnter/Stay/Exit
// (neither is; one body not kinematic). Sent to the collider's object and its rigidbody's. A body with detectCollisions off touches
// nothing. Bodies move by their velocity slowed by their drag, with no gravity but over a tilted solid box, which they fall onto and
// roll down, and with nothing solid under them, where they fall (see Roll); two non-kinematic bodies in contact exchange momentum
// (see Bounce); a body left at rest falls asleep.
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
	internal static class Contacts
	{
		class Item { public Collider c; public Rigidbody rb; public Bounds b; public bool body; }
		static Dictionary<(Collider, Collider), bool> s_touching = new Dictionary<(Collider, Collider), bool>();

		internal static void Step()
		{
			Collider[] solids = null;	// the live solid colliders under gravity's bodies, found once a step (moves change none)
			foreach (var go in GameObject.s_all.ToArray()) // non-kinematic bodies move by their velocity (gravity only as Roll gives it)
				if (!go.m_destroyed && go.activeInHierarchy)
					foreach (var comp in go.m_components) if (comp is Rigidbody r && !r.m_destroyed) Move(r, Time.fixedDeltaTime, ref solids);
			var live = new List<Item>();
			bool anyBody = false;
			foreach (var go in GameObject.s_all.ToArray())
				if (!go.m_destroyed && go.activeInHierarchy)
					foreach (var comp in go.m_components)
						if (comp is Collider c && c.enabled && !c.m_destroyed)
						{
							var it = new Item { c = c, rb = c.attachedRigidbody, b = c.bounds };
							if (it.rb != null && !it.rb.detectCollisions) continue;
							it.body = it.rb != null ? it.rb.detectCollisions : c is CharacterController cc && cc.detectCollisions;
							anyBody |= it.body; live.Add(it);
						}
			if (!anyBody && s_touching.Count == 0) return;
			var now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Item a = live[i], b = live[j];
					if (!a.body && !b.body || a.rb != null && a.rb == b.rb || a.c.gameObject == b.c.gameObject) continue;
					if (!a.b.Intersects(b.b) || Physics.GetIgnoreLayerCollision(a.c.gameObject.layer, b.c.gameObject.layer) || Physics.GetIgnoreCollision(a.c, b.c)) continue;
					bool trigger = a.c.isTrigger || b.c.isTrigger;
					if (!trigger && !(a.rb != null && !a.rb.isKinematic) && !(b.rb != null && !b.rb.isKinematic)) continue;
					now[(a.c, b.c)] = trigger;
				}
			var old = s_touching; s_touching = now;
			foreach (var p in now) Send(p.Key.Item1, p.Key.Item2, p.Value, old.ContainsKey(p.Key) ? "Stay" : "Enter");
			foreach (var p in old) if (!now.ContainsKey(p.Key) && p.Key.Item1 && p.Key.Item2 && p.Key.Item1.Live && p.Key.Item2.Live) Send(p.Key.Item1, p.Key.Item2, p.Value, "Exit");
			foreach (var p in now) if (!p.Value && p.Key.Item1 && p.Key.Item2) Bounce(p.Key.Item1, p.Key.Item2);
		}

		// Engine stand-in part: a non-kinematic body moves by its velocity, which its drag slows (as the engine's drag does); a body whose
		// kinetic energy (per mass) stays under its sleep threshold for 0.4 s with no force added falls asleep (velocities zero) until woken.
		static void Move(Rigidbody r, float dt, ref Collider[] solids)
		{
			if (!r.isKinematic)
			{
				if (r.useGravity) Roll(r, dt, solids ??= Object.FindObjectsOfType<Collider>().Where(c => c.Live && !c.isTrigger).ToArray());
				if (r.velocity != Vector3.zero) r.transform.position += r.velocity * dt;
				r.velocity *= Mathf.Clamp01(1f - r.drag * dt);
				r.angularVelocity *= Mathf.Clamp01(1f - r.angularDrag * dt);
			}
			if (r.IsSleeping() || 0.5f * (r.velocity.sqrMagnitude + r.angularVelocity.sqrMagnitude) >= r.sleepThreshold) r.m_still = 0f;
			else if ((r.m_still += dt) >= 0.4f) r.Sleep();
		}

		// Engine stand-in part: a body under gravity over a tilted solid box (its up not straight up) falls onto its top face and rests
		// there, so it rolls down the slope; with nothing solid under it, it falls; elsewhere (over other colliders) bodies keep the
		// stand-in's no-gravity motion (no resting on level colliders).
		static void Roll(Rigidbody r, float dt, Collider[] solids)
		{
			Collider own = r.GetComponent<Collider>();
			if (own == null || !own.enabled) return;
			Bounds ob = own.bounds;
			Vector3 p = ob.center;
			float radius = ob.extents.y;
			foreach (var c in solids.OfType<BoxCollider>())
			{
				Vector3 n = c.transform.up;
				if (c.attachedRigidbody == r || n.y > 0.9999f || n.y <= 0f) continue;
				Vector3 lp = c.transform.InverseTransformPoint(p) - c.center;
				float h = Vector3.Dot(p - c.transform.TransformPoint(c.center + Vector3.up * (c.size.y * 0.5f)), n);
				if (Mathf.Abs(lp.x) > c.size.x * 0.5f || Mathf.Abs(lp.z) > c.size.z * 0.5f || h < -radius) continue;
				r.velocity += Physics.gravity * dt;
				if (h < radius)
				{
					r.transform.position += n * (radius - h);
					float into = Vector3.Dot(r.velocity, n);
					if (into < 0f) r.velocity -= n * into;
				}
				r.WakeUp();
				return;
			}
			// Nothing solid under it (no solid collider but its own spans its x and z below its centre): it falls.
			foreach (var c in solids)
			{
				Bounds b = c.bounds;
				if (c.attachedRigidbody != r && b.min.y < p.y && p.x >= b.min.x && p.x <= b.max.x && p.z >= b.min.z && p.z <= b.max.z
					&& !Physics.GetIgnoreLayerCollision(own.gameObject.layer, c.gameObject.layer) && !Physics.GetIgnoreCollision(own, c)) return;
			}
			r.velocity += Physics.gravity * dt;
			r.WakeUp();
		}

		// Engine stand-in part, not a rigid-body solver: two non-kinematic bodies in contact that approach each other along the line
		// between their bounds' centres exchange momentum along it as an elastic collision of their masses; the struck one (the slower)
		// tips over toward its new horizontal motion if it stood upright, as a knocked body falls over.
		static void Bounce(Collider ca, Collider cb)
		{
			Rigidbody a = ca.attachedRigidbody, b = cb.attachedRigidbody;
			if (a == null || b == null || a == b || a.isKinematic || b.isKinematic) return;
			Vector3 n = (cb.bounds.center - ca.bounds.center).normalized;
			float approach = Vector3.Dot(a.velocity - b.velocity, n), ma = Mathf.Max(a.mass, 1e-4f), mb = Mathf.Max(b.mass, 1e-4f);
			if (approach <= 0f || n == Vector3.zero) return;
			Rigidbody struck = a.velocity.sqrMagnitude < b.velocity.sqrMagnitude ? a : b;
			float j = 2f * approach / (1f / ma + 1f / mb);
			a.velocity -= n * (j / ma); a.WakeUp();
			b.velocity += n * (j / mb); b.WakeUp();
			Vector3 d = struck.velocity; d.y = 0f;
			if (d.sqrMagnitude > 1e-6f && struck.transform.up.y > 0.5f)
				struck.transform.rotation = Quaternion.FromToRotation(struck.transform.up, d.normalized) * struck.transform.rotation;
		}

		static void Send(Collider a, Collider b, bool trigger, string phase)
		{
			To(a, b, trigger, phase);
			To(b, a, trigger, phase);
		}
		static void To(Collider self, Collider other, bool trigger, string phase)
		{
			if (!self || !other) return;
			object arg = other;
			if (!trigger)
			{
				Vector3 v(Collider c) => c.attachedRigidbody != null ? c.attachedRigidbody.velocity : Vector3.zero;
				Vector3 p = other.ClosestPointOnBounds(self.bounds.center);
				arg = new Collision { collider = other, relativeVelocity = v(other) - v(self), contacts = new[] { new ContactPoint { point = p, normal = (self.bounds.center - p).normalized, thisCollider = self, otherCollider = other } } };
			}
			string msg = (trigger ? "OnTrigger" : "OnCollision") + phase;
			Messages.Send(self.gameObject, msg, arg, false);
			var rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) Messages.Send(rb.gameObject, msg, arg, false);
		}
	}
}
