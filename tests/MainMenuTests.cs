/*
 * Drives the main menu through Play by starting a fresh player, clicking objects by path tail,
 * waiting game seconds, and reading LocalDB, PlayerPrefs and printed output. The menu's intro
 * matters throughout: the play button's collider stays off for about two seconds, and then the
 * daily reward popup opens unless today's reward was already claimed. That is why most tests wait
 * 2.2 seconds before clicking. Payments fail unless PhoneSdk.payForTest(true) is called, and every
 * Play.restart sets them back to failing.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	/// <summary>
	/// A started menu on a day whose reward was already taken, so no popup opens by itself.
	/// </summary>
	static void startClaimed()
	{
		// Starts with no scene, so only the claim is saved. The restart then opens the menu on a
		// day that already counts as claimed, and the 2.2-second wait gets past the intro so
		// buttons respond.
		Play.start(null);
		LocalDB.updateLoginReward(false);
		LocalDB.save();
		Play.restart("MainMenuUI");
		Play.wait(2.2f);
	}

	[Fact]
	public void StartPlaysMusicAndOpensPlayAfterTwoSecondsWithTheDailyReward()
	{
		Play.start("MainMenuUI");
		Assert.True(AudioPlayer.instance.transform.Find("Music/Bg").GetComponent<AudioSource>().isPlaying);
		Play.wait(1f);
		// One second in, the button cannot be clicked yet. By 2.2 seconds it can, and the reward
		// popup is open.
		Assert.False(Play.find("MainMenu/PlayBtn").GetComponent<Collider>().enabled);
		Play.wait(1.2f);
		Assert.True(Play.find("MainMenu/PlayBtn").GetComponent<Collider>().enabled);
		Assert.True(Play.shown("Popup/Everyday"));
	}

	[Fact]
	public void PlayGoesToCarSelectBehindTheLoadingCover()
	{
		startClaimed();
		PlayerPrefs.SetInt("probe", 7);
		Play.click("PlayBtn");
		Assert.True(Play.shown("Popup/Loading"));
		// Reload rereads the preferences file and drops anything unsaved, so the probe surviving
		// shows that the Play click wrote preferences to disk.
		PlayerPrefs.Reload();
		Assert.Equal(7, PlayerPrefs.GetInt("probe", 0));
		Play.wait(0.3f);
		// The cover shows at once, but the scene switches only between 0.3 and 0.6 seconds after
		// the click.
		Assert.Equal("MainMenuUI", Application.loadedLevelName);
		Play.wait(0.3f);
		Assert.Equal("SelectCarUI", Application.loadedLevelName);
	}

	[Fact]
	public void EndLoadingCoverClearsAfterTheSceneStarts()
	{
		// With firstLoading false, the restart below shows the EndLoading cover, which clears
		// within 0.4 seconds.
		Global.firstLoading = false;
		startClaimed();
		Play.restart("MainMenuUI");
		Assert.True(EndLoading.isLoading);
		Assert.True(Play.shown("Popup/EndLoading"));
		Play.wait(0.4f);
		Assert.False(EndLoading.isLoading);
		Assert.False(Play.shown("Popup/EndLoading"));
	}

	[Fact]
	public void MoreGameOpensTheMoreGamesAddress()
	{
		startClaimed();
		Assert.Contains("OpenURL: " + Global.moreUrl, Play.output(() => Play.click("MainMenu/MoreGame")));
	}

	[Fact]
	public void QuitByButtonOrEscapeEndsTheProgramWithProgressSaved()
	{
		startClaimed();
		LocalDB.updateMusicOff(true);
		Play.click("MainMenu/TuiChu");
		// Quitting saved the music setting to disk, which the Reload confirms. Escape is sent
		// through Program.run after a 0.6-second wait into the restarted menu.
		Assert.True(Player.QuitRequested);
		PlayerPrefs.Reload();
		Assert.Equal(1, PlayerPrefs.GetInt("musicOff_", 0));

		Play.restart("MainMenuUI");
		Play.wait(0.6f);
		Program.run(new[] { "key", "Escape" });
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void AboutShowsWithABounceAndBlocksTheMenuUntilClosed()
	{
		startClaimed();
		Play.click("MainMenu/About");
		Transform about = Play.find("Popup/About").transform;
		Assert.True(BasePopupUI.HasUIShow());
		// The About popup bounces in from below full scale and reaches 1 within 0.4 seconds. While
		// it is shown, the Setting button does nothing.
		Assert.True(about.localScale.x < 1f);
		Play.wait(0.4f);
		Assert.Equal(1f, about.localScale.x, 3);
		Play.click("MainMenu/Setting");
		Assert.False(Play.shown("Popup/Setting"));
		Play.click("About/Close");
		Assert.False(about.gameObject.activeSelf);
		Assert.False(BasePopupUI.HasUIShow());
		// Reopened while it still bounces in, it ends at its full width again.
		Play.click("MainMenu/About");
		Play.click("About/Close");
		Play.click("MainMenu/About");
		Play.wait(0.4f);
		Assert.Equal(1f, about.localScale.x, 3);
	}

	[Fact]
	public void SettingsPickControlsAndToggleSoundAndMusicAcrossARestart()
	{
		startClaimed();
		Play.click("MainMenu/Setting");
		Play.click("Setting/GravityBtn");
		// Gravity and touch are exclusive choices: turning gravity on clears the touch mark.
		Assert.True(Play.shown("Setting/GravityBtn/Open"));
		Assert.False(Play.shown("Setting/TouchBtn/Open"));
		Play.click("Setting/MusicBtn");
		Assert.False(AudioPlayer.instance.transform.Find("Music/Bg").GetComponent<AudioSource>().isPlaying);
		Assert.True(Play.shown("Setting/MusicBtn/Close"));
		Play.click("Setting/SoundBtn");
		Play.click("Setting/Close");
		Assert.False(Play.shown("Popup/Setting"));
		// Saved so that the restart reads all three choices back. The music then stays silent from
		// the first frame.
		LocalDB.save();

		Play.restart("MainMenuUI");
		Assert.True(LocalDB.useGravitySensor && LocalDB.soundOff && LocalDB.musicOff);
		Assert.False(AudioPlayer.instance.transform.Find("Music/Bg").GetComponent<AudioSource>().isPlaying);
		Play.wait(2.2f);
		Play.click("MainMenu/Setting");
		Play.click("Setting/TouchBtn");
		Play.click("Setting/MusicBtn");
		Assert.False(LocalDB.useGravitySensor);
		Assert.True(AudioPlayer.instance.transform.Find("Music/Bg").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void DailyRewardPaysTheDayAndClosesAndIsNotOfferedAgainThatDay()
	{
		Play.start("MainMenuUI");
		Play.wait(2.2f);
		Play.click("Everyday/Get");
		// Claiming day 1 brings the magnet count from the fresh 1 to 2. The stored login day moves
		// to the next day, 2, plus SALT.
		Assert.Equal(2, LocalDB.magnetCount);
		Assert.Equal(LocalDB.SALT + 2, LocalDB.loginDay);
		Assert.True(Play.shown("Everyday/Reward/Icon/Day_1"));
		Assert.False(Play.shown("Everyday/Reward/Icon/Day_2"));
		// The reward popup closes by itself about two seconds after the claim.
		Play.wait(2.1f);
		Assert.False(Play.shown("Popup/Everyday"));

		Play.restart("MainMenuUI");
		Play.wait(2.2f);
		Assert.False(Play.shown("Popup/Everyday"));
	}

	[Fact]
	public void DailyRewardWrapsToDayOneAfterDaySeven()
	{
		Play.start(null);
		// Day 7, with yesterday as the last claim date, makes a reward due. Claiming it pays 500
		// gold, and after the next day's restart the login day has wrapped to 1.
		PlayerPrefs.SetInt("loginDay_", LocalDB.SALT + 7);
		PlayerPrefs.SetString("loginDate_", DateTime.Today.AddDays(-1).ToString());
		LocalDB.save();
		Play.restart("MainMenuUI");
		Play.wait(2.2f);
		Play.click("Everyday/Get");
		Assert.Equal(LocalDB.SALT + 500, LocalDB.gold);

		PlayerPrefs.SetString("loginDate_", DateTime.Today.AddDays(-1).ToString());
		LocalDB.save();
		Play.restart("MainMenuUI");
		Assert.Equal(LocalDB.SALT + 1, LocalDB.loginDay);
	}

	[Fact]
	public void VipMembersGetTheExtraOfTheirVipDay()
	{
		Play.start(null);
		// The VIP keys are written without SALT, unlike loginDay_.
		PlayerPrefs.SetInt("vipState_", 1);
		PlayerPrefs.SetInt("vipDay_", 7);
		LocalDB.save();
		Play.restart("MainMenuUI");
		Play.wait(2.2f);
		Play.click("Everyday/Get");
		Assert.Equal(LocalDB.SALT + 1000, LocalDB.gold);
		Assert.True(Play.shown("Everyday/Day_VIP/Getted"));
		// A tap on the reward swaps to the VIP icon first, the next one closes.
		Play.click("Everyday/Reward");
		Assert.True(Play.shown("Everyday/Reward/VipIcon/Icon_7"));
		Play.click("Everyday/Reward");
		Assert.False(Play.shown("Popup/Everyday"));

		// The next day the VIP days are over.
		PlayerPrefs.SetString("loginDate_", DateTime.Today.AddDays(-1).ToString());
		LocalDB.save();
		Play.restart("MainMenuUI");
		Play.wait(2.2f);
		// After VIP day 7 has been claimed, the next day's restart clears vipState and offers the
		// VIP button again.
		Assert.False(LocalDB.vipState);
		Assert.True(Play.shown("Everyday/VIPButton"));
	}

	[Fact]
	public void VipPurchaseEndsInTheMenuUnpaidOrPaid()
	{
		Play.start("MainMenuUI");
		Play.wait(2.2f);
		Play.click("Everyday/VIPButton");
		Assert.True(VIPDlg.isShow);
		Play.click("VIP/Close");
		Assert.False(VIPDlg.isShow);
		Play.click("Everyday/VIPButton");
		// An unpaid purchase prints a PayFailed line, closes the dialog and leaves vipState off.
		Assert.Contains("PayFailed, 9", Play.output(() => Play.click("VIP/Button")));
		Assert.False(VIPDlg.isShow);
		Assert.False(LocalDB.vipState);

		Play.click("Everyday/VIPButton");
		PhoneSdk.payForTest(true);
		Play.click("VIP/Button");
		Assert.True(LocalDB.vipState);
		Assert.False(Play.shown("Everyday/VIPButton"));
		Assert.True(Play.shown("Everyday/Day_VIP/NoGet"));
		// A paid purchase writes vipState_ to disk right away, which Reload confirms.
		PlayerPrefs.Reload();
		Assert.Equal(1, PlayerPrefs.GetInt("vipState_", 0));
	}
}
