// Stand-in for the Unity engine (UnityEngine): plain physics (bodies move by their velocity, box overlaps send trigger/collision messages, rays hit boxes).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0 }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
	}

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;

		// Seen from self: the other collider, one contact whose normal, across the overlap's thinnest axis, points towards self.
		internal Collision(Collider self, Collider other)
		{
			collider = other;
			Rigidbody theirs = other.attachedRigidbody, mine = self.attachedRigidbody;
			relativeVelocity = (theirs != null ? theirs.velocity : Vector3.zero) - (mine != null ? mine.velocity : Vector3.zero);
			Bounds a = self.bounds, b = other.bounds;
			Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max), n = Vector3.zero;
			int axis = 0;
			for (int i = 1; i < 3; i++) if (hi[i] - lo[i] < hi[axis] - lo[axis]) axis = i;
			n[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
			contacts = new[] { new ContactPoint { normal = n } };
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		// Pairs overlapping at the last step; the value tells whether they met as triggers.
		static readonly Dictionary<(Collider, Collider), bool> _contacts = new Dictionary<(Collider, Collider), bool>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(new Ray(origin, direction), distance, layerMask, null, false, out hitInfo);
		}

		// Nearest box of an enabled collider (wheels aside) on the mask that keep accepts; a box holding the origin counts only when inside is set.
		internal static bool Cast(Ray ray, float distance, int mask, Func<Collider, bool> keep, bool inside, out RaycastHit hit)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (Collider c in EngineHost.Live<Collider>())
			{
				if (!c.enabled || c is WheelCollider || (mask & (1 << c.gameObject.layer)) == 0 || (keep != null && !keep(c))) continue;
				if (!Slab(c.bounds, ray, inside, out float t, out Vector3 n) || t > distance || (found && t >= hit.distance)) continue;
				hit = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t };
				found = true;
			}
			return found;
		}

		static bool Slab(Bounds b, Ray r, bool inside, out float t, out Vector3 normal)
		{
			float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			Vector3 lo = b.min, hi = b.max;
			normal = Vector3.zero;
			t = 0f;
			for (int i = 0; i < 3; i++)
			{
				float o = r.origin[i], d = r.direction[i];
				if (Mathf.Abs(d) < 1e-8f) { if (o < lo[i] || o > hi[i]) return false; continue; }
				float n = (lo[i] - o) / d, f = (hi[i] - o) / d;
				if (n > f) { float s = n; n = f; f = s; }
				if (n > t0) { t0 = n; axis = i; sign = d > 0f ? -1f : 1f; }
				if (f < t1) t1 = f;
				if (t0 > t1 || t1 < 0f) return false;
			}
			if (axis < 0 || t0 < 0f)
			{
				if (!inside) return false;
				normal = Vector3.up;
				return true;
			}
			t = t0;
			normal[axis] = sign;
			return true;
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in EngineHost.Live<Rigidbody>())
			{
				Transform tr = rb.transform;
				// Gravity is never added to a body's velocity in this stub, unlike Unity, where a
				// body using gravity falls.
				tr.position += rb.velocity * dt;
				float w = rb.angularVelocity.magnitude;
				if (w > 0f) tr.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity) * tr.rotation;
			}
			List<Collider> cols = EngineHost.Live<Collider>().Where(c => c.enabled && !(c is WheelCollider)).ToList();
			var seen = new HashSet<(Collider, Collider)>();
			foreach (Collider a in cols)
			{
				Rigidbody ra = a.attachedRigidbody;
				if (ra == null) continue;
				foreach (Collider b in cols)
				{
					if (ReferenceEquals(a, b) || b.attachedRigidbody == ra || seen.Contains((b, a))) continue;
					seen.Add((a, b));
					// An overlap only sends messages: solid bodies are never pushed apart and pass
					// through each other in this stub, unlike Unity, which resolves the contact.
					bool now = a.enabled && b.enabled && a.bounds.Intersects(b.bounds), was = _contacts.TryGetValue((a, b), out bool trigger);
					if (now)
					{
						if (!was) _contacts[(a, b)] = trigger = a.isTrigger || b.isTrigger;
						Send(a, b, trigger, was ? "Stay" : "Enter");
					}
					else if (was)
					{
						_contacts.Remove((a, b));
						Send(a, b, trigger, "Exit");
					}
				}
			}
			// Pairs not met this step (a collider destroyed, disabled or inactive) are forgotten without a message.
			foreach (var key in _contacts.Keys.Where(k => !seen.Contains(k)).ToList()) _contacts.Remove(key);
		}

		static void Send(Collider a, Collider b, bool trigger, string phase)
		{
			Deliver(a, b, trigger, phase);
			Deliver(b, a, trigger, phase);
		}

		// To the collider's object and, when it differs, to its body's object.
		static void Deliver(Collider self, Collider other, bool trigger, string phase)
		{
			if (self == null || other == null) return;
			string method = (trigger ? "OnTrigger" : "OnCollision") + phase;
			object arg = trigger ? other : new Collision(self, other);
			EngineHost.Send(self.gameObject, method, arg);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) EngineHost.Send(rb.gameObject, method, arg);
		}

		internal static void Reset()
		{
			_contacts.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, sleepVelocity = 0.14f, sleepAngularVelocity = 0.14f;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 force, ForceMode mode) { velocity += force / mass * Time.fixedDeltaTime; }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal virtual Bounds LocalBox { get { return new Bounds(); } }

		// World box around the eight corners of the local box.
		public Bounds bounds
		{
			get
			{
				Bounds l = LocalBox;
				Transform t = transform;
				Bounds w = new Bounds(t.TransformPoint(l.center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					w.Encapsulate(t.TransformPoint(l.center + Vector3.Scale(l.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
				return w;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Bounds LocalBox { get { return new Bounds(Vector3.zero, size); } }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		/// <summary>
		/// A mesh collider is the box around its mesh in this stub, for rays and overlaps alike,
		/// unlike Unity, which uses the mesh's triangles.
		/// </summary>
		internal override Bounds LocalBox { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); } }
	}

	public struct WheelFrictionCurve
	{
		public float stiffness;
	}

	public struct WheelHit
	{
		public Vector3 point, normal;
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { stiffness = 1f }, sidewaysFriction = new WheelFrictionCurve { stiffness = 1f };

		public bool isGrounded { get { return GetGroundHit(out WheelHit hit); } }

		// A ray down from the wheel's centre meets, within its radius, a solid collider of another body.
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			Transform t = transform;
			Rigidbody own = attachedRigidbody;
			// The ray reaches only the radius in this stub, with no suspension travel, unlike
			// Unity, whose wheel also reaches down its suspension distance.
			if (!enabled || !Physics.Cast(new Ray(t.position, t.rotation * Vector3.down), radius, -1, c => !c.isTrigger && (own == null || c.attachedRigidbody != own), true, out RaycastHit rh))
				return false;
			hit = new WheelHit { point = rh.point, normal = rh.normal };
			return true;
		}
	}
}
