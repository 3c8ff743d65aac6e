// Stand-in for the Unity engine: plain 2D physics (bodies, circle and box colliders, bounces, triggers, point casts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	/// <summary>
	/// No gravity acts on these bodies; they move only by velocity and added forces. In Unity a
	/// dynamic Rigidbody2D also falls at about 9.81 units per second squared by default.
	/// </summary>
	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1f;
		public float drag;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			float k = mode == ForceMode2D.Impulse ? 1f / mass : EngineLoop.FixedStep / mass;
			velocity = new Vector2(velocity.x + force.x * k, velocity.y + force.y * k);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		// The body that moves this collider: one on its own object or on a parent.
		internal Rigidbody2D Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D b = t.GetComponent<Rigidbody2D>();
					if (b != null) return b;
				}
				return null;
			}
		}
		internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
		internal Vector2 Center { get { Vector3 p = transform.position; return new Vector2(p.x, p.y); } }
		internal Vector2 Scale
		{
			get
			{
				float x = 1, y = 1;
				for (Transform t = transform; t != null; t = t.parent) { x *= t.localScale.x; y *= t.localScale.y; }
				return new Vector2(Math.Abs(x), Math.Abs(y));
			}
		}
		internal virtual bool Contains(Vector2 p) { return false; }
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector2 s = Scale; return radius * Math.Max(s.x, s.y); } }
		internal override bool Contains(Vector2 p) { return (p - Center).magnitude <= WorldRadius; }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal Vector2 Half { get { Vector2 s = Scale; return new Vector2(size.x * s.x / 2f, size.y * s.y / 2f); } }
		float Angle { get { return transform.rotation.eulerAngles.z * Mathf.Deg2Rad; } }

		// Points to and from the box's own frame (centred, unrotated).
		internal Vector2 ToLocal(Vector2 p)
		{
			Vector2 d = p - Center; float a = -Angle, c = (float)Math.Cos(a), s = (float)Math.Sin(a);
			return new Vector2(d.x * c - d.y * s, d.x * s + d.y * c);
		}
		internal Vector2 ToWorldDir(Vector2 d)
		{
			float a = Angle, c = (float)Math.Cos(a), s = (float)Math.Sin(a);
			return new Vector2(d.x * c - d.y * s, d.x * s + d.y * c);
		}
		internal override bool Contains(Vector2 p)
		{
			Vector2 l = ToLocal(p), h = Half;
			return Math.Abs(l.x) <= h.x && Math.Abs(l.y) <= h.y;
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	public sealed class Collision2D
	{
		public Collider2D collider;
		public ContactPoint2D[] contacts;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static HashSet<(Collider2D, Collider2D)> overlapping = new HashSet<(Collider2D, Collider2D)>();

		// Every enabled collider that holds the point (the direction is ignored: the casts here go into the screen).
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{
			// Hits come in scene order, with no sorting by distance; Unity's RaycastAll returns
			// the nearest hit first.
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Colliders())
				if (c.Contains(origin)) hits.Add(new RaycastHit2D { collider = c });
			return hits.ToArray();
		}

		static List<Collider2D> Colliders()
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (GameObject go in GameObject.all)
				foreach (Component c in go.components)
					if (c is Collider2D col && col.Live) list.Add(col);
			return list;
		}

		// One fixed step: move the bodies (in sub-steps so fast ones do not pass through), apply drag,
		// bounce solid colliders, then report new contacts and trigger overlaps.
		internal static void Step(float dt)
		{
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			float fastest = 0;
			foreach (GameObject go in GameObject.all)
				if (go.activeInHierarchy)
				{
					Rigidbody2D b = go.GetComponent<Rigidbody2D>();
					if (b != null) { bodies.Add(b); fastest = Math.Max(fastest, b.velocity.magnitude); }
				}
			List<Collider2D> colliders = Colliders();
			Rigidbody2D[] owner = colliders.ConvertAll(c => c.Body).ToArray();
			int n = Math.Min(20, Math.Max(1, (int)Math.Ceiling(fastest * dt / 0.05f)));
			HashSet<(Collider2D, Collider2D)> nowTouching = new HashSet<(Collider2D, Collider2D)>();
			List<(Collider2D, Collider2D, Vector2)> entered = new List<(Collider2D, Collider2D, Vector2)>();
			for (int s = 0; s < n; s++)
			{
				foreach (Rigidbody2D b in bodies)
					b.transform.position += new Vector3(b.velocity.x, b.velocity.y, 0) * (dt / n);
				for (int i = 0; i < colliders.Count; i++)
					for (int j = i + 1; j < colliders.Count; j++)
					{
						Collider2D a = colliders[i], c = colliders[j];
						if (a.isTrigger || c.isTrigger) continue;
						Rigidbody2D ba = owner[i], bc = owner[j];
						if ((ba == null && bc == null) || ba == bc) continue;
						if (!Bounce(a, c, ba, bc, out Vector2 point)) continue;
						if (nowTouching.Add((a, c)) && !touching.Contains((a, c))) entered.Add((a, c, point));
					}
			}
			foreach (Rigidbody2D b in bodies)
				b.velocity = b.velocity * (1f / (1f + b.drag * dt));
			touching = nowTouching;
			// Only the first touch of a pair is reported. Unity also sends OnCollisionStay2D and
			// OnCollisionExit2D, and nothing here sends either.
			foreach (var e in entered)
			{
				Send(e.Item1, "OnCollisionEnter2D", new Collision2D { collider = e.Item2, contacts = new[] { new ContactPoint2D { point = e.Item3 } } });
				Send(e.Item2, "OnCollisionEnter2D", new Collision2D { collider = e.Item1, contacts = new[] { new ContactPoint2D { point = e.Item3 } } });
			}
			Triggers(Colliders());
		}

		static void Send(Collider2D to, string message, object arg)
		{
			if (!to.destroyed) to.gameObject.Send(message, arg, true, false);
		}

		static void Triggers(List<Collider2D> colliders)
		{
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			Rigidbody2D[] owner = colliders.ConvertAll(c => c.Body).ToArray();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], c = colliders[j];
					if (!a.isTrigger && !c.isTrigger) continue;
					Rigidbody2D ba = owner[i], bc = owner[j];
					if ((ba == null && bc == null) || ba == bc) continue;
					if (Overlap(a, c, out _, out _, out _)) now.Add((a, c));
				}
			foreach (var p in now)
			{
				string m = overlapping.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
				Send(p.Item1, m, p.Item2);
				Send(p.Item2, m, p.Item1);
			}
			foreach (var p in overlapping)
				if (!now.Contains(p))
				{
					Send(p.Item1, "OnTriggerExit2D", p.Item2);
					Send(p.Item2, "OnTriggerExit2D", p.Item1);
				}
			overlapping = now;
		}

		// Pushes two solid colliders apart and exchanges their velocity along the normal (elastic, by mass).
		static bool Bounce(Collider2D a, Collider2D c, Rigidbody2D ba, Rigidbody2D bc, out Vector2 point)
		{
			if (!Overlap(a, c, out Vector2 normal, out float depth, out point)) return false;
			float ia = ba != null ? 1f / ba.mass : 0f, ic = bc != null ? 1f / bc.mass : 0f;
			if (ia + ic <= 0) return true;
			Vector2 push = normal * (depth / (ia + ic));
			if (ba != null) ba.transform.position -= (Vector3)(push * ia);
			if (bc != null) bc.transform.position += (Vector3)(push * ic);
			Vector2 va = ba != null ? ba.velocity : Vector2.zero, vc = bc != null ? bc.velocity : Vector2.zero;
			Vector2 rel = vc - va;
			float approach = rel.x * normal.x + rel.y * normal.y;
			if (approach < 0)
			{
				// The bounce is fully elastic: with j at twice the approach, the normal speed is
				// reversed, not stopped. Unity's default 2D physics material has no bounciness, so
				// there two solid bodies stop moving into each other.
				float j = -2f * approach / (ia + ic);
				if (ba != null) ba.velocity = va - normal * (j * ia);
				if (bc != null) bc.velocity = vc + normal * (j * ic);
			}
			return true;
		}

		// Whether two colliders overlap; normal points from a to c, depth is how far they go into each other.
		static bool Overlap(Collider2D a, Collider2D c, out Vector2 normal, out float depth, out Vector2 point)
		{
			normal = Vector2.zero; depth = 0; point = Vector2.zero;
			if (a is CircleCollider2D ca && c is CircleCollider2D cc)
			{
				Vector2 d = cc.Center - ca.Center;
				float dist = d.magnitude, r = ca.WorldRadius + cc.WorldRadius;
				if (dist >= r) return false;
				normal = dist > 1e-6f ? d / dist : new Vector2(0, 1);
				depth = r - dist;
				point = ca.Center + normal * ca.WorldRadius;
				return true;
			}
			if (a is BoxCollider2D && c is CircleCollider2D)
			{
				bool hit = Overlap(c, a, out normal, out depth, out point);
				normal = -normal;
				return hit;
			}
			if (a is CircleCollider2D circle && c is BoxCollider2D box)
			{
				Vector2 l = box.ToLocal(circle.Center), h = box.Half;
				float r = circle.WorldRadius;
				Vector2 nearest = new Vector2(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y));
				Vector2 localNormal;
				if (nearest.x == l.x && nearest.y == l.y)
				{
					// The centre is inside the box: out through the nearest side.
					float dx = h.x - Math.Abs(l.x), dy = h.y - Math.Abs(l.y);
					if (dx < dy) { localNormal = new Vector2(l.x < 0 ? 1 : -1, 0); depth = dx + r; nearest.x = l.x < 0 ? -h.x : h.x; }
					else { localNormal = new Vector2(0, l.y < 0 ? 1 : -1); depth = dy + r; nearest.y = l.y < 0 ? -h.y : h.y; }
				}
				else
				{
					Vector2 d = nearest - l;
					float dist = d.magnitude;
					if (dist >= r) return false;
					localNormal = d / dist;
					depth = r - dist;
				}
				normal = box.ToWorldDir(localNormal);
				point = box.Center + box.ToWorldDir(nearest);
				return true;
			}
			if (a is BoxCollider2D b1 && c is BoxCollider2D b2)
			{
				// Boxes against boxes only matter for triggers: compared by their unrotated extents.
				Vector2 d = b2.Center - b1.Center, h = b1.Half + b2.Half;
				if (Math.Abs(d.x) >= h.x || Math.Abs(d.y) >= h.y) return false;
				normal = Math.Abs(d.x) / h.x > Math.Abs(d.y) / h.y ? new Vector2(Math.Sign(d.x), 0) : new Vector2(0, Math.Sign(d.y));
				point = b1.Center + d / 2f;
				return true;
			}
			return false;
		}

		internal static void ResetState() { touching.Clear(); overlapping.Clear(); }
	}
}
