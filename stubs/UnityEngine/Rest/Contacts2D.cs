// Engine stand-in: 2D bodies and contact messages. Once per fixed step, dynamic, simulated Rigidbody2D move by their velocity
// (plus Physics2D.gravity * gravityScale, less drag as v / (1 + dt * drag); dt is the fixed step in game time, so a timeScale
// of 0 holds them). Then live Collider2Ds whose XY bounds overlap (a moved body's bounds swept over its step), one of them on a
// simulated Rigidbody2D, get OnTriggerEnter2D/Stay2D/Exit2D (either is a trigger; the other Collider2D) or OnCollisionEnter2D/
// Stay2D/Exit2D (neither is; one body dynamic), sent to the collider's object and its body's. No forces between bodies.
using System.Collections.Generic;
namespace UnityEngine
{
	internal static class Contacts2D
	{
		class Item { public Collider2D c; public Rigidbody2D rb; public Bounds b; }
		static Dictionary<(Collider2D, Collider2D), bool> s_touching = new Dictionary<(Collider2D, Collider2D), bool>();

		static bool Dynamic(Rigidbody2D r) => r != null && r.simulated && r.bodyType == RigidbodyType2D.Dynamic;

		internal static void Step()
		{
			float dt = Time.fixedDeltaTime * Time.timeScale;
			var moved = new Dictionary<Rigidbody2D, Vector2>();
			foreach (var go in GameObject.s_all.ToArray())
				if (!go.m_destroyed && go.activeInHierarchy)
					foreach (var comp in go.m_components.ToArray())
						if (comp is Rigidbody2D r && !r.m_destroyed && Dynamic(r) && dt > 0f)
						{
							r.velocity = (r.velocity + Physics2D.gravity * r.gravityScale * dt) / (1f + dt * r.drag);
							Vector2 d = r.velocity * dt;
							if (d != Vector2.zero) { r.position += d; moved[r] = d; }
						}
			var live = new List<Item>();
			bool anyBody = false;
			foreach (var go in GameObject.s_all.ToArray())
				if (!go.m_destroyed && go.activeInHierarchy)
					foreach (var comp in go.m_components)
						if (comp is Collider2D c && c.enabled && !c.m_destroyed)
						{
							var it = new Item { c = c, rb = c.attachedRigidbody, b = c.bounds };
							if (it.rb != null && !it.rb.simulated) continue;
							if (it.rb != null && moved.TryGetValue(it.rb, out var d)) { Bounds was = it.b; it.b.Encapsulate(was.min - (Vector3)d); it.b.Encapsulate(was.max - (Vector3)d); }
							anyBody |= it.rb != null; live.Add(it);
						}
			if (!anyBody && s_touching.Count == 0) return;
			var now = new Dictionary<(Collider2D, Collider2D), bool>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Item a = live[i], b = live[j];
					if (a.rb == null && b.rb == null || a.rb != null && a.rb == b.rb || a.c.gameObject == b.c.gameObject) continue;
					if (!Collider2D.Intersects2D(a.b, b.b) || Physics2D.GetIgnoreLayerCollision(a.c.gameObject.layer, b.c.gameObject.layer)) continue;
					bool trigger = a.c.isTrigger || b.c.isTrigger;
					if (!trigger && !Dynamic(a.rb) && !Dynamic(b.rb)) continue;
					now[(a.c, b.c)] = trigger;
				}
			var old = s_touching; s_touching = now;
			foreach (var p in now) Send(p.Key.Item1, p.Key.Item2, p.Value, old.ContainsKey(p.Key) ? "Stay" : "Enter");
			foreach (var p in old) if (!now.ContainsKey(p.Key) && p.Key.Item1 && p.Key.Item2 && p.Key.Item1.Live && p.Key.Item2.Live) Send(p.Key.Item1, p.Key.Item2, p.Value, "Exit");
		}

		static void Send(Collider2D a, Collider2D b, bool trigger, string phase)
		{
			To(a, b, trigger, phase);
			To(b, a, trigger, phase);
		}
		static void To(Collider2D self, Collider2D other, bool trigger, string phase)
		{
			if (!self || !other) return;
			object arg = other;
			if (!trigger)
			{
				Vector2 v(Collider2D c) => c.attachedRigidbody != null ? c.attachedRigidbody.velocity : Vector2.zero;
				Bounds ob = other.bounds; Vector3 sc = self.bounds.center;
				Vector2 p = new Vector2(Mathf.Clamp(sc.x, ob.min.x, ob.max.x), Mathf.Clamp(sc.y, ob.min.y, ob.max.y));
				arg = new Collision2D { collider = other, otherCollider = self, relativeVelocity = v(other) - v(self), contacts = new[] { new ContactPoint2D { point = p, normal = ((Vector2)sc - p).normalized, collider = other, otherCollider = self } } };
			}
			string msg = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
			Messages.Send(self.gameObject, msg, arg, false);
			var rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) Messages.Send(rb.gameObject, msg, arg, false);
		}
	}
}
