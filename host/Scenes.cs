using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the scene files would hold: for each scene name the code loads, a builder that makes the
/// scene's root scripts and sets the serialized values the code reads but never looks up. Everything
/// else the scripts find by name, and the blank scene makes it.
/// </summary>
public static partial class Scenes
{
	public static void register()
	{
		scene("MainMenuUI", mainMenu);
		scene("SelectCarUI", selectCar);
		scene("SelectLevelUI", selectLevel);
		scene("Game", game);
		scene("Shop", shop);
	}

	static void scene(string name, Action build)
	{
		Player.RegisterScene(name, () =>
		{
			Console.WriteLine("== scene " + name);
			build();
		});
	}

	/// <summary>
	/// The scene's AudioPlayer, its clip lists named after the scene's sound and music enums.
	/// </summary>
	static void audio(Type sounds, Type musics)
	{
		AudioPlayer player = new GameObject("AudioPlayer").AddComponent<AudioPlayer>();
		player.sounds = clips(sounds);
		player.musics = clips(musics);
	}

	static List<AudioPlayer.AudioSet> clips(Type names)
	{
		List<AudioPlayer.AudioSet> list = new List<AudioPlayer.AudioSet>();
		foreach (string name in Enum.GetNames(names))
			list.Add(new AudioPlayer.AudioSet { clip = new AudioClip(name), loop = names.Name.EndsWith("Music") });
		return list;
	}

	/// <summary>
	/// The shared popup root, drawn by one panel, with a backdrop sprite on each named popup so that
	/// an open one counts as shown.
	/// </summary>
	static Transform popups(params string[] names)
	{
		Transform root = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
		root.root.gameObject.AddComponent<UIPanel>();
		foreach (string name in names)
			root.Find(name).gameObject.AddComponent<UISprite>();
		return root;
	}

	/// <summary>
	/// Children prefix+from .. prefix+to under parent.
	/// </summary>
	static Transform[] row(Transform parent, string prefix, int from, int to)
	{
		Transform[] list = new Transform[to - from + 1];
		for (int i = from; i <= to; i++)
			list[i - from] = parent.Find(prefix + i);
		return list;
	}

	static void mainMenu()
	{
		audio(typeof(Global.MainMenuSound), typeof(Global.MainMenuMusic));
		new GameObject("MainMenu").AddComponent<MainMenu>();
		Transform popup = popups("Loading", "EndLoading", "Setting", "Everyday", "VIP", "GoldNotEnough", "Lottery", "About", "ExitDlg");
		everyday(popup.Find("Everyday"));
		lottery(popup, popup.Find("VIP"), popup.Find("GoldNotEnough"));
		popup.Find("ExitDlg").gameObject.AddComponent<ExitDlg>().Hide();
		menuRun();
	}

	/// <summary>
	/// The menu backdrop, a root of its own outside the popup panel: three road pieces, the car and
	/// the boss with their wheels and the boss's turn clips, and the points the bombs drop on.
	/// </summary>
	static void menuRun()
	{
		MenuRun run = new GameObject("MenuRun").AddComponent<MenuRun>();
		Transform t = run.transform;
		run.scenes = row(t.Find("Road"), "Piece", 0, 2);
		for (int i = 0; i < run.scenes.Length; i++)
			run.scenes[i].localPosition = new Vector3(0, 0, i * 60);
		run.carWheels = row(t.Find("Car"), "Wheel", 1, 4);
		run.bossWheels = row(t.Find("Boss"), "Wheel", 1, 4);
		Animation body = t.Find("Boss/Body").gameObject.AddComponent<Animation>();
		body.AddClip(new AnimationClip(), "TurnForward");
		body.AddClip(new AnimationClip(), "TurnAttack");
		run.bombPoints = row(t.Find("BombPoints"), "Point", 0, 2);
		for (int i = 0; i < run.bombPoints.Length; i++)
			run.bombPoints[i].localPosition = new Vector3((i - 1) * 10, 0, -10);
		run.bombPrefab = Resources.Load<Transform>(Global.TOMATO_EFFECT);
	}

	/// <summary>
	/// The daily reward: seven day tiles and the seven reward icons.
	/// </summary>
	static void everyday(Transform dlg)
	{
		row(dlg.Find("Items"), "Day", 1, 7);
		row(dlg.Find("Reward/Icon"), "Day_", 1, 7);
		row(dlg.Find("Reward/VipIcon"), "Icon_", 1, 7);
		row(dlg.Find("Day_VIP/Icon"), "Icon_", 1, 7);
	}

	/// <summary>
	/// The prize wheel with its result panels RewardX1..RewardX17 (hidden until a spin ends), each row
	/// showing one of the ten prize icons; dlgs are the dialogs that open over it.
	/// </summary>
	static void lottery(Transform popup, params Transform[] dlgs)
	{
		Transform dlg = popup.Find("Lottery");
		LotteryDlg lottery = dlg.gameObject.AddComponent<LotteryDlg>();
		lottery.dlgs = dlgs;
		List<Transform> panels = new List<Transform>();
		foreach (int n in new[] { 1, 2, 3, 10, 11, 16, 17 })
		{
			Transform panel = dlg.Find("RewardX" + n);
			foreach (Transform reward in row(panel, "Reward", 0, n - 1))
				row(reward, "Icon_", 0, 9);
			panel.gameObject.SetActive(false);
			panels.Add(panel);
		}
		lottery.rewards = panels.ToArray();
	}
}
