/// <summary>
/// Message codes under the names the car and level screens use; each is the Notifications code
/// whose handler does what the name says.
/// </summary>
public sealed class UINotificationDefine
{
	public const int EVENT_MAINMENU = Notifications.SHOW_MAIN;
	public const int EVENT_PLAY = Notifications.SHOW_SELECT_LEVEL;
	public const int EVENT_NOTENOUGH = Notifications.SHOW_GOLD_NO_ENOUGH;
	public const int EVENT_GOBACK = Notifications.SHOW_SELECT_CAR;
	public const int EVENT_VIPDLG = Notifications.SHOW_VIP_DLG;
	public const int EVENT_SUBLEVELDG = Notifications.SHOW_TASK_DLG;
	public const int EVENT_BUYGOLDDLG = Notifications.SHOW_BUY_GOLD_DLG;
	public const int EVENT_UPDATENUMS = Notifications.UPDATE_NUMS;
	public const int EVENT_LOTTERY = Notifications.SHOW_LOTTERY_DLG;
	public const int EVENT_GIFTDLG = Notifications.SHOW_GIFT_BAG_DLG;
	public const int EVENT_BIGBOSS = Notifications.SHOW_WEAPON_TIP_DLG;
	public const int EVENT_STAGE_UNLOCK = Notifications.SHOW_CAR_TIP_DLG;
	public const int EVENT_PAYSUCCESS = Notifications.PAY_SUCCESS;
	public const int EVENT_PAYFAILED = Notifications.PAY_FAILED;
}

/// <summary>
/// Message codes under the names the shop and the pre-race dialogs use.
/// </summary>
public sealed class Cmds
{
	public const int SGotoGame = Notifications.ENTER_GAME;
	public const int SMbankBack = Notifications.GO_BANK;
	public const int SMGoldNoEnough = Notifications.SHOW_GOLD_NO_ENOUGH;
	public const int SShowSlot = Notifications.SHOW_SLOT;
	public const int SSlotGo = Notifications.UPDATE_SHOP_PROP_NUM;
	public const int SSwitchScene = Notifications.SHOP_BACK;
	public const int SShowGift = Notifications.SHOW_GIFT_DLG;
	public const int SShowPropBuy = Notifications.SHOW_BUY_PROP_DLG;
	public const int SChangeCar = Notifications.SHOW_SELECT_CAR;
	public const int SWeaponTip = Notifications.SHOW_TASK_DLG;
}

/// <summary>
/// Message codes the shop screen sends.
/// </summary>
public sealed class Notification
{
	public const int OpenMainUI = Cmds.SSwitchScene;
	public const int OpenNoGold = Cmds.SMGoldNoEnough;
	public const int OpenSlot = Cmds.SShowSlot;
	public const int OpenMagnetMore = Notifications.SHOW_MAGNET_NO_ENOUGH;
}

/// <summary>
/// Sound ids of the dialogs, as indexes into the scene's AudioPlayer sound list.
/// </summary>
public sealed class AudioList
{
	public const int ButtonClick = (int)Global.MainMenuSound.Click;
	public const int Show = (int)Global.MainMenuSound.OpenForm;
	public const int SlotSuccess = (int)Global.SHOP_SOUND.SlotWin;
}

/// <summary>
/// Sound ids of the shop screen.
/// </summary>
public sealed class SoundType
{
	public const int Click = (int)Global.SHOP_SOUND.Click;
	public const int BtnNet = (int)Global.SHOP_SOUND.Buy;
}

public enum PayType
{
	PayVip = Global.BUY_VIP,
}

/// <summary>
/// The purchase offered when the car is lost: the super revive.
/// </summary>
public sealed class MapIdForBilling
{
	public const int failed = Global.BUY_SUPER_REVIVE;
}

/// <summary>
/// Where an interstitial ad is asked for.
/// </summary>
public enum AD_POS
{
	PAUSE,
	LEVEL_SUCCESS,
}
