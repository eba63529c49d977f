// Stand-in for NGUI's UICamera and UIEventTrigger: only the members this game calls, written from its callers.
// NGUI raycasts touches onto colliders; here the host and tests name the touched object through Click, Press and
// Release, which deliver the event the way the scene's event wiring would.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;
}

public class UICamera : MonoBehaviour
{
	public struct Hit { public Transform transform; }

	public static Hit lastHit;

	public static bool Click(GameObject go) { return Deliver(go, "OnClick", "onClick"); }
	public static bool Press(GameObject go) { return Deliver(go, "OnPressDown"); }
	public static bool Release(GameObject go) { return Deliver(go, "OnPressUp"); }

	// Only an active object whose colliders (if any) are enabled takes the touch. It becomes the current trigger
	// and last hit; then the nearest object (itself, then its ancestors) with a handler gets it on every component.
	static bool Deliver(GameObject go, params string[] names)
	{
		if (go == null || !go.activeInHierarchy) return false;
		bool hasCollider = false, colliderOn = false;
		foreach (Component c in go.GetComponents<Component>())
		{
			Collider col = c as Collider;
			if (col == null) continue;
			hasCollider = true;
			if (col.enabled) colliderOn = true;
		}
		if (hasCollider && !colliderOn) return false;

		UIEventTrigger trigger = NGUIFind.Get<UIEventTrigger>(go);
		if (trigger == null) trigger = go.AddComponent<UIEventTrigger>();
		UIEventTrigger.current = trigger;
		lastHit.transform = go.transform;

		for (Transform t = go.transform; t != null; t = t.parent)
		{
			bool called = false;
			foreach (Component c in t.gameObject.GetComponents<Component>())
			{
				if (c == null) continue;
				MethodInfo m = FindHandler(c.GetType(), names);
				if (m == null) continue;
				called = true;
				try { m.Invoke(c, null); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
			if (called) return true;
		}
		return false;
	}

	static MethodInfo FindHandler(Type type, string[] names)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		foreach (string name in names)
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
		return null;
	}
}
