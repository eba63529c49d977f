using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Level select: the four scene pages 1280 apart inside the swipe area, forty level buttons with
	/// a tip path point after each, the lock overlays of scenes 1-3 with their buy buttons and
	/// hidden countdowns, the scene effects, and the pre-race dialogs.
	/// </summary>
	static void selectLevel()
	{
		audio(typeof(Global.SelectLevelSound), typeof(Global.SelectLevelMusic));
		GameObject root = new GameObject("SelectLevel");
		SelectLevel selectLevel = root.AddComponent<SelectLevel>();
		foreach (string name in new[] { "Back", "AddCoinBtn", "Libao" })
			root.transform.Find(name);
		selectLevel.scrollLevel = root.transform.Find("ScrollLevel");
		selectLevel.scrollLevel.gameObject.AddComponent<BoxCollider>().size = new Vector3(854, 360, 0);
		Transform levels = selectLevel.scrollLevel.Find("levels");
		selectLevel.levelTipPath = new Transform[40];
		for (int i = 0; i < 40; i++)
		{
			levels.Find(i / 10 + "_" + i % 10).localPosition = new Vector3(1280 * (i / 10) - 360 + 80 * (i % 10), i % 2 * 100 - 50, 0);
			selectLevel.levelTipPath[i] = levels.Find("Path" + i);
			selectLevel.levelTipPath[i].localPosition = new Vector3(1280 * (i / 10) - 320 + 80 * (i % 10), 100, 0);
		}
		foreach (Transform level in row(selectLevel.scrollLevel.Find("Lock"), "Level", 1, 3))
		{
			level.Find("BuyScene" + level.name.Substring(5));
			level.Find("Countdown/Time").parent.gameObject.SetActive(false);
		}
		selectLevel.effect = root.transform.Find("Effect");
		row(selectLevel.effect, "Scene_", 1, 4);

		Transform popup = popups("Loading", "EndLoading", "GoldBuy", "PropBuy", "Target", "GoldNotEnough", "Lottery", "VIP", "GiftBag", "WeaponTip", "CarTip");
		lottery(popup, popup.Find("VIP"), popup.Find("GoldNotEnough"));
		row(popup.Find("GiftBag/Gifts"), "GiftBag", 0, 4);
		popup.Find("Target").gameObject.AddComponent<TaskDlg>().dlgs = new[] { popup.Find("Lottery"), popup.Find("WeaponTip"), popup.Find("CarTip") };
	}
}
