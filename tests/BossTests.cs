using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests
{
	/// <summary>
	/// A boss level picked in level select (its goals from Data/Task: the boss, arrive, 1 life),
	/// after setup changed the saved progress as car select or the shop would.
	/// </summary>
	static void fight(string level, int bossTask, Action setup)
	{
		Play.start("MainMenuUI");
		setup();
		LocalDB.save();
		typeof(SelectLevel).Assembly.GetType("LevelItem").GetField("clickedItemName").SetValue(null, level);
		SelectLevel.taskIds = new[] { bossTask, 5, 3 };
		SelectLevel.taskNums = new[] { -1, -1, 1 };
		Play.restart("Game");
		Play.wait(4.4f);
	}

	static void weapon(int idx, int level)
	{
		LocalDB.updateWeaponUnlocked(idx, true);
		LocalDB.updateCurWeapon(idx);
		LocalDB.updateWeaponLevel(idx, level);
	}

	static bool popup(string name)
	{
		return Play.find("Anchor/Popup").transform.Find(name).gameObject.activeSelf;
	}

	static bool hud(string path)
	{
		return Play.find("Anchor/GameUI").transform.Find(path).gameObject.activeInHierarchy;
	}

	static float bar
	{
		get { return Play.find("GameUI/BossHP/BossHP").GetComponent<UISprite>().fillAmount; }
	}

	static bool waitFor(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.1f)
			Play.wait(0.1f);
		return done();
	}

	[Fact]
	public void TheBossWarnsDropsInLosesItsBarUnderFireDiesAndTheLevelCompletes()
	{
		fight("0_9", 0, () => weapon(2, 5));
		Play.wait(0.5f);
		BossItem boss = PlayerCar.instance.getBoss();
		Assert.IsType<Boss1>(boss);
		Assert.True(hud("BossTip/BossIcon/BossIcon_1"));
		Assert.True(hud("BossHP"));
		Assert.True(boss.transform.position.y > 20);
		Assert.True(waitFor(() => bar < 1, 3f));
		Assert.Equal(0.8f, bar, 3);
		Play.wait(1.5f);
		Assert.Equal(0, boss.transform.position.y);
		Assert.False(hud("BossTip"));
		Assert.True(waitFor(() => popup("CompleteDlg"), 12f));
		Assert.False(hud("BossHP"));
		Assert.Equal(3, LocalDB.levelStars[0, 9]);
		Assert.Equal(1, LocalDB.maxBigLevel);
		Play.restart("MainMenuUI");
		Assert.True(LocalDB.isKilledBoss());
	}

	static int balls
	{
		get { return Player.SceneObjects().Count(g => Global.BOSS_BULLET.Contains(g.name) && g.activeInHierarchy && g.transform.parent == null); }
	}

	// The weapons shoot 0_9's boss dead with a ball out and 1_9's mid-jump; 2_9's and 3_9's outlast
	// them and die after their last attack, their balls long passed.
	[Theory]
	[InlineData("0_9", 0, typeof(Boss1), 2, 3)]
	[InlineData("1_9", 1, typeof(Boss2), 1, 5)]
	[InlineData("2_9", 2, typeof(Boss3), 2, 5)]
	[InlineData("3_9", 6, typeof(Boss3), 2, 5)]
	public void EachScenesBossAttacksOnItsOwnClipEventsAndCostsLivesUntilItDies(string level, int bossTask, Type bossClass, int gun, int gunLevel)
	{
		fight(level, bossTask, () => weapon(gun, gunLevel));
		int life = GameUI.life;
		Play.wait(0.5f);
		Assert.IsType(bossClass, PlayerCar.instance.getBoss());
		Assert.True(waitFor(() => GameUI.life < life, 12f));
		Assert.True(waitFor(() => BossItem.bossDie, 20f));
		life = GameUI.life;
		Assert.Equal(0, balls);
		Assert.True(waitFor(() => popup("CompleteDlg"), 6f));
		Assert.Equal(life, GameUI.life);
		Assert.Equal(0, balls);
	}

	// A boss fight on level data that holds End within the preloaded stretch keeps End, like
	// Start, out of the cycled ring.
	[Fact]
	public void TheBossRingLeavesOutTheStartAndEndPieces()
	{
		fight("1_0", 0, () => { });
		Assert.NotEmpty(Game.instance.bossScenes);
		Assert.DoesNotContain(Game.instance.bossScenes, s => s.name == "Start" || s.name == "End");
	}

	[Fact]
	public void ARevivePutsTheBossBackAboveTheRoadWithTheBloodItLost()
	{
		fight("1_9", 1, () => { weapon(0, 0); LocalDB.updateGold(1000); });
		Assert.True(waitFor(() => bar < 1, 4f));
		Assert.True(waitFor(() => balls > 0, 10f));
		GameUI.instance.updateLife(-GameUI.life);
		Assert.True(waitFor(() => popup("ReviveDlg"), 3f));
		BossItem boss = PlayerCar.instance.getBoss();
		float blood = boss.blood;
		Assert.False(boss.gameObject.activeSelf);
		Assert.True(balls > 0);
		Play.click("ReviveDlg/Normal");
		Play.wait(2f);
		Assert.True(boss.gameObject.activeSelf && boss.enabled);
		Assert.True(boss.transform.position.y > 20);
		Assert.Equal(PlayerCar.instance.trans.position.z + 100, boss.transform.position.z, 0);
		Assert.Equal(blood, boss.blood);
		Assert.Equal(blood / boss.initBlood, bar, 3);
		Assert.Equal(1, GameUI.life);
		Assert.Equal(0, balls);
	}
}
