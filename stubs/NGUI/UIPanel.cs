// Stand-in for NGUI's UIPanel and BetterList<T>: only the members this game calls, written from its callers.
// widgets is worked out on each read: the active, enabled widgets this panel would draw.
using System.Collections.Generic;
using UnityEngine;

public class BetterList<T>
{
	readonly List<T> mList = new List<T>();
	public int size { get { return mList.Count; } }
	public T this[int i] { get { return mList[i]; } set { mList[i] = value; } }
	public void Add(T item) { mList.Add(item); }
}

public class UIPanel : MonoBehaviour
{
	// Widgets on this object and its descendants whose nearest UIPanel is this one, if active in hierarchy and enabled.
	public BetterList<UIWidget> widgets
	{
		get
		{
			BetterList<UIWidget> list = new BetterList<UIWidget>();
			Collect(transform, list);
			return list;
		}
	}

	void Collect(Transform t, BetterList<UIWidget> list)
	{
		GameObject go = t.gameObject;
		if (!go.activeInHierarchy) return;
		Component[] comps = go.GetComponents<Component>();
		if (t != transform)
			foreach (Component c in comps)
				if (c is UIPanel && c != null && c != this) return;
		foreach (Component c in comps)
		{
			UIWidget w = c as UIWidget;
			if (w != null && w.enabled) list.Add(w);
		}
		for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), list);
	}
}
