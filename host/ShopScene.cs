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
}
