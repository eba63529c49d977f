using System.IO;
using System.Reflection;
using MobileEngine.Patterns;
using UnityEngine;

/// <summary>
/// Drives the game as the host does: a fresh player with its own preferences file, scenes built by
/// the host's builders, frames, clicks and labels.
/// </summary>
public static class Play
{
	static bool registered;

	/// <summary>
	/// A first start on a new phone: empty preferences.
	/// </summary>
	public static void start(string scene)
	{
		// The old scene saves as it is torn down, so it goes before the new file is named.
		Player.Reset();
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".prefs");
		restart(scene);
	}

	/// <summary>
	/// The app closed and opened again: the scene torn down, preferences and LocalDB read anew;
	/// with no scene, only the saved progress is read.
	/// </summary>
	public static void restart(string scene)
	{
		if (!registered)
		{
			Scenes.register();
			registered = true;
		}
		Player.Reset();
		// The draws each test expects: one known sequence.
		Random.seed = 12345;
		PlayerPrefs.Reload();
		PhoneSdk.payForTest(false);
		Facade.Instance.Init();
		typeof(LocalDB).GetField("_hasInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		LocalDB.Init();
		if (scene == null)
			return;
		Player.LoadScene(scene);
		Player.Frame();
	}

	public static GameObject find(string tail)
	{
		return Program.find(tail);
	}

	public static void click(string tail)
	{
		Program.run(new[] { "click", tail });
	}

	public static void wait(float seconds)
	{
		Player.Wait(seconds);
	}

	public static string label(string tail)
	{
		return find(tail).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// What the game prints while act runs: log lines, sounds, ads, billing.
	/// </summary>
	public static string output(System.Action act)
	{
		System.IO.TextWriter old = System.Console.Out;
		StringWriter text = new StringWriter();
		System.Console.SetOut(text);
		try
		{
			act();
		}
		finally
		{
			System.Console.SetOut(old);
		}
		return text.ToString();
	}

	public static bool shown(string tail)
	{
		return find(tail).activeInHierarchy;
	}
}
