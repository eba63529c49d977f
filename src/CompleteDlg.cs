/*
 * Level-complete popup that scores the finished level, pays out gold, saves progress and animates
 * the earned stars. Show pauses the game, ends the progress display, shows an interstitial and
 * plays the success sound. It then marks the current big and sub level and counts one star per
 * completed entry in SelectLevel.taskIds. Coins and stars are turned into gold, and the best star
 * count and next unlocked level are recorded in LocalDB and saved. The star count is kept in a
 * field so showStars can play the reveal after a short timer; OnClick goes to the start screen or
 * restarts the same level, and Hide resumes the game.
 */
using MobileEngine.Patterns;
using UnityEngine;

public class CompleteDlg : BasePopupUI
{
    /// <summary>
    /// Level after the one just completed, as worked out in Show; at the very last level it stays
    /// on that level.
    /// </summary>
    private int nextBigLevel;

    private int nextSubLevel;

    /// <summary>
    /// Number of tasks completed in the last Show; showStars reads it when its timer fires.
    /// </summary>
    private int starCount;

    private UILabel coinNum;

    private Transform star1;

    private Transform star2;

    private Transform star3;

    /// <summary>
    /// Disabling only stops Unity's per-frame callbacks; Show and OnClick still work when called
    /// directly.
    /// </summary>
    void Awake()
    {
        enabled = false;
    }

    public override void Show()
    {
        // An already open dialog returns at once, so the payout and saving below run only once per
        // opening.
        if (gameObject.active)
        {
            return;
        }

        if (Game.instance != null)
        {
            Game.instance.pause(true);
        }
        
        GameUI.instance.endProgress(true);

        base.Show();

        Facade.Instance.ShowInterstitial(AD_POS.LEVEL_SUCCESS);
        
        if (!LocalDB.soundOff)   AudioPlayer.instance.playSound((int)Global.GameSound.Success);
        
        // All four big-level marks are hidden first, then the one matching SelectLevel.curBigLevel
        // (0 to 3) is shown; any other value leaves all four hidden.
        Transform markTrans = gameObject.transform.Find("Mark");
        markTrans.Find("BigLevel/One").gameObject.SetActive(false);
        markTrans.Find("BigLevel/Two").gameObject.SetActive(false);
        markTrans.Find("BigLevel/Three").gameObject.SetActive(false);
        markTrans.Find("BigLevel/Four").gameObject.SetActive(false);

        if (SelectLevel.curBigLevel == 0)
        {
            markTrans.Find("BigLevel/One").gameObject.SetActive(true);
        }
        else if (SelectLevel.curBigLevel == 1)
        {
            markTrans.Find("BigLevel/Two").gameObject.SetActive(true);
        }
        else if (SelectLevel.curBigLevel == 2)
        {
            markTrans.Find("BigLevel/Three").gameObject.SetActive(true);
        }
        else if (SelectLevel.curBigLevel == 3)
        {
            markTrans.Find("BigLevel/Four").gameObject.SetActive(true);
        }

        Transform levelTrans = markTrans.Find("SmallLevel");
        // All sub-level marks are hidden, then the child named by the one-based sub level is
        // shown, e.g. curSubLevel 4 shows the child named 5, so a child must exist under that name
        // for each sub level.
        for (int i = levelTrans.childCount - 1; i >= 0; --i)
        {
            levelTrans.GetChild(i).gameObject.SetActive(false);
        }
        levelTrans.Find((SelectLevel.curSubLevel + 1).ToString()).gameObject.SetActive(true);

        // Star transforms are looked up on every Show and stay hidden until showStars reveals
        // them.
        star1 = gameObject.transform.Find("Star1/Star");
        star2 = gameObject.transform.Find("Star2/Star");
        star3 = gameObject.transform.Find("Star3/Star");
        star1.gameObject.SetActive(false);
        star2.gameObject.SetActive(false);
        star3.gameObject.SetActive(false);

        coinNum = gameObject.transform.Find("Reward/Text").GetComponent<UILabel>();
        // 统计星星满足条件的
        coinNum.text = "0";

        int bigLevel = SelectLevel.curBigLevel;
        int subLevel = SelectLevel.curSubLevel;

        starCount = 0;
        // Entries of taskIds are checked from last to first, and each completed entry adds one
        // star.
        int taskId = 0;
        bool taskComplete = false;
        for (int i = SelectLevel.taskIds.Length - 1; i >= 0; --i)
        {
            taskComplete = false;
            taskId = SelectLevel.taskIds[i];
            switch (taskId)
            {
                case (int)Global.TaskType.ArriveEnd:
                    taskComplete = true;
                    // Finishing the ArriveEnd task also tells the game UI that the end was
                    // reached.
                    GameUI.instance.arriveEnd();
                    break;
                // Boss tasks count as done with no further check, like ArriveEnd.
                case (int)Global.TaskType.Boss1:
                case (int)Global.TaskType.Boss2:
                case (int)Global.TaskType.Boss3:
                case (int)Global.TaskType.Boss4:
                    taskComplete = true;
                    break;
                // The Letter task needs at least four entries in GameUI.rainLetters.
                case (int)Global.TaskType.Letter:
                    if (GameUI.instance.rainLetters.Count >= 4)
                    {
                        taskComplete = true;
                    }
                    break;
                case (int)Global.TaskType.Life:
                    // The Life and Ring tasks compare against the target count in taskNums at the
                    // same index.
                    if (GameUI.life >= SelectLevel.taskNums[i])
                    {
                        taskComplete = true;
                    }
                    break;
                case (int)Global.TaskType.Ring:
                    if (GameUI.ringCount >= SelectLevel.taskNums[i])
                    {
                        taskComplete = true;
                    }
                    break;
            }

            // A task id not listed in the switch never earns a star.
            if (taskComplete)
            {
                starCount++;
            }
        }

        // Gold starts as the coins gathered in this run (coinCount minus goldNumOffsets); one, two
        // or three stars add 100, 200 or 500, and any other count adds nothing. Example: 320 coins
        // with an offset of 120 give 200, and two stars raise it to 400.
        int gold = GameUI.coinCount - GameUI.goldNumOffsets;
        switch (starCount)
        {
            case 1:
                gold += 100;
                break;
            case 2:
                gold += 200;
                break;
            case 3:
                gold += 500;
                break;
        }

        // ExtraGoldPer10 takes priority over ExtraGoldPer20; 245 coins become 270 with 1.1 or 294
        // with 1.2, rounded up.
        if (PlayerCar.firstSkillId == (int)Global.CarSkill.ExtraGoldPer10 || PlayerCar.secondSkillId == (int)Global.CarSkill.ExtraGoldPer10)
        {
            // Mathf.CeilToInt rounds up, so a small positive total still gains a coin, e.g. 5
            // becomes 6 with the 1.1 bonus.
            gold = Mathf.CeilToInt(gold * 1.1f);
        }
        else if (PlayerCar.firstSkillId == (int)Global.CarSkill.ExtraGoldPer20 || PlayerCar.secondSkillId == (int)Global.CarSkill.ExtraGoldPer20)
        {
            gold = Mathf.CeilToInt(gold * 1.2f);
        }

        // The shown reward and the amount passed to LocalDB.updateGold are the same final value.
        coinNum.text = gold.ToString();

        LocalDB.updateGold(gold);

        // The stored star count is written when the new count equals or beats it, so a worse run
        // never lowers it.
        if (starCount >= LocalDB.levelStars[bigLevel, subLevel])
        {
            LocalDB.updateStar(bigLevel, subLevel, starCount);
        }

        // 解锁关卡
        subLevel++;
        // Each big level has 10 sub levels, so after sub level 9 the next level is sub 0 of the
        // next big level, e.g. (1, 9) becomes (2, 0). After sub 9 of the last big level
        // (Global.TOTAL_LEVEL - 1), both values are stepped back and that same level stays the
        // next one.
        if (subLevel >= 10)
        {
            bigLevel++;
            if (bigLevel >= Global.TOTAL_LEVEL)
            {
                bigLevel--;
                subLevel--;
            }
            else
            {
                subLevel = 0;
            }
        }

        nextBigLevel = bigLevel;
        nextSubLevel = subLevel;

        // Saved progress only moves forward: a higher big level replaces both saved maxima, and at
        // the same big level the sub level is raised only if LocalDB.sceneUnlocked marks that
        // scene unlocked.
        if (bigLevel > LocalDB.maxBigLevel)
        {
            LocalDB.updateMaxBigLevel(bigLevel);
            LocalDB.updateMaxSubLevel(subLevel);
        }
        else if (bigLevel == LocalDB.maxBigLevel)
        {
            if (LocalDB.sceneUnlocked[bigLevel] && subLevel > LocalDB.maxSubLevel)
            {
                LocalDB.updateMaxSubLevel(subLevel);
            }
        }

        // Weapon 0 unlocks once saved progress passes big level 0 or sub level 3; the current
        // weapon index is then applied again through updateCurWeapon when it is 0 or more.
        if (!LocalDB.weaponUnlocked[0])
        {
            int idx = LocalDB.curWeaponIdx;
            if (LocalDB.maxBigLevel > 0 || LocalDB.maxSubLevel > 3)
            {
                LocalDB.updateWeaponUnlocked(0, true);
                if (idx >= 0)
                {
                    LocalDB.updateCurWeapon(idx);
                }
            }
        }
        // All the LocalDB updates above are written in one save before the star animation starts.
        LocalDB.save();

        showStars();
    }

    public void OnClick()
    {
        if (!LocalDB.soundOff)   AudioPlayer.instance.playSound(AudioList.ButtonClick);

        // Buttons are told apart by the name of UIEventTrigger.current. Close and ContinueButton
        // both go to the start screen, while RestartButton replays the same level by setting
        // LevelItem.clickedItemName to big_sub, e.g. 2_5, before GAME_START is sent.
        string cName = UIEventTrigger.current.name;
        switch (cName)
        {
            case "Close":
                Hide();

                Facade.Instance.SendNotification(Notifications.GOTO_START_ACTION);
                break;

            case "RestartButton":
                Hide();

                LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
                Facade.Instance.SendNotification(Notifications.GAME_START);
                break;

            case "ContinueButton":
                Hide();

                Facade.Instance.SendNotification(Notifications.GOTO_START_ACTION);
                break;
        }
    }

    public override void Hide()
    {
        // The game resumes only when the dialog was open, this is not the first Hide, and
        // Game.camComplete is set; otherwise the popup just closes.
        if (gameObject.active && !firstHide && Game.instance != null)
        {
            if (Game.camComplete)
            {
                Game.instance.resume(true);
            }
        }

        base.Hide();
    }

    /// <summary>
    /// Reveals the earned stars one after another after a 0.4 s timer: each star starts enlarged,
    /// plays the star sound and bounces back to its own scale over 0.4 s, and the next star starts
    /// in the previous tween's complete handler.
    /// </summary>
    private void showStars()
    {
        GameTimer.Start(0.4f, 1, null, () =>
        {
            // A count of 0 or above 3 shows no star.
            switch (starCount)
            {
                case 1:
                    star1.gameObject.SetActive(true);
                    Vector3 vector = star1.localScale;
                    star1.localScale = vector * 8;
                    if (!LocalDB.soundOff)   AudioPlayer.instance.playSound((int)Global.GameSound.Star);
                    Go.to(star1, 0.4f, new GoTweenConfig().scale(vector, false).setEaseType(GoEaseType.BounceOut));
                    break;
                case 2:
                    star1.gameObject.SetActive(true);
                    // vector is shared with the nested handlers and reassigned inside them, so
                    // each handler reads the scale of the star it animates at the moment it runs.
                    vector = star1.localScale;
                    star1.localScale = vector * 8;
                    if (!LocalDB.soundOff)   AudioPlayer.instance.playSound((int)Global.GameSound.Star);
                    Go.to(star1, 0.4f, new GoTweenConfig().scale(vector, false).setEaseType(GoEaseType.BounceOut))
                          .setOnCompleteHandler(delegate(AbstractGoTween c) {
                              star2.gameObject.SetActive(true);
                              vector = star2.localScale;
                              // In the two-star case the second star starts at 5 times its scale,
                              // where the other reveals use 8.
                              star2.localScale = vector * 5;
                              if (!LocalDB.soundOff)   AudioPlayer.instance.playSound((int)Global.GameSound.Star);
                              Go.to(star2, 0.4f, new GoTweenConfig().scale(vector, false).setEaseType(GoEaseType.BounceOut));
                          });
                    break;
                case 3:
                    star1.gameObject.SetActive(true);
                    vector = star1.localScale;
                    star1.localScale = vector * 8;
                    if (!LocalDB.soundOff)   AudioPlayer.instance.playSound((int)Global.GameSound.Star);
                    Go.to(star1, 0.4f, new GoTweenConfig().scale(vector, false).setEaseType(GoEaseType.BounceOut))
                          .setOnCompleteHandler(delegate(AbstractGoTween c) {
                              star2.gameObject.SetActive(true);
                              vector = star2.localScale;
                              star2.localScale = vector * 8;
                              if (!LocalDB.soundOff)   AudioPlayer.instance.playSound((int)Global.GameSound.Star);
                              Go.to(star2, 0.4f, new GoTweenConfig().scale(vector, false).setEaseType(GoEaseType.BounceOut))
                                    .setOnCompleteHandler(delegate(AbstractGoTween d) {
                                        star3.gameObject.SetActive(true);
                                        vector = star3.localScale;
                                        star3.localScale = vector * 8;
                                        if (!LocalDB.soundOff)   AudioPlayer.instance.playSound((int)Global.GameSound.Star);
                                        Go.to(star3, 0.4f, new GoTweenConfig().scale(vector, false).setEaseType(GoEaseType.BounceOut));
                                    });
                          });
                    break;
            }
        }, true);
    }
}
