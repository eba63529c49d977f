// Stand-in for GoKit's Transform extension methods: only the ones this game calls, written from its callers.
// Each is Go.to(transform, ...) with the matching property, so killAllTweensWithTarget(transform) stops it.
using UnityEngine;

public static class GoKitTweenExtensions
{
	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{ return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative)); }

	public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{ return Go.to(self, duration, new GoTweenConfig().position(endValue, isRelative)); }

	public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{ return Go.to(self, duration, new GoTweenConfig().localPosition(endValue, isRelative)); }

	public static GoTween rotationTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{ return Go.to(self, duration, new GoTweenConfig().rotation(endValue, isRelative)); }

	public static GoTween eulerAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{ return Go.to(self, duration, new GoTweenConfig().eulerAngles(endValue, isRelative)); }

	public static GoTween localEulerAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{ return Go.to(self, duration, new GoTweenConfig().localEulerAngles(endValue, isRelative)); }
}
