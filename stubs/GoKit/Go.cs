// Stand-in for GoKit's Go class: only the members this game calls, written from its callers. Tweens are advanced
// by a hidden runner object (created on first use, kept across scene loads, remade if it was destroyed).
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	static readonly List<GoTween> tweens = new List<GoTween>();
	static GoRunner runner;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		EnsureRunner();
		GoTween tween = new GoTween(target, duration, config);
		tweens.Add(tween);
		return tween;
	}

	// Stops every tween on target; their completion handlers never run.
	public static void killAllTweensWithTarget(object target)
	{
		for (int i = tweens.Count - 1; i >= 0; i--)
			if (ReferenceEquals(tweens[i].target, target) || Equals(tweens[i].target, target))
			{
				tweens[i].killed = true;
				tweens.RemoveAt(i);
			}
	}

	static void EnsureRunner()
	{
		if (runner != null) return;
		if (!ReferenceEquals(runner, null))
		{
			// The old runner was destroyed (e.g. the player was reset): its tweens go with it.
			foreach (GoTween t in tweens) t.killed = true;
			tweens.Clear();
		}
		GameObject go = new GameObject("GoKit");
		runner = go.AddComponent<GoRunner>();
		Object.DontDestroyOnLoad(go);
	}

	internal static void Tick(GoRunner from, GoUpdateType type, float dt)
	{
		if (from != runner) return;
		foreach (GoTween t in tweens.ToArray())
		{
			if (t.killed || t.updateType != type) continue;
			if (t.TargetGone) { Remove(t); continue; }
			if (t.Step(dt)) continue;
			Remove(t);
			if (t.onCompleteHandler != null) t.onCompleteHandler(t);
		}
	}

	static void Remove(GoTween t) { t.killed = true; tweens.Remove(t); }
}

class GoRunner : MonoBehaviour
{
	void Update() { Go.Tick(this, GoUpdateType.Update, Time.deltaTime); }
	void FixedUpdate() { Go.Tick(this, GoUpdateType.FixedUpdate, Time.fixedDeltaTime); }
}
