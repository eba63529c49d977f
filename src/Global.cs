/******************************************************************
** 描  述:   游戏需要的全局变量,常量,枚举等全放这个文件里,这些枚举与xml
             的description要对应上
******************************************************************/
using UnityEngine;

#region 全局枚举区
/// <summary>
/// Holds game-wide constants, lookup tables, enums and a few mutable static fields that any script
/// reaches through the type name. Because static fields belong to the type and not to a scene
/// object, values such as score, distance, shopFromScene and PF_LV keep their contents across scene
/// loads until something assigns them again.
/// </summary>
public sealed class Global
{
    #region 全局常量
    public const string   moreUrl = "http://game.189.cn/";
    public const int     FRAME_RATE = 30;
    public const string  PLAYER_CAR_PATH = "Cars/Car";
    public const string  LAYER_CUBE = "Cube";
    public const string  LAYER_CAR = "Player";
    public const int     TOTAL_LIFE_SCORE  = 30000;              //命类物品可加30000分
    /// <summary>
    /// At 500 points each, the 30000 of TOTAL_SUGAR_SCORE equals 30000 / 500 = 60 sugars.
    /// </summary>
    public const int     SUGAR_SCORE = 500;                      //拿一个糖果可加500分
    /// <summary>
    /// This 3-second duration and MAGNET_TIME (5 seconds, further down) are separate constants, so
    /// changing one does not change the other.
    /// </summary>
    public const float TOOL_LAST_TIME = 3f;                     //获得吸铁石道具持续时间(秒)
    public const int SHOOT_BULLET_HELP_ID = 14;                 //发射子弹的提示Id(Help.xml)
    public const int MAGNET_HELP_ID = 100;                //吸铁石提示Id
    public const int SHIELD_HELP_ID = 101;                //保护罩提示Id
    /// <summary>
    /// In Unity a camera with a higher depth renders later, so the UI effect camera at 50 draws
    /// over the tool effect camera at 25.
    /// </summary>
    public const int UI_EFFECT_CAMERA_DEPATH = 50;              //界面特效摄像机Depth
    public const int TOOL_EFFECT_CAMERA_DEPATH = 25;            //界面特效摄像机Depth
    /// <summary>
    /// Each "\n" starts a new line, so the tip shows as three lines.
    /// </summary>
    public const string  REVIEW_TIP = "THX FOR GIVING US REVIEW.\nYOU WILL GET THIS GAME FOREVER\nFREE AS REWARDS.";
    /// <summary>
    /// Passed to updateScore as a negative amount; the clamp there stops the total from going below
    /// zero.
    /// </summary>
    public const int RUN_MAN_REDUCE_SCORE = -200;               //撞到人扣的分数
    public const int JUMP_MAN_REDUCE_SCORE = -200;              //撞到跳跳人扣的分数
    public const string SCENE_LOCK_TIP = "YOU  CAN  ALSO  USE  $";
    public const float UNLOCK_SCENE_PRICE = 0.99f;                  //开启一个下一个场景的价格(人民币)
    public const int TOTAL_SUGAR_SCORE = 30000;                     //所有糖果加起来完美得分
    public const string FIRST_LEVEL_NAME = "0_A";
    public const int FIRST_LEVEL_SPEED = 100;
    public const int FIRST_LEVEL_SUGAR = 32;                        //第一关得糖果数
    public const string CAR_NAME = "Car";
    public const float CIRCLE_SPEED = 50f;
    public const string SCENE = "Scene";
    public const string ORNAMENT = "Ornament";
    public const string PROP = "Props";
    /// <summary>
    /// 854 by 480 gives an aspect ratio of about 854 / 480 ≈ 1.78.
    /// </summary>
    public const float SCR_WIDTH = 854f;
    public const float SCR_HEIGHT = 480f;
    public const string BODY_NAME = "Body";
    public const string START_SCENE = "Start";
    public const string END_SCENE   = "End";
    /// <summary>
    /// These two paths end with "/" so a name can be appended directly, while the INFO_*_PATH
    /// values below have no trailing slash and name an asset rather than a folder.
    /// </summary>
    public const string ORNAMENT_PATH = "Ornament/";
    public const string PROP_PATH = "Props/";
    public const string INFO_SCENE_PATH    = "Data/Scene/Scene";
    public const string INFO_ORNAMENT_PATH = "Data/Ornament/Ornament";
    public const string INFO_PROP_PATH     = "Data/Prop/Props";
    public const string SNOW_BALL_PATH = "Props/SnowBall";
    public const string BOTTLE_PATH = "Props/Bottle";
    public const string TOMATO_EFFECT = "Effect/TomatoBomb";     //番茄炸弹特效
    #endregion

    /// <summary>
    /// The private constructor blocks instantiation; with sealed, the class cannot be created or
    /// derived from, so only its static members are used.
    /// </summary>
    private Global()
    {
    }

    public static bool firstLoading = true;
    //记录BOSS场景和装饰物的场景，用来在Boss退出后清空
    public const string BOSS1_SCENE = "Scenes/Scene1/Road1_1";
    public const string BOSS1_ORNA = "Scenes/Scene1/Ornament/Orna1_1";
    
    public const string BOSS2_SCENE = "Scenes/Scene2/Road2_1";
    public const string BOSS2_ORNA = "Scenes/Scene2/Ornament/Orna2_1";
    
    public const string BOSS3_SCENE = "Scenes/Scene3/Road3_1";
    public const string BOSS3_ORNA = "Scenes/Scene3/Ornament/Orna3_1";  
    
    public const string LEVEL_NAME = "lv";       //真实在PlayerPrefs后加0,1,2分别关卡1,2,3
    
    public const string SOUND = "sound";       //音效(枚举意义0关1开)
    public const string MUSIC = "music";       //音乐(枚举意义0关1开)
    
    /// <summary>
    /// The levels rise from 0 to 2, so ordered comparisons such as PF_LV &gt;= PL_NORMAL work.
    /// PF_LV starts at -1, below all three, which marks that no level has been chosen yet.
    /// </summary>
    public const int PL_LOW          = 0;       //性能低
    public const int PL_NORMAL       = 1;       //中
    public const int PL_HIGH         = 2;       //高
    
    public const string LAYER_UI_EFFECT = "GameEffect";         //UI特效Layer
    public const int    STOP_CAR_STATE_TIME = 100;              //计时器，小于这个时间车静止
                                                                //进度条摄像机Y
    public const float NORMAL_SPEED_CAMERA_P_Y = 20;
    public const float NORMAL_SPEED_CAMERA_R_X = 18;            //默认速度下摄像机绕X轴转角度
    public const float NORMAL_SPEED_CAMERA_DIS = -45;           //摄像机距人物距离
    
    public const float MEET_BOSS_DIS = 350f;                     //遇Boss距离



    /// <summary>
    /// 场景名称
    /// </summary>
    public const string SELECT_LEVEL_SCENE         = "SelectLevelUI";
    public const string MAIN_MENU_SCENE            = "MainMenuUI";
    public const string SHOP_SCENE                 = "Shop";            //商店
    public const string SELECT_CAR_SCENE           = "SelectCarUI";
    public const string GAME_SCENE                 = "Game";
    /// <summary>
    /// This field is mutable and static, so it starts as MAIN_MENU_SCENE and then keeps whatever
    /// scene name was last assigned, even across scene loads.
    /// </summary>
    public static string shopFromScene             = MAIN_MENU_SCENE;  //从那个场景进入商城

    #region 选择关卡变量
    /// <summary>
    /// 5 columns × 2 rows gives 10 level slots per grid.
    /// </summary>
    public const int LEVEL_COLUMN      = 5;                     //关卡列数
    public const int LEVEL_ROW         = 2;                     //关卡行数
    /// <summary>
    /// The 4 here matches the four entries of LEVEL_PATH, SCENE_NEED_STAR, SCENE_NEED_GOLD and
    /// UNLOCK_SCENE_TIME.
    /// </summary>
    public const int TOTAL_LEVEL       = 4;                     //总场景数
    //各关糖果个数
    public static readonly int[] LEVEL_SUGAR_COUNT =  {
36,34,30,32,35,30,34,36,35,31,32,31,36,37,39,33,40,33,32,38,45,39,44,39,33,45,39,
42,34,37,43,40,36,36,45,39,42,40,37,43,34,36,36,45,39
    };
    #endregion
    #region 游戏特效名称
    public const string BOMB_EFFECT        = "BombEffect";            //必杀技炸弹特效
    public const string BOSS1_FIRE         = "Boss1Fire";            //Boss1主动发射光
    /// <summary>
    /// Nothing in this class resets distance or score, so whatever starts a run must set them back
    /// to zero.
    /// </summary>
    public static float distance = 0f;                              //监控每次游戏的距离
    public static float score = 0f;                                 //监控每次游戏的得分
    /// <summary>
    /// Adds a signed amount to the float score and clamps only the lower end. For example, a score
    /// of 150 with value -200 gives -50, which is raised to 0. There is no upper limit.
    /// </summary>
    public static void updateScore(int value)
    {
        score += value;
        if (score < 0)
		{
            score = 0;
        }
    }
    #endregion
    #region 车的变量
    /// <summary>
    /// Six cars matches the six entries in CAR_LIFE, CAR_GOLD_PRICE, CAR_SKILL_DETAIL,
    /// CAR_SKILL1_ID and CAR_SKILL2_ID. Three weapons matches the three entries in each WEAPON_*
    /// array and in SHOOT_INTERVAL.
    /// </summary>
    public const int     TOTAL_CAR = 6;                       //角色总数
    public const int     TOTAL_WEAPON = 3;                    //武器总数
    public const int     TOTAL_WEAPON_LEVEL = 5;              //每种武器有5种等级
    
    public const float    BULLET_SPEED = 150.0f;              //子弹速度
    public const string  BULLET_NAME = "Bullet";              //子弹名
    public const string  MISSILE_NAME = "Missile";              //导弹名
    /// <summary>
    /// Unlike the constants around it, this is a static field, so its value can be changed at
    /// runtime.
    /// </summary>
    public static float RAINBOW_CAR_Y = 1000f;
    #endregion
    
    #region 各Boss血量
    /// <summary>
    /// Each scene index from 0 to 3 has two values, and in every pair the second is higher: 60/100,
    /// 80/150, 280/400 and 350/500.
    /// </summary>
    public const int     BOSS_0_4_BLOOD = 60;                   //饼干妖怪每人头血60
    public const int     BOSS_0_9_BLOOD = 100;                   //大嘴怪每人头血100
    public const int     BOSS_1_4_BLOOD = 80;                   //饼干妖怪(全装饰物)每人头血80
    public const int     BOSS_1_9_BLOOD = 150;                   //大嘴怪(全装饰物)每人头血150
    public const int     BOSS_2_4_BLOOD = 280;                  //饼干妖怪(全装饰物)每人头血280
    public const int     BOSS_2_9_BLOOD = 400;                  //大嘴怪(全装饰物)每人头血400
    public const int     BOSS_3_4_BLOOD = 350;                   //饼干妖怪每人头血350
    public const int     BOSS_3_9_BLOOD = 500;                   //大嘴怪每人头血500
    #endregion
    
    #region 购买对话框
    public const float    MAGNET_TIME = 5f;                     //吸铁石获得内持续时间(未购买内购)
    public const float    SHIELD_TIME = 5f;                     //保护壁持续时间(秒)
    #endregion
    #region 提示对话框
    public const int TOTAL_TIP_NUM     = 7;                     //总提示数
    /// <summary>
    /// Each of these three price arrays has three entries, the same length as the count arrays
    /// under the item-purchase region.
    /// </summary>
    public static int[] MAGNET_PRICE = new int[]{-446432,-445232,-443732};
    public static int[] SHIELD_PRICE = new int[]{-445932,-442732,-438732};
    public static int[] MISSILE_PRICE = new int[]{-445732,-441732,-436732};
    #endregion

    #region 幸运转盘
    public const int     SLOT_ONE_PRICE = -445732;                  //幸运转盘抽一次的价格
    public const int     SLOT_TEN_PRICE = -437232;                  //幸运转盘抽10次的价格
    /// <summary>
    /// Five gift bags matches BUY_GIFT_BAG_1 to BUY_GIFT_BAG_5, whose ids run from 0 to 4.
    /// </summary>
    public const int     TOTAL_GIFT_BAG = 5;                        //礼包总数
    public const string CHANGE_EFFECT = "Effect/ChangeEffect";  //变身特效
    #endregion

    #region 购买道具
    /// <summary>
    /// The three count arrays hold the same numbers, but each is a separate new array, so writing
    /// to one element does not affect the others.
    /// </summary>
    public static int[]  MAGNET_COUNT = new int[]{-446731,-446727,-446722};
    public static int[]  SHIELD_COUNT = new int[]{-446731,-446727,-446722};
    public static int[]  MISSILE_COUNT = new int[]{-446731,-446727,-446722};
    public static int[]  LEVEL_SUCCESS_GOLD = new int[]{100, 200, 500};
    public const int     BOX_OPEN_PRICE = -446432;         //开箱子的价格
    public const int     REVIVE_PRICE = -446232;           //复活价格
    public const int     FREE_LOTTERY_STAR = 8;            //拿8个星星换一次免费抽奖
    #endregion
    /// <summary>
    /// 5 equals the largest value in CAR_LIFE, whose entries range from 3 to 5.
    /// </summary>
    public const int TOTAL_LIFE = 5;                //总生命个数
    public const string LISTENER_NAME = "UnityListener"; //接受回调的名字
    #region 计费点ID

    /// <summary>
    /// The twelve ids run from 0 to 11 without gaps, the same range as the indices of billingIds.
    /// Used as an index, BUY_ALLCAR_SKILL (10) would pick "012" and BUY_SUPER_REVIVE (11) would
    /// pick "017".
    /// </summary>
    public const int BUY_GIFT_BAG_1 = 0;          //礼包1
    public const int BUY_GIFT_BAG_2 = 1;          //礼包2
    public const int BUY_GIFT_BAG_3 = 2;          //礼包3
    public const int BUY_GIFT_BAG_4 = 3;          //礼包4
    public const int BUY_GIFT_BAG_5 = 4;          //礼包5
    public const int BUY_GOLD_1 = 5;              //金币1
    public const int BUY_GOLD_2 = 6;              //金币2
    public const int BUY_GOLD_3 = 7;              //金币3
    public const int BUY_GOLD_4 = 8;              //金币4
    public const int BUY_VIP = 9;                 //vip
    public const int BUY_ALLCAR_SKILL = 10;       //全车属性
    public const int BUY_SUPER_REVIVE = 11;        //豪华复活

    /// <summary>
    /// The members take the values 0, 1 and 2 in order, so reordering them changes every stored or
    /// compared number.
    /// </summary>
    public enum PlatForm
    {
        CMCC = 0,
        Unicom,
        Telcom,
    }

    #endregion
    
    
    #region 选择角色界面变量
    /// <summary>
    /// readonly only fixes which array the field refers to; the array elements can still be
    /// overwritten.
    /// </summary>
    public static readonly int[] BANK_GOLD = new int[]{-436732, -409232, -374732};   //银行金币的价格
    /// <summary>
    /// The first price, 0.99, is the same as UNLOCK_SCENE_PRICE.
    /// </summary>
    public static readonly float[]  BANK_PRICE = new float[]{0.99f, 4.99f, 9.99f};   //银行金币的价格
    public static readonly int[]  CAR_LIFE = new int[]{3, 3, 4, 4, 5, 5};    //各角色生命数
    /// <summary>
    /// These Color fields are static and not readonly, so any script can replace them. Each
    /// component is an RGBA value from 0 to 1, and an alpha of 1 makes the colour opaque.
    /// </summary>
    public static Color CUR_CAR_POINT = Color.white;              //当前角色指示图标颜色
    public static Color UNLOCKED_CAR_POINT = new Color(0.55f, 0.8f, 0.37f, 1);     //已经解锁角色指示图标颜色
    public static Color LOCKED_CAR_POINT = new Color(0.78f, 0.235f, 0.235f, 1);    //未解锁角色指示图标颜色
    public static readonly int[] WEAPON_GOLD_PRICE = new int[]{-446732, -406732, -146732};   //武器开启价格
    public static readonly int[] WEAPON_UPGRADE_PRICE = new int[]{-441732, -386732, -346732}; //武器升级价格
    /// <summary>
    /// Unlike the readonly arrays nearby, both damage arrays can be replaced whole, not only
    /// changed element by element.
    /// </summary>
    public static float[] WEAPON_DAMAGE = new float[]{0.4f, 1.5f, 5f};        //武器威力
    public static float[] WEAPON_UPGRADE_DAMAGE = new float[]{0.2f, 1f, 3f};   //武器每级的威力
    /// <summary>
    /// An interval of 0.2 seconds means 1 / 0.2 = 5 shots per second for the first weapon, and 1
    /// shot per second for the third.
    /// </summary>
    public static readonly float[] SHOOT_INTERVAL = new float[]{0.2f, 0.5f, 1f};           //武器攻击间隔
    public static readonly int[] CAR_GOLD_PRICE = new int[]{-446732, -443732, -438732, -426732, -396732, -346732};   //各小车的价格
    #endregion

    #region 选择充值金币界面
    /// <summary>
    /// Only the first string uses @, and it contains no backslashes, so that has no effect on it.
    /// In the other strings "\n" is a real line break, so those descriptions show as two lines.
    /// </summary>
    public static readonly string[] CAR_SKILL_DETAIL = new string[]{@"STANDARD  CANDY  CAR", "GET  EXTRA  10%  MONEY", "DESTROY  OBJECT  WILL\nEXTRALY  GET  50%  SCORES", "DO  NOT  FAINT  WHEN\nEATING  BANANA  SKIN", 
        "EACH  DESTROY  TO  PLAYER\nIS  FIXED  AS  1  POINT", "THE  GAME  ITSELF\nBRINGS  A  FREE  SHIELD"};       //各车属性详细
    public static string buySuccessTip = string.Empty;
    public static string buyFailedTip = string.Empty;
    #endregion
    
    #region 音乐音效宏
    /// <summary>
    /// GAME_SOUND and GameSound are separate enums with some of the same member names, so their
    /// values cannot be swapped with a cast. Members after Click are numbered implicitly, so
    /// inserting one in the middle shifts every later value.
    /// </summary>
    public enum GAME_SOUND
    {
        Click = 0,
        Buy,
        Weapon1,
        Weapon2,
        Weapon3,
        GameComplete,
        GameFailed,
        Coin,
        GO321,
        Balloon,
        Explode,
        Go,
        Star1,
        Star2,
        Star3,
        ShieldBreak,
        SlotWin,
        Hurt,
        Dizzy,
        OtherProp,
        BigMouthDie,
        CookieDie,
        BigMouthThrow,
        BigMouthSpeak,
        CookieSpeak,
        Jump,
        CookieThrow,
        Laugh,
        SpeedLine,
    }
    
    /// <summary>
    /// This enum has a single member, GameMusic, whose value is 0.
    /// </summary>
    public enum GameMusic{
        GameMusic
    }
    
    /// <summary>
    /// The values run from 0 to 44 in declaration order. Adding or removing a member anywhere but
    /// at the end renumbers all the members after it.
    /// </summary>
    public enum GameSound
    {
        Click = 0,
        GoldBuyClick,
        OpenForm,
        HelpBuyPropDlg,
        Ready321,
        BilliardsDown,
        Boss1Bullet,
        Boss1Fire,
        BossDie,
        Coin,
        Failed,
        ForkDown,
        Go,
        ObstacleDie,
        ObstacleHurt,
        Pencil,
        PlayerDie,
        PlayerHurt,
        RainbowWhite,
        Ring,
        SpeedLine,
        Success,
        Weapon1,
        Weapon2,
        Weapon3,
        OtherProp,
        Change,
        SnowBallRun,
        Battery,
        Boss2Ball,
        Boss3Ball,
        Boss3Laser,
        DoorOpen,
        GateOpen,
        Gum,
        Star,
        Switch,
        MagnetClick,
        ShieldClick,
        Boss4Wind,
        Boss4Wood,
        DragonAttack,
        DragonMove,
        NutDown,
        Stone,
    }
    
    public enum SELECT_LEVEL_SOUND
    {
        Click = 0,
        Buy,
    }
    
    public enum SelectLevelSound
    {
        Click = 0,
        GoldBuyClick,
        OpenForm,
        LotteryReward,
        LotteryRun,
        HelpBuyPropDlg,
    }
    
    public enum MAIN_MENU_SOUND
    {
        Click = 0,
        Buy,
        Exit,
    }
    
    public enum MainMenuSound
    {
        Click = 0,
        GoldBuyClick,
        OpenForm,
    }
    
    public enum MainMenuMusic
    {
        Bg = 0
    }
    
    public enum SHOP_SOUND
    {
        Click = 0,
        Buy,
        SlotWin,
    }
    
    public enum SelectLevelMusic
    {
        Bg = 0,
    }
    
    public enum SelectCarMusic
    {
        Bg = 0
    }
    
    public enum SelectCarSound
    {
        Click = 0,
        GoldBuyClick,
        OpenForm,
        LotteryReward,
        LotteryRun,
        WeaponClick,
        CarDown,
        BuyCar,
        WeaponUpgrade,
    }
    #endregion
    #region 任务类型
    /// <summary>
    /// The values run from 0 to 6 in declaration order.
    /// </summary>
    public enum TASK_TYPE
    {
        CollectSugar  = 0,      //收集糖果
        ArriveEnd,              //某时间内到达终点
        KillCookie,             //杀死饼干妖
        CollectCup,             //收集某颜色杯子
        InTime,                 //达到某速度(现在等同于ArriveEnd)
        AtLeast3Life,           //完成后至少剩3条命
        KillBigMouth,            //杀掉大嘴
    }
    #endregion
    #region 提示类型
    /// <summary>
    /// The values are implicit from 0, so Boss4 is 6 here while in BossType it is 3. The two enums
    /// cannot be converted with a plain cast.
    /// </summary>
    public enum TaskType
    {
        Boss1,                   //饼干妖怪
        Boss2,                   //大嘴怪
        Boss3,                   //冰激凌大盗
        Life,                    //加血
        Ring,                    //拿环
        ArriveEnd,               //某时间内到达终点
        Boss4,                   //恶龙
        Letter,                  //拿到FBK
    }
    #endregion
    
    #region Boss战赠送金币
    /// <summary>
    /// The table has 60 entries: 4 of 90, 8 of 95 and 48 of 100.
    /// </summary>
    public static int[] LEVEL_CAR_SPEED = new int[]{
        90,90,90,90,			//100%检查
        95,95,95,95,95,95,95,95,//65%检查
        100,100,100,100,100,100,100,100,
        100,100,100,100,100,100,100,100,
        100,100,100,100,100,100,100,100,
        100,100,100,100,100,100,100,100,
        100,100,100,100,100,100,100,100,
        100,100,100,100,100,100,100,100,
    };
    #endregion
    #region 世界方向向量
    /// <summary>
    /// Vector3 is a struct, so these fields hold copies and assigning to them never changes
    /// Vector3.up and the others. Because they are not readonly, though, any script can overwrite
    /// these copies.
    /// </summary>
    public static Vector3 VECTOR_UP = Vector3.up;                              //向上
    public static Vector3 VECTOR_DOWN = Vector3.down;                               //向下
    public static Vector3 VECTOR_LEFT = Vector3.left;                               //向左
    public static Vector3 VECTOR_RIGHT = Vector3.right;                              //向右
    public static Vector3 VECTOR_FORWARD = Vector3.forward;                              //向前
    public static Vector3 VECTOR_BACK = Vector3.back;                                 //向后
    public static Vector3 VECTOR_ONE = Vector3.one;                                  //向量全1
    public static Vector3 VECTOR_ZERO = Vector3.zero;                                 //向量全0
    #endregion
    
    #region 角色动画及状态
    
    //角色动画类型
    public enum CAR_ANIM
    {
        /// <summary>
        /// Members are numbered from 0, so Down is 0 and Shake is 1.
        /// </summary>
        Down = 0,                           //车子下落
        Shake,                              //车子摇晃
    }
    
    //武器动画类型
    public enum WEAPON_ANIM
    {
        Shoot = 0,                         //武器发射子弹
    }
    #endregion
    
    //商城购买计费id数组
    public static string [] billingIds = {"001", "002", "003", "004", "005", "006", "007", "008", "009", "010", "012", "017"};
     
	//买的东西是否重复购买
	public static bool[] billingIsRepeat = {false, true, true, true, false, true,true,true,true,true,false,false,false,false,false,false,true};

    /// <summary>
    /// This array has three entries, at indices 0 to 2.
    /// </summary>
    public static string[] BOSS_BULLET = new string[]{"Boss1Bullet","Boss2Bullet","Boss3Bullet"};    //各Boss发射的子弹
    #region 车的技能
    /// <summary>
    /// RandTool numbers Magnet as 5 and Shield as 4, while PropId numbers them 0 and 1. Converting
    /// between the two enums therefore needs an explicit mapping, not a cast.
    /// </summary>
    public enum RandTool
    {
        SnowBall  = 0,                         //雪球
        ChangeBig,                             //变大
        ChangeSmall,                           //变小
        Missile,                               //导弹
        Shield,                                //护盾
        Magnet                                 //吸铁石
    }
    
    public enum PropId
    {
        Magnet = 0,                             //吸铁石
        Shield,                                 //保护壁
        Missile,                                //导弹
    }
    /// <summary>
    /// Every value lies between 0 and 9, the range of CarSkill's members. For example,
    /// (CarSkill)CAR_SKILL1_ID[1] gives ExtraGoldPer10, and (CarSkill)CAR_SKILL2_ID[1] gives
    /// FreeShield.
    /// </summary>
    public static int[] CAR_SKILL1_ID = new int[]{0,5,6,8,7,9};
    public static int[] CAR_SKILL2_ID = new int[]{1,2,3,4,3,3};         //读真实车技能列表时id取后2位
	//角色车技能
    public enum CarSkill
    {
        NoSkill    = 0,                     //无
        MagnetTimeX2,                   //吸铁石时间为2倍(5秒)[140元]
        FreeShield,                     //免费获得一个保护壁[80元]
        FixHurt1,                       //被打血掉时只扣1血[30元]
        FreeMagnet,                     //免费获得一个吸铁石[80元]
        ShieldTimeX2,                   //保护壁时间为2倍(5秒)[80]
        ExtraGoldPer10,                 //销毁物品时随机获得10%的金币(10节点1金币，20节点1金币)[140]
        ExtraGoldPer20,                 //销毁物品时随机获得20%的金币(10节点1金币，20节点2金币)[280]
        SuperMagnet,                    //所有道具都产生吸铁石效果(放大体积3倍)[340]
        MagnetTimeNoLimit,              //吸铁石的持续时间增加一倍(5秒)[180]
    }
    #endregion
    #region 场景类型
    /// <summary>
    /// Unlike the const effect paths above, this is a mutable static string.
    /// </summary>
    public static string BOX_EFFECT = "Effect/BoxEfeect"; //开宝箱时的特效
    #endregion
    #region 关卡信息
    /// <summary>
    /// Index 0 gives "Scenes/Scene1/", so a file name can be appended with no extra separator. The
    /// four entries match TOTAL_LEVEL.
    /// </summary>
    public static string[] LEVEL_PATH = new string[]{"Scenes/Scene1/",
                                                     "Scenes/Scene2/",
                                                     "Scenes/Scene3/",                                       //路径一定要以路径分隔斧"/"结尾
                                                     "Scenes/Scene4/"
                                                    };
    #endregion
    
    #region 游戏资源名字
    //开启一个关卡需要多少颗星
    public static int[] SCENE_NEED_STAR = new int[]{-446732,-446712,-446672,-446642};
    /// <summary>
    /// Like SCENE_NEED_STAR and UNLOCK_SCENE_TIME, this array has four entries, one for each
    /// LEVEL_PATH entry.
    /// </summary>
    public static int[] SCENE_NEED_GOLD = new int[]{-446732,-436732,-396732,-346732}; //开启场景需要的金币数
    /// <summary>
    /// Index n holds n × 86400, so the first entry is 0.
    /// </summary>
    public static int[] UNLOCK_SCENE_TIME = new int[]{0, 86400, 172800, 259200};    //解锁场景所需时间
    /// <summary>
    /// -1 is below PL_LOW and means no level has been chosen yet. CheckPerformanceLevel replaces it
    /// only while it stays negative.
    /// </summary>
    public static int PF_LV = -1;                                  //游戏性能等级
                                                                    /// <summary>
    /// 检查机器的性能等级
    /// </summary>
    public static void CheckPerformanceLevel()
    {
        // Every branch below sets PF_LV to 0, 1 or 2, so after one call the check fails and later
        // calls do nothing. The check runs again only if PF_LV is set back to a negative value.
        if (Global.PF_LV<0)
            {
                // 根据硬件参数设定游戏性能等级
                string	deviceModel	= UnityEngine.SystemInfo.deviceModel;
                // Unity reports systemMemorySize in megabytes.
                int    totalMemorySize		= UnityEngine.SystemInfo.systemMemorySize;
            
                // iPhone
                if (deviceModel.Contains("iPhone")||deviceModel.Contains("iPod")||deviceModel.Contains("iPad")) {
                    if (totalMemorySize <= 512) {
                        PF_LV	    = Global.PL_NORMAL;
                    }else{
                        PF_LV	    = Global.PL_HIGH;
                    }
                // others
                }else{
                    // Single Core CPU
                    if (UnityEngine.SystemInfo.processorCount <= 1) {
                        if (totalMemorySize <= 300) {
                            PF_LV	= Global.PL_LOW;
                        } else if (totalMemorySize <= 600) {
                            PF_LV	= Global.PL_NORMAL;
                        }else {
                            PF_LV	= Global.PL_HIGH;
                        }
                    // Multi Core CPU
                    }else {
                        PF_LV	= Global.PL_HIGH;
                    }
                }
            }
    }
    
    
    public static readonly Vector3 HELP_SCALE = new Vector3(205f, 164f, 1f);
    /// <summary>
    /// The table has 16 entries, and each is either 0 or 1.
    /// </summary>
    public static readonly int[] HELP_ICON_FRAME = new int[]{0, 1, 0, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 0, 1};
    //新手指引界面
    public static readonly string[] FIRST_HELP_TITLE = new string[]{"CONTROL  CAR  BY  FINGER", "CONTROL  CAR  BY  GRAVITY"};
    //显示新手指引界面的时间
    public static float SHOW_FIRST_HELP_TIME = 8f;
    public static bool showPrice = true;
    /// <summary>
    /// The explicit values 0 to 3 are the same numbers the compiler would assign by default. They
    /// still differ from TaskType, where Boss4 is 6.
    /// </summary>
    public enum BossType{
        Boss1 = 0,
        Boss2 = 1,
        Boss3 = 2,
        Boss4 = 3,
    };
    #endregion
}
#endregion
