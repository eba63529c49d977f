/*
 * Drives whole races through the Play harness: race loads the main menu, applies a progress
 * change, saves, sets the chosen level and its goals, then loads the Game scene. Helpers then wait
 * out the countdown, drive until the car reaches a z position, steer, or read popups. The tests
 * cover level building, steering, items and hazards, the finish reward and unlocks, pause, and
 * death with its revive, fail and purchase dialogs. Progress values read from LocalDB and GameUI
 * are compared after subtracting LocalDB.SALT.
 */
using System;
using MobileEngine.Patterns;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// A new player who opened the app (so payments reach the open screen) and picked a level in
	/// level select, which leaves the level's name and its goals (Data/Task: arrive, 10 sugar, 3
	/// lives) behind; setup changes the saved progress first, as car select or the shop would.
	/// </summary>
	static void race(string level, Action setup = null)
	{
		Play.start("MainMenuUI");
		if (setup != null)
			setup();
		// Saving comes after setup, so the changed progress is stored before the Game scene loads.
		LocalDB.save();
		// LevelItem is looked up by name in the assembly that holds SelectLevel, and its static
		// clickedItemName is set with a null target.
		typeof(SelectLevel).Assembly.GetType("LevelItem").GetField("clickedItemName").SetValue(null, level);
		SelectLevel.taskIds = new[] { 5, 4, 3 };
		SelectLevel.taskNums = new[] { -1, 10, 3 };
		Play.restart("Game");
	}

	/// <summary>
	/// The countdown of a level without help pages, until the car may drive.
	/// </summary>
	static void countdown()
	{
		// 4.4 seconds is the full countdown with no help pages in front of it.
		Play.wait(4.4f);
		Assert.True(PlayerCar.isReady);
	}

	/// <summary>
	/// Level 0_0: its two help pages closed, then the countdown.
	/// </summary>
	static void closeHelp()
	{
		Play.wait(0.6f);
		Play.click("Help/Close");
		Play.wait(0.3f);
		Play.click("Help/Close");
		// The two closes with their waits take 0.9 seconds, and the 4 seconds after them cover the
		// countdown.
		Play.wait(4f);
	}

	static bool popup(string name)
	{
		return Play.find("Anchor/Popup").transform.Find(name).gameObject.activeSelf;
	}

	static Transform car
	{
		get { return PlayerCar.instance.trans; }
	}

	static void driveTo(float z)
	{
		// At most 600 steps of 0.05 seconds, 30 simulated seconds, so a car that never gets there
		// ends the loop instead of hanging, and the caller's next assertion fails. A dying car
		// also ends it early.
		for (int i = 0; i < 600 && car.position.z < z && !PlayerCar.dying; i++)
			Play.wait(0.05f);
	}

	[Fact]
	public void LevelIsBuiltFromItsDataAndStreamedWithTheChosenCar()
	{
		race("1_0", () => { LocalDB.updateCarUnlocked(2, true); LocalDB.updateWeaponUnlocked(1, true); });
		// Four lives rather than three follow from unlocking car 2 in setup.
		Assert.Equal(4, GameUI.life);
		Assert.True(Play.shown("Car/Weapon/Weapon1"));
		Assert.False(Play.find("Car/Weapon").transform.Find("Weapon0").gameObject.activeSelf);
		// Only the scenes near the car are loaded: at the start Road2_1 is present and End is not;
		// after driving to z 260, End has arrived and Start is gone.
		Assert.Contains(Game.instance.scenes, s => s.name == "Road2_1");
		Assert.DoesNotContain(Game.instance.scenes, s => s.name == "End");
		Assert.Equal(400f, Game.endSceneZ);
		countdown();
		driveTo(260);
		Assert.Contains(Game.instance.scenes, s => s.name == "End");
		Assert.DoesNotContain(Game.instance.scenes, s => s.name == "Start");
		// A piece of scenery standing between the camera and the car is faded.
		GameObject wall = new GameObject("Body");
		wall.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
		wall.transform.position = Vector3.Lerp(Game.mainCamTrans.position, car.position, 0.5f);
		Play.wait(0.1f);
		Assert.Equal(0.4f, wall.transform.renderer.material.GetColor("_TintColor").a, 3);
	}

	[Fact]
	public void FirstLevelShowsItsHelpPagesThenTheCountdownThenTheCarDrivesFaster()
	{
		race("0_0");
		Play.wait(0.6f);
		Assert.True(popup("Help"));
		Play.click("Help/Close");
		Play.wait(0.3f);
		Assert.True(popup("Help"));
		Play.click("Help/Close");
		Assert.False(popup("Help"));
		// After the second close, 1.1 seconds in, the countdown shows 2 (BG_2 red on, BG_3 red
		// off) and the car is not yet ready; 3 seconds later it is.
		Play.wait(1.1f);
		Assert.False(Play.shown("Count/BG_3/Red"));
		Assert.True(Play.shown("Count/BG_2/Red"));
		Assert.False(PlayerCar.isReady);
		Play.wait(3f);
		Assert.True(PlayerCar.isReady);
		float speed = PlayerCar.moveSpeed;
		Play.wait(1f);
		Assert.True(PlayerCar.moveSpeed > speed);
		Assert.True(car.position.z > 10);
		Assert.True(Play.find("Percent/Shade/Line").transform.localPosition.y < 0);
	}

	[Fact]
	public void ButtonsSteerInTouchModeAndTiltSteersInGravityMode()
	{
		race("0_1");
		countdown();
		// Program.run takes the same press and release commands a tester would enter; 0.3 seconds
		// on the left button moves the car past x -3.
		Program.run(new[] { "press", "LeftBtn" });
		Play.wait(0.3f);
		Program.run(new[] { "release", "LeftBtn" });
		Assert.True(car.position.x < -3);
		race("0_1", () => LocalDB.updateUseGravity(true));
		Assert.False(Play.find("GameUI").transform.Find("LeftBtn").gameObject.activeSelf);
		countdown();
		// A tilt of 1 on x for one second moves the car past x 3; the tilt is set back to zero so
		// later races are not tilted.
		Input.SetAcceleration(new Vector3(1, 0, 0));
		Play.wait(1f);
		Input.SetAcceleration(Vector3.zero);
		Assert.True(car.position.x > 3);
	}

	[Fact]
	public void TheWeaponShootsByItselfAndBreaksABoxBeforeTheCarGetsThere()
	{
		race("0_4", () => LocalDB.updateWeaponUnlocked(0, true));
		Item box = Game.instance.items.Find(i => i.name == "Box");
		countdown();
		Play.wait(1.5f);
		// The box is gone 1.5 seconds after the countdown and no life is lost, so the weapon broke
		// it before the car reached it.
		Assert.False(box.gameObject.activeSelf);
		Assert.Equal(3, GameUI.life);
	}

	[Fact]
	public void PropButtonsSpendOneAndWithNoneLeftOpenPropBuy()
	{
		race("0_1");
		countdown();
		Play.click("GameUI/Magnet");
		Play.click("GameUI/Shield");
		Play.click("GameUI/Missile");
		Assert.True(PlayerCar.magnetState && PlayerCar.shieldState && PlayerCar.missileState);
		Assert.Equal("0", Play.label("Magnet/Num"));
		Assert.Equal("0", Play.label("Shield/Num"));
		Assert.Equal("0", Play.label("Missile/Num"));
		// The default of 1 makes sure the 0 comes from a stored value and not from a missing key.
		Assert.Equal(0, PlayerPrefs.GetInt("magnet_", 1));
		Play.wait(0.6f);
		// A fourth press with no missiles left opens PropBuy set to the missile.
		Play.click("GameUI/Missile");
		Assert.True(popup("PropBuy"));
		Assert.Equal(Global.PropId.Missile, PropBuyDlg.curPropId);
	}

	[Fact]
	public void SugarFillsTheRingGoalAndCoinsAreCounted()
	{
		race("0_0");
		closeHelp();
		driveTo(200);
		// Ten sugar fills the ring goal of the level's tasks, shown as "10/10".
		Assert.Equal("10/10", Play.label("Condition_2/Text"));
		Assert.Equal(3, GameUI.coinCount - LocalDB.SALT);
	}

	[Fact]
	public void FourLettersStartTheRainbowStageWhichReturnsAfterItsTimeThenASpeedPad()
	{
		race("0_1");
		countdown();
		driveTo(125);
		// The rainbow stage lifts the car above y 900 onto a track with its own coins; 10.5
		// seconds later the car is back below y 10.
		Assert.True(PlayerCar.rainbowState);
		Assert.True(car.position.y > 900);
		Assert.True(Play.shown("Rainbow(Clone)/Items/Coin"));
		Play.wait(10.5f);
		Assert.False(PlayerCar.rainbowState);
		Assert.True(car.position.y < 10);
		driveTo(210);
		// A speed pad by z 210 pushes moveSpeed above initMaxSpeed.
		Assert.True(PlayerCar.moveSpeed > PlayerCar.initMaxSpeed);
	}

	[Fact]
	public void ASwitchOpensItsGateAndGumCoversTheScreen()
	{
		race("0_2");
		Item gate = Game.instance.items.Find(i => i.name == "Gate");
		countdown();
		driveTo(90);
		// Passing the switch near z 90 adds its id 1, and the gate's animation starts on the next
		// frame.
		Assert.Contains(1, Game.instance.switchItemsId);
		Play.wait(0.1f);
		Assert.True(gate.defAnim.isPlaying);
		// With the gate open, the right lane at x 5.5 costs no life by z 170, and by z 225 gum
		// covers the screen.
		steerRight(5.5f);
		driveTo(170);
		Assert.Equal(3, GameUI.life);
		driveTo(225);
		Assert.True(Play.shown("GameUI/Gum(Clone)"));
		race("0_2");
		countdown();
		steerRight(5.5f);
		driveTo(170);
		// The second run steers right before reaching the switch: no switch id is recorded and the
		// closed gate costs one life.
		Assert.Empty(Game.instance.switchItemsId);
		Assert.Equal(2, GameUI.life);
	}

	static void steerRight(float x)
	{
		Program.run(new[] { "press", "RightBtn" });
		// At most 60 steps of 0.05 seconds, 3 seconds, and the button is released whatever x the
		// car reached.
		for (int i = 0; i < 60 && car.position.x < x; i++)
			Play.wait(0.05f);
		Program.run(new[] { "release", "RightBtn" });
	}

	[Fact]
	public void ARandomToolAppliesOneToolAndTheSnowmanTurnsTheCarIntoASnowball()
	{
		race("0_3");
		countdown();
		driveTo(85);
		// The random tool's icon shows after the pickup near z 85.
		Assert.True(Play.shown("GameUI/RandTool"));
		driveTo(205);
		Play.wait(0.4f);
		Assert.True(PlayerCar.snowBallState);
		// While a snowball, trans is another object named "Car", not the PlayerCar's own
		// transform; after 3.5 seconds the state ends.
		Assert.Equal("Car", PlayerCar.instance.trans.name);
		Assert.NotSame(PlayerCar.instance.transform, car);
		Play.wait(3.5f);
		Assert.False(PlayerCar.snowBallState);
	}

	[Fact]
	public void HazardsCostLivesAndTheLifeIconsFollow()
	{
		race("0_4");
		countdown();
		driveTo(155);
		Assert.Equal(2, GameUI.life);
		// The life goal label follows the loss as "2/3", and half a second later icon Life_3 is
		// hidden while Life_2 stays.
		Assert.Equal("2/3", Play.label("Condition_3/Text"));
		Play.wait(0.5f);
		Assert.False(Play.find("lifeAll").transform.Find("Life_3").gameObject.activeSelf);
		Assert.True(Play.shown("lifeAll/Life_2"));
	}

	[Fact]
	public void AShieldTakesOneHitThenBreaks()
	{
		race("0_4");
		countdown();
		driveTo(130);
		// The shield is raised before the hazard near z 155; the hit takes the shield instead of a
		// life.
		Play.click("GameUI/Shield");
		driveTo(155);
		Assert.Equal(3, GameUI.life);
		Assert.False(PlayerCar.shieldState);
	}

	[Fact]
	public void AtTheEndCompleteDlgPaysTheCoinsAndStarBonusSavesStarsAndOpensTheNextLevel()
	{
		race("0_0", () => LocalDB.updateGold(1000));
		closeHelp();
		// Finishing 0_0 with 3 coins pays the coins plus the 500 three-star bonus, "503", so gold
		// goes from 1000 to 1503; the car has also turned more than 150 degrees.
		driveTo(350);
		Assert.True(PlayerCar.showComplete);
		for (int i = 0; i < 100 && !popup("CompleteDlg"); i++)
			Play.wait(0.02f);
		Assert.True(popup("CompleteDlg"));
		// DeltaAngle folds the yaw into -180..180, so more than 150 means the car faces roughly
		// back along the track.
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(0, car.eulerAngles.y)) > 150);
		Assert.Equal("503", Play.label("Reward/Text"));
		Assert.Equal(1503, LocalDB.gold - LocalDB.SALT);
		Assert.Equal(3, LocalDB.levelStars[0, 0]);
		Assert.Equal(1, LocalDB.maxSubLevel);
		Play.wait(1.5f);
		Assert.True(Play.shown("Star3/Star"));
		// Restart reloads the same level, 0_0, with the finish flag cleared and the help pages
		// shown again.
		Play.click("CompleteDlg/RestartButton");
		Play.wait(1f);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(0, SelectLevel.curSubLevel);
		Assert.False(PlayerCar.showComplete);
		Play.wait(0.6f);
		Assert.True(popup("Help"));
	}

	// Rules of the finish

	static CompleteDlg complete
	{
		get { return Play.find("Anchor/Popup").transform.Find("CompleteDlg").GetComponent<CompleteDlg>(); }
	}

	/// <summary>
	/// The reward CompleteDlg pays for no coins and the given goals: the star bonus tells the stars.
	/// </summary>
	static string reward(int[] ids, int[] nums, int life, int rings, int letters)
	{
		// Hiding first means the reward label read below comes from this completion and not an
		// earlier one.
		complete.Hide();
		SelectLevel.taskIds = ids;
		SelectLevel.taskNums = nums;
		GameUI.life = life;
		GameUI.ringCount = rings;
		// Letters are counted by list length, so any values will do.
		GameUI.instance.rainLetters.Clear();
		for (int i = 0; i < letters; i++)
			GameUI.instance.rainLetters.Add(i);
		Facade.Instance.SendNotification(Notifications.GAME_COMPLETED);
		return Play.label("Reward/Text");
	}

	[Fact]
	public void StarsCountOneForEachGoalMetAndEachStarCountAddsItsBonus()
	{
		race("0_1");
		countdown();
		// With goals arrive, ten rings and three lives, all three met pay 500, two pay 200, one
		// pays 100. Goal 7 is unmet with three letters ("0" with the other two also unmet) and met
		// with four ("500" with goals 0 and 6). In the last case two goals count, and goal 3 with
		// a target of 1 fails at 0 lives.
		Assert.Equal("500", reward(new[] { 5, 4, 3 }, new[] { -1, 10, 3 }, 3, 10, 0));
		Assert.Equal("200", reward(new[] { 5, 4, 3 }, new[] { -1, 10, 3 }, 3, 9, 0));
		Assert.Equal("100", reward(new[] { 5, 4, 3 }, new[] { -1, 10, 3 }, 2, 9, 0));
		Assert.Equal("0", reward(new[] { 7, 4, 3 }, new[] { -1, 10, 3 }, 2, 9, 3));
		Assert.Equal("500", reward(new[] { 7, 0, 6 }, new[] { -1, -1, 1 }, 0, 0, 4));
		Assert.Equal("200", reward(new[] { 1, 2, 3 }, new[] { -1, -1, 1 }, 0, 0, 0));
	}

	[Fact]
	public void CoinSkillsRaiseTheRewardRoundedUp()
	{
		race("0_1");
		countdown();
		// 45 coins plus the 500 bonus is 545 before skills; skill 6 lifts it to 600 and skill 7 to
		// 654.
		GameUI.coinCount = LocalDB.SALT + 45;
		PlayerCar.firstSkillId = 6;
		Assert.Equal("600", reward(new[] { 5, 4, 3 }, new[] { -1, 10, 3 }, 3, 10, 0));
		PlayerCar.firstSkillId = 7;
		Assert.Equal("654", reward(new[] { 5, 4, 3 }, new[] { -1, 10, 3 }, 3, 10, 0));
	}

	[Fact]
	public void FinishingStepsToTheNextLevelAcrossAScenesEndAndUnlocksWeaponZeroAfter0_3()
	{
		race("0_3", () => LocalDB.updateMaxSubLevel(3));
		countdown();
		reward(new[] { 5, 4, 3 }, new[] { -1, 10, 3 }, 3, 10, 0);
		// Finishing 0_3 raises maxSubLevel to 4, and weapon 0 is unlocked and selected.
		Assert.Equal(4, LocalDB.maxSubLevel);
		Assert.True(LocalDB.weaponUnlocked[0]);
		Assert.Equal(0, LocalDB.curWeaponIdx);
		// Finishing sub-level 9 moves on to big level 1, sub-level 0, and sets countDownSceneId to
		// 1.
		SelectLevel.curSubLevel = 9;
		LocalDB.updateMaxSubLevel(9);
		reward(new[] { 5, 4, 3 }, new[] { -1, 10, 3 }, 3, 10, 0);
		Assert.Equal(1, LocalDB.maxBigLevel);
		Assert.Equal(0, LocalDB.maxSubLevel);
		Assert.Equal(1, LocalDB.countDownSceneId);
		complete.Hide();
		Play.click("GameUI/pause");
		Play.click("PauseDlg/Back");
		Play.wait(1f);
		Assert.Equal("SelectLevelUI", Application.loadedLevelName);
	}

	[Fact]
	public void PauseFreezesTheRaceAndItsButtonsWork()
	{
		race("0_1");
		countdown();
		Play.click("GameUI/pause");
		Assert.True(popup("PauseDlg"));
		float z = car.position.z;
		Play.wait(0.5f);
		// While paused the car's z does not change at all.
		Assert.Equal(z, car.position.z);
		Play.click("PauseDlg/GravityBtn");
		Assert.True(LocalDB.useGravitySensor);
		Assert.False(Play.find("GameUI").transform.Find("RightBtn").gameObject.activeSelf);
		Play.click("PauseDlg/TouchBtn");
		Assert.True(Play.shown("GameUI/RightBtn"));
		Play.click("PauseDlg/MusicBtn");
		Assert.True(LocalDB.musicOff);
		Assert.False(AudioPlayer.instance.transform.Find("Music/GameMusic").GetComponent<AudioSource>().isPlaying);
		Play.click("PauseDlg/SoundBtn");
		Assert.True(LocalDB.soundOff);
		Play.click("PauseDlg/Resume");
		Assert.False(popup("PauseDlg"));
		// Reloading PlayerPrefs shows musicOff_ was written to storage, not only kept in memory.
		PlayerPrefs.Reload();
		Assert.Equal(1, PlayerPrefs.GetInt("musicOff_", 0));
		Play.wait(0.5f);
		Assert.True(car.position.z > z);
		Play.click("GameUI/pause");
		Play.click("PauseDlg/Restart");
		Play.wait(1f);
		Assert.Equal("Game", Application.loadedLevelName);
		// Restart puts the car back at z 0 on the same sub-level 1, level 0_1.
		Assert.Equal(0, car.position.z);
		Assert.Equal(1, SelectLevel.curSubLevel);
	}


	/// <summary>
	/// A run on 0_4 ended by a fall below the track, until the revive offer.
	/// </summary>
	static void fall(Action setup = null)
	{
		race("0_4", setup);
		countdown();
		// Dropping the car to y -30 ends the run at once: within 0.1 seconds it is dying with no
		// lives, and 1.6 seconds later the revive offer is up.
		car.position = new Vector3(0, -30, car.position.z);
		Play.wait(0.1f);
		Assert.True(PlayerCar.dying);
		Assert.Equal(0, GameUI.life);
		Play.wait(1.6f);
	}

	[Fact]
	public void AtNoLivesTheCarBreaksApartAndTheUnpaidSuperReviveOpensReviveDlg()
	{
		race("0_4");
		countdown();
		Vector3 shell = Play.find("Car/Body/Shell").transform.localPosition;
		// Hazards on 0_4 take every life before z 400; half a second later the shell has moved off
		// its start and the camera has moved on in z, and 1.2 seconds after that ReviveDlg opens.
		driveTo(400);
		Assert.Equal(0, GameUI.life);
		Assert.True(PlayerCar.dying);
		float camZ = Game.mainCamTrans.position.z;
		Play.wait(0.5f);
		Assert.NotEqual(shell, Play.find("Car/Body/Shell").transform.localPosition);
		Assert.True(Game.mainCamTrans.position.z > camZ);
		Play.wait(1.2f);
		Assert.True(popup("ReviveDlg"));
	}

	[Fact]
	public void NormalReviveCosts500GoldAndGivesOneLifeWithTheRaceGoingOnBlinking()
	{
		fall(() => LocalDB.updateGold(1000));
		Play.click("ReviveDlg/Normal");
		Assert.False(popup("ReviveDlg"));
		// The revive takes 500 of the 1000 gold; 2.5 seconds later the car has one life, flashes,
		// and drives on.
		Assert.Equal(500, LocalDB.gold - LocalDB.SALT);
		Play.wait(2.5f);
		Assert.Equal(1, GameUI.life);
		Assert.True(PlayerCar.flashState && PlayerCar.isReady && !PlayerCar.dying);
		float z = car.position.z;
		Play.wait(0.5f);
		Assert.True(car.position.z > z);
	}

	[Fact]
	public void WithoutGoldNormalOffersGoldAndCloseLeadsToFailedDlg()
	{
		fall();
		Play.click("ReviveDlg/Normal");
		// With no gold, Normal opens GoldNotEnough; Back returns, an unpaid BuyProp leaves
		// ReviveDlg open, and Close gives up to FailedDlg.
		Assert.True(popup("GoldNotEnough"));
		Play.click("GoldNotEnough/Back");
		Play.click("ReviveDlg/BuyProp");
		Assert.True(popup("ReviveDlg"));
		Play.click("ReviveDlg/Close");
		Assert.True(popup("FailedDlg"));
		Play.click("FailedDlg/RestartButton");
		Play.wait(1f);
		Assert.Equal("Game", Application.loadedLevelName);
		// Restart replays sub-level 4 with lives back at 3.
		Assert.Equal(4, SelectLevel.curSubLevel);
		Assert.Equal(3, GameUI.life);
	}

	[Fact]
	public void FailedDlgCloseOffersTheGiftBagOrGoesToLevelSelect()
	{
		fall();
		Play.click("ReviveDlg/Close");
		bool gift = false, levels = false;
		// Closing FailedDlg leads either to the GiftBag or to the Loading screen, so it is tried
		// up to 20 times until both have appeared; GAME_FAILED reopens FailedDlg before each try.
		for (int i = 0; i < 20 && !(gift && levels); i++)
		{
			Facade.Instance.SendNotification(Notifications.GAME_FAILED);
			Play.click("FailedDlg/Close");
			if (popup("GiftBag"))
			{
				gift = true;
				Assert.Equal(4, GiftBagDlg.curGiftId);
				Assert.True(Play.shown("GiftBag/Gifts/GiftBag4"));
				Assert.False(Play.shown("GiftBag/Gifts/GiftBag0"));
				Play.find("Anchor/Popup").transform.Find("GiftBag").GetComponent<GiftBagDlg>().Hide();
			}
			else
				levels = popup("Loading");
		}
		Assert.True(gift && levels);
		Play.wait(1f);
		Assert.Equal("SelectLevelUI", Application.loadedLevelName);
	}

	[Fact]
	public void PaidSuperReviveGivesLivesUpToTheCarsAndAShieldAndUnpaidOpensReviveAgain()
	{
		fall();
		Play.click("ReviveDlg/Super");
		// An unpaid Super leaves ReviveDlg open; after payForTest(true) the same click revives
		// with 3 lives and a shield.
		Assert.True(popup("ReviveDlg"));
		PhoneSdk.payForTest(true);
		Play.click("ReviveDlg/Super");
		Assert.False(popup("ReviveDlg"));
		Play.wait(2.5f);
		Assert.Equal(3, GameUI.life);
		Assert.True(PlayerCar.shieldState && PlayerCar.isReady);
	}

	[Fact]
	public void PaidPurchasesInTheRaceGrantTheirGoods()
	{
		fall();
		PhoneSdk.payForTest(true);
		Play.click("ReviveDlg/Normal");
		Play.click("GoldNotEnough/Button");
		// Paid, the GoldNotEnough button adds 30000 gold, and BuyProp brings missiles and magnets
		// to 21 each and gold to 50000.
		Assert.Equal(30000, LocalDB.gold - LocalDB.SALT);
		Play.click("ReviveDlg/BuyProp");
		Assert.Equal(21, LocalDB.missileCount);
		Assert.Equal(21, LocalDB.magnetCount);
		Assert.Equal(50000, LocalDB.gold - LocalDB.SALT);
		Play.click("ReviveDlg/Normal");
		Play.wait(2.5f);
		Assert.Equal(1, GameUI.life);
		// Billing item 4 unlocks car 5 and brings missiles to 51, and a second later the game is
		// back at level select.
		Facade.Instance.DoBilling(4);
		Assert.True(LocalDB.carUnlocked[5]);
		Assert.Equal(51, LocalDB.missileCount);
		Play.wait(1f);
		Assert.Equal("SelectLevelUI", Application.loadedLevelName);
	}
}
