// Stand-in for UnityEngine's physics: sphere, box and capsule colliders and the CharacterController as shapes for
// Physics.Raycast, SphereCast and OverlapSphere (enabled, non-trigger colliders of active objects in the layer mask;
// a ray that starts inside a shape passes out of it); CharacterController.Move, which lands on colliders or on the
// ground plane y = 0 and sends OnTriggerEnter/OnTriggerExit for the triggers it reaches or leaves; and Rigidbody,
// which falls with gravity, stops on the ground and sends OnCollisionEnter. Boxes are axis-aligned and scale is ignored.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point, normal;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.rigidbody; } }
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public Vector3 point;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Vector3 center;
		internal Vector3 Center { get { return transform.position + transform.rotation * center; } }
		// Distance along the unit ray to the shape grown by 'grow', or -1; the normal at that point.
		internal abstract float Cast(Vector3 origin, Vector3 dir, float grow, out Vector3 normal);
		internal abstract float DistanceTo(Vector3 p);
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float Cast(Vector3 o, Vector3 d, float grow, out Vector3 normal)
		{
			return Physics.CastSphere(o, d, Center, radius + grow, out normal);
		}
		internal override float DistanceTo(Vector3 p) { return Math.Max(0, Vector3.Distance(p, Center) - radius); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override float Cast(Vector3 o, Vector3 d, float grow, out Vector3 normal)
		{
			Vector3 c = Center, h = size / 2 + new Vector3(grow, grow, grow);
			float[] oc = { o.x - c.x, o.y - c.y, o.z - c.z }, dv = { d.x, d.y, d.z }, hv = { h.x, h.y, h.z };
			normal = Vector3.zero;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dv[i]) < 1e-8f) { if (Math.Abs(oc[i]) > hv[i]) return -1; continue; }
				float t1 = (-hv[i] - oc[i]) / dv[i], t2 = (hv[i] - oc[i]) / dv[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > near) { near = t1; axis = i; }
				far = Math.Min(far, t2);
			}
			if (near > far || near < 0) return -1;
			float sign = -Math.Sign(dv[axis]);
			normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
			return near;
		}
		internal override float DistanceTo(Vector3 p)
		{
			Vector3 c = Center, h = size / 2;
			Vector3 q = new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
			return Vector3.Distance(p, q);
		}
	}

	// An upright capsule: the shape of CapsuleCollider and of the CharacterController.
	public abstract class Capsule : Collider
	{
		internal abstract float Radius { get; }
		internal abstract float Height { get; }
		Vector3 End(float side) { return Center + new Vector3(0, side * Math.Max(0, Height / 2 - Radius), 0); }
		internal override float Cast(Vector3 o, Vector3 d, float grow, out Vector3 normal)
		{
			float r = Radius + grow, best = -1;
			normal = Vector3.zero;
			Vector3 lo = End(-1), hi = End(1), n;
			if (DistanceTo(o) - grow <= 0) return -1;
			// the side of the cylinder
			float a = d.x * d.x + d.z * d.z;
			if (a > 1e-8f)
			{
				float ox = o.x - lo.x, oz = o.z - lo.z, b = ox * d.x + oz * d.z, c = ox * ox + oz * oz - r * r, disc = b * b - a * c;
				if (disc >= 0)
				{
					float t = (-b - (float)Math.Sqrt(disc)) / a;
					float y = o.y + d.y * t;
					if (t >= 0 && y >= lo.y && y <= hi.y) { best = t; normal = new Vector3(o.x + d.x * t - lo.x, 0, o.z + d.z * t - lo.z).normalized; }
				}
			}
			foreach (Vector3 end in new[] { lo, hi })
			{
				float t = Physics.CastSphere(o, d, end, r, out n);
				if (t >= 0 && (best < 0 || t < best)) { best = t; normal = n; }
			}
			return best;
		}
		internal override float DistanceTo(Vector3 p)
		{
			Vector3 lo = End(-1), hi = End(1);
			Vector3 q = new Vector3(lo.x, Mathf.Clamp(p.y, lo.y, hi.y), lo.z);
			return Math.Max(0, Vector3.Distance(p, q) - Radius);
		}
		// Whether the shape reaches another collider, tried at its two ends and its middle.
		internal bool Touches(Collider c)
		{
			foreach (float side in new[] { -1f, 0, 1 }) if (c.DistanceTo(End(side)) <= Radius) return true;
			return false;
		}
	}

	public class CapsuleCollider : Capsule
	{
		public float radius = 0.5f, height = 2;
		internal override float Radius { get { return radius; } }
		internal override float Height { get { return height; } }
	}

	public class CharacterController : Capsule
	{
		public float slopeLimit = 45, stepOffset = 0.3f;
		public Vector3 velocity;
		public float radius = 0.5f, height = 2;
		readonly List<Collider> triggers = new List<Collider>();
		internal override float Radius { get { return radius; } }
		internal override float Height { get { return height; } }

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position, target = start + motion;
			CollisionFlags flags = CollisionFlags.None;
			float bottom = center.y - height / 2, ground = 0;
			Collider under = null;
			RaycastHit hit;
			Vector3 from = new Vector3(target.x, Math.Max(start.y, target.y) + center.y, target.z);
			if (Physics.Cast(from, Vector3.up * -1, 0, out hit, 1000, ~0, this) && hit.point.y <= start.y + bottom + stepOffset && hit.point.y > ground)
			{
				ground = hit.point.y; under = hit.collider;
			}
			if (target.y + bottom <= ground + 0.001f && motion.y <= 0)
			{
				target.y = ground - bottom;
				flags |= CollisionFlags.Below;
			}
			// Only the vertical is resolved: sideways motion passes through colliders and the
			// flags never gain Sides or Above, unlike Unity, whose Move stops at walls and
			// ceilings and reports them.
			transform.position = target;
			velocity = Time.deltaTime > 0 ? (target - start) / Time.deltaTime : Vector3.zero;
			List<Collider> touched = new List<Collider>(Physics.OverlapSphere(Center, radius + 0.05f, ~0));
			if (under != null && !touched.Contains(under)) touched.Add(under);
			// Unlike Unity, which reports the colliders the move actually struck with their
			// contact points, this sends a hit for every collider near the capsule after each
			// Move, with the other object's position as the point.
			foreach (Collider c in touched)
				if (c != this && c.gameObject != gameObject)
					gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = c, point = c.transform.position }, SendMessageOptions.DontRequireReceiver);
			// Trigger contact as Unity sends it, to the trigger's object and to the controller's.
			foreach (Collider c in Physics.Colliders(~0, true))
			{
				bool touching = c.transform.root != transform.root && Touches(c);
				if (touching == triggers.Contains(c)) continue;
				string message = touching ? "OnTriggerEnter" : "OnTriggerExit";
				if (touching) triggers.Add(c); else triggers.Remove(c);
				c.gameObject.SendMessage(message, this, SendMessageOptions.DontRequireReceiver);
				gameObject.SendMessage(message, c, SendMessageOptions.DontRequireReceiver);
			}
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic, useGravity = true, freezeRotation;
		public float mass = 1;
		internal bool resting;
		public void AddForce(Vector3 force) { velocity = velocity + force * (0.02f / mass); resting = false; }
		/// <summary>
		/// The position is ignored: the force changes only the velocity and never turns the body,
		/// while Unity also applies the torque from the force's offset.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		internal static float CastSphere(Vector3 o, Vector3 d, Vector3 c, float r, out Vector3 normal)
		{
			normal = Vector3.zero;
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r;
			if (cc <= 0) return -1;
			float disc = b * b - cc;
			if (disc < 0) return -1;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0) return -1;
			normal = (o + d * t - c).normalized;
			return t;
		}

		// The enabled colliders of active objects in the mask: the solid ones, or the triggers.
		internal static IEnumerable<Collider> Colliders(int mask, bool triggers = false)
		{
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (!g.activeInHierarchy || g.destroyed || (mask & (1 << g.layer)) == 0) continue;
				foreach (Component c in g.components)
				{
					Collider col = c as Collider;
					if (col != null && col.enabled && col.isTrigger == triggers && !col.destroyed) yield return col;
				}
			}
		}

		internal static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float distance, int mask, Collider ignore)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance;
			foreach (Collider c in Colliders(mask))
			{
				if (c == ignore) continue;
				Vector3 normal;
				float t = c.Cast(origin, d, radius, out normal);
				if (t < 0 || t > best) continue;
				best = t;
				hit.collider = c; hit.distance = t; hit.point = origin + d * t - normal * radius; hit.normal = normal;
			}
			return hit.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			return Cast(origin, direction, 0, out hit, distance, layerMask, null);
		}
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float distance)
		{
			return Cast(origin, direction, radius, out hit, distance, ~4, null);
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders(layerMask)) if (c.DistanceTo(position) <= radius) found.Add(c);
			return found.ToArray();
		}

		// Rigidbodies fall and come to rest on the first collider below them or on the ground plane.
		internal static void Simulate(float dt)
		{
			foreach (GameObject g in Engine.objects.ToArray())
			{
				Rigidbody body = g.rigidbody;
				if (body == null || body.isKinematic || body.resting || !g.activeInHierarchy) continue;
				if (body.useGravity) body.velocity = body.velocity + gravity * dt;
				Collider own = g.collider;
				float bottom = own is SphereCollider ? ((SphereCollider)own).radius : own is BoxCollider ? ((BoxCollider)own).size.y / 2 : 0;
				Vector3 start = g.transform.position, next = start + body.velocity * dt;
				float ground = 0;
				RaycastHit hit;
				if (Cast(start, new Vector3(0, -1, 0), 0, out hit, 1000, ~0, own)) ground = Math.Max(ground, hit.point.y);
				if (next.y - bottom <= ground && body.velocity.y <= 0)
				{
					next.y = ground + bottom;
					body.velocity = Vector3.zero;
					body.resting = true;
					g.transform.position = next;
					// OnCollisionEnter gets null here, where Unity passes a Collision, and in
					// Simulate only this landing sends it; bodies meeting sideways or from above
					// send nothing.
					g.SendMessage("OnCollisionEnter", null, SendMessageOptions.DontRequireReceiver);
					continue;
				}
				g.transform.position = next;
			}
		}
	}
}
