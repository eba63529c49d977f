// Stand-in for the Unity 4 engine (UnityEngine): audio without a speaker - AudioSource prints what starts playing.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public sealed class AudioClip : Object
	{
		// Playing time of a one-shot in this stand-in.
		public float length = 1f;

		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool playOnAwake = true;
		public bool loop;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		[NonSerialized] bool playing, paused;
		[NonSerialized] float played;

		public bool isPlaying { get { return playing; } }

		// Starts (or resumes after Pause) the clip and prints "♪ <clip name>".
		public void Play()
		{
			if (clip is null)
			{
				return;
			}
			if (!paused)
			{
				played = 0f;
			}
			paused = false;
			playing = true;
			Console.Out.WriteLine("♪ " + clip.name);
		}

		public void Stop()
		{
			playing = paused = false;
			played = 0f;
		}

		public void Pause()
		{
			if (playing)
			{
				playing = false;
				paused = true;
			}
		}

		internal override void OnAwake()
		{
			if (playOnAwake && clip is not null)
			{
				Play();
			}
		}

		// A one-shot ends after its clip's length (scaled by pitch); a loop plays on.
		internal override void Tick(float dt)
		{
			if (playing && !loop)
			{
				played += dt * Math.Max(Math.Abs(pitch), 0.01f);
				if (played >= clip.length)
				{
					Stop();
				}
			}
		}
	}
}
