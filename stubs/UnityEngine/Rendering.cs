// Stand-in for the Unity 4 engine (UnityEngine): nothing is drawn - Camera (projection maths), renderers with bounds, meshes, materials, and GUI.RepeatButton.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();
		public float depth;
		public float orthographicSize = 1f;

		// The first enabled camera on an active scene object, in the order cameras were added.
		public static Camera main
		{
			get
			{
				foreach (Camera c in cameras)
				{
					if (!c.destroyed && c.enabled && !c.gameObject.isAsset && c.gameObject.activeInHierarchy)
					{
						return c;
					}
				}
				return null;
			}
		}

		internal override void OnAttached() { cameras.Add(this); }
		internal override void OnRemoved() { cameras.Remove(this); }

		float PixelsPerUnit { get { return Screen.height * 0.5f / (orthographicSize > 0f ? orthographicSize : 1f); } }

		// An orthographic view along the camera's forward: x, y in pixels from the bottom left, z = depth.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float k = PixelsPerUnit;
			return new Vector3(d.x * k + Screen.width * 0.5f, d.y * k + Screen.height * 0.5f, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float k = PixelsPerUnit;
			Vector3 d = new Vector3((s.x - Screen.width * 0.5f) / k, (s.y - Screen.height * 0.5f) / k, s.z);
			return transform.position + transform.rotation * d;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		[System.NonSerialized] Material mat;

		// One material per renderer, made on first use.
		public Material material
		{
			get { return mat ?? (mat = new Material()); }
			set { mat = value; }
		}

		public Material sharedMaterial
		{
			get { return material; }
			set { mat = value; }
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer
	{
		// Local size of the drawn mesh (set by prefab placeholders); the bounds are its world box.
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return Box.WorldBounds(transform, Vector3.zero, size); } }
	}

	public sealed class MeshFilter : Component
	{
		[System.NonSerialized] Mesh m;

		public Mesh mesh
		{
			get { return m ?? (m = new Mesh()); }
			set { m = value; }
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Vector2 mainTextureScale = Vector2.one;

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public void SetColor(string propertyName, Color c) { colors[propertyName] = c; }

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_TintColor" || colors.ContainsKey(propertyName) || offsets.ContainsKey(propertyName);
		}
	}

	public static class GUI
	{
		// Held while mouse button 0 is down inside the rect (GUI space: y grows downwards).
		public static bool RepeatButton(Rect position, string text)
		{
			Vector3 m = Input.mousePosition;
			return Input.GetMouseButton(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
		}
	}
}
