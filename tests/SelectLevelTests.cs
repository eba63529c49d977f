/*
 * These xUnit tests drive the level-select scene through the Play and Program helpers. Each run
 * seeds saved progress, restarts the scene, then clicks, drags or waits before checking what is
 * shown, label text, the page strip's position or stored values. startWith writes all prefs and
 * saves them before restarting the scene, so the scene loads with that progress. Several tests
 * call it more than once, and each call begins a fresh prefs file. Pages are 1280 units wide, so
 * page n sits at x = -1280·n.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SelectLevelTests
{
	/// <summary>
	/// A phone whose saved progress holds the given keys and values, opened on level select.
	/// </summary>
	static void startWith(params object[] prefs)
	{
		// Each call points PlayerPrefs at a new uniquely named file in the temp folder and reloads
		// it, so values saved by earlier tests or earlier calls don't carry over.
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		PlayerPrefs.Reload();
		// Arguments alternate key and int value, so the loop steps by two; ("subLevel_", 3,
		// "levelTip_", 2) becomes two SetInt calls.
		for (int i = 0; i < prefs.Length; i += 2)
			PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
		PlayerPrefs.Save();
		Play.restart("SelectLevelUI");
		Play.wait(0.4f);
	}

	static int now()
	{
		// Whole seconds since 1970-01-01 by the local clock; the countdown test uses it to seed
		// timeStamp_.
		return (int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
	}

	static float pageX()
	{
		// The horizontal offset of the scrolling page strip: 0 on the first page, -1280 after one
		// Right click.
		return Play.find("SelectLevel/ScrollLevel").transform.localPosition.x;
	}

	static void drag(float from, float to)
	{
		// Only x changes and y stays at 240, so drag(300, 500) is a 200-unit move to the right,
		// which brings back the previous page.
		Program.run(new[] { "mouse", "down", from.ToString(), "240" });
		Program.run(new[] { "mouse", "move", to.ToString(), "240" });
		Program.run(new[] { "mouse", "up", to.ToString(), "240" });
		Play.wait(0.4f);
	}

	[Fact]
	public void LeftRightAndDragPageThroughTheScenes()
	{
		Play.start("SelectLevelUI");
		Play.wait(0.4f);
		// On the first page the Left button is hidden.
		Assert.False(Play.shown("SelectLevel/Left"));
		Play.click("SelectLevel/Right");
		Play.wait(0.4f);
		Assert.Equal(-1280, pageX());
		Assert.True(Play.shown("Effect/Scene_2"));
		Assert.False(Play.shown("Effect/Scene_1"));
		// Two clicks before a single wait both count: the strip ends at -3840 (3 × 1280), the last
		// page, where Right is hidden.
		Play.click("SelectLevel/Right");
		Play.click("SelectLevel/Right");
		Play.wait(0.4f);
		Assert.Equal(-3840, pageX());
		Assert.False(Play.shown("SelectLevel/Right"));
		// Dragging right from -3840 by 200 units moves one page back to -2560 and shows Right
		// again.
		drag(300, 500);
		Assert.Equal(-2560, pageX());
		Assert.True(Play.shown("SelectLevel/Right"));
		// Physics steps rarer than frames: the press and the release are still read, and the
		// pages stop following the pointer once it is lifted.
		Time.fixedDeltaTime = 0.1f;
		drag(300, 500);
		// This move comes after the release, so it must not drag the pages: -1280 is exactly one
		// page back from -2560, which is the drag's effect alone.
		Program.run(new[] { "mouse", "move", "100", "240" });
		Play.wait(0.4f);
		Assert.Equal(-1280, pageX());
	}

	[Fact]
	public void ProgressOpensLevelsWithStarsAndTheTipWalksToTheNewest()
	{
		// subLevel_ 3 opens levels up to 0_3 and levelTip_ 2 starts the tip one level behind.
		// star_00 = 3 and star_01 = 1 give 0_0 three stars and 0_1 one star.
		startWith("subLevel_", 3, "levelTip_", 2, "star_00", 3, "star_01", 1);
		Assert.True(Play.shown("0_2/Icon_1"));
		Assert.True(Play.shown("0_4/Icon_2"));
		Assert.True(Play.shown("0_0/Star_3/Star_3"));
		Assert.True(Play.shown("0_1/Star_1/Star_1"));
		Assert.False(Play.shown("0_1/Star_2/Star_2"));
		// The goals dialog stays shut while the tip walks. After 2 seconds the tip sits on 0_3,
		// that level is marked open, the dialog is up and levelTip_ is saved as 3.
		Assert.False(Play.shown("Anchor/Popup/Target"));
		Play.wait(2f);
		Assert.Equal(Play.find("levels/0_3").transform.localPosition, Play.find("levels/LevelIcon").transform.localPosition);
		Assert.True(Play.shown("0_3/GetIcon"));
		Assert.True(Play.shown("0_3/Icon_1"));
		Assert.True(Play.shown("Anchor/Popup/Target"));
		Assert.Equal(3, PlayerPrefs.GetInt("levelTip_"));
	}

	[Fact]
	public void ATapOpensTheLevelsDialogOrTheTipBeforeIt()
	{
		// Tapping 0_2 opens its goals dialog; the header shows SmallLevel/3, one above the index
		// 2, and the goal reads 0/3.
		startWith("subLevel_", 4, "levelTip_", 4);
		Play.click("0_2");
		Assert.True(Play.shown("Anchor/Popup/Target"));
		Assert.Equal("0/3", Play.label("Target_2/Text"));
		Assert.True(Play.shown("Target/header/SmallLevel/3"));
		// With progress at 9, level 0_9 opens WeaponTip instead of the goals dialog.
		startWith("subLevel_", 9, "levelTip_", 9);
		Play.click("0_9");
		Assert.True(Play.shown("Anchor/Popup/WeaponTip"));
		// With bigLevel_ 2 and scenes 1 and 2 bought, the first level of scene 2 opens CarTip.
		startWith("bigLevel_", 2, "levelTip_", 20, "Scene1", 1, "Scene2", 1);
		Play.click("2_0");
		Assert.True(Play.shown("Anchor/Popup/CarTip"));
	}

	[Fact]
	public void ScenesUnlockWithGoldStarsOrTheCountdown()
	{
		// Gold is stored as LocalDB.SALT plus the amount. Buying scene 1 takes all 10000, leaving
		// 0, so the scene 2 purchase then opens GoldNotEnough.
		startWith("gold_", LocalDB.SALT + 10000);
		Play.click("BuyScene1");
		Assert.False(Play.shown("Lock/Level1"));
		Assert.Equal("0", Play.label("SelectLevel/Coin/Text"));
		Play.click("BuyScene2");
		Assert.True(Play.shown("Anchor/Popup/GoldNotEnough"));

		// Stars are seeded, then updateStar adds one for level 0_7. After the scene reloads, scene
		// 1 shows no lock.
		startWith("star_00", 3, "star_01", 3, "star_02", 3, "star_03", 3, "star_04", 3, "star_05", 3, "star_06", 1);
		LocalDB.updateStar(0, 7, 1);
		Program.run(new[] { "load", "SelectLevelUI" });
		Assert.False(Play.shown("Lock/Level1"));

		startWith("bigLevel_", 1, "levelTip_", 10);
		// Reaching bigLevel_ 1 starts a countdown on scene 1 that reads 23:59:5x just after it
		// starts.
		Assert.StartsWith("23:59:5", Play.label("Level1/Countdown/Time"));
		Play.click("SelectLevel/Back");
		// Moving the stored stamp back 86398 seconds (one day minus 2) leaves about 2 seconds. The
		// restart shows 00:00:0x, and after 2.5 seconds the lock is gone and Scene1 is saved as 1.
		PlayerPrefs.SetInt("timeStamp_", PlayerPrefs.GetInt("timeStamp_") - 86398);
		PlayerPrefs.Save();
		Play.restart("SelectLevelUI");
		Assert.StartsWith("00:00:0", Play.label("Level1/Countdown/Time"));
		Play.wait(2.5f);
		Assert.False(Play.shown("Lock/Level1"));
		Assert.Equal(1, PlayerPrefs.GetInt("Scene1"));
	}

	[Fact]
	public void TaskDlgShowsGoalsAndPropsAndPlayNowStartsTheRace()
	{
		// magnet_ 4 is what GetProp_1/Fout shows as "4".
		startWith("subLevel_", 9, "levelTip_", 9, "magnet_", 4);
		Play.click("0_7");
		// Level 0_7's third goal uses icon frame 7 and counts to 4.
		Assert.Equal(7, Play.find("Target_3/Icon_1").GetComponent<UISpriteAnimation>().currentFrame);
		Assert.Equal("0/4", Play.label("Target_3/Text"));
		Assert.Equal("4", Play.label("GetProp_1/Fout"));
		Play.click("Target/BuyShield");
		Assert.True(Play.shown("PropBuy/ShieldUI"));
		Play.click("PropBuy/Close");
		Play.click("Target/Close");
		Assert.False(Play.shown("Anchor/Popup/Target"));
		// A goal without a count hides its number; the next level's count shows it again.
		SelectLevel.taskNums[2] = -1;
		// Calling Show directly redraws the open dialog from the changed taskNums without tapping
		// a level.
		Program.run(new[] { "call", "Anchor/Popup/Target", "Show" });
		Assert.False(Play.shown("Target_3/Text"));
		Play.click("Target/Close");
		// Tapping the level again reloads its goals, so the count is back.
		Play.click("0_7");
		Assert.True(Play.shown("Target_3/Text"));
		Play.click("Target/Close");
		Play.click("0_9");
		Play.click("WeaponTip/Close");
		// Closing WeaponTip falls through to the goals dialog: level 0_9's first goal uses frame 0
		// and counts to 1.
		Assert.Equal(0, Play.find("Target_1/Icon_1").GetComponent<UISpriteAnimation>().currentFrame);
		Assert.Equal("0/1", Play.label("Target_1/Text"));
		// PlayNow loads the Game scene and keeps curSubLevel at the tapped level, 9.
		Play.click("Target/PlayNow");
		Play.wait(0.6f);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(9, SelectLevel.curSubLevel);
	}

	[Fact]
	public void PropBuyTakesThePriceShownAndAddsThePack()
	{
		// The magnet pack shown as Item2 costs 1500, so 2000 leaves 500. The magnet count goes
		// from 1 to 6, a pack of 5 (X5).
		startWith("gold_", LocalDB.SALT + 2000);
		Play.click("0_0");
		Play.click("Target/BuyMagnet");
		Assert.Equal("1500", Play.label("Item2/Price"));
		Play.click("PropBuy/Buy2");
		Assert.Equal("500", Play.label("SelectLevel/Coin/Text"));
		Assert.Equal("6", Play.label("GetProp_1/Fout"));
		Assert.Equal("X5", Play.label("PropBuy/Tip/Count"));
		// Only 500 is left, so the second purchase opens GoldNotEnough and the magnet count stays
		// at 6.
		Play.click("PropBuy/Buy2");
		Assert.True(Play.shown("Anchor/Popup/GoldNotEnough"));
		Assert.Equal(6, LocalDB.magnetCount);
	}

	[Fact]
	public void WeaponTipAndCarTipLeadToCarSelectOrBackToTheGoals()
	{
		startWith("subLevel_", 9, "levelTip_", 9);
		Play.click("0_9");
		// Closing WeaponTip opens the goals dialog; its Buy button loads car select with
		// showWeapon set.
		Play.click("WeaponTip/Close");
		Assert.True(Play.shown("Anchor/Popup/Target"));
		Play.click("Target/Close");
		Play.click("0_9");
		Play.click("WeaponTip/Buy");
		Play.wait(0.6f);
		Assert.Equal("SelectCarUI", Application.loadedLevelName);
		Assert.True(SelectCar.showWeapon);
		startWith("bigLevel_", 1, "levelTip_", 10, "Scene1", 1);
		// From CarTip, Close also leads to the goals dialog, while Buy loads car select with
		// showWeapon cleared.
		Play.click("1_0");
		Play.click("CarTip/Close");
		Assert.True(Play.shown("Anchor/Popup/Target"));
		Play.click("Target/Close");
		Play.click("1_0");
		Play.click("CarTip/Buy");
		Play.wait(0.6f);
		Assert.Equal("SelectCarUI", Application.loadedLevelName);
		Assert.False(SelectCar.showWeapon);
	}

	[Fact]
	public void BackAndTheSharedDialogsWorkAsInCarSelect()
	{
		// Entered from the main menu, Back on level select goes to car select.
		Play.start("MainMenuUI");
		Program.run(new[] { "load", "SelectLevelUI" });
		Play.wait(0.4f);
		Play.click("SelectLevel/Lottery");
		Play.click("Popup/Lottery/Button_1_VIP");
		Assert.True(Play.shown("Anchor/Popup/VIP"));
		Play.click("VIP/Close");
		Play.click("Popup/Lottery/Back");
		Play.click("SelectLevel/Libao");
		Assert.True(Play.shown("GiftBag/Gifts/GiftBag0"));
		Play.click("GiftBag/Close");
		Play.click("SelectLevel/AddCoinBtn");
		// Makes the test payment succeed, so Gold_1 credits its gold and the coin label reads
		// 2000.
		PhoneSdk.payForTest(true);
		Play.click("GoldBuy/Gold_1");
		Assert.Equal("2000", Play.label("SelectLevel/Coin/Text"));
		Play.click("GoldBuy/Close");
		Play.click("SelectLevel/Back");
		Play.wait(0.6f);
		Assert.Equal("SelectCarUI", Application.loadedLevelName);
	}

	[Fact]
	public void TheCountdownShowsTheTimeLeftOfTheReachedScene()
	{
		startWith("bigLevel_", 2, "levelTip_", 20, "countDownScene", 2, "timeStamp_", now() - 1800);
		Assert.StartsWith("47:29:5", Play.label("Level2/Countdown/Time"));
		Assert.False(Play.shown("Level1/Countdown"));
	}

	[Fact]
	public void AShortDragSnapsBackAndStillTapsALongOneDoesNot()
	{
		Play.start("SelectLevelUI");
		Play.wait(0.4f);
		// A 3-unit drag snaps back to page 0 and still counts as a tap on 0_0. A 200-unit drag
		// does not, so the dialog stays shut.
		drag(500, 497);
		Assert.Equal(0, pageX());
		Play.click("0_0");
		Assert.True(Play.shown("Anchor/Popup/Target"));
		Play.click("Target/Close");
		drag(500, 300);
		Play.click("0_0");
		Assert.False(Play.shown("Anchor/Popup/Target"));
	}

	[Fact]
	public void ALockedSceneOrLevelRefusesTaps()
	{
		// bigLevel_ 1 without Scene1 bought leaves 1_0 locked. After the plain restart, 0_1 is
		// still beyond progress and opens nothing.
		startWith("bigLevel_", 1, "levelTip_", 10);
		Play.click("1_0");
		Assert.False(Play.shown("Anchor/Popup/CarTip"));
		Assert.False(Play.shown("Anchor/Popup/Target"));
		Play.start("SelectLevelUI");
		Play.wait(0.4f);
		Play.click("0_1");
		Assert.False(Play.shown("Anchor/Popup/Target"));
	}
}
