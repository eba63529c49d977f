using System;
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
		LocalDB.save();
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
		Play.wait(4.4f);
		Assert.True(PlayerCar.isReady);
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
		for (int i = 0; i < 600 && car.position.z < z; i++)
			Play.wait(0.05f);
	}

	// 28
	[Fact]
	public void LevelIsBuiltFromItsDataAndStreamedWithTheChosenCar()
	{
		race("1_0", () => { LocalDB.updateCarUnlocked(2, true); LocalDB.updateWeaponUnlocked(1, true); });
		Assert.Equal(4, GameUI.life);
		Assert.True(Play.shown("Car/Weapon/Weapon1"));
		Assert.False(Play.find("Car/Weapon").transform.Find("Weapon0").gameObject.activeSelf);
		Assert.Contains(Game.instance.scenes, s => s.name == "Road2_1");
		Assert.DoesNotContain(Game.instance.scenes, s => s.name == "End");
		Assert.Equal(400f, Game.endSceneZ);
		countdown();
		driveTo(260);
		Assert.Contains(Game.instance.scenes, s => s.name == "End");
		Assert.DoesNotContain(Game.instance.scenes, s => s.name == "Start");
	}

	// 29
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

	// 30
	[Fact]
	public void ButtonsSteerInTouchModeAndTiltSteersInGravityMode()
	{
		race("0_1");
		countdown();
		Program.run(new[] { "press", "LeftBtn" });
		Play.wait(0.3f);
		Program.run(new[] { "release", "LeftBtn" });
		Assert.True(car.position.x < -3);
		race("0_1", () => LocalDB.updateUseGravity(true));
		Assert.False(Play.find("GameUI").transform.Find("LeftBtn").gameObject.activeSelf);
		countdown();
		Input.SetAcceleration(new Vector3(1, 0, 0));
		Play.wait(1f);
		Input.SetAcceleration(Vector3.zero);
		Assert.True(car.position.x > 3);
	}

	// 31
	[Fact]
	public void TheWeaponShootsByItselfAndBreaksABoxBeforeTheCarGetsThere()
	{
		race("0_4", () => LocalDB.updateWeaponUnlocked(0, true));
		Item box = Game.instance.items.Find(i => i.name == "Box");
		countdown();
		Play.wait(1.5f);
		Assert.False(box.gameObject.activeSelf);
		Assert.Equal(3, GameUI.life);
	}
}
