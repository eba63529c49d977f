using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The race: the camera rig with Game (its Body camera first, so it is the main one, with the Bg
	/// marker ahead of it), the HUD at /UIRoot/Camera/Anchor/GameUI, the game sounds and the popups
	/// GameUIMediator looks up. The car and the level come from Resources when Game starts.
	/// </summary>
	static void game()
	{
		audio(typeof(Global.GameSound), typeof(Global.GameMusic));
		GameObject rig = new GameObject("Game");
		rig.transform.position = new Vector3(0, 20, -45);
		rig.transform.eulerAngles = new Vector3(18, 0, 0);
		rig.transform.Find("Body").gameObject.AddComponent<Camera>();
		rig.transform.Find("Body/Bg").localPosition = new Vector3(0, 0, 200);
		new GameObject("UIRoot").transform.Find("Camera").gameObject.AddComponent<Camera>();
		Transform hud = GameObject.Find("/UIRoot/Camera/Anchor/GameUI").transform;
		Game game = rig.AddComponent<Game>();
		game.gameMask = hud.Find("GameMask").gameObject.AddComponent<UISprite>();
		game.rainbowPrefab = Resources.Load<Transform>("Scenes/Rainbow");
		GameUI ui = hud.gameObject.AddComponent<GameUI>();
		ui.textPrefab = Resources.Load<Transform>("UI/TextTip");
		ui.gumPrefab = Resources.Load<Transform>("UI/Gum");
		hud.Find("Percent/Shade/Line/End").localPosition = new Vector3(0, -200, 0);
		row(hud.Find("RandTool"), "Tool", 0, 5);
		Transform popup = popups("PauseDlg", "CompleteDlg", "FailedDlg", "Loading", "ReviveDlg", "EndLoading", "PropBuy", "GoldNotEnough", "Help", "GiftBag",
			"MagnetNoEnough", "ShieldNoEnough", "ReviewDlg", "AllHelp");
		popup.Find("Loading").gameObject.SetActive(false);
		row(popup.Find("GiftBag/Gifts"), "GiftBag", 0, 4);
		raceDialogs(popup);
	}

	/// <summary>
	/// The race's dialogs that no code opens, under its popup root, first hidden as the wiring that
	/// opens them would: the magnet and shield offers, whose spinning models stand before a camera of
	/// their own, the review thanks and the help pages, one for each of Global.HELP_ICON_FRAME.
	/// </summary>
	static void raceDialogs(Transform popup)
	{
		Transform models = new GameObject("EffectCamera").AddComponent<Camera>().transform;
		MagnetNoEnough magnet = popup.Find("MagnetNoEnough").gameObject.AddComponent<MagnetNoEnough>();
		Transform[] magnets = row(models.Find("Magnets"), "Magnet", 1, 3);
		magnet.magnetModel1 = magnets[0];
		magnet.magnetModel2 = magnets[1];
		magnet.magnetModel3 = magnets[2];
		ShieldNoEnough shield = popup.Find("ShieldNoEnough").gameObject.AddComponent<ShieldNoEnough>();
		Transform[] shields = row(models.Find("Shields"), "Shield", 1, 3);
		shield.shieldModel1 = shields[0];
		shield.shieldModel2 = shields[1];
		shield.shieldModel3 = shields[2];
		foreach (Transform dlg in new[] { magnet.transform, shield.transform })
			for (int i = 1; i <= 3; i++)
				digits(dlg.Find("Buy" + i + "/GoldNum" + i));
		popup.Find("ReviewDlg").gameObject.AddComponent<ReviewDlg>();
		popup.Find("AllHelp").gameObject.AddComponent<AllHelp>();
		foreach (string page in new[] { "Detail", "Title" })
			popup.Find("AllHelp/" + page).gameObject.AddComponent<UISpriteAnimation>().frameCount = Global.HELP_ICON_FRAME.Length;
		popup.Find("AllHelp/Icon").gameObject.AddComponent<UISpriteAnimation>().frameCount = 2;
		foreach (string name in new[] { "MagnetNoEnough", "ShieldNoEnough", "ReviewDlg", "AllHelp" })
			popup.Find(name).GetComponent<BasePopupUI>().Hide();
	}
}
