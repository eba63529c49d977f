// Stand-in for GoKit's GoTweenConfig and its tween properties: only the builder calls this game makes, written
// from its callers. Each property captures its start value when the tween starts and is applied with eased progress.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GoTweenConfig
{
	internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
	internal GoEaseType easeType = GoEaseType.Linear;
	internal GoUpdateType updateType = GoUpdateType.Update;
	internal Action<AbstractGoTween> onCompleteHandler;

	GoTweenConfig Vec(GoVec kind, Vector3 end, bool rel) { properties.Add(new GoVectorProperty(kind, end, rel)); return this; }

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false) { return Vec(GoVec.Position, endValue, isRelative); }
	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false) { return Vec(GoVec.LocalPosition, endValue, isRelative); }
	public GoTweenConfig rotation(Vector3 endValue, bool isRelative = false) { return Vec(GoVec.Euler, endValue, isRelative); }
	public GoTweenConfig eulerAngles(Vector3 endValue, bool isRelative = false) { return Vec(GoVec.Euler, endValue, isRelative); }
	public GoTweenConfig localEulerAngles(Vector3 endValue, bool isRelative = false) { return Vec(GoVec.LocalEuler, endValue, isRelative); }
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) { return Vec(GoVec.Scale, endValue, isRelative); }

	public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false)
	{
		properties.Add(new GoLocalRotationProperty(endValue, isRelative));
		return this;
	}

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		properties.Add(new GoFloatProperty(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
	{
		properties.Add(new GoShakeProperty(shakeMagnitude, shakeType, frameMod, useLocalProperties));
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }
	public GoTweenConfig setUpdateType(GoUpdateType setUpdateType) { updateType = setUpdateType; return this; }
	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { onCompleteHandler = onComplete; return this; }
}

abstract class GoTweenProperty
{
	public abstract void Prepare(object target);
	public abstract void Apply(object target, float t);
	public virtual void Finish(object target) { Apply(target, 1f); }
}

enum GoVec { Position, LocalPosition, Euler, LocalEuler, Scale }

class GoVectorProperty : GoTweenProperty
{
	readonly GoVec kind;
	readonly Vector3 target;
	readonly bool relative;
	Vector3 start, end;

	public GoVectorProperty(GoVec kind, Vector3 end, bool relative) { this.kind = kind; target = end; this.relative = relative; }

	public static Vector3 Get(Transform t, GoVec kind)
	{
		switch (kind)
		{
			case GoVec.Position: return t.position;
			case GoVec.LocalPosition: return t.localPosition;
			case GoVec.Euler: return t.eulerAngles;
			case GoVec.LocalEuler: return t.localEulerAngles;
			default: return t.localScale;
		}
	}

	public static void Set(Transform t, GoVec kind, Vector3 v)
	{
		switch (kind)
		{
			case GoVec.Position: t.position = v; break;
			case GoVec.LocalPosition: t.localPosition = v; break;
			case GoVec.Euler: t.eulerAngles = v; break;
			case GoVec.LocalEuler: t.localEulerAngles = v; break;
			default: t.localScale = v; break;
		}
	}

	public override void Prepare(object o) { start = Get((Transform)o, kind); end = relative ? start + target : target; }
	public override void Apply(object o, float t) { Set((Transform)o, kind, start + (end - start) * t); }
	public override void Finish(object o) { Set((Transform)o, kind, end); }
}

class GoLocalRotationProperty : GoTweenProperty
{
	readonly Quaternion target;
	readonly bool relative;
	Quaternion start, end;

	public GoLocalRotationProperty(Quaternion end, bool relative) { target = end; this.relative = relative; }
	public override void Prepare(object o) { start = ((Transform)o).localRotation; end = relative ? start * target : target; }
	public override void Apply(object o, float t) { ((Transform)o).localRotation = Quaternion.Slerp(start, end, t); }
	public override void Finish(object o) { ((Transform)o).localRotation = end; }
}

class GoFloatProperty : GoTweenProperty
{
	readonly string name;
	readonly float target;
	readonly bool relative;
	float start, end;
	PropertyInfo prop;
	FieldInfo field;

	public GoFloatProperty(string name, float end, bool relative) { this.name = name; target = end; this.relative = relative; }

	public override void Prepare(object o)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		prop = o.GetType().GetProperty(name, flags);
		if (prop == null) field = o.GetType().GetField(name, flags);
		if (prop == null && field == null) throw new MissingMemberException(o.GetType().Name, name);
		start = prop != null ? (float)prop.GetValue(o) : (float)field.GetValue(o);
		end = relative ? start + target : target;
	}

	public override void Apply(object o, float t) { Set(o, start + (end - start) * t); }
	public override void Finish(object o) { Set(o, end); }
	void Set(object o, float v) { if (prop != null) prop.SetValue(o, v); else field.SetValue(o, v); }
}

// Random offsets that shrink over the tween; it ends where it started.
class GoShakeProperty : GoTweenProperty
{
	static readonly System.Random random = new System.Random();
	readonly Vector3 magnitude;
	readonly int frameMod;
	readonly GoVec kind;
	Vector3 start;
	int frame;

	public GoShakeProperty(Vector3 magnitude, GoShakeType type, int frameMod, bool local)
	{
		this.magnitude = magnitude;
		this.frameMod = Math.Max(1, frameMod);
		if (type == GoShakeType.Scale) kind = GoVec.Scale;
		else if (type == GoShakeType.Eulers) kind = local ? GoVec.LocalEuler : GoVec.Euler;
		else kind = local ? GoVec.LocalPosition : GoVec.Position;
	}

	static float R() { return (float)(random.NextDouble() * 2.0 - 1.0); }

	public override void Prepare(object o) { start = GoVectorProperty.Get((Transform)o, kind); frame = 0; }

	public override void Apply(object o, float t)
	{
		if (frame++ % frameMod != 0) return;
		float f = 1f - t;
		Vector3 offset = new Vector3(R() * magnitude.x * f, R() * magnitude.y * f, R() * magnitude.z * f);
		GoVectorProperty.Set((Transform)o, kind, start + offset);
	}

	public override void Finish(object o) { GoVectorProperty.Set((Transform)o, kind, start); }
}
