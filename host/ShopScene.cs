using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The shop: the car and weapon turntables, the tab contents, a digit row on each gold number,
	/// the slot machine and the shop's pop-in gift box.
	/// </summary>
	static void shop()
	{
		audio(typeof(Global.SHOP_SOUND), typeof(Global.MainMenuMusic));
		Shop shop = new GameObject("Shop").AddComponent<Shop>();
		Transform t = shop.transform;
		shop.carContent = t.Find("CarContent").gameObject;
		shop.weaponContent = t.Find("WeaponContent").gameObject;
		shop.bankContent = t.Find("BankContent").gameObject;
		shop.cars = turntables(t.Find("CarContent"), "Car", Global.CAR_GOLD_PRICE.Length);
		shop.weapons = turntables(t.Find("WeaponContent"), "Weapon", 5);
		foreach (string path in new[] { "TotalGold/GoldNum", "CarGoldBuy/GoldNum", "WeaponGoldBuy/GoldNum", "WeaponUpgrade/UpgradeBtn/GoldNum",
			"BankContent/Item1/GoldNum", "BankContent/Item2/GoldNum", "BankContent/Item3/GoldNum",
			"PropContent/Magnet/MagnetBuy/GoldNum", "PropContent/Shield/ShieldBuy/GoldNum", "PropContent/SlotBox/BoxBuy/GoldNum" })
			digits(t.Find(path));
		t.Find("GiftBox/Box");
		t.Find("GiftBox").gameObject.AddComponent<GiftBox>();
		Transform popup = popups("Loading", "EndLoading", "GoldNoEnough", "SlotDlg", "GiftDlg");
		popup.Find("Loading").gameObject.SetActive(false);
		slot(popup.Find("SlotDlg"));
	}

	/// <summary>
	/// count turntables under parent; each one's pose is a slot of the carousel, slot 2 in front.
	/// </summary>
	static AutoRotate[] turntables(Transform parent, string prefix, int count)
	{
		AutoRotate[] list = new AutoRotate[count];
		for (int i = 0; i < count; i++)
		{
			Transform t = parent.Find(prefix + i);
			t.localPosition = new Vector3((i - 2) * 100, 0, i == 2 ? 0 : 50);
			t.localScale = Vector3.one * (i == 2 ? 1 : 0.6f);
			list[i] = t.gameObject.AddComponent<AutoRotate>();
		}
		return list;
	}

	/// <summary>
	/// An AnimNum on t that draws its digits with a ten-frame sprite.
	/// </summary>
	static void digits(Transform t)
	{
		Transform digit = t.Find("Digit");
		digit.gameObject.AddComponent<UISprite>();
		digit.gameObject.AddComponent<UISpriteAnimation>();
		t.gameObject.AddComponent<AnimNum>().NumTrans = digit;
	}

	/// <summary>
	/// The slot machine: five slots in a row and one item for each prize, the rarest first, each
	/// item's number naming its prize.
	/// </summary>
	static void slot(Transform dlg)
	{
		SlotDlg slot = dlg.gameObject.AddComponent<SlotDlg>();
		dlg.Find("StartGo").gameObject.AddComponent<UISpriteAnimation>().frameCount = 2;
		slot.initPosItem = row(dlg.Find("Slots"), "Slot", 0, 4);
		for (int i = 0; i < slot.initPosItem.Length; i++)
			slot.initPosItem[i].localPosition = new Vector3((i - 2) * 120, 0, 0);
		slot.itemReward = (SlotDlg.ITEM_TYPE[])Enum.GetValues(typeof(SlotDlg.ITEM_TYPE));
		slot.itemProb = new[] { 2, 5, 10, 15, 20, 40, 70, 100 };
		List<GameObject> items = new List<GameObject>();
		foreach (Transform item in row(dlg.Find("Items"), "Item", 0, slot.itemReward.Length - 1))
		{
			item.Find("Obj/Icon");
			item.Find("Obj/Num").gameObject.AddComponent<UILabel>().text = slot.itemReward[items.Count].ToString();
			items.Add(item.gameObject);
		}
		slot.itemList = items.ToArray();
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
