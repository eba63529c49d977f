// Stand-in for GoKit's AbstractGoTween and GoTween: only the members this game calls, written from its callers.
// A tween starts (captures start values) on its first step after Go.to, reaches the exact end value on its last step, and
// only then calls its completion handler.
using System;
using UnityEngine;

public abstract class AbstractGoTween
{
	internal Action<AbstractGoTween> onCompleteHandler;
	internal bool killed;

	public AbstractGoTween setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}

	// Advances by dt; returns false once the tween has finished.
	internal abstract bool Step(float dt);
}

public class GoTween : AbstractGoTween
{
	public readonly object target;
	public readonly float duration;
	internal readonly GoUpdateType updateType;
	readonly GoTweenConfig config;
	float elapsed;
	bool started;

	internal GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config ?? new GoTweenConfig();
		updateType = this.config.updateType;
		onCompleteHandler = this.config.onCompleteHandler;
	}

	internal bool TargetGone
	{
		get
		{
			if (target == null) return true;
			UnityEngine.Object uo = target as UnityEngine.Object;
			return !ReferenceEquals(uo, null) && uo == null;
		}
	}

	internal override bool Step(float dt)
	{
		if (!started)
		{
			started = true;
			foreach (GoTweenProperty p in config.properties) p.Prepare(target);
		}
		elapsed += dt;
		if (elapsed < duration)
		{
			float t = GoEase.Apply(config.easeType, elapsed / duration);
			foreach (GoTweenProperty p in config.properties) p.Apply(target, t);
			return true;
		}
		foreach (GoTweenProperty p in config.properties) p.Finish(target);
		return false;
	}
}
