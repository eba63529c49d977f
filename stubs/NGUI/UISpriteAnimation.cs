// Stand-in for the game's customised copy of NGUI's UISpriteAnimation: only the members this game calls, written
// from its callers. With no atlases the frame list is frameCount names "<namePrefix><index>" (the scene sets
// frameCount and namePrefix); the frame shown is written to the UISprite on the same object.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int frameCount = 10;
	public string namePrefix = "";
	public int framesPerSecond = 30;
	public bool loop = true;

	readonly List<string> mNames = new List<string>();
	int mIndex;
	float mDelta;
	bool mPlaying;

	public int frames { get { Ensure(); return mNames.Count; } }
	public bool isPlaying { get { return mPlaying; } }

	public int currentFrame
	{
		get { return mIndex; }
		set { Show(value); }
	}

	public void RebuildSpriteList()
	{
		mNames.Clear();
		for (int i = 0; i < frameCount; i++) mNames.Add(namePrefix + i);
		if (mIndex >= mNames.Count) mIndex = Mathf.Max(0, mNames.Count - 1);
	}

	public void gotoAndStop(int frame) { mPlaying = false; Show(frame); }

	public void gotoAndPlay(int frame) { Show(frame); mDelta = 0f; mPlaying = true; }

	void Ensure() { if (mNames.Count != Mathf.Max(0, frameCount)) RebuildSpriteList(); }

	void Show(int frame)
	{
		Ensure();
		if (mNames.Count == 0) { mIndex = 0; return; }
		mIndex = Mathf.Clamp(frame, 0, mNames.Count - 1);
		UISprite sprite = NGUIFind.Get<UISprite>(gameObject);
		if (sprite != null) sprite.spriteName = mNames[mIndex];
	}

	void Update()
	{
		if (!mPlaying || framesPerSecond <= 0 || frames < 2) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		int index = mIndex;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (++index >= mNames.Count)
			{
				if (loop) index = 0;
				else { index = mNames.Count - 1; mPlaying = false; break; }
			}
		}
		if (index != mIndex) Show(index);
	}
}
