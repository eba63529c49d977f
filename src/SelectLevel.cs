/*
 * Drives the level-selection screen. It shows a horizontal strip of pages clamped to big levels 0
 * to 3, each with ten LevelItem buttons named "big_sub", plus lock overlays for gold-bought
 * scenes, an unlock countdown and gold and star counters. Awake caches UI references, the drag
 * rectangle and the task table. Start builds the items, runs the progress-marker animation and
 * registers SelectLevelMediator. Update handles dragging and the countdown, and OnClick turns
 * button names into page moves, purchases or Facade notifications. The static curBigLevel,
 * curSubLevel, taskIds and taskNums pass the chosen level and its three star tasks to other code.
 */
using System;
using System.Collections.Generic;
using LitJson;
using MobileEngine.Patterns;
using UnityEngine;
using MobileEngine.Interfaces;

public class SelectLevel : MonoBehaviour
{
    /// <summary>
    /// Sentinel switch label. OnClick replaces every clicked name of the form "digit…_x" with this
    /// value, so all level buttons share one case.
    /// </summary>
    private const string LEVEL_ITEM_NAME = "123";
    /// <summary>
    /// Static and shared with LevelItem: the page shown and, after a pick, the chosen big and sub
    /// level.
    /// </summary>
    public static int curBigLevel = 0;
    public static int curSubLevel = 0;
    public Transform scrollLevel;
    public Transform effect;
    public Transform[] levelTipPath;
    public bool clearData = false;
    /// <summary>
    /// While dragging this holds the pointer position of the previous frame, not the original press
    /// position.
    /// </summary>
    private Vector3 mouseDownPos = Vector3.zero;
    private Vector3 mouseMoveDis = Vector3.zero;
    private bool mouseDown = false;
    private Transform leftBtn;
    private Transform rightBtn;
    /// <summary>
    /// Target local x of scrollLevel for each page. Page i sits at -1280*i, so page 2 is at -2560.
    /// </summary>
    private float[] levelsPosX = new float[Global.TOTAL_LEVEL];
    /// <summary>
    /// Screen-pixel bounds of scrollLevel's collider, centred on screen. A press outside them
    /// starts no drag.
    /// </summary>
    private float mouseMinY;
    private float mouseMaxY;
    private float mouseMinX;
    private float mouseMaxX;
    private float btnMoveX = 0.6f;
    /// <summary>
    /// Signed drag total since the press; a positive value means the pointer moved left. Both
    /// checkPage and the level-click guard compare its size with scrollMinDisX.
    /// </summary>
    private float scrollDis = 0;
    /// <summary>
    /// Ten items per page, indexed [big, sub].
    /// </summary>
    private LevelItem[,] items = new LevelItem[Global.TOTAL_LEVEL, 10];
    private float scrollMinDisX = 5f;
    /// <summary>
    /// Keeps OnClick inactive until the marker animation or the short delay in initLevels has
    /// finished.
    /// </summary>
    private bool initComplete = false;
    private UILabel goldNum;
    private Transform sceneLockObj = null;
    private UILabel starNum;
    /// <summary>
    /// Ids and target counts of the three star tasks of the selected level, slot 0 for star1.
    /// updateTaskData fills them.
    /// </summary>
    public static int[] taskIds = new int[3];
    public static int[] taskNums = new int[3];
    /// <summary>
    /// Static, so the Data/Task asset is parsed once and kept for later loads of this screen.
    /// </summary>
    private static List<JsonData> taskDatas = null;
    private Transform levelTip;
    private Transform levelEffect;
    private UILabel countDownLabel;
    /// <summary>
    /// Seconds left until the counting-down scene unlocks. It is read only while countDownLabel is
    /// set.
    /// </summary>
    private float countDownTime = -1f;

    private void Awake()
    {
        LocalDB.Init();
        Transform root = transform;
        leftBtn = root.Find("Left");
        rightBtn = root.Find("Right");
        goldNum = root.Find("Coin/Text").GetComponent<UILabel>();
        Vector3 size = scrollLevel.GetComponent<BoxCollider>().size;
        // The collider size is in design units. Centring it and multiplying by the scale gives
        // pixels: for a width of 1280, a collider 1000 wide and scale 1, x runs from 140 to 1140.
        mouseMinX = (Global.SCR_WIDTH - size.x) * 0.5f * LocalDB.scaleX;
        mouseMaxX = Global.SCR_WIDTH * LocalDB.scaleX - mouseMinX;
        mouseMinY = (Global.SCR_HEIGHT - size.y) * 0.5f * LocalDB.scaleY;
        mouseMaxY = Global.SCR_HEIGHT * LocalDB.scaleY - mouseMinY;
        sceneLockObj = scrollLevel.Find("Lock");
        sceneLockObj.gameObject.SetActive(true);
        starNum = root.Find("Lottery/Star").GetComponent<UILabel>();
        // A negative countDownSceneId means no scene is counting down, so Update skips the timer.
        if (LocalDB.countDownSceneId < 0)
        {
            countDownLabel = null;
        }
        else
        {
            countDownLabel = sceneLockObj.Find("Level" + LocalDB.countDownSceneId).Find("Countdown/Time").GetComponent<UILabel>();
            countDownLabel.transform.parent.gameObject.SetActive(true);
            // Remaining time is the unlock duration for the furthest big level minus the Unix
            // seconds elapsed since unlockSceneStartTime. A duration of 3600 started 600 seconds
            // ago leaves 3000.
            countDownTime = Global.UNLOCK_SCENE_TIME[LocalDB.maxBigLevel] - ((int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds - LocalDB.unlockSceneStartTime);
        }
        if (taskDatas == null)
        {
            // If the asset is missing, the as-cast yields null and reading text throws.
            taskDatas = JsonMapper.ToObject<List<JsonData>>((Resources.Load("Data/Task") as TextAsset).text);
        }
        initComplete = false;
    }

    private void Start()
    {
        // Reset again before initLevels, which sets it back to true only from its tween or timer
        // callback.
        initComplete = false;
        initLevels();
        if (!LocalDB.musicOff)
        {
            AudioPlayer.instance.playMusic((int)Global.SelectLevelMusic.Bg);
        }
        Facade.Instance.RegisterMediator(new SelectLevelMediator(this));
    }

    private void Update()
    {
        updateDrag();
        if (countDownLabel != null)
        {
            countDownTime -= Time.deltaTime;
            // Once the time passes zero, the label is dropped so this branch runs only once.
            // LocalDB then records the unlock and the lock overlays are refreshed.
            if (countDownTime < 0)
            {
                countDownLabel = null;
                LocalDB.unlockSceneTimeOver();
                updateSceneState();
            }
            else
            {
                string countDownStr = string.Empty;
                // Builds zero-padded HH:MM:SS. For example, 3725.4 seconds gives 01:02:05, and
                // hours of 100 or more just print more digits.
                int hour = (int)(countDownTime / 3600);
                if (hour < 10)
                {
                    countDownStr += "0" + hour + ":";
                }
                else
                {
                    countDownStr += hour + ":";
                }
                int min = (int)((countDownTime % 3600) / 60);
                if (min < 10)
                {
                    countDownStr += "0" + min + ":";
                }
                else
                {
                    countDownStr += min + ":";
                }
                int second = (int)(countDownTime % 60);
                if (second < 10)
                {
                    countDownStr += "0" + second;
                }
                else
                {
                    countDownStr += second;
                }
                countDownLabel.text = countDownStr;
            }
        }
    }

    private void updateDrag()
    {
        // Dragging is ignored while any popup is showing.
        if (BasePopupUI.HasUIShow()) return;

        Vector3 mousePos = Input.mousePosition;
        if (mouseDown)
        {
            // This is the delta since the previous frame. mouseDownPos then moves forward, so
            // each frame applies only the new movement.
            mouseMoveDis = mouseDownPos - mousePos;
            mouseDownPos = mousePos;
            // On the first page a rightward drag (negative delta), and on the last page a leftward
            // one, ends the drag at once and snaps via checkPage, so the strip can't be pulled
            // past its ends.
            if (mouseMoveDis.x < 0 && curBigLevel <= 0)
            {
                mouseDown = false;
                checkPage();
                return;
            }
            else if (mouseMoveDis.x > 0 && curBigLevel >= 3)
            {
                mouseDown = false;
                checkPage();
                return;
            }
            setPos(mouseMoveDis.x);
            // Release is tested after the move, so the last frame's movement is still applied
            // before snapping.
            if (Input.GetMouseButtonUp(0))
            {
                mouseDown = false;
                checkPage();
            }
        }
        else if (Input.GetMouseButtonDown(0) && mousePos.x > mouseMinX && mousePos.x < mouseMaxX
            && mousePos.y > mouseMinY && mousePos.y < mouseMaxY)
        {
            // scrollDis restarts at every press. OnClick reads it too, so a level click that ends
            // a swipe is ignored.
            mouseDown = true;
            mouseDownPos = mousePos;
            scrollDis = 0;
        }
    }

    public void Show()
    {
        // Jumps without animation to the page of the furthest big level reached.
        curBigLevel = LocalDB.maxBigLevel;
        setPage(curBigLevel);
        updateGold();
        updateSceneState();
        // Opens the lottery automatically once totalStar reaches the next threshold,
        // freeLotteryIdx * FREE_LOTTERY_STAR.
        if (LocalDB.totalStar >= LocalDB.freeLotteryIdx * Global.FREE_LOTTERY_STAR)
        {
            LotteryDlg.fromId = 1;
            Facade.Instance.SendNotification(UINotificationDefine.EVENT_LOTTERY);
        }
        enabled = true;
    }

    /// <summary>
    /// Builds the item grid. If the marker lags the progress, it walks from the level before the
    /// furthest one, through a path point, to the furthest level. Otherwise clicks are enabled
    /// after a 0.3 s delay.
    /// </summary>
    private void initLevels()
    {
        Transform levels = scrollLevel.Find("levels");
        levelTip = levels.Find("LevelIcon");
        levelTip.gameObject.SetActive(true);
        levelEffect = levels.Find("LevelEffect");
        levelEffect.gameObject.SetActive(false);
        int i = 0;
        int j = 0;
        for (; i < Global.TOTAL_LEVEL; i++)
        {
            // Each page is 1280 units wide, so showing page i moves the strip left by 1280*i.
            levelsPosX[i] = 1280 * (-i);
            for (j = 0; j < 10; j++)
            {
                // Each item is found by child name "big_sub", such as "2_7". A missing child
                // passes null to LevelItem, whose init then throws.
                items[i, j] = new LevelItem(levels.Find(i + "_" + j), i, j);
            }
        }
        int levelTipIndex = LocalDB.levelTipIdx;
        // levelTipIdx packs a level as big*10+sub, so 23 means big 2, sub 3.
        int big = levelTipIndex / 10;
        int sub = levelTipIndex % 10;
        levelTip.position = items[big, sub].trans.position;
        // The marker index differs from the packed furthest level only when a new level has been
        // reached since it was last updated, which triggers the walk.
        if (LocalDB.levelTipIdx != LocalDB.maxBigLevel * 10 + LocalDB.maxSubLevel)
        {
            big = LocalDB.maxBigLevel;
            sub = LocalDB.maxSubLevel;
            // The walk starts at the level before the furthest one, wrapping to sub 9 of the
            // previous page. A furthest level of 2_0 starts at 1_9.
            sub--;
            if (sub < 0)
            {
                big--;
                sub = 9;
            }
            // Clamped so the path lookup below stays in range.
            if (LocalDB.levelTipIdx >= levelTipPath.Length) LocalDB.levelTipIdx = levelTipPath.Length - 1;
            levelTip.localPosition = items[big, sub].trans.localPosition;
            // Three chained stages: 0.8 s to the path point, 0.7 s to the furthest level, then 0.7
            // s of the highlight. After that, clicks are enabled and a dialog for that level is
            // requested.
            Go.to(levelTip, 0.8f, new GoTweenConfig().localPosition(levelTipPath[LocalDB.levelTipIdx].localPosition)).setOnCompleteHandler(c =>
            {
                Go.to(levelTip, 0.7f, new GoTweenConfig().localPosition(items[LocalDB.maxBigLevel, LocalDB.maxSubLevel].trans.localPosition)).setOnCompleteHandler(d =>
                {
                    levelEffect.gameObject.SetActive(true);
                    levelEffect.localPosition = items[LocalDB.maxBigLevel, LocalDB.maxSubLevel].trans.localPosition;
                    GameTimer.Start(0.7f, 1, null, () =>
                    {
                        initComplete = true;
                        levelEffect.gameObject.SetActive(false);
                        curBigLevel = LocalDB.maxBigLevel;
                        curSubLevel = LocalDB.maxSubLevel;
                        // Selection and task data are set as if the player had tapped the newly
                        // reached level.
                        LevelItem.clickedItemName = curBigLevel + "_" + curSubLevel;
                        updateTaskData(curBigLevel, curSubLevel);
                        // This runs only when that scene is unlocked. Sub 9 of pages 0 to 2
                        // requests the boss dialog, sub 0 of pages 1 and 2 the stage-unlock
                        // dialog, and any other level the sub-level dialog.
                        if (LocalDB.sceneUnlocked[LocalDB.maxBigLevel])
                        {
                            if ((curBigLevel == 0 && curSubLevel == 9) ||
                                (curBigLevel == 1 && curSubLevel == 9) ||
                                (curBigLevel == 2 && curSubLevel == 9))
                            {
                                Facade.Instance.SendNotification(UINotificationDefine.EVENT_BIGBOSS);
                                return;
                            }
                            else if ((curBigLevel == 1 && curSubLevel == 0) || (curBigLevel == 2 && curSubLevel == 0))
                            {
                                Facade.Instance.SendNotification(UINotificationDefine.EVENT_STAGE_UNLOCK);
                                return;
                            }
                            else
                            {
                                Facade.Instance.SendNotification(UINotificationDefine.EVENT_SUBLEVELDG);
                                return;
                            }
                        }
                    });
                });
            });
            // Called right after the tween is queued, before it runs. The callbacks read the
            // furthest level from LocalDB, not the marker index.
            LocalDB.updateLevelTipIdx();
        }
        else
        {
            GameTimer.Start(0.3f, 1, null, () =>
            {
                initComplete = true;
            });
        }
    }

    public void OnClick()
    {
        // Every button on this screen routes here and is told apart by the clicked object's name.
        // Clicks are dropped while a popup is open or before initLevels has finished.
        if (BasePopupUI.HasUIShow() || !initComplete) return;

        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound((int)Global.SelectLevelSound.Click);
        }
        string currentName = UIEventTrigger.current.name;
        string[] nameArr = currentName.Split(new char[] { '_' });
        // Names such as "3_4", whose first part starts with a digit, count as level items.
        // "Star_1" does not, because 'S' isn't a digit.
        if (nameArr.Length == 2)
        {
            char[] checkIsNum = nameArr[0].ToCharArray();
            if (Char.IsNumber(checkIsNum[0]))
            {
                currentName = LEVEL_ITEM_NAME;
            }
        }
        switch (currentName)
        {
            case "Left":
                // setPage clamps the index, so Left on page 0 stays on page 0.
                setPage(curBigLevel - 1, 0.3f);
                break;
            case "Right":
                setPage(curBigLevel + 1, 0.3f);
                break;
            case "Back":
                SelectCar.showWeapon = false;
                Facade.Instance.SendNotification(UINotificationDefine.EVENT_GOBACK);
                break;
            case LEVEL_ITEM_NAME:
                // A release after more than scrollMinDisX of drag is treated as a swipe, not a
                // tap.
                if (Mathf.Abs(scrollDis) > scrollMinDisX) break;
                int big = Int32.Parse(nameArr[0]);
                int sub = Int32.Parse(nameArr[1]);
                // Clicks on levels of a locked scene do nothing. LevelItem.OnClick further ignores
                // items beyond the furthest level.
                if (LocalDB.sceneUnlocked[big])
                {
                    updateTaskData(big, sub);
                    items[big, sub].OnClick();
                }
                break;
            case "AddCoinBtn":
                Facade.Instance.SendNotification(UINotificationDefine.EVENT_BUYGOLDDLG);
                break;
            case "Lottery":
                LotteryDlg.fromId = 1;
                Facade.Instance.SendNotification(UINotificationDefine.EVENT_LOTTERY);
                break;
            case "Libao":
                GiftBagDlg.curGiftId = LocalDB.curGiftBagId;
                Facade.Instance.SendNotification(UINotificationDefine.EVENT_GIFTDLG);
                break;
            case "BuyScene1":
                // Purchase needs only enough gold. On success the unlock is stored and the
                // counters and lock overlays refresh; otherwise the not-enough-gold dialog is
                // requested.
                if (LocalDB.gold >= Global.SCENE_NEED_GOLD[1])
                {
                    LocalDB.updateSceneUnlocked(1, true);
                    LocalDB.updateGold(-(Global.SCENE_NEED_GOLD[1] - -446732));
                    updateGold();
                    updateSceneState();
                }
                else
                {
                    Facade.Instance.SendNotification(UINotificationDefine.EVENT_NOTENOUGH);
                }
                break;
            case "BuyScene2":
                if (LocalDB.gold >= Global.SCENE_NEED_GOLD[2])
                {
                    LocalDB.updateSceneUnlocked(2, true);
                    LocalDB.updateGold(-(Global.SCENE_NEED_GOLD[2] - -446732));
                    updateGold();
                    updateSceneState();
                }
                else
                {
                    Facade.Instance.SendNotification(UINotificationDefine.EVENT_NOTENOUGH);
                }
                break;
            case "BuyScene3":
                if (LocalDB.gold >= Global.SCENE_NEED_GOLD[3])
                {
                    LocalDB.updateSceneUnlocked(3, true);
                    LocalDB.updateGold(-(Global.SCENE_NEED_GOLD[3] - -446732));
                    updateGold();
                    updateSceneState();
                }
                else
                {
                    Facade.Instance.SendNotification(UINotificationDefine.EVENT_NOTENOUGH);
                }
                break;
        }
    }

    private void setPos(float moveX)
    {
        // The strip moves opposite to the delta while scrollDis accumulates it. A delta of +20
        // (pointer moved left) shifts the strip 20 units left and adds 20 to scrollDis.
        scrollDis += moveX;
        Vector3 scrollLevelPos = scrollLevel.localPosition;
        scrollLevelPos.x += -moveX;
        scrollLevel.localPosition = scrollLevelPos;
    }

    private void checkPage()
    {
        // A drag longer than scrollMinDisX turns one page in its direction. A shorter one snaps to
        // the page whose levelsPosX is nearest the strip's x.
        if (Mathf.Abs(scrollDis) > scrollMinDisX)
        {
            if (scrollDis > 0)
            {
                setPage(curBigLevel + 1, 0.3f);
            }
            else
            {
                setPage(curBigLevel - 1, 0.3f);
            }
        }
        else
        {
            Vector3 posCache = scrollLevel.localPosition;
            // The search starts with the last page's distance from x 0 and page 0 as the default.
            // With pages at 0, -1280, -2560 and -3840, a strip at x -1300 snaps to page 1.
            float minDis = Mathf.Abs(levelsPosX[levelsPosX.Length - 1]);
            int pageIndex = 0;
            float dis = 0;
            for (int i = levelsPosX.Length - 1; i >= 0; i--)
            {
                dis = Mathf.Abs(levelsPosX[i] - posCache.x);
                if (minDis > dis)
                {
                    minDis = dis;
                    pageIndex = i;
                }
            }
            setPage(pageIndex, 0.3f);
        }
    }

    /// <summary>
    /// Stops any running scroll tween first, so a new target doesn't fight an old one. The page is
    /// clamped to 0..3, the arrow on an end page is hidden, and a negative time moves the strip
    /// instantly instead of tweening.
    /// </summary>
    private void setPage(int page, float time = -1)
    {
        Go.killAllTweensWithTarget(scrollLevel);
        leftBtn.gameObject.SetActive(true);
        rightBtn.gameObject.SetActive(true);
        if (page <= 0)
        {
            page = 0;
            leftBtn.gameObject.SetActive(false);
        }
        else if (page >= 3)
        {
            page = 3;
            rightBtn.gameObject.SetActive(false);
        }
        curBigLevel = page;

        Vector3 posCache = scrollLevel.localPosition;
        posCache.x = levelsPosX[page];
        if (time < 0)
        {
            scrollLevel.localPosition = posCache;
        }
        else
        {
            GoKitTweenExtensions.localPositionTo(scrollLevel, time, posCache);
        }
        // Only the effect for the shown page stays active. Page 0 uses Scene_1, and the child
        // count sets how many Scene_n names are looked up.
        for (int i = effect.childCount - 1; i >= 0; i--)
        {
            if (i == page)
            {
                effect.Find("Scene_" + (i + 1)).gameObject.SetActive(true);
            }
            else
            {
                effect.Find("Scene_" + (i + 1)).gameObject.SetActive(false);
            }
        }
    }

    public void Hide()
    {
        items = null;
    }

    public void updateGold()
    {
        goldNum.text = (LocalDB.gold - -446732).ToString();
        // Stars shown against the threshold of the next free lottery.
        starNum.text = LocalDB.totalStar + "/" + LocalDB.freeLotteryIdx * Global.FREE_LOTTERY_STAR;
    }

    /// <summary>
    /// Reads the task entry at big*10+sub, the same packing as levelTipIdx, so big 1, sub 3 is
    /// entry 13. It copies the id and num of star1..star3 into slots 0..2, and does nothing before
    /// Awake has loaded the data.
    /// </summary>
    public static void updateTaskData(int big, int sub)
    {
        if (taskDatas != null)
        {
            int taskIndex = big * 2 * 5 + sub;
            JsonData taskData = taskDatas[taskIndex];
            JsonData taskCache = null;
            for (int i = 1; i < 4; i++)
            {
                taskCache = taskData["star" + i];
                taskIds[i - 1] = Int32.Parse(taskCache["id"].ToString());
                taskNums[i - 1] = Int32.Parse(taskCache["num"].ToString());
            }
        }
    }

    public void updateSceneState()
    {
        // Only scenes 1 to 3 have a lock overlay, named LevelN under Lock. An unlocked scene hides
        // its overlay, and a locked one shows it with its price and star requirement.
        if (LocalDB.sceneUnlocked[1])
        {
            sceneLockObj.Find("Level1").gameObject.SetActive(false);
        }
        else
        {
            Transform levelTrans1 = sceneLockObj.Find("Level1");
            levelTrans1.gameObject.SetActive(true);
            levelTrans1.Find("Price").GetComponent<UILabel>().text = (Global.SCENE_NEED_GOLD[1] - -446732).ToString();
            levelTrans1.Find("Star").GetComponent<UILabel>().text = LocalDB.totalStar + "/" + (Global.SCENE_NEED_STAR[1] - -446732);
        }
        if (LocalDB.sceneUnlocked[2])
        {
            sceneLockObj.Find("Level2").gameObject.SetActive(false);
        }
        else
        {
            Transform levelTrans2 = sceneLockObj.Find("Level2");
            levelTrans2.gameObject.SetActive(true);
            levelTrans2.Find("Price").GetComponent<UILabel>().text = (Global.SCENE_NEED_GOLD[2] - -446732).ToString();
            levelTrans2.Find("Star").GetComponent<UILabel>().text = LocalDB.totalStar + "/" + (Global.SCENE_NEED_STAR[2] - -446732);
        }
        if (LocalDB.sceneUnlocked[3])
        {
            sceneLockObj.Find("Level3").gameObject.SetActive(false);
        }
        else
        {
            Transform levelTrans3 = sceneLockObj.Find("Level3");
            levelTrans3.gameObject.SetActive(true);
            levelTrans3.Find("Price").GetComponent<UILabel>().text = (Global.SCENE_NEED_GOLD[3] - -446732).ToString();
            levelTrans3.Find("Star").GetComponent<UILabel>().text = LocalDB.totalStar + "/" + (Global.SCENE_NEED_STAR[3] - -446732);
        }
    }

    public void paySuccess(int billingId)
    {
        Debug.LogError("PaySuccess, " + billingId);
        // Billing ids 5 to 8 add gold and 9 turns on VIP. Ids 0 to 3 grant a gift bag and advance
        // the gift bag id. Id 4 grants items, gold and car 5, advancing the gift bag id only when
        // 4 is the current bag. Any other id grants nothing but still refreshes and saves.
        switch (billingId)
        {
            case 5:
                LocalDB.updateGold(2000);
                break;
            case 6:
                LocalDB.updateGold(5000);
                break;
            case 7:
                LocalDB.updateGold(10000);
                break;
            case 8:
                LocalDB.updateGold(30000);
                break;
            case 9:
                LocalDB.updateVipState(true);
                break;
            case 0:
                LocalDB.updateMagnet(3);
                LocalDB.updateShield(3);
                LocalDB.updateGold(2000);
                LocalDB.updateGiftBagId();
                break;
            case 1:
                LocalDB.updateMagnet(5);
                LocalDB.updateShield(5);
                LocalDB.updateMissile(5);
                LocalDB.updateGiftBagId();
                break;
            case 2:
                LocalDB.updateMissile(10);
                LocalDB.updateShield(10);
                LocalDB.updateGold(10000);
                LocalDB.updateGiftBagId();
                break;
            case 3:
                LocalDB.updateMissile(20);
                LocalDB.updateMagnet(20);
                LocalDB.updateGold(20000);
                LocalDB.updateGiftBagId();
                break;
            case 4:
                LocalDB.updateMissile(30);
                LocalDB.updateGold(40000);
                LocalDB.updateCarUnlocked(5, true);
                if (LocalDB.curGiftBagId == 4) LocalDB.updateGiftBagId();
                break;
        }
        // Counters refresh through the notification before progress is saved.
        Facade.Instance.SendNotification(UINotificationDefine.EVENT_UPDATENUMS);
        LocalDB.save();
    }

    public void payFailed(int billingId)
    {
        Debug.LogError("PayFailed, " + billingId);
    }
}

/// <summary>
/// One level button. Its constructor derives playable from LocalDB progress once and sets icons,
/// path dots and stars to match. OnClick records the selection and requests the fitting dialog.
/// </summary>
class LevelItem
{
    public bool unlocked = false;
    public static Vector3 initPos = Vector3.zero;
    public static float disX = 0;
    public static float disY = 0;
    /// <summary>
    /// "big_sub" name of the last clicked or newly reached item; it starts at "0_0".
    /// </summary>
    public static string clickedItemName = "0_0";
    public Transform trans;
    private int bigLevel;
    private int subLevel;
    private Transform backLight;
    /// <summary>
    /// Filled star sprites. Their parents are the star slots that are shown or hidden as a group.
    /// </summary>
    private Transform[] winStar = new Transform[3];
    /// <summary>
    /// Path dots leading to this level. It is null when the item has no DianAll child.
    /// </summary>
    private Transform points;

    public LevelItem(Transform trans, int bigLevel, int subLevel)
    {
        this.trans = trans;
        this.bigLevel = bigLevel;
        this.subLevel = subLevel;
        init();
        update();
    }

    private void init()
    {
        backLight = trans.Find("GetIcon");
        points = trans.Find("DianAll");
        int i = 0;
        for (i = winStar.Length - 1; i >= 0; i--)
        {
            // Star n, from 1 to 3, is found at Star_n/Star_n.
            winStar[i] = trans.Find("Star_" + (i + 1) + "/Star_" + (i + 1));
        }
    }

    /// <summary>
    /// Icon_1 marks a playable level and Icon_2 a locked one. The furthest level reached also
    /// lights its back light. Without dots it lights at once. With dots it looks locked for 1.5 s
    /// while the marker walks there, or lights at once when the marker is already on it.
    /// </summary>
    private void update()
    {
        int i = 0;
        bool playable = false;
        int maxSubLevel = LocalDB.maxSubLevel;
        bool playFlashEffect = false;
        // A level is playable up to and including the furthest one reached.
        if (bigLevel < LocalDB.maxBigLevel)
        {
            playable = true;
        }
        else if (bigLevel == LocalDB.maxBigLevel)
        {
            if (subLevel < maxSubLevel)
            {
                playable = true;
            }
            else if (subLevel == maxSubLevel)
            {
                playable = true;
                playFlashEffect = true;
            }
            else
            {
                playable = false;
            }
        }
        else
        {
            playable = false;
        }

        unlocked = playable;
        // Off by default; only the furthest level reached turns it on.
        backLight.gameObject.SetActive(false);
        if (playable)
        {
            trans.Find("Icon_1").gameObject.SetActive(true);
            trans.Find("Icon_2").gameObject.SetActive(false);
            if (playFlashEffect)
            {
                if (points == null)
                {
                    backLight.gameObject.SetActive(true);
                }
                else
                {
                    trans.Find("Icon_1").gameObject.SetActive(false);
                    trans.Find("Icon_2").gameObject.SetActive(true);
                    // Same marker test as initLevels. The reveal is delayed only when the marker
                    // still has to walk to this level.
                    if (LocalDB.levelTipIdx != LocalDB.maxBigLevel * 10 + LocalDB.maxSubLevel)
                    {
                        GameTimer.Start(1.5f, 1, null, () =>
                        {
                            backLight.gameObject.SetActive(true);
                            trans.Find("Icon_1").gameObject.SetActive(true);
                            trans.Find("Icon_2").gameObject.SetActive(false);
                        });
                    }
                    else
                    {
                        // Clearing the flag also skips the dot fade-in below.
                        playFlashEffect = false;
                        backLight.gameObject.SetActive(true);
                        trans.Find("Icon_1").gameObject.SetActive(true);
                        trans.Find("Icon_2").gameObject.SetActive(false);
                    }
                }
            }
            if (points != null)
            {
                Transform pointTrans = null;
                for (i = points.childCount - 1; i >= 0; i--)
                {
                    // Dot child i holds a light named DianLight plus i, such as DianLight2 under
                    // child 2.
                    pointTrans = points.GetChild(i).Find("DianLight" + i);
                    pointTrans.gameObject.SetActive(true);
                    points.GetChild(i).Find("DianBG").gameObject.SetActive(false);
                    // On the flashing level, the first three dots start transparent and fade in
                    // through their TweenAlpha.
                    if (playFlashEffect && i < 3)
                    {
                        pointTrans.GetComponent<UISprite>().alpha = 0;
                        pointTrans.GetComponent<TweenAlpha>().enabled = true;
                    }
                }
            }
        }
        else
        {
            trans.Find("Icon_1").gameObject.SetActive(false);
            trans.Find("Icon_2").gameObject.SetActive(true);
            if (points != null)
            {
                for (i = points.childCount - 1; i >= 0; i--)
                {
                    // A missing light makes this throw. The error is logged with the item name,
                    // and the remaining dots are still processed.
                    try
                    {
                        points.GetChild(i).Find("DianLight" + i).gameObject.SetActive(false);
                        points.GetChild(i).Find("DianBG").gameObject.SetActive(true);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("can not find DianLight" + i + " at " + points.name + " in " + trans.name);
                        Debug.LogWarning(e.Message);
                    }
                }
            }
        }

        // A level with stars shows all three slots and fills the first curStar; 2 stars fills
        // slots 1 and 2. With none, empty slots show on a playable level and are hidden on a
        // locked one.
        int maxStar = 0;
        int curStar = LocalDB.levelStars[bigLevel, subLevel];
        if (curStar > 0)
        {
            i = 0;
            maxStar = winStar.Length;
            for (; i < maxStar; i++)
            {
                winStar[i].parent.gameObject.SetActive(true);
                if (i < curStar)
                {
                    winStar[i].gameObject.SetActive(true);
                }
                else
                {
                    winStar[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            i = 0;
            maxStar = winStar.Length;
            for (; i < maxStar; i++)
            {
                winStar[i].gameObject.SetActive(false);
            }
            i = 0;
            maxStar = winStar.Length;
            if (playable)
            {
                for (; i < maxStar; i++)
                {
                    winStar[i].parent.gameObject.SetActive(true);
                }
            }
            else
            {
                for (; i < maxStar; i++)
                {
                    winStar[i].parent.gameObject.SetActive(false);
                }
            }
        }
    }

    public void OnClick()
    {
        // The boss and stage-unlock dialogs are chosen only when this item is the furthest level
        // reached. Replaying an earlier sub 9 or sub 0 opens the ordinary sub-level dialog.
        if (unlocked == false) return;
        SelectLevel.curBigLevel = bigLevel;
        SelectLevel.curSubLevel = subLevel;
        clickedItemName = trans.name;
        if ((bigLevel == 0 && subLevel == 9 && LocalDB.maxBigLevel == 0 && LocalDB.maxSubLevel == 9) ||
            (bigLevel == 1 && subLevel == 9 && LocalDB.maxBigLevel == 1 && LocalDB.maxSubLevel == 9) ||
            (bigLevel == 2 && subLevel == 9 && LocalDB.maxBigLevel == 2 && LocalDB.maxSubLevel == 9))
        {
            Facade.Instance.SendNotification(UINotificationDefine.EVENT_BIGBOSS);
        }
        else if ((bigLevel == 1 && subLevel == 0 && LocalDB.maxBigLevel == 1 && LocalDB.maxSubLevel == 0) ||
            (bigLevel == 2 && subLevel == 0 && LocalDB.maxBigLevel == 2 && LocalDB.maxSubLevel == 0))
        {
            Facade.Instance.SendNotification(UINotificationDefine.EVENT_STAGE_UNLOCK);
        }
        else
        {
            Facade.Instance.SendNotification(UINotificationDefine.EVENT_SUBLEVELDG);
        }
    }
}
