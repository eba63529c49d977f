/*
 * These tests cover the shop, the main-menu backdrop and exit dialog, the slot machine, and the
 * in-race offer and help dialogs. They use Play and Program as the level-select tests do, plus
 * Facade notifications. num reads the value an AnimNum counter shows, while key and call send key
 * presses and method calls through Program.run. The GoToGame mediator counts SGotoGame
 * notifications, so a test can tell whether a slot spin led into a race. race seeds the chosen
 * level through statics before loading Game and waits for the player car to be ready. Gold is
 * compared after subtracting LocalDB.SALT.
 */
using System.Collections.Generic;
using System.Linq;
using MobileEngine.Interfaces;
using MobileEngine.Patterns;
using UnityEngine;
using Xunit;

public class ShopTests
{
	static int num(string tail)
	{
		return Play.find(tail).GetComponent<AnimNum>().curNum();
	}

	static void key(string name)
	{
		Program.run(new[] { "key", name });
	}

	static void call(string tail, string method)
	{
		Program.run(new[] { "call", tail, method });
	}

	class GoToGame : Mediator
	{
		/// <summary>
		/// Number of SGotoGame notifications received since registration.
		/// </summary>
		public int heard;

		public GoToGame() : base(7101) { }

		public override IList<int> ListNotificationInterests()
		{
			// Only SGotoGame is listed, so heard counts nothing else.
			return new List<int> { Cmds.SGotoGame };
		}

		public override void HandleNotification(INotification notification)
		{
			heard++;
		}
	}

	[Fact]
	public void ShopSellsForGoldSelectsUpgradesShowsTheBankAndGoesBack()
	{
		Play.start("Shop");
		Play.wait(1f);
		Play.click("Shop/PropBtn");
		Play.click("Shop/PropContent/Magnet/MagnetBuy");
		// The starting gold can't pay for a magnet, so GoldNoEnough opens and the bag stays at 1.
		Assert.True(Play.shown("Anchor/Popup/GoldNoEnough"));
		Assert.Equal("1", Play.label("Magnet/BagNum"));
		Play.click("GoldNoEnough/Back");

		LocalDB.updateGold(44000);
		Play.click("Magnet/MagnetBuy");
		Assert.Equal("2", Play.label("Magnet/BagNum"));
		// After 44000 gold is added, one magnet is bought and the bag reaches 2; the total shown
		// is 43700.
		Assert.Equal(43700, num("TotalGold/GoldNum"));
		Play.click("Shop/CarBtn");
		Play.wait(1f);
		Play.click("CarWeaponCommon/RightSign");
		Assert.True(Play.find("CarContent/Car1").GetComponent<AutoRotate>().enabled);
		// Car 1 costs 3000; buying it both unlocks and selects it, and CarSelect on car 0 switches
		// back.
		Assert.Equal(3000, num("CarGoldBuy/GoldNum"));
		Play.click("Shop/CarGoldBuy");
		Assert.True(LocalDB.carUnlocked[1]);
		Assert.Equal(1, LocalDB.curCarIdx);
		Play.wait(1f);
		Play.click("CarWeaponCommon/LeftSign");
		Play.click("Shop/CarSelect");
		Assert.Equal(0, LocalDB.curCarIdx);

		Play.click("Shop/WeaponBtn");
		Play.wait(1f);
		Play.click("CarWeaponCommon/RightSign");
		Play.click("Shop/WeaponGoldBuy");
		Play.click("WeaponUpgrade/UpgradeBtn");
		Assert.Equal(1, LocalDB.curWeaponIdx);
		Assert.Equal(1, LocalDB.weaponLevel[1]);
		// Buying weapon 1 and upgrading once selects it at level 1 and leaves 700 gold. Four more
		// upgrades hide the button.
		Assert.Equal(700, num("TotalGold/GoldNum"));
		for (int i = 0; i < 4; i++)
			Play.click("WeaponUpgrade/UpgradeBtn");
		Assert.False(Play.shown("WeaponUpgrade/UpgradeBtn"));
		Play.wait(1f);
		Play.click("CarWeaponCommon/LeftSign");
		Play.click("Shop/WeaponGoldBuy");
		Assert.True(Play.shown("WeaponUpgrade/UpgradeBtn"));
		Play.click("Shop/BankBtn");
		// BankContent/Item2 shows 37500 gold.
		Assert.Equal(37500, num("BankContent/Item2/GoldNum"));

		Play.click("Shop/Back");
		Play.wait(0.6f);
		Assert.Equal("MainMenuUI", Application.loadedLevelName);

		Play.start("MainMenuUI");
		LocalDB.updateGold(3000);
		// Program.Main reads the script from standard input, one command per line, and runs it: it
		// loads the shop and buys car 1 with the 3000 added gold.
		System.Console.SetIn(new System.IO.StringReader("load Shop\nwait 1\nclick Shop/CarBtn\nwait 1\nclick CarWeaponCommon/RightSign\nclick Shop/CarGoldBuy"));
		Program.Main();
		Play.restart(null);
		Assert.True(LocalDB.carUnlocked[1]);
	}

	[Fact]
	public void ShopReturnsToTheSceneItWasOpenedFrom()
	{
		Play.start("MainMenuUI");
		// SHOW_SHOP loads the Shop scene, and Escape there returns to Global.shopFromScene, which
		// is the main menu here.
		Facade.Instance.SendNotification(Notifications.SHOW_SHOP);
		Play.wait(0.6f);
		Assert.Equal("Shop", Application.loadedLevelName);
		Play.wait(0.5f);
		key("Escape");
		Play.wait(0.6f);
		Assert.Equal("MainMenuUI", Application.loadedLevelName);

		Global.shopFromScene = "SelectLevelUI";
		Play.restart("Shop");
		Play.wait(0.5f);
		key("Escape");
		Play.wait(0.6f);
		Assert.Equal("SelectLevelUI", Application.loadedLevelName);
		// shopFromScene is static and outlives the test, so it is put back to the main menu.
		Global.shopFromScene = Global.MAIN_MENU_SCENE;
	}

	[Fact]
	public void SlotSpinsOnceAndPaysOneReward()
	{
		Play.start("MainMenuUI");
		GoToGame game = new GoToGame();
		// Registered before the shop opens, so the assertions show that opening the shop and a
		// paid spin send no SGotoGame.
		Facade.Instance.RegisterMediator(game);
		Facade.Instance.SendNotification(Notifications.SHOW_SHOP);
		Play.wait(0.6f);
		Assert.Equal(0, game.heard);
		LocalDB.updateGold(300);
		Play.wait(1f);
		Play.click("Shop/PropBtn");
		// The 300 gold pays for the slot box, so the total drops to 0 and the slot dialog opens.
		Play.click("SlotBox/BoxBuy");
		Assert.True(Play.shown("Anchor/Popup/SlotDlg"));
		Assert.Equal(0, num("TotalGold/GoldNum"));
		int magnet = LocalDB.magnetCount, shield = LocalDB.shieldCount, gold = LocalDB.gold;
		Play.wait(0.6f);
		// Pressing StartGo twice a second apart is followed by a 12 second wait. By then the
		// dialog has closed and exactly one reward from the list has been paid.
		Play.click("SlotDlg/StartGo");
		Play.wait(1f);
		Play.click("SlotDlg/StartGo");
		Play.wait(12f);
		Assert.False(Play.shown("Anchor/Popup/SlotDlg"));
		string paid = (LocalDB.magnetCount - magnet) + " " + (LocalDB.shieldCount - shield) + " " + (LocalDB.gold - gold);
		Assert.Contains(paid, new[] { "2 0 0", "1 0 0", "0 2 0", "0 1 0", "0 0 5000", "0 0 1000", "0 0 500", "0 0 100" });
		Assert.Equal(LocalDB.gold - LocalDB.SALT, num("TotalGold/GoldNum"));
		Assert.Equal(LocalDB.magnetCount.ToString(), Play.label("Magnet/BagNum"));
		// No item copies cloned during the spin are left in the scene.
		Assert.DoesNotContain(Player.SceneObjects(), g => g.name.StartsWith("Item") && g.name.EndsWith("(Clone)"));
		Assert.Equal(0, game.heard);
		// Showing the slot with true opens it fully (scale 1), and that spin sends SGotoGame once.
		Facade.Instance.SendNotification(Cmds.SShowSlot, true);
		Play.wait(0.6f);
		Assert.Equal(1f, Play.find("Anchor/Popup/SlotDlg").transform.localScale.x, 3);
		Play.click("SlotDlg/StartGo");
		Play.wait(12f);
		Assert.Equal(1, game.heard);
	}

	static GameObject[] bombs()
	{
		// Bombs are found by name prefix, clones included.
		return Player.SceneObjects().Where(g => g.name.StartsWith("TomatoBomb")).ToArray();
	}

	[Fact]
	public void MenuBackdropScrollsWandersAndDropsBombsBehindTheMenu()
	{
		Play.start("MainMenuUI");
		Transform run = Play.find("MenuRun").transform;
		Vector3 road = run.Find("Road").localPosition, car = run.Find("Car").localPosition, boss = run.Find("Boss").localPosition;
		Play.wait(1f);
		Play.click("MainMenu/About");
		Assert.True(Play.shown("Anchor/Popup/About"));
		// While the About popup is open, the road, car and boss have all moved.
		Assert.NotEqual(road, run.Find("Road").localPosition);
		Assert.NotEqual(car, run.Find("Car").localPosition);
		Assert.NotEqual(boss, run.Find("Boss").localPosition);
		// No bomb is out after the first second, and one appears by 2.2 seconds, parented under a
		// Point object.
		Assert.Empty(bombs());
		Play.wait(1.2f);
		GameObject bomb = Assert.Single(bombs());
		Assert.StartsWith("Point", bomb.transform.parent.name);
		Play.wait(2f);
		// Unity's == is true for a destroyed object, so the first bomb is gone 2 seconds later
		// while another has already dropped.
		Assert.True(bomb == null);
		Assert.Single(bombs());
	}

	[Fact]
	public void ExitDlgNoClosesAndYesQuitsAfterAMoment()
	{
		Play.start("MainMenuUI");
		call("Anchor/Popup/ExitDlg", "Show");
		Assert.True(Play.shown("Anchor/Popup/ExitDlg"));
		Play.click("ExitDlg/No");
		Assert.False(Play.shown("Anchor/Popup/ExitDlg"));
		call("Anchor/Popup/ExitDlg", "Show");
		Play.click("ExitDlg/Yes");
		// Yes doesn't quit at once: the quit is requested between 0.2 and 0.4 seconds after the
		// tap.
		Play.wait(0.2f);
		Assert.False(Player.QuitRequested);
		Play.wait(0.2f);
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void ShopGiftDialogAndGiftBoxOpenAndClose()
	{
		Play.start("Shop");
		Play.wait(0.5f);
		call("Anchor/Popup/GiftDlg", "Show");
		Play.wait(0.5f);
		// After 0.5 seconds the gift dialog has scaled in to 1; Buy leaves it open and Cancel
		// closes it.
		Assert.Equal(1f, Play.find("Anchor/Popup/GiftDlg").transform.localScale.x, 3);
		Play.click("GiftDlg/Buy");
		Assert.True(Play.shown("Anchor/Popup/GiftDlg"));
		Play.click("GiftDlg/Cancel");
		Assert.False(Play.shown("Anchor/Popup/GiftDlg"));
		call("Shop/GiftBox", "show");
		Play.click("GiftBox/Box");
		Play.wait(0.3f);
		// Tapping the box leaves the gift box at full scale, and hide removes it.
		Assert.Equal(Vector3.one, Play.find("Shop/GiftBox").transform.localScale);
		call("Shop/GiftBox", "hide");
		Assert.False(Play.shown("Shop/GiftBox"));
	}

	/// <summary>
	/// Level 0_1, which has no help pages, with 10000 gold, past its countdown.
	/// </summary>
	static void race()
	{
		// clickedItemName is set through reflection to pick level 0_1 before Game loads.
		typeof(SelectLevel).Assembly.GetType("LevelItem").GetField("clickedItemName").SetValue(null, "0_1");
		SelectLevel.taskIds = new[] { 5, 4, 3 };
		SelectLevel.taskNums = new[] { -1, 10, 3 };
		Play.start("Game");
		LocalDB.updateGold(10000);
		// After 4.4 seconds the race start has passed and PlayerCar.isReady is set.
		Play.wait(4.4f);
		Assert.True(PlayerCar.isReady);
	}

	[Fact]
	public void MagnetAndShieldOffersSellPacksUseOneAndResume()
	{
		race();
		// The magnet offer pauses the car. Pack 2 costs 1500 (10000 to 8500) and gives 5 magnets,
		// and the race resumes with the magnet on.
		call("Anchor/Popup/MagnetNoEnough", "Show");
		Assert.True(PlayerCar.paused);
		Assert.Equal(1500, num("MagnetNoEnough/Buy2/GoldNum2"));
		Play.click("MagnetNoEnough/Buy2");
		Assert.Equal(8500, LocalDB.gold - LocalDB.SALT);
		Assert.Equal(5, LocalDB.magnetCount);
		Assert.Equal("X5", Play.label("GameUI/Magnet/Num"));
		Assert.True(PlayerCar.magnetState);
		Assert.False(PlayerCar.paused);

		call("Anchor/Popup/ShieldNoEnough", "Show");
		// Shield pack 1 costs 800 (8500 to 7700), gives one shield and turns it on; Close on a
		// second offer resumes the race.
		Play.click("ShieldNoEnough/Buy1");
		Assert.Equal(7700, LocalDB.gold - LocalDB.SALT);
		Assert.Equal(1, LocalDB.shieldCount);
		Assert.True(PlayerCar.shieldState);
		call("Anchor/Popup/ShieldNoEnough", "Show");
		Play.click("ShieldNoEnough/Close");
		Assert.False(Play.shown("Anchor/Popup/ShieldNoEnough"));
		Assert.False(PlayerCar.paused);

		// Taking away the remaining 7700 leaves no gold, so Buy3 opens GoldNotEnough and the
		// magnet count stays at 5.
		LocalDB.updateGold(-7700);
		call("Anchor/Popup/MagnetNoEnough", "Show");
		Play.click("MagnetNoEnough/Buy3");
		Assert.Equal(5, LocalDB.magnetCount);
		Assert.True(Play.shown("Anchor/Popup/GoldNotEnough"));
	}

	[Fact]
	public void ReviewLeadsToTheCompleteDialogAndHelpPagesTurnAndClose()
	{
		race();
		call("Anchor/Popup/ReviewDlg", "Show");
		Assert.StartsWith("THX", Play.label("ReviewDlg/Tips"));
		// Yes in the review dialog closes it and opens the complete dialog.
		Play.click("ReviewDlg/Yes");
		Assert.False(Play.shown("Anchor/Popup/ReviewDlg"));
		Assert.True(Play.shown("Anchor/Popup/CompleteDlg"));

		race();
		// The help pages pause the race and count 16. Close and Escape both shut them, and Close
		// resumes the car.
		call("Anchor/Popup/AllHelp", "Show");
		Assert.True(PlayerCar.paused);
		Assert.Equal("1/16", Play.label("AllHelp/Page"));
		Play.wait(0.6f);
		Play.click("AllHelp/Right");
		Assert.Equal("2/16", Play.label("AllHelp/Page"));
		Play.click("AllHelp/Close");
		Assert.False(Play.shown("Anchor/Popup/AllHelp"));
		Assert.False(PlayerCar.paused);
		call("Anchor/Popup/AllHelp", "Show");
		Play.wait(0.6f);
		key("Escape");
		Assert.False(Play.shown("Anchor/Popup/AllHelp"));
	}

	[Fact]
	public void HelpPagesWrapAtBothEnds()
	{
		race();
		call("Anchor/Popup/AllHelp", "Show");
		// Left on page 1 wraps to 16, whose icon frame is HELP_ICON_FRAME[15] because the table is
		// zero-based; Right on 16 wraps to 1, where the detail frame is 0.
		Play.click("AllHelp/Left");
		Assert.Equal("16/16", Play.label("AllHelp/Page"));
		Assert.Equal(Global.HELP_ICON_FRAME[15], Play.find("AllHelp/Icon").GetComponent<UISpriteAnimation>().currentFrame);
		Play.click("AllHelp/Right");
		Assert.Equal("1/16", Play.label("AllHelp/Page"));
		Assert.Equal(0, Play.find("AllHelp/Detail").GetComponent<UISpriteAnimation>().currentFrame);
	}
}
