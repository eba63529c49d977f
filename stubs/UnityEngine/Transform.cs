// Stand-in for the Unity 4 engine (UnityEngine): Transform, the object tree with local and world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lpos = Vector3.zero;
		Quaternion lrot = Quaternion.identity;
		Vector3 lscale = Vector3.one;

		internal Transform()
		{
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, null) ? parentT is null : ReferenceEquals(p, parentT))
			{
				return;
			}
			for (Transform t = p; t is not null; t = t.parentT)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("Cannot make " + name + " a child of its own descendant");
					return;
				}
			}
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			if (parentT is not null)
			{
				parentT.children.Remove(this);
			}
			else
			{
				Engine.roots.Remove(this);
			}
			parentT = p;
			if (p is not null)
			{
				p.children.Add(this);
			}
			else if (!gameObject.isAsset)
			{
				Engine.roots.Add(this);
			}
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p is not null ? p.lossyScale : Vector3.one;
				lscale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			if (gameObject.activeInHierarchy)
			{
				Engine.AwakeTree(gameObject);
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentT is not null)
				{
					t = t.parentT;
				}
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		internal Transform FindChild(string childName)
		{
			foreach (Transform c in children)
			{
				if (c.name == childName && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		// Walks a name path among children (inactive ones included). Blank scene: missing parts are created.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0 || part == ".")
				{
					continue;
				}
				Transform next = t.FindChild(part);
				if (next is null)
				{
					// Unity's Find returns null when a part of the path is missing; this stub
					// instead builds the missing child under t, so a path lookup here never gives
					// null.
					next = new GameObject(part, t.gameObject.isAsset).transform;
					next.SetParent(t, false);
				}
				t = next;
			}
			return t;
		}

		// ---- local placement ----

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }

		public Vector3 localEulerAngles
		{
			get { return lrot.eulerAngles; }
			set { lrot = Quaternion.Euler(value); }
		}

		// ---- world placement ----

		public Vector3 position
		{
			get { return parentT is null ? lpos : parentT.TransformPoint(lpos); }
			set { lpos = parentT is null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT is null ? lrot : parentT.rotation * lrot; }
			set { lrot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parentT is null ? lscale : Vector3.Scale(parentT.lossyScale, lscale); }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = lpos + lrot * Vector3.Scale(lscale, p);
			return parentT is null ? q : parentT.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = parentT is null ? p : parentT.InverseTransformPoint(p);
			q = Quaternion.Inverse(lrot) * (q - lpos);
			return new Vector3(Div(q.x, lscale.x), Div(q.y, lscale.y), Div(q.z, lscale.z));
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// ---- motion ----

		public void Translate(Vector3 v) { Translate(v, Space.Self); }

		public void Translate(Vector3 v, Space space)
		{
			position += space == Space.World ? v : TransformDirection(v);
		}

		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }

		public void Rotate(Vector3 euler, Space space)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self)
			{
				lrot = lrot * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		// Legacy: turn in place about a world axis (angle in degrees).
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		// Legacy: turn in place about a local axis (angle in degrees).
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			lrot = lrot * Quaternion.AngleAxis(angle, axis);
		}

		public void LookAt(Transform target, Vector3 worldUp)
		{
			LookAt(target.position, worldUp);
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Vector3 point, Vector3 worldUp)
		{
			Vector3 d = point - position;
			if (d.sqrMagnitude > 1e-12f)
			{
				rotation = Quaternion.LookRotation(d, worldUp);
			}
		}
	}
}
