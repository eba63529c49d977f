using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-time timers. A hidden runner object, kept across scene loads, ticks them every frame, so a
/// callback can outlive the object that started it: callers check for that themselves.
/// </summary>
public static class GameTimer
{
	private class Timer
	{
		public float delay, elapsed;
		public int count;
		public Action tick, done;
		public bool ignoreTimeScale;
	}

	private class Runner : MonoBehaviour
	{
		public List<Timer> timers = new List<Timer>();

		void Update()
		{
			foreach (Timer timer in timers.ToArray())
			{
				timer.elapsed += timer.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				while (timer.count > 0 && timer.elapsed >= timer.delay)
				{
					timer.elapsed -= timer.delay;
					fire(timer);
				}
				if (timer.count <= 0)
					timers.Remove(timer);
			}
		}
	}

	private static Runner runner;

	/// <summary>
	/// Calls tick every delay seconds, count times, then done. A delay of zero or less runs them
	/// at once. With ignoreTimeScale the timer counts real frame time, not scaled game time.
	/// </summary>
	public static void Start(float delay, int count, Action tick, Action done, bool ignoreTimeScale = false)
	{
		Timer timer = new Timer { delay = delay, count = Math.Max(count, 1), tick = tick, done = done, ignoreTimeScale = ignoreTimeScale };
		if (delay <= 0)
		{
			while (timer.count > 0)
				fire(timer);
			return;
		}
		if (runner == null)
		{
			GameObject go = new GameObject("GameTimer");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
		runner.timers.Add(timer);
	}

	private static void fire(Timer timer)
	{
		timer.count--;
		if (timer.tick != null)
			timer.tick();
		if (timer.count == 0 && timer.done != null)
			timer.done();
	}
}
