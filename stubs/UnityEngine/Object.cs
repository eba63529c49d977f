// Stand-in for the Unity 4 engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour and the script attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		internal static bool IsDead(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsDead(a), bn = IsDead(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsDead(o); }

		public override bool Equals(object o) { return o is Object ob ? this == ob : (o is null && destroyed); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		// Copies a GameObject tree (or the tree holding a Component); see Cloner in Resources.cs.
		public static Object Instantiate(Object original)
		{
			if (IsDead(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			return Cloner.Clone(original);
		}

		// Marks the object for destruction at the end of the current frame.
		public static void Destroy(Object obj)
		{
			if (!IsDead(obj))
			{
				Engine.QueueDestroy(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go is not null)
			{
				go.transform.root.gameObject.dontDestroy = true;
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool isAsset;
		internal bool dontDestroy;
		internal int order;
		Transform tr;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, Engine.BuildingAsset)
		{
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			order = Engine.NextOrder();
			tr = new Transform();
			Attach(tr);
			if (!asset)
			{
				Engine.roots.Add(tr);
			}
		}

		public Transform transform { get { return tr; } }

		/// <summary>
		/// Accepts any int, while Unity keeps layers in 0 to 31 and rejects other values.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; t is not null; t = t.parentT)
				{
					if (!t.gameObject.activeFlag)
					{
						return false;
					}
				}
				return !destroyed;
			}
		}

		// Legacy Unity 4 property: reads activeSelf, writes through SetActive.
		public bool active
		{
			get { return activeFlag; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (value == activeFlag)
			{
				return;
			}
			bool was = activeInHierarchy;
			activeFlag = value;
			// Turning an object off calls nothing here, while Unity sends OnDisable to its enabled
			// scripts when the object leaves the active hierarchy.
			if (!was && activeInHierarchy)
			{
				Engine.AwakeTree(this);
			}
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			c.OnAttached();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (destroyed)
			{
				return null;
			}
			if (type == typeof(Transform))
			{
				return tr;
			}
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add " + type.Name);
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (rc.m_Type0 is not null && FindComponent(rc.m_Type0) is null)
				{
					AddComponent(rc.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			// Serialized arrays and lists of a script start empty, as Unity deserialises them.
			if (c is MonoBehaviour)
			{
				foreach (System.Reflection.FieldInfo f in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
				{
					if (f.GetValue(c) == null && (f.FieldType.IsArray || (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))))
					{
						f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
					}
				}
			}
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		// Blank-scene rule: a missing concrete component is added; Collider and Renderer get their box/mesh kind.
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			if (c is not null || destroyed)
			{
				return c;
			}
			// Unity's GetComponent never adds anything and gives null when no matching component
			// is on the object.
			if (type == typeof(Collider))
			{
				type = typeof(BoxCollider);
			}
			else if (type == typeof(Renderer))
			{
				type = typeof(MeshRenderer);
			}
			if (type.IsAbstract || type.IsInterface || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || !typeof(Component).IsAssignableFrom(type))
			{
				return null;
			}
			return AddComponent(type);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		// The live components that are T (nothing is added).
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T t)
				{
					list.Add(t);
				}
			}
			return list.ToArray();
		}

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName);
		}

		// "/A/B" starts at a root, "A/B" starts at any active object named A, "A" is any active object so named.
		// Blank scene: when nothing matches, the missing objects are created along the path.
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string path = fromRoot ? name.Substring(1) : name;
			string[] parts = path.Split('/');
			List<Transform> roots = new List<Transform>(Engine.roots);
			foreach (Transform r in roots)
			{
				Transform t = Walk(r, parts);
				if (t is not null)
				{
					return t.gameObject;
				}
			}
			if (!fromRoot)
			{
				foreach (GameObject go in Player.SceneObjects())
				{
					if (go.transform.parentT is not null)
					{
						Transform t = Walk(go.transform, parts);
						if (t is not null)
						{
							return t.gameObject;
						}
					}
				}
			}
			// Unity's Find gives null when no active object matches and never creates one.
			Transform root = null;
			foreach (Transform r in roots)
			{
				if (r.name == parts[0] && (root is null || (!root.gameObject.activeFlag && r.gameObject.activeFlag)))
				{
					root = r;
				}
			}
			if (root is null)
			{
				root = new GameObject(parts[0], false).transform;
			}
			return parts.Length == 1 ? root.gameObject : root.Find(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
		}

		static Transform Walk(Transform start, string[] parts)
		{
			if (start.name != parts[0] || start.destroyed)
			{
				return null;
			}
			Transform t = start;
			for (int i = 1; i < parts.Length && t is not null; i++)
			{
				t = t.FindChild(parts[i]);
			}
			return t is not null && t.gameObject.activeInHierarchy ? t : null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;
		internal int addedFrame;

		public GameObject gameObject { get { return go; } }

		public Transform transform { get { return go?.transform; } }

		public override string name
		{
			get { return go is not null ? go.name : base.name; }
			set
			{
				if (go is not null)
				{
					go.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		// Legacy shortcuts. collider/renderer follow the blank-scene rule of GetComponent;
		// rigidbody/animation give null when absent, as the game tests them for null.
		public Collider collider { get { return (Collider)go.GetComponent(typeof(Collider)); } }
		/// <summary>
		/// In Unity the collider and renderer shortcuts give null when the component is absent,
		/// instead of adding a BoxCollider or MeshRenderer.
		/// </summary>
		public Renderer renderer { get { return (Renderer)go.GetComponent(typeof(Renderer)); } }
		public Rigidbody rigidbody { get { return (Rigidbody)go.FindComponent(typeof(Rigidbody)); } }
		public Animation animation { get { return (Animation)go.FindComponent(typeof(Animation)); } }

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(go, methodName);
		}

		// Engine hooks for the built-in components.
		internal virtual void OnAttached()
		{
		}

		internal virtual void OnAwake()
		{
		}

		internal virtual void OnRemoved()
		{
		}

		internal virtual void Tick(float dt)
		{
		}

		internal virtual bool IsEnabled { get { return true; } }
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			// Only stores the flag, while Unity also calls OnEnable or OnDisable on the script
			// when the value changes on an active object.
			set { enabledFlag = value; }
		}

		internal override bool IsEnabled { get { return enabledFlag; } }
	}

	// Scripts derive from this; the lifecycle messages (Awake, Start, Update...) are found by name.
	public class MonoBehaviour : Behaviour
	{
		public MonoBehaviour()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}
}
