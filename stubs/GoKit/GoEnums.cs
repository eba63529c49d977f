// Stand-in for GoKit (Prime31's tween library) enums and easing: only the values this game uses, written from its callers.
public enum GoEaseType { Linear, BounceOut }

public enum GoShakeType { Position, Scale, Eulers }

public enum GoUpdateType { Update, FixedUpdate }

static class GoEase
{
	// Maps linear progress t (0..1) onto the eased progress.
	public static float Apply(GoEaseType type, float t)
	{
		if (type != GoEaseType.BounceOut) return t;
		const float k = 7.5625f, d = 2.75f;
		if (t < 1f / d) return k * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
		t -= 2.625f / d;
		return k * t * t + 0.984375f;
	}
}
