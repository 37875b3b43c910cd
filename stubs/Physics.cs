/*
 * Stand-in for the engine's physics, not the engine itself: colliders as boxes, spheres and
 * capsules with exact ray casts and closest points, world bounds (AABBs) for overlaps, character
 * controllers that slide along solid bounds, rigidbodies under gravity and forces, layer masks, and
 * the trigger and collision messages, all run by Physics.Simulate from the frame loop.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct LayerMask
	{
		private static string[] names = "Default|TransparentFX|Ignore Raycast||Water|UI".Split('|');

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }

		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
				if (NameToLayer(n) >= 0) mask |= 1 << NameToLayer(n);
			return mask;
		}

		/// <summary>
		/// Host: names layer 0 to 31, as the project's tag manager would.
		/// </summary>
		public static void SetLayerName(int layer, string layerName)
		{
			if (layer >= names.Length) Array.Resize(ref names, 32);
			names[layer] = layerName;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		/// <summary>Filled for mesh collider hits only, from the hit face of its box.</summary>
		public Vector2 textureCoord;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		/// <summary>Points from the other collider towards the receiver.</summary>
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Vector3 relativeVelocity { get; internal set; }
		/// <summary>Empty for OnCollisionExit.</summary>
		public ContactPoint[] contacts { get; internal set; }
	}

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public float moveLength { get; internal set; }
	}

	public class Rigidbody : Component
	{
		internal Vector3 force;

		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;

		/// <summary>
		/// A continuous force: it changes the velocity by force / mass over the next step.
		/// </summary>
		public void AddForce(Vector3 force)
		{
			if (!isKinematic) this.force += force;
		}

		/// <summary>
		/// Moves by velocity through the object's CharacterController when it has an enabled one,
		/// else sweeps the bounds of its solid colliders; a blocked axis loses its velocity.
		/// </summary>
		internal void Integrate(float dt)
		{
			velocity += ((useGravity ? Physics.gravity : Vector3.zero) + force / mass) * dt;
			force = Vector3.zero;
			Vector3 want = velocity * dt, before = transform.position;
			CharacterController cc = GetComponent<CharacterController>();
			if (cc != null && cc.enabled) cc.Move(want);
			else
			{
				bool any = false;
				Bounds box = new Bounds();
				foreach (Collider c in GetComponentsInChildren<Collider>())
					if (c.enabled && !c.isTrigger && c.attachedRigidbody == this)
					{
						if (any) box.Encapsulate(c.bounds);
						else box = c.bounds;
						any = true;
					}
				CollisionFlags flags;
				transform.position += any ? Physics.Sweep(box, transform, want, out flags, null) : want;
			}
			Vector3 done = transform.position - before;
			for (int i = 0; i < 3; i++)
				if (Math.Abs(done[i] - want[i]) > 1e-5f) velocity[i] = 0f;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		/// <summary>
		/// The box of box-shaped colliders in local space; a mesh collider, lacking mesh data, is the
		/// unit box of its object.
		/// </summary>
		internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }

		/// <summary>
		/// Round shapes in world space: a capsule from a to b of radius r (a sphere when a == b).
		/// False for box shapes.
		/// </summary>
		internal virtual bool Capsule(out Vector3 a, out Vector3 b, out float r)
		{
			a = b = Vector3.zero;
			r = 0f;
			return false;
		}

		/// <summary>
		/// World axis-aligned bounds of the shape.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 a, b;
				float r;
				if (Capsule(out a, out b, out r))
				{
					Bounds round = new Bounds(a, Vector3.one * 2f * r);
					round.Encapsulate(new Bounds(b, Vector3.one * 2f * r));
					return round;
				}
				Bounds lb = LocalBox;
				Vector3 e = Vector3.Scale(lb.extents, transform.lossyScale), size = Vector3.zero;
				foreach (Vector3 axis in new Vector3[] { new Vector3(e.x, 0f, 0f), new Vector3(0f, e.y, 0f), new Vector3(0f, 0f, e.z) })
				{
					Vector3 w = transform.rotation * axis;
					size += new Vector3(Math.Abs(w.x), Math.Abs(w.y), Math.Abs(w.z)) * 2f;
				}
				return new Bounds(transform.TransformPoint(lb.center), size);
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Cast(ray.origin, ray.direction, maxDistance, out hitInfo);
		}

		internal Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 a, b;
			float r;
			if (Capsule(out a, out b, out r))
			{
				Vector3 q = Physics.OnSegment(a, b, p), d = p - q;
				return d.sqrMagnitude <= r * r ? p : q + d.normalized * r;
			}
			return transform.TransformPoint(LocalBox.ClosestPoint(transform.InverseTransformPoint(p)));
		}

		/// <summary>
		/// First entry of the ray (direction normalised) into the shape within maxDistance; a ray
		/// starting inside the shape does not hit it.
		/// </summary>
		internal bool Cast(Vector3 o, Vector3 d, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 a, b, n;
			float r, t;
			if (Capsule(out a, out b, out r))
			{
				if (!RayCapsule(o, d, a, b, r, out t)) return false;
				n = (o + d * t - Physics.OnSegment(a, b, o + d * t)).normalized;
			}
			else
			{
				// Slab test in local space, where the parameter t is still the world distance.
				Bounds lb = LocalBox;
				Vector3 lo = transform.InverseTransformPoint(o), ld = transform.InverseTransformPoint(o + d) - lo;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = -1;
				for (int i = 0; i < 3; i++)
				{
					if (Math.Abs(ld[i]) < 1e-12f)
					{
						if (lo[i] < lb.min[i] || lo[i] > lb.max[i]) return false;
						continue;
					}
					float t1 = (lb.min[i] - lo[i]) / ld[i], t2 = (lb.max[i] - lo[i]) / ld[i];
					if (Math.Min(t1, t2) > near)
					{
						near = Math.Min(t1, t2);
						axis = i;
					}
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (axis < 0 || near < 0f || near > far) return false;
				t = near;
				Vector3 ln = Vector3.zero, lp = lo + ld * t;
				ln[axis] = -Math.Sign(ld[axis]) / transform.lossyScale[axis];
				n = (transform.rotation * ln).normalized;
				if (this is MeshCollider)
				{
					int u = axis == 0 ? 2 : 0, v = axis == 1 ? 2 : 1;
					hit.textureCoord = new Vector2((lp[u] - lb.min[u]) / lb.size[u], (lp[v] - lb.min[v]) / lb.size[v]);
				}
			}
			if (t > maxDistance) return false;
			hit.point = o + d * t;
			hit.normal = n;
			hit.distance = t;
			hit.collider = this;
			return true;
		}

		private static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t)
		{
			t = float.PositiveInfinity;
			if ((o - Physics.OnSegment(a, b, o)).sqrMagnitude <= r * r) return false;
			Vector3 ab = b - a;
			float len = ab.magnitude;
			if (len > 1e-6f)
			{
				Vector3 u = ab / len, ao = o - a;
				Vector3 dp = d - u * Vector3.Dot(d, u), op = ao - u * Vector3.Dot(ao, u);
				float qa = dp.sqrMagnitude, qb = 2f * Vector3.Dot(dp, op), qc = op.sqrMagnitude - r * r;
				float disc = qb * qb - 4f * qa * qc;
				if (qa > 1e-12f && disc >= 0f)
				{
					float tc = (-qb - (float)Math.Sqrt(disc)) / (2f * qa), s = Vector3.Dot(ao + d * tc, u);
					if (tc >= 0f && s >= 0f && s <= len) t = tc;
				}
			}
			foreach (Vector3 c in new Vector3[] { a, b })
			{
				Vector3 oc = o - c;
				float hb = Vector3.Dot(oc, d), disc = hb * hb - (oc.sqrMagnitude - r * r);
				if (disc < 0f) continue;
				float ts = -hb - (float)Math.Sqrt(disc);
				if (ts >= 0f && ts < t) t = ts;
			}
			return !float.IsInfinity(t);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds LocalBox { get { return new Bounds(center, size); } }
	}

	public class MeshCollider : Collider
	{
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override bool Capsule(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = transform.lossyScale;
			a = b = transform.TransformPoint(center);
			r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>The local axis of the capsule: 0 X, 1 Y, 2 Z.</summary>
		public int direction = 1;

		internal override bool Capsule(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = transform.lossyScale, axis = Vector3.zero;
			axis[direction] = 1f;
			r = radius * Math.Max(Math.Abs(s[(direction + 1) % 3]), Math.Abs(s[(direction + 2) % 3]));
			Vector3 half = transform.rotation * axis * Math.Max(height * Math.Abs(s[direction]) * 0.5f - r, 0f);
			a = transform.TransformPoint(center) - half;
			b = transform.TransformPoint(center) + half;
			return true;
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;

		public CollisionFlags collisionFlags { get; private set; }
		/// <summary>Whether the last Move was blocked from below.</summary>
		public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }
		/// <summary>The distance the last Move covered over the frame time.</summary>
		public Vector3 velocity { get; private set; }

		/// <summary>
		/// An upright capsule, whatever the object's rotation.
		/// </summary>
		internal override bool Capsule(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = transform.lossyScale;
			r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			Vector3 half = Vector3.up * Math.Max(height * Math.Abs(s.y) * 0.5f - r, 0f);
			a = transform.TransformPoint(center) - half;
			b = transform.TransformPoint(center) + half;
			return true;
		}

		/// <summary>
		/// Moves by motion, stopping each axis at solid colliders' bounds so that the rest slides,
		/// and sends OnControllerColliderHit to this object's scripts for what blocked it.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			CollisionFlags flags;
			Vector3 done = Physics.Sweep(bounds, transform, motion, out flags, hits);
			transform.position += done;
			collisionFlags = flags;
			velocity = Time.deltaTime > 0f ? done / Time.deltaTime : Vector3.zero;
			foreach (ControllerColliderHit h in hits)
			{
				h.controller = this;
				h.moveDirection = motion.normalized;
				h.moveLength = motion.magnitude;
				Physics.Send(gameObject, "OnControllerColliderHit", h);
			}
			return flags;
		}
	}

	public static class Physics
	{
		private class Pair
		{
			public Collider a, b;
			public bool trigger;
		}

		/// <summary>Gap within which solid colliders count as touching.</summary>
		private const float Skin = 1e-3f;
		private static Dictionary<(int, int, bool), Pair> pairs = new Dictionary<(int, int, bool), Pair>();

		public const int DefaultRaycastLayers = ~4;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static int solverIterationCount = 6;
		/// <summary>Whether ray casts and sphere checks see trigger colliders.</summary>
		public static bool queriesHitTriggers = true;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, maxDistance, layerMask, out hitInfo);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, maxDistance, layerMask, out hitInfo);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Cast(start, end - start, (end - start).magnitude, layerMask, out hitInfo);
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			foreach (Collider c in Live())
				if (Queried(c, layerMask) && (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) return true;
			return false;
		}

		private static bool Queried(Collider c, int layerMask)
		{
			return (layerMask & (1 << c.gameObject.layer)) != 0 && (!c.isTrigger || queriesHitTriggers);
		}

		private static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			bool found = false;
			if (direction.sqrMagnitude == 0f) return false;
			foreach (Collider c in Live())
			{
				RaycastHit h;
				if (Queried(c, layerMask) && c.Cast(origin, direction.normalized, found ? hit.distance : maxDistance, out h))
				{
					hit = h;
					found = true;
				}
			}
			return found;
		}

		/// <summary>
		/// Enabled colliders on active objects.
		/// </summary>
		internal static List<Collider> Live()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider && !c.destroyed && ((Collider)c).enabled) list.Add((Collider)c);
			return list;
		}

		internal static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float l2 = ab.sqrMagnitude;
			return l2 > 0f ? a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2) : a;
		}

		/// <summary>
		/// Moves box by delta one axis at a time (Y, X, Z), each stopping at the nearest solid
		/// collider ahead of it. Colliders under self and those the box already overlaps are
		/// ignored, so that a stuck mover can get out. Returns the distance moved.
		/// </summary>
		internal static Vector3 Sweep(Bounds box, Transform self, Vector3 delta, out CollisionFlags flags, List<ControllerColliderHit> hits)
		{
			flags = CollisionFlags.None;
			List<Collider> solids = Live().FindAll(c => !c.isTrigger && !c.transform.IsChildOf(self));
			Vector3 done = Vector3.zero;
			foreach (int i in new int[] { 1, 0, 2 })
			{
				float s = Math.Sign(delta[i]), free = Math.Abs(delta[i]);
				if (s == 0f) continue;
				Collider block = null;
				foreach (Collider c in solids)
				{
					Bounds b = c.bounds;
					float gap = s > 0f ? b.min[i] - box.max[i] : box.min[i] - b.max[i];
					if (gap < -Skin || gap >= free || !Overlap(box, b, i)) continue;
					free = Math.Max(gap, 0f);
					block = c;
				}
				done[i] = s * free;
				box.center[i] += s * free;
				if (block == null) continue;
				flags |= i != 1 ? CollisionFlags.Sides : s < 0f ? CollisionFlags.Below : CollisionFlags.Above;
				Vector3 normal = Vector3.zero;
				normal[i] = -s;
				if (hits != null) hits.Add(new ControllerColliderHit { collider = block, normal = normal, point = block.bounds.ClosestPoint(box.center) });
			}
			return done;
		}

		/// <summary>
		/// Whether the boxes overlap by more than Skin on every axis but skip.
		/// </summary>
		private static bool Overlap(Bounds a, Bounds b, int skip)
		{
			for (int j = 0; j < 3; j++)
				if (j != skip && (a.min[j] >= b.max[j] - Skin || a.max[j] <= b.min[j] + Skin)) return false;
			return true;
		}

		/// <summary>
		/// One physics step: moves non-kinematic rigidbodies, then sends the trigger messages for
		/// overlapping bounds where one side is a trigger and one has a Rigidbody or is a
		/// CharacterController, and the collision messages for touching solid bounds where one side
		/// has a non-kinematic Rigidbody. A pair that ends because a collider was disabled or its
		/// object deactivated gets Exit; one whose collider was destroyed gets nothing.
		/// </summary>
		internal static void Simulate(float dt)
		{
			foreach (GameObject go in Engine.objects.ToArray())
			{
				Rigidbody rb = go.destroyed || !go.activeInHierarchy ? null : go.GetComponent<Rigidbody>();
				if (rb != null && !rb.isKinematic) rb.Integrate(dt);
			}
			List<Collider> all = Live();
			Bounds[] box = all.ConvertAll(c => c.bounds).ToArray();
			Dictionary<(int, int, bool), Pair> now = new Dictionary<(int, int, bool), Pair>();
			List<KeyValuePair<Pair, string>> events = new List<KeyValuePair<Pair, string>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (a.gameObject == b.gameObject || (ra != null && ra == rb)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (trigger ? ra == null && rb == null && !(a is CharacterController) && !(b is CharacterController)
						: (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					Bounds near = box[i];
					if (!trigger) near.Expand(2f * Skin);
					if (!near.Intersects(box[j])) continue;
					if (a.GetInstanceID() > b.GetInstanceID())
					{
						Collider swap = a;
						a = b;
						b = swap;
					}
					var key = (a.GetInstanceID(), b.GetInstanceID(), trigger);
					Pair p;
					bool stay = pairs.TryGetValue(key, out p);
					now[key] = stay ? p : new Pair { a = a, b = b, trigger = trigger };
					events.Add(new KeyValuePair<Pair, string>(now[key], stay ? "Stay" : "Enter"));
				}
			foreach (KeyValuePair<(int, int, bool), Pair> old in pairs)
				if (!now.ContainsKey(old.Key) && !old.Value.a.destroyed && !old.Value.b.destroyed)
					events.Add(new KeyValuePair<Pair, string>(old.Value, "Exit"));
			pairs = now;
			foreach (KeyValuePair<Pair, string> e in events)
			{
				Pair p = e.Key;
				string message = (p.trigger ? "OnTrigger" : "OnCollision") + e.Value;
				Send(p.a, message, p.trigger ? (object)p.b : Touch(p.a, p.b, e.Value != "Exit"));
				Send(p.b, message, p.trigger ? (object)p.a : Touch(p.b, p.a, e.Value != "Exit"));
			}
		}

		/// <summary>
		/// The collision as self sees it: one contact on the axis of least overlap of the bounds.
		/// </summary>
		private static Collision Touch(Collider self, Collider other, bool withContact)
		{
			Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
			Collision hit = new Collision { collider = other, contacts = new ContactPoint[0] };
			hit.relativeVelocity = (rs != null ? rs.velocity : Vector3.zero) - (ro != null ? ro.velocity : Vector3.zero);
			if (!withContact) return hit;
			Bounds a = self.bounds, b = other.bounds;
			int axis = 0;
			float least = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float depth = Math.Min(a.max[i] - b.min[i], b.max[i] - a.min[i]);
				if (depth < least)
				{
					least = depth;
					axis = i;
				}
			}
			Vector3 normal = Vector3.zero;
			normal[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
			hit.contacts = new ContactPoint[] { new ContactPoint { point = b.ClosestPoint(a.center), normal = normal, thisCollider = self, otherCollider = other } };
			return hit;
		}

		/// <summary>
		/// Sends to the collider's object and, when it differs, to its rigidbody's object.
		/// </summary>
		private static void Send(Collider c, string message, object arg)
		{
			if (c.destroyed) return;
			Send(c.gameObject, message, arg);
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != c.gameObject) Send(rb.gameObject, message, arg);
		}

		/// <summary>
		/// Calls the message on every script of an active object, enabled or not.
		/// </summary>
		internal static void Send(GameObject go, string message, object arg)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour) Engine.Call(c, message, arg, true);
		}
	}
}
