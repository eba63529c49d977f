/*
 * Drives the car select screen and its popups: car browsing and buying, weapons, the lottery, gold
 * packs and gift bags. cars and reopen build the screen on saved progress, and dlg prefixes popup
 * paths. Money is mostly checked through the coin label's text. Payments fail until
 * PhoneSdk.payForTest(true) is called, and every reopen sets them back to failing through
 * Play.restart.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SelectCarTests
{
	/// <summary>
	/// A new player at the car screen with the given coins. The menu runs first, as it hooks up the
	/// phone's payment results.
	/// </summary>
	static void cars(int coins)
	{
		Play.start("MainMenuUI");
		LocalDB.updateGold(coins);
		reopen();
	}

	/// <summary>
	/// The car screen opened again on the saved progress, without the statics a closed app loses,
	/// once its first car has dropped in.
	/// </summary>
	static void reopen()
	{
		LocalDB.save();
		// Play.restart resets the player, preferences and LocalDB but not these statics. A free or
		// doubled spin left over from an earlier test would otherwise carry into this one, so the
		// private fields are cleared through reflection.
		LotteryDlg.firstFree = false;
		SelectCar.showWeapon = false;
		foreach (string name in new[] { "rewardX2State", "freeX1State" })
			typeof(LotteryDlg).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Play.restart("SelectCarUI");
		// Waits 1.6 seconds for the first car's drop-in to finish.
		Play.wait(1.6f);
	}

	static string dlg(string path)
	{
		return "Anchor/Popup/" + path;
	}

	static string coins()
	{
		return Play.label("CarUI/Coin/Text");
	}

	static int shownChildren(string path)
	{
		return Play.find(path).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
	}

	/// <summary>
	/// How many of the shown panel's results are the prize with this icon.
	/// </summary>
	static int won(string panel, int icon)
	{
		// Counts the active result slots on the panel whose Icon_ child for this icon is active.
		return Play.find(dlg("Lottery/" + panel)).transform.Cast<Transform>().Count(r => r.gameObject.activeSelf && r.Find("Icon_" + icon).gameObject.activeSelf);
	}

	/// <summary>
	/// A spin on this button, until the wheel stops and a result panel opens.
	/// </summary>
	static void spin(string button)
	{
		Play.click(dlg("Lottery/" + button));
		// Polls in half-second steps, up to 24 steps or 12 seconds, until any child whose name
		// starts with RewardX becomes active.
		for (int i = 0; i < 24 && !Play.find(dlg("Lottery")).transform.Cast<Transform>().Any(t => t.name.StartsWith("RewardX") && t.gameObject.activeSelf); i++)
			Play.wait(0.5f);
	}

	[Fact]
	public void LeftAndRightBrowseTheCarsAndKeepAnUnlockedOneAsCurrent()
	{
		Play.start("MainMenuUI");
		LocalDB.updateCarUnlocked(2, true);
		LocalDB.updateCurCar(0);
		reopen();
		// Right moves to car 1, which is locked and costs 3000. Browsing to it leaves car 0 as the
		// current car, and its life icons show 3.
		Play.click("CarUI/Right");
		Assert.True(Play.shown("CarUI/Lock"));
		Assert.Equal("3000", Play.label("BuyCar/Text/Car1"));
		Assert.False(Play.shown("BuyCar/Text/Car2"));
		Assert.Equal(3, shownChildren("Life/LifeIcon"));
		Assert.True(Play.shown("skill_2/Fout/Fout_2"));
		Assert.Equal(0, LocalDB.curCarIdx);
		// Waits for the car change to finish before the next click. Car 2 is unlocked, so browsing
		// to it makes it current, which the reopen confirms.
		Play.wait(1.6f);
		Play.click("CarUI/Right");
		Assert.False(Play.shown("CarUI/Lock"));
		Assert.True(Play.shown("CarUI/PlayButton"));
		Assert.Equal(4, shownChildren("Life/LifeIcon"));
		reopen();
		Assert.Equal(2, LocalDB.curCarIdx);
	}

	[Fact]
	public void BuyCarTakesThePriceAndSelectsTheCarOrOpensGoldNotEnough()
	{
		// Exactly 3000 buys car 1, leaving 0. Car 2's buy then opens GoldNotEnough.
		cars(3000);
		Play.click("CarUI/Right");
		Play.click("CarUI/BuyCar");
		Assert.Equal("0", coins());
		Assert.True(LocalDB.carUnlocked[1]);
		Assert.Equal(1, LocalDB.curCarIdx);
		Assert.True(Play.shown("CarUI/PlayButton"));
		Assert.False(Play.shown("CarUI/BuyCar"));
		Play.wait(1.6f);
		Play.click("CarUI/Right");
		Play.click("CarUI/BuyCar");
		Assert.True(Play.shown(dlg("GoldNotEnough")));
		Assert.False(LocalDB.carUnlocked[2]);
	}

	[Fact]
	public void BuyLastAndActivateButtonChangeNothingUnpaidAndGrantWhenPaid()
	{
		cars(0);
		// Left from car 0 goes to Car_6, the car at index 5, whose body is tinted black while
		// locked.
		Play.click("CarUI/Left");
		Color tint = Play.find("Cars/Car_6/Body").GetComponent<Renderer>().sharedMaterial.GetColor("_TintColor");
		Assert.Equal(Color.black, tint);
		// Unpaid, neither BuyLast nor ActivateButton changes anything.
		Play.click("CarUI/BuyLast");
		Play.click("SkillUI/ActivateButton");
		Assert.False(LocalDB.carUnlocked[5]);
		PhoneSdk.payForTest(true);
		Play.click("CarUI/BuyLast");
		// The paid BuyLast unlocks car 5, makes it current, adds 40000 coins and turns the tint
		// white.
		Assert.True(LocalDB.carUnlocked[5]);
		Assert.Equal(5, LocalDB.curCarIdx);
		Assert.Equal("40000", coins());
		Assert.False(Play.shown("CarUI/Lock"));
		Assert.Equal(Color.white, Play.find("Cars/Car_6/Body").GetComponent<Renderer>().sharedMaterial.GetColor("_TintColor"));
		PhoneSdk.payForTest(false);
		Play.click("SkillUI/ActivateButton");
		// Skill 2 ids stay negative until a paid activation sets all of them.
		Assert.All(LocalDB.carSkill2Id, id => Assert.True(id < 0));
		PhoneSdk.payForTest(true);
		Play.click("SkillUI/ActivateButton");
		Assert.All(LocalDB.carSkill2Id, id => Assert.True(id >= 0));
		Assert.False(Play.shown("SkillUI/Skill2Lock"));
	}

	[Fact]
	public void WeaponPageSelectsBuysAndUpgradesToTheMax()
	{
		Play.start("MainMenuUI");
		// Reaching sub level 4 makes weapon 0 available, unlike WeaponZeroWaitsForProgress below.
		// The gold covers 40000 for weapon 1 plus upgrades of 5000, 10000, 15000, 20000 and 25000,
		// which total 75000, so exactly 115000 is spent and the label ends at 0.
		LocalDB.updateMaxSubLevel(4);
		LocalDB.updateGold(115000);
		reopen();
		Play.click("CarUI/Weapon");
		Play.wait(0.5f);
		Assert.False(Play.shown("SelectCar/CarUI"));
		Assert.Equal(0, LocalDB.curWeaponIdx);
		// WeaponBtn2 selects weapon index 1. Buying it makes it current and shows the 75000 left.
		Play.click("WeaponUI/WeaponBtn2");
		Assert.Equal("40000", Play.label("BuyWeapon/Text"));
		Play.click("WeaponUI/BuyWeapon");
		Assert.Equal(1, LocalDB.curWeaponIdx);
		Assert.True(Play.shown("Weapons/Weapon1/LevelUp"));
		Assert.Equal("75000", Play.label("WeaponUI/Coin/Text"));
		Play.click("WeaponUI/WeaponBtn1");
		Assert.Equal(0, LocalDB.curWeaponIdx);
		foreach (string next in new[] { "5000", "10000", "15000", "20000", "25000" })
		{
			Assert.Equal(next, Play.label("UpgradeWeapon/Text"));
			Play.click("WeaponUI/UpgradeWeapon");
		}
		// Five upgrades reach the maximum level, which swaps the upgrade button for WeaponMax.
		Assert.Equal(5, LocalDB.weaponLevel[0]);
		Assert.True(Play.shown("WeaponUI/WeaponMax"));
		Assert.False(Play.shown("WeaponUI/UpgradeWeapon"));
		Assert.Equal("0", Play.label("WeaponUI/Coin/Text"));
		Play.click("WeaponUI/WeaponBack");
		Play.wait(0.5f);
		Assert.True(Play.shown("CarUI/Weapon/Icon_1"));
	}

	[Fact]
	public void ScreenButtonsOpenTheirDialogsAndScenes()
	{
		cars(0);
		// Each entry lists the car screen button, the popup it opens and that popup's close
		// button.
		foreach (string[] pair in new[] { new[] { "AddCoinBtn", "GoldBuy", "Close" }, new[] { "Lottery", "Lottery", "Back" }, new[] { "Libao", "GiftBag", "Close" } })
		{
			Play.click("CarUI/" + pair[0]);
			Assert.True(Play.shown(dlg(pair[1])));
			Play.click(dlg(pair[1] + "/" + pair[2]));
			Assert.False(Play.shown(dlg(pair[1])));
		}
		Play.click("CarUI/CarBack");
		Play.wait(0.6f);
		Assert.Equal("MainMenuUI", Application.loadedLevelName);
		reopen();
		Play.click("CarUI/PlayButton");
		Play.wait(0.6f);
		Assert.Equal("SelectLevelUI", Application.loadedLevelName);
	}

	[Fact]
	public void AfterTheDailyRewardTheLotteryOpensWithAFreeSpinThatStopsOnTheResult()
	{
		Play.start("MainMenuUI");
		Play.wait(2.2f);
		// Claims the daily reward, taps the reward to close it, then goes to car select, where the
		// lottery opens with its free spin.
		Play.click("Everyday/Get");
		Play.click("Everyday/Reward");
		Play.click("PlayBtn");
		Play.wait(0.6f);
		Assert.True(Play.shown(dlg("Lottery/Free")));
		spin("Free");
		Transform result = Play.find(dlg("Lottery/RewardX1/Reward0")).transform;
		int icon = Enumerable.Range(0, 10).Single(i => result.Find("Icon_" + i).gameObject.activeSelf);
		// The wheel has ten prizes at 36 degrees apart, so it stops at the winning icon's index
		// times 36.
		Assert.Equal(icon * 36f, Play.find(dlg("Lottery/Circle")).transform.localEulerAngles.z, 2);
		Play.click(dlg("Lottery/Accept"));
		Assert.False(Play.shown(dlg("Lottery/RewardX1")));
		Play.click(dlg("Lottery/Back"));
		Assert.False(Play.shown(dlg("Lottery")));
	}

	[Fact]
	public void GoldNotEnoughBuysThirtyThousandWhenPaid()
	{
		cars(0);
		Play.click("CarUI/Right");
		Play.click("CarUI/BuyCar");
		// Unpaid, the button just closes the popup with no gold. Paid, it adds 30000.
		Play.click(dlg("GoldNotEnough/Button"));
		Assert.False(Play.shown(dlg("GoldNotEnough")));
		Assert.Equal("0", coins());
		Play.click("CarUI/BuyCar");
		Play.click(dlg("GoldNotEnough/Back"));
		Assert.False(Play.shown(dlg("GoldNotEnough")));
		Play.click("CarUI/BuyCar");
		PhoneSdk.payForTest(true);
		Play.click(dlg("GoldNotEnough/Button"));
		Assert.Equal("30000", coins());
	}

	[Fact]
	public void GoldBuyPacksAddGoldWhenPaid()
	{
		cars(0);
		Play.click("CarUI/AddCoinBtn");
		Play.click(dlg("GoldBuy/Gold_4"));
		Assert.Equal("0", coins());
		PhoneSdk.payForTest(true);
		foreach (string pack in new[] { "Gold_1", "Gold_2", "Gold_3", "Gold_4" })
			Play.click(dlg("GoldBuy/" + pack));
		// All four packs together add 47000.
		Assert.Equal("47000", coins());
		Play.click(dlg("GoldBuy/Close"));
		Assert.False(Play.shown(dlg("GoldBuy")));
	}

	[Fact]
	public void GiftBagGrantsTheOfferedBagWhenPaidAndOffersTheNext()
	{
		cars(0);
		Play.click("CarUI/Libao");
		Assert.True(Play.shown(dlg("GiftBag/Gifts/GiftBag0")));
		Assert.False(Play.shown(dlg("GiftBag/Gifts/GiftBag1")));
		Play.click(dlg("GiftBag/BuyButton"));
		// The unpaid buy leaves the offered bag at 0. The paid one grants bag 0, whose results are
		// asserted below, and then bag 1 is offered.
		Assert.Equal(0, LocalDB.curGiftBagId);
		PhoneSdk.payForTest(true);
		Play.click("CarUI/Libao");
		Play.click(dlg("GiftBag/BuyButton"));
		Assert.Equal(4, LocalDB.magnetCount);
		Assert.Equal(4, LocalDB.shieldCount);
		Assert.Equal("2000", coins());
		Play.click("CarUI/Libao");
		Assert.True(Play.shown(dlg("GiftBag/Gifts/GiftBag1")));
		Play.click(dlg("GiftBag/Close"));
		Assert.False(Play.shown(dlg("GiftBag")));
	}

	[Fact]
	public void PricesAreTakenOnceAndShortGoldOpensGoldNotEnough()
	{
		cars(10499);
		Play.click("CarUI/Right");
		// The second BuyCar click is not charged again: 10499 - 3000 = 7499.
		Play.click("CarUI/BuyCar");
		Play.click("CarUI/BuyCar");
		Assert.Equal("7499", coins());
		Play.click("CarUI/Lottery");
		// Ten spins cost more than 7499. One spin costs 1000, and the second click during the spin
		// takes nothing, so 7499 - 1000 = 6499. With 999, even one spin is short.
		Play.click(dlg("Lottery/Button_2"));
		Assert.True(Play.shown(dlg("GoldNotEnough")));
		Play.click(dlg("GoldNotEnough/Back"));
		Play.click(dlg("Lottery/Button_1"));
		Play.click(dlg("Lottery/Button_1"));
		Assert.Equal("6499", coins());
		cars(999);
		Play.click("CarUI/Lottery");
		Play.click(dlg("Lottery/Button_1"));
		Assert.True(Play.shown(dlg("GoldNotEnough")));
		Assert.Equal("999", coins());
	}

	[Fact]
	public void TenSpinsGrantWhatTheirPanelShowsAndKeepIt()
	{
		cars(9500);
		Play.click("CarUI/Lottery");
		spin("Button_2");
		// With 9500 gold, the coins after ten spins equal the gold won alone, so ten spins cost
		// exactly 9500.
		int[] n = Enumerable.Range(0, 10).Select(i => won("RewardX10", i)).ToArray();
		reopen();
		// Magnets, shields and missiles each start at 1. Icon 9 adds one of each, and icon 7 is
		// car 5.
		Assert.Equal(1 + n[0] + n[9], LocalDB.magnetCount);
		Assert.Equal(1 + n[2] + n[9], LocalDB.shieldCount);
		Assert.Equal(1 + n[4] + n[9], LocalDB.missileCount);
		Assert.Equal((300 * n[3] + 2000 * n[5] + 10000 * n[8]).ToString(), coins());
		Assert.Equal(n[7] > 0, LocalDB.carUnlocked[5]);
	}

	[Fact]
	public void StarsMakeTheNextSpinFree()
	{
		Play.start("MainMenuUI");
		// Three 3-star levels give 9 stars. The label 9/8 means the threshold is met, so the next
		// spin is free. After the prize is accepted, the threshold moves to 16 and the paid button
		// returns.
		for (int sub = 0; sub < 3; sub++)
			LocalDB.updateStar(0, sub, 3);
		reopen();
		Assert.Equal("9/8", Play.label("Lottery/Star"));
		Play.click("CarUI/Lottery");
		Assert.False(Play.shown(dlg("Lottery/Button_1")));
		spin("Free");
		Assert.True(Play.shown(dlg("Lottery/RewardX1")));
		Play.click(dlg("Lottery/Accept"));
		Assert.True(Play.shown(dlg("Lottery/Button_1")));
		Assert.Equal("9/16", Play.label("CarUI/Lottery/Star"));
	}

	[Fact]
	public void VipButtonsOfferVipUntilBoughtThenASpinGivesTwo()
	{
		cars(1000);
		Play.click("CarUI/Lottery");
		// Before VIP is bought, a VIP button opens the VIP popup. After a paid purchase it no
		// longer does, and a single spin shows the doubled result panel.
		Play.click(dlg("Lottery/Button_1_VIP"));
		Assert.True(Play.shown(dlg("VIP")));
		PhoneSdk.payForTest(true);
		Play.click(dlg("VIP/Button"));
		Assert.True(LocalDB.vipState);
		Play.click(dlg("Lottery/Button_2_VIP"));
		Assert.False(Play.shown(dlg("VIP")));
		spin("Button_1");
		Assert.True(Play.shown(dlg("Lottery/RewardX2")));
	}

	[Fact]
	public void CarFiveIsNeverWonTwice()
	{
		Play.start("MainMenuUI");
		LocalDB.updateCarUnlocked(5, true);
		LocalDB.updateCurCar(0);
		reopen();
		Play.click("CarUI/Left");
		Assert.False(Play.shown("CarUI/BuyLast"));
		Play.click("CarUI/Lottery");
		LotteryDlg lottery = Play.find(dlg("Lottery")).GetComponent<LotteryDlg>();
		BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
		// The private rewardsIds list is read through reflection. The test forces slotTimes to 16
		// and runs slotGo a thousand times with car 5 owned and a thousand times with it not
		// owned. Prize 7 may appear only when the car is not owned, and at most once per run.
		System.Collections.Generic.List<int> results = (System.Collections.Generic.List<int>)typeof(LotteryDlg).GetField("rewardsIds", own).GetValue(lottery);
		foreach (bool owned in new[] { true, false })
		{
			LocalDB.carUnlocked[5] = owned;
			for (int i = 0; i < 1000; i++)
			{
				typeof(LotteryDlg).GetField("slotTimes", own).SetValue(lottery, 16);
				typeof(LotteryDlg).GetMethod("slotGo", own).Invoke(lottery, null);
				Assert.True(results.Count(r => r == 7) <= (owned ? 0 : 1));
			}
		}
	}

	[Fact]
	public void GiftBagIdStopsAtFourAndStaysAtThreeOnceCarFiveIsOwned()
	{
		Play.start("MainMenuUI");
		// Three calls raise the gift bag id to 3. Buying bag 3 moves it to 4. Bag 4 grants car 5
		// and sets the id back to 3, where later buys keep it.
		for (int i = 0; i < 3; i++)
			LocalDB.updateGiftBagId();
		reopen();
		PhoneSdk.payForTest(true);
		Play.click("CarUI/Libao");
		Play.click(dlg("GiftBag/BuyButton"));
		Assert.Equal(4, LocalDB.curGiftBagId);
		Play.click("CarUI/Libao");
		Assert.True(Play.shown(dlg("GiftBag/Gifts/GiftBag4")));
		Play.click(dlg("GiftBag/BuyButton"));
		Assert.True(LocalDB.carUnlocked[5]);
		Assert.Equal(3, LocalDB.curGiftBagId);
		Play.click("CarUI/Libao");
		Play.click(dlg("GiftBag/BuyButton"));
		Assert.Equal(3, LocalDB.curGiftBagId);
	}

	[Fact]
	public void WeaponZeroWaitsForProgressAndShortGoldOpensGoldNotEnough()
	{
		cars(0);
		Play.click("CarUI/Weapon");
		Play.wait(0.5f);
		// On fresh progress weapon 0 is not yet available. Buying weapon 3 with no gold opens
		// GoldNotEnough.
		Assert.True(Play.shown("WeaponUI/WeaponLevelUnlock"));
		Assert.False(Play.shown("WeaponUI/BuyWeapon"));
		Assert.False(LocalDB.weaponUnlocked[0]);
		Play.click("WeaponUI/WeaponBtn3");
		Play.click("WeaponUI/BuyWeapon");
		Assert.True(Play.shown(dlg("GoldNotEnough")));
	}
}
