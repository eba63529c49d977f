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
}
