// Stand-in for the Unity 4 engine (UnityEngine): legacy Animation - named clips with a length, events and simple
// curves (a child's local position or rotation from one value to another), played against game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	// A child's (by path) local position, or local rotation in euler angles, from one value to another over the clip.
	internal sealed class ClipCurve
	{
		public string path;
		public bool rotation;
		public Vector3 from;
		public Vector3 to;
	}

	public sealed class AnimationClip : Object
	{
		public float length = 1f;
		public bool loop;
		// WrapMode.ClampForever: the clip holds its last frame and goes on playing.
		internal bool clampForever;
		internal readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
		internal readonly List<ClipCurve> curves = new List<ClipCurve>();

		public AnimationClip() : this("")
		{
		}

		public AnimationClip(string name)
		{
			this.name = name;
		}

		public AnimationEvent[] events { get { return eventList.ToArray(); } }

		public void AddEvent(AnimationEvent e)
		{
			eventList.Add(e);
			eventList.Sort((a, b) => a.time.CompareTo(b.time));
		}
	}

	public sealed class AnimationState
	{
		public float speed = 1f;
		public float time;
		internal bool fresh;

		internal AnimationState(AnimationClip clip)
		{
			this.clip = clip;
		}

		public AnimationClip clip { get; private set; }
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }

		public float normalizedTime
		{
			get { return clip.length > 0f ? time / clip.length : 1f; }
			set { time = value * clip.length; }
		}
	}

	public sealed class Animation : Behaviour
	{
		public bool playAutomatically = true;
		// Clips described by the prefab; others are made on demand (1 s long).
		internal List<AnimationClip> clips = new List<AnimationClip>();
		AnimationClip defaultClip;
		[NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[NonSerialized] AnimationState current;

		public AnimationClip clip
		{
			get { return defaultClip; }
			set { defaultClip = value; }
		}

		public void AddClip(AnimationClip c, string newName)
		{
			c.name = newName;
			clips.RemoveAll(x => x.name == newName);
			clips.Add(c);
			states.Remove(newName);
			if (defaultClip is null)
			{
				defaultClip = c;
			}
		}

		public AnimationClip GetClip(string clipName)
		{
			return clips.Find(x => x.name == clipName);
		}

		internal bool HasClip(string clipName) { return GetClip(clipName) is not null; }

		public AnimationState this[string stateName] { get { return State(stateName); } }

		AnimationState State(string stateName)
		{
			AnimationState s;
			if (!states.TryGetValue(stateName, out s))
			{
				// A name with no clip gets a new 1-second clip with no events or curves, and a
				// state for it, so this indexer never gives null in this stub; Unity's gives null
				// for a name it has no state for.
				s = new AnimationState(GetClip(stateName) ?? new AnimationClip(stateName));
				states[stateName] = s;
			}
			return s;
		}

		public bool isPlaying { get { return current is not null; } }

		public bool IsPlaying(string stateName) { return current is not null && current.name == stateName; }

		public bool Play()
		{
			return defaultClip is not null && Play(defaultClip.name);
		}

		// A state already playing goes on; a stopped or finished one starts from its beginning.
		public bool Play(string stateName)
		{
			// Play also returns true for a name with no clip, running that empty clip in this
			// stub; Unity's Play returns false and logs an error when no such state exists.
			AnimationState s = State(stateName);
			if (current == s)
			{
				return true;
			}
			if (s.speed >= 0f && (s.time >= s.length || s.time < 0f))
			{
				s.time = 0f;
			}
			else if (s.speed < 0f && s.time <= 0f)
			{
				s.time = s.length;
			}
			s.fresh = true;
			current = s;
			return true;
		}

		public void Stop()
		{
			if (current is not null)
			{
				current.time = 0f;
			}
			current = null;
		}

		internal override void OnAwake()
		{
			if (playAutomatically && defaultClip is not null && clips.Contains(defaultClip))
			{
				Play();
			}
		}

		// Advances the playing state and sends the events it passes to this GameObject.
		internal override void Tick(float dt)
		{
			AnimationState s = current;
			if (s is null)
			{
				return;
			}
			List<string> fire = new List<string>();
			float len = s.length;
			float prev = s.time;
			float now = prev + dt * s.speed;
			bool lowInclusive = s.fresh;
			s.fresh = false;
			if (s.speed >= 0f)
			{
				if (s.clip.loop && len > 0f)
				{
					while (now >= len)
					{
						Collect(s.clip, prev, len, lowInclusive, fire);
						now -= len;
						prev = 0f;
						lowInclusive = true;
					}
					Collect(s.clip, prev, now, lowInclusive, fire);
					s.time = now;
				}
				else
				{
					Collect(s.clip, prev, Math.Min(now, len), lowInclusive, fire);
					s.time = now;
					if (now >= len)
					{
						s.time = len;
						current = s.clip.clampForever ? s : null;
					}
				}
			}
			else
			{
				foreach (AnimationEvent e in s.clip.eventList)
				{
					if (e.time < prev && e.time >= now)
					{
						fire.Add(e.functionName);
					}
				}
				s.time = now;
				if (now <= 0f)
				{
					if (s.clip.loop && len > 0f)
					{
						s.time = Mathf.Repeat(now, len);
					}
					else
					{
						s.time = 0f;
						current = null;
					}
				}
			}
			foreach (ClipCurve c in s.clip.curves)
			{
				Transform t = transform.Find(c.path);
				Vector3 v = Vector3.Lerp(c.from, c.to, s.normalizedTime);
				if (c.rotation)
				{
					t.localEulerAngles = v;
				}
				else
				{
					t.localPosition = v;
				}
			}
			foreach (string f in fire)
			{
				if (!destroyed)
				{
					SendMessage(f);
				}
			}
		}

		static void Collect(AnimationClip c, float from, float to, bool inclusive, List<string> into)
		{
			foreach (AnimationEvent e in c.eventList)
			{
				if ((e.time > from || (inclusive && e.time == from)) && e.time <= to)
				{
					into.Add(e.functionName);
				}
			}
		}
	}
}
