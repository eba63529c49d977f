// Stand-in for NGUI's UISlider and EventDelegate: only the members this game calls, written from its callers.
// Setting value (0..1) runs every delegate in onChange.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();
	readonly Callback mCallback;
	public EventDelegate(Callback call) { mCallback = call; }
	public void Execute() { if (mCallback != null) mCallback(); }
}

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			mValue = Mathf.Clamp01(value);
			foreach (EventDelegate d in onChange.ToArray()) d.Execute();
		}
	}
}
