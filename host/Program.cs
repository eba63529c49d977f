using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the Unity player's part for the game: registers the scene builders, loads the main menu,
/// then runs the commands read from standard input, one a line, and the frames between them.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scenes.register();
		Player.LoadScene("MainMenuUI");
		Player.Frame();
		string line;
		while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			if (words[0] == "quit")
				break;
			try
			{
				run(words);
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: " + e.Message);
			}
		}
		// Closing the player destroys the scene, so OnDestroy handlers save as they do on a phone,
		// and writes the preferences out, as Unity does on quitting.
		Player.Reset();
		PlayerPrefs.Save();
	}

	public static void run(string[] words)
	{
		switch (words[0])
		{
			case "click":
				report(UICamera.Click(find(words[1])));
				Player.Frame();
				break;
			case "press":
				report(UICamera.Press(find(words[1])));
				Player.Frame();
				break;
			case "release":
				report(UICamera.Release(find(words[1])));
				Player.Frame();
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
				Input.SetKey(key, true);
				Player.Frame();
				Input.SetKey(key, false);
				Player.Frame();
				break;
			case "mouse":
				Input.SetMousePosition(new Vector3(float.Parse(words[2]), float.Parse(words[3]), 0));
				if (words[1] != "move")
					Input.SetMouseButton(0, words[1] == "down");
				Player.Frame();
				break;
			case "tilt":
				Input.SetAcceleration(new Vector3(float.Parse(words[1]), 0, 0));
				Player.Frame();
				break;
			case "wait":
				Player.Wait(float.Parse(words[1]));
				break;
			case "call":
				GameObject target = find(words[1]);
				foreach (Component c in target.GetComponents<Component>())
				{
					MethodInfo m = c.GetType().GetMethod(words[2], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
					if (m != null)
						m.Invoke(c, null);
				}
				Player.Frame();
				break;
			case "load":
				// A fresh start in that scene, as the editor's play button gives: nothing of the
				// old scene stays registered.
				Player.Reset();
				MobileEngine.Patterns.Facade.Instance.Init();
				Player.LoadScene(words[1]);
				Player.Frame();
				break;
			case "add":
				Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(words[2])).FirstOrDefault(t => t != null);
				if (type == null)
					Console.WriteLine("No component " + words[2]);
				else
					find(words[1]).AddComponent(type);
				Player.Frame();
				break;
			case "show":
				show();
				break;
			default:
				Console.WriteLine("Unknown command " + words[0]);
				break;
		}
	}

	static void report(bool delivered)
	{
		if (!delivered)
			Console.WriteLine("(the click reached nothing)");
	}

	static string path(Transform t)
	{
		return t.parent == null ? t.name : path(t.parent) + "/" + t.name;
	}

	/// <summary>
	/// The last made active object whose path ends with the given one (the one drawn on top); when
	/// only the parent part is there, the last part is made under it, as a blank scene does.
	/// </summary>
	public static GameObject find(string tail)
	{
		GameObject found = Player.SceneObjects().LastOrDefault(g => g.activeInHierarchy && ("/" + path(g.transform)).EndsWith("/" + tail));
		if (found != null)
			return found;
		int cut = tail.LastIndexOf('/');
		if (cut < 0)
			throw new Exception("no active object " + tail);
		return find(tail.Substring(0, cut)).transform.Find(tail.Substring(cut + 1)).gameObject;
	}

	static void show()
	{
		Console.WriteLine("Scene: " + Application.loadedLevelName);
		foreach (GameObject g in Player.SceneObjects().Where(g => g.activeInHierarchy))
		{
			UILabel label = g.GetComponents<UILabel>().FirstOrDefault();
			if (label != null && !string.IsNullOrEmpty(label.text))
				Console.WriteLine("  " + path(g.transform) + " = " + label.text);
			AnimNum num = g.GetComponents<AnimNum>().FirstOrDefault();
			if (num != null)
				Console.WriteLine("  " + path(g.transform) + " = " + num.curNum());
			if (g.GetComponents<BasePopupUI>().Length > 0)
				Console.WriteLine("  popup open: " + path(g.transform));
		}
	}
}
