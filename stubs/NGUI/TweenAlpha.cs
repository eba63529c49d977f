// Stand-in for NGUI's TweenAlpha tweener: only what this game uses, written from its callers.
// Each time it is enabled it fades its object's UIWidget alpha from `from` to `to` over `duration`, then disables itself.
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
	public float from = 0f;
	public float to = 1f;
	public float duration = 1f;

	bool mRunning;
	float mTime;

	void OnEnable() { mRunning = false; }

	void Update()
	{
		UIWidget w = NGUIFind.Get<UIWidget>(gameObject);
		if (!mRunning) { mRunning = true; mTime = 0f; }
		else mTime += Time.deltaTime;
		float f = duration > 0f ? Mathf.Clamp01(mTime / duration) : 1f;
		if (w != null) w.alpha = from + (to - from) * f;
		if (f >= 1f) { mRunning = false; enabled = false; }
	}
}
