// Stand-in for the Unity 4 engine (UnityEngine): physics without gravity - rigid bodies that drift by their velocity, box colliders, collision-enter messages and ray casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public Transform transform { get { return rigidbody is not null ? rigidbody.transform : collider?.transform; } }
		public GameObject gameObject { get { return transform?.gameObject; } }
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool freezeRotation;
		public float mass = 1f;

		// VelocityChange adds straight to the velocity; the other modes act as an impulse on a body of mass 1.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			// Unity scales Force and Acceleration by the fixed time step, and Acceleration and
			// VelocityChange ignore mass there, so the same call changes the velocity by a
			// different amount than here.
			velocity += mode == ForceMode.VelocityChange ? force : force / Math.Max(mass, 1e-6f);
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
	}

	public class Collider : Component
	{
		bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set { enabledFlag = value; }
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t is not null; t = t.parentT)
				{
					Rigidbody rb = (Rigidbody)t.gameObject.FindComponent(typeof(Rigidbody));
					if (rb is not null)
					{
						return rb;
					}
				}
				return null;
			}
		}

		internal virtual bool Raycast(Vector3 origin, Vector3 dir, out float dist, out Vector3 normal)
		{
			dist = 0f;
			normal = Vector3.zero;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;

		public override Bounds bounds { get { return Box.WorldBounds(transform, center, size); } }

		// The ray is taken into the box's own space, where the box is axis aligned (slab test).
		internal override bool Raycast(Vector3 origin, Vector3 dir, out float dist, out Vector3 normal)
		{
			dist = 0f;
			normal = Vector3.zero;
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(origin);
			Vector3 d = t.InverseTransformPoint(origin + dir) - o;
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float oi = Box.Get(o, i), di = Box.Get(d, i), l = Box.Get(lo, i), h = Box.Get(hi, i);
				if (Math.Abs(di) < 1e-9f)
				{
					if (oi < l || oi > h)
					{
						return false;
					}
					continue;
				}
				float t1 = (l - oi) / di, t2 = (h - oi) / di;
				float s = -1f;
				if (t1 > t2)
				{
					float tmp = t1; t1 = t2; t2 = tmp;
					s = 1f;
				}
				if (t1 > tmin)
				{
					tmin = t1;
					axis = i;
					sign = s;
				}
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax)
				{
					return false;
				}
			}
			if (axis < 0 || tmin < 0f)
			{
				return false; // starts inside the box: no hit, as in Unity
			}
			dist = tmin;
			Vector3 n = Vector3.zero;
			if (axis == 0) n.x = sign; else if (axis == 1) n.y = sign; else n.z = sign;
			normal = t.TransformDirection(n).normalized;
			return true;
		}
	}

	internal static class Box
	{
		internal static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

		// World AABB of a local box (centre, size) under the transform's rotation and scale.
		internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 e = Vector3.Scale(size, t.lossyScale) * 0.5f;
			Quaternion r = t.rotation;
			Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
			Vector3 ext = new Vector3(
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(t.TransformPoint(center), ext * 2f);
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		/// <summary>
		/// Step never reads this value, so bodies keep a constant velocity, while Unity pulls every
		/// non-kinematic body that uses gravity by it each step.
		/// </summary>
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude == 0f)
			{
				return false;
			}
			float best = distance;
			bool hit = false;
			foreach (Collider c in LiveColliders())
			{
				if (((1 << c.gameObject.layer) & layerMask) == 0)
				{
					continue;
				}
				float d;
				Vector3 n;
				if (c.Raycast(origin, dir, out d, out n) && d <= best)
				{
					best = d;
					hit = true;
					hitInfo = new RaycastHit { point = origin + dir * d, normal = n, distance = d, collider = c };
				}
			}
			return hit;
		}

		static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Player.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					if (c is Collider col && col.enabled && !col.destroyed)
					{
						list.Add(col);
					}
				}
			}
			return list;
		}

		// One fixed step: bodies drift, then overlaps that are new since the last step report OnCollisionEnter.
		internal static void Step(float dt)
		{
			List<Collider> cols = LiveColliders();
			foreach (GameObject go in Player.SceneObjects())
			{
				Rigidbody rb = (Rigidbody)go.FindComponent(typeof(Rigidbody));
				if (rb is not null && !rb.isKinematic && go.activeInHierarchy)
				{
					Transform t = go.transform;
					t.position += rb.velocity * dt;
					float w = rb.angularVelocity.magnitude;
					if (w > 0f && !rb.freezeRotation)
					{
						t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity) * t.rotation;
					}
				}
			}
			int n = cols.Count;
			Rigidbody[] bodies = new Rigidbody[n];
			Bounds[] boxes = new Bounds[n];
			for (int i = 0; i < n; i++)
			{
				bodies[i] = cols[i].attachedRigidbody;
				boxes[i] = cols[i].bounds;
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(int, int)> fresh = new List<(int, int)>();
			for (int i = 0; i < n; i++)
			{
				for (int j = i + 1; j < n; j++)
				{
					Rigidbody a = bodies[i], b = bodies[j];
					bool moving = (a is not null && !a.isKinematic) || (b is not null && !b.isKinematic);
					// Overlaps are tested on world-aligned bounds and overlapping bodies are not
					// pushed apart. Unity tests the real collider shapes, resolves the contact,
					// and also sends OnCollisionStay and OnCollisionExit.
					if (!moving || ReferenceEquals(a, b) || !boxes[i].Intersects(boxes[j]))
					{
						continue;
					}
					(Collider, Collider) key = (cols[i], cols[j]);
					now.Add(key);
					if (!touching.Contains(key))
					{
						fresh.Add((i, j));
					}
				}
			}
			touching = now;
			foreach ((int i, int j) in fresh)
			{
				Send(cols[i], bodies[i], cols[j], bodies[j]);
				Send(cols[j], bodies[j], cols[i], bodies[i]);
			}
		}

		static void Send(Collider self, Rigidbody selfBody, Collider other, Rigidbody otherBody)
		{
			if (self.destroyed)
			{
				return;
			}
			Collision info = new Collision { collider = other, rigidbody = otherBody };
			GameObject target = selfBody is not null ? selfBody.gameObject : self.gameObject;
			foreach (Component c in target.components.ToArray())
			{
				if (!c.destroyed && c.awoken) // disabled scripts hear collisions too, as in Unity
				{
					Engine.Call(c, "OnCollisionEnter", info);
				}
			}
		}
	}
}
