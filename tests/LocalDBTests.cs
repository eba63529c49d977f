/*
 * Checks LocalDB's saved progress, using Play.start(null) and Play.restart(null) so that only
 * preferences and LocalDB are set up and no scene is loaded. Each test calls LocalDB's update
 * methods, saves where needed, restarts, and reads the values back. Gold and the login day are
 * stored offset by LocalDB.SALT, so expected values add SALT.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class LocalDBTests
{
	[Fact]
	public void ProgressSavedIsReadBackAfterARestart()
	{
		Play.start(null);
		LocalDB.updateGold(1234);
		LocalDB.updateCarUnlocked(2, true);
		LocalDB.updateMaxSubLevel(4);
		LocalDB.updateStar(0, 3, 2);
		LocalDB.save();
		Play.restart(null);
		// The saved gold comes back with SALT added, and unlocking car 2 also made it the current
		// car.
		Assert.Equal(LocalDB.SALT + 1234, LocalDB.gold);
		Assert.True(LocalDB.carUnlocked[2]);
		Assert.Equal(2, LocalDB.curCarIdx);
		Assert.Equal(4, LocalDB.maxSubLevel);
		Assert.Equal(2, LocalDB.levelStars[0, 3]);
		Assert.Equal(2, LocalDB.totalStar);
	}

	[Fact]
	public void GoldNeverDropsBelowZero()
	{
		Play.start(null);
		LocalDB.updateGold(100);
		LocalDB.updateGold(-500);
		// Adding -500 to 100 gives 0, not -400, so gold is clamped at zero.
		Assert.Equal(LocalDB.SALT, LocalDB.gold);
	}

	[Fact]
	public void StarsAddUpAndUnlockScenesAtTheirThresholds()
	{
		Play.start(null);
		for (int sub = 0; sub < 6; sub++)
			LocalDB.updateStar(0, sub, 3);
		// Six levels at 3 stars give 18 stars, which is too few to unlock scene 1. The seventh
		// brings the total to 21, which is enough.
		Assert.False(LocalDB.sceneUnlocked[1]);
		LocalDB.updateStar(0, 6, 3);
		Assert.Equal(21, LocalDB.totalStar);
		Assert.True(LocalDB.sceneUnlocked[1]);
		Assert.False(LocalDB.sceneUnlocked[2]);
		for (int i = 0; i < 30; i++)
			LocalDB.updateStar(1 + i / 10, i % 10, 3);
		Assert.True(LocalDB.sceneUnlocked[2]);
		Assert.True(LocalDB.sceneUnlocked[3]);
		// A level played again with fewer stars lowers the total.
		LocalDB.updateStar(0, 0, 1);
		Assert.Equal(109, LocalDB.totalStar);
	}

	[Fact]
	public void DailyRewardIsDueOnALaterDayOnly()
	{
		Play.start(null);
		Assert.True(LocalDB.hasLoginReward);
		// Claimed under one device language and read back under another.
		CultureInfo was = CultureInfo.CurrentCulture;
		// The claim date is written under the German date format and read back under the original
		// culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		LocalDB.updateLoginReward(false);
		LocalDB.save();
		CultureInfo.CurrentCulture = was;
		Play.restart(null);
		Assert.False(LocalDB.hasLoginReward);
		PlayerPrefs.SetString("loginDate_", DateTime.Today.AddDays(-1).ToString());
		LocalDB.save();
		Play.restart(null);
		Assert.True(LocalDB.hasLoginReward);
	}

	[Fact]
	public void MagnetsAndShieldsAddToTheSavedCount()
	{
		Play.start(null);
		LocalDB.updateMagnet(2);
		LocalDB.updateShield(-5);
		// A fresh player starts at 1 of each: 1+2 gives 3, and 1-5 is clamped to 0. Setting 10 in
		// memory and then adding 1 gives 4, so updates build on the saved 3.
		Assert.Equal(3, LocalDB.magnetCount);
		Assert.Equal(0, LocalDB.shieldCount);
		// A count changed in memory only is not the base of the next change.
		LocalDB.magnetCount = 10;
		LocalDB.updateMagnet(1);
		Assert.Equal(4, LocalDB.magnetCount);
	}
}
