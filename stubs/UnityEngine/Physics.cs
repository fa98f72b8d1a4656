// Stand-in for the Unity engine: rigidbodies, box and sphere colliders, trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Has no mass, gravity, drag or forces here: PhysicsStep only moves the transform by velocity
	/// and turns it by angularVelocity, and collisions never change either value, unlike Unity's
	/// simulated bodies.
	/// </summary>
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		[NonSerialized] internal Vector3 lastMove;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
				{
					var rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal Vector3 Center(Vector3 local)
		{
			Vector3 s = transform.lossyScale;
			return transform.position + new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
		}

		// World shape, rotation ignored: a box (half extents) or, when true is returned, a sphere (radius in half.x).
		internal virtual bool Shape(out Vector3 center, out Vector3 half) { center = transform.position; half = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		internal override bool Shape(out Vector3 c, out Vector3 half)
		{
			Vector3 s = transform.lossyScale;
			c = Center(center);
			half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
			return false;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		internal override bool Shape(out Vector3 c, out Vector3 half)
		{
			Vector3 s = transform.lossyScale;
			c = Center(center);
			half = new Vector3(radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))), 0, 0);
			return true;
		}
	}

	/// <summary>
	/// Carries only the other collider, without the contact points, impulse or relative velocity
	/// that Unity's Collision reports.
	/// </summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
	}

	public static partial class Host
	{
		static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static readonly Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

		static bool Live(Collider c) { return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy; }

		static bool Overlap(bool sa, Vector3 ca, Vector3 ha, bool sb, Vector3 cb, Vector3 hb)
		{
			if (sa && sb) return (ca - cb).sqrMagnitude <= (ha.x + hb.x) * (ha.x + hb.x);
			if (!sa && !sb) return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y && Math.Abs(ca.z - cb.z) <= ha.z + hb.z;
			if (sa) { (ca, cb) = (cb, ca); (ha, hb) = (hb, ha); }
			Vector3 p = new Vector3(Math.Clamp(cb.x, ca.x - ha.x, ca.x + ha.x), Math.Clamp(cb.y, ca.y - ha.y, ca.y + ha.y), Math.Clamp(cb.z, ca.z - ha.z, ca.z + ha.z));
			return (p - cb).sqrMagnitude <= hb.x * hb.x;
		}

		static void Tell(Collider to, Collider other, string msg, bool trigger)
		{
			if (to.destroyed || to.gameObject.destroyed) return;
			object arg = trigger ? other : new Collision { collider = other };
			Send(to.gameObject, msg, arg);
			var rb = to.attachedRigidbody;
			if (rb != null && rb.gameObject != to.gameObject) Send(rb.gameObject, msg, arg);
		}

		static void PhysicsStep()
		{
			float dt = Time.deltaTime;
			bodies.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			foreach (var rb in bodies)
			{
				rb.lastMove = Vector3.zero;
				if (!rb.gameObject.activeInHierarchy) continue;
				var t = rb.transform;
				Vector3 before = t.position;
				t.position = before + rb.velocity * dt;
				rb.lastMove = t.position - before;
				Vector3 w = rb.angularVelocity;
				if (w.sqrMagnitude > 0f) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
			}
			var live = colliders.Where(Live).ToArray();
			int n = live.Length;
			var rbs = new Rigidbody[n];
			var sphere = new bool[n];
			var center = new Vector3[n];
			var half = new Vector3[n];
			for (int i = 0; i < n; i++) { rbs[i] = live[i].attachedRigidbody; sphere[i] = live[i].Shape(out center[i], out half[i]); }
			var now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					Rigidbody ra = rbs[i], rbb = rbs[j];
					if ((ra == null && rbb == null) || ra == rbb) continue;
					Collider a = live[i], b = live[j];
					bool trigger = a.isTrigger || b.isTrigger;
					Vector3 skin = trigger ? Vector3.zero : new Vector3(0.02f, 0.02f, 0.02f); // solid bodies resting against each other stay in contact
					if (!Overlap(sphere[i], center[i], half[i] + skin, sphere[j], center[j], half[j] + skin)) continue;
					Vector3 ma = ra != null ? ra.lastMove : Vector3.zero, mb = rbb != null ? rbb.lastMove : Vector3.zero;
					// Instead of Unity's contact solving, a solid pair that overlaps now but did
					// not before this step's moves has both bodies put back where they were, with
					// their velocities kept.
					if (!trigger && Overlap(sphere[i], center[i], half[i], sphere[j], center[j], half[j])
						&& !Overlap(sphere[i], center[i] - ma, half[i], sphere[j], center[j] - mb, half[j]))
					{
						if (ra != null) { ra.transform.position = ra.transform.position - ma; ra.lastMove = Vector3.zero; }
						if (rbb != null) { rbb.transform.position = rbb.transform.position - mb; rbb.lastMove = Vector3.zero; }
					}
					now[(a, b)] = trigger;
				}
			foreach (var kv in now)
			{
				string msg = (kv.Value ? "OnTrigger" : "OnCollision") + (contacts.ContainsKey(kv.Key) ? "Stay" : "Enter");
				Tell(kv.Key.Item1, kv.Key.Item2, msg, kv.Value);
				Tell(kv.Key.Item2, kv.Key.Item1, msg, kv.Value);
			}
			foreach (var kv in contacts.Where(kv => !now.ContainsKey(kv.Key)).ToArray())
			{
				string msg = kv.Value ? "OnTriggerExit" : "OnCollisionExit";
				Tell(kv.Key.Item1, kv.Key.Item2, msg, kv.Value);
				Tell(kv.Key.Item2, kv.Key.Item1, msg, kv.Value);
			}
			contacts.Clear();
			foreach (var kv in now) contacts[kv.Key] = kv.Value;
		}
	}
}
