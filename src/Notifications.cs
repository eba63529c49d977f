/// <summary>
/// Integer message codes that the dialogs pass to Facade.Instance.SendNotification to open, close
/// or refresh screens and to report purchases; each kind of message is identified by one of these
/// numbers, and some are given second names that share the same value.
/// </summary>
public sealed class Notifications
{
    /// <summary>
    /// Codes 3, 4, 23 and 24 are unused in this list.
    /// </summary>
    public const int SHOW_MAIN = 0;
    public const int SHOW_SELECT_LEVEL = 1;
    public const int ENTER_GAME = 2;
    public const int SHOW_PAUSE_DLG = 5;
    public const int SHOW_COMPLETE_DLG = 6;
    public const int SHOW_EXIT_DLG = 7;
    public const int HIDE_MAIN = 8;
    public const int SHOW_FAILED = 9;
    public const int SHOW_SETTING = 10;
    public const int SHOW_HELP = 11;
    public const int SHOW_SHOP = 12;
    public const int GO_BANK = 13;
    public const int SHOW_GOLD_NO_ENOUGH = 14;
    public const int SHOW_MAGNET_NO_ENOUGH = 15;
    public const int SHOW_SHIELD_NO_ENOUGH = 16;
    public const int SHOW_REVIVE = 17;
	public const int SHOW_REVIEW = 18;
    public const int SHOW_SLOT = 19;
    public const int UPDATE_SHOP_PROP_NUM = 20;
    public const int SHOW_COMPLETE_BTNS = 21;
    public const int BUY_GOLD_SUCCESS = 22;
    public const int SHOP_BACK = 25;
	public const int HIDE_MAGNET_NO_ENOUGH = 26;
	public const int HIDE_SHIELD_NO_ENOUGH = 27;
	public const int SHOW_ALL_HELP = 28;//显示帮助UI
	public const int SHOW_GIFT_DLG = 29;
	public const int ALERT_BTN_CLICK = 30;
	public const int MAIN_STOP_SCENE_RUN = 31;
	public const int SHOW_LOGIN_REWARD = 32;
	public const int SHOW_SELECT_CAR = 33;
	public const int SHOW_VIP_DLG = 34;
	public const int SHOW_TASK_DLG = 35;
	public const int SHOW_BUY_GOLD_DLG = 36;
	public const int SHOW_BUY_PROP_DLG = 37;
	public const int  UPDATE_NUMS = 38;
	public const int SHOW_LOTTERY_DLG = 39;
	public const int SHOW_GIFT_BAG_DLG = 40;
	public const int SHOW_WEAPON_TIP_DLG = 41;
	public const int SHOW_CAR_TIP_DLG = 42;
	public const int SHOW_ABOUT_DLG = 43;
	public const int PAY_SUCCESS = 44;
	public const int PAY_FAILED = 45;

	// The game screen's names for the codes above.
	public const int GOTO_MAIN_MENU = SHOW_MAIN;
	public const int GOTO_START_ACTION = SHOW_SELECT_LEVEL;
	/// <summary>
	/// Each alias has exactly the value of its source, so one switch cannot list both as separate
	/// cases; the compiler reports a duplicate case label.
	/// </summary>
	public const int GAME_START = ENTER_GAME;
	public const int GAME_PAUSE = SHOW_PAUSE_DLG;
	public const int GAME_COMPLETED = SHOW_COMPLETE_DLG;
	public const int GAME_FAILED = SHOW_FAILED;
	public const int GOTO_HELP = SHOW_HELP;
	public const int GOLD_NOT_ENOUGH = SHOW_GOLD_NO_ENOUGH;
	public const int GAME_REBORN = SHOW_REVIVE;
	public const int BUY_VIP = SHOW_VIP_DLG;
	public const int BUY_ITEM = SHOW_BUY_PROP_DLG;
	public const int UPDATE_ITEM_NUM = UPDATE_NUMS;
	public const int SHOW_GIFT = SHOW_GIFT_BAG_DLG;

	// Accepted by the game screen but sent by nothing.
	public const int GAME_OVER = 46;
	/// <summary>
	/// These continue after PAY_FAILED (45), so none of them equals a code above.
	/// </summary>
	public const int GAME_ROBOT_ED = 47;
	public const int APPLE_CHANGE = 48;
	public const int USER_ADD_ROTATE = 49;
	public const int ADD_USER_DEAD = 50;
	public const int ADD_USER_ONWAY = 51;
	public const int GO_RESTART = 52;
	public const int GO_NEXTLEVEL = 53;
}
