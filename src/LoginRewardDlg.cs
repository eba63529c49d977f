/*
 * A daily login reward popup. Show marks each day slot from a day index derived from
 * LocalDB.loginDay and sets up the VIP panel. Get grants that day's reward, plus the VIP daily
 * item when VIP is active, saves, and shows the Reward panel. FixedUpdate then runs a two-second
 * timer: the first expiry swaps in the VIP icon if one is pending, and the next closes the dialog.
 * Clicking Reward takes the same step without waiting. delayTime, vipDay and enabled carry this
 * state between the calls.
 */
using UnityEngine;
using System;

using MobileEngine.Interfaces;
using MobileEngine.Patterns;

public class LoginRewardDlg : BasePopupUI {

    /// <summary>
    /// OnClick compares these values with the day index, so their order fixes each day's reward.
    /// Index 0 gives a magnet, 1 a shield, 2 a missile, and 3 to 6 give 100, 200, 300 and 500 gold.
    /// </summary>
    private enum reward
    {
        magnetX1,
        shieldX1,
        missileX1,

        goldX100,
        goldX200,
        goldX300,
        goldX500,
    }

    /// <summary>
    /// The VIP day whose icon is still to be shown after the daily reward, or -1 when none is
    /// pending.
    /// </summary>
    private int vipDay = -1;

    private Transform rewardObj;
    /// <summary>
    /// Seconds since the Reward panel last changed, compared against 2 in FixedUpdate.
    /// </summary>
    private float delayTime = 0;

    private Transform vipBtn = null;
    private Transform vipObj = null;

    /// <summary>
    /// Runs only while enabled, which Show turns off and Get turns on. Example: after Get with
    /// vipDay 3, the first time delayTime passes 2 s, Icon_3 replaces the daily icon and the timer
    /// restarts. Two seconds later vipDay is -1, so close runs.
    /// </summary>
    private void FixedUpdate()
    {
        delayTime += Time.fixedDeltaTime;

        if (delayTime > 2f)
        {
            if (vipDay > 0)
            {
                rewardObj.Find("Icon").gameObject.SetActive(false);

                Transform vipIcon = rewardObj.Find("VipIcon");
                vipIcon.gameObject.SetActive(true);

                for (int i = vipIcon.childCount - 1; i >= 0; i--)
                {
                    vipIcon.GetChild(i).gameObject.SetActive(false);
                }

                vipIcon.Find("Icon_" + vipDay).gameObject.SetActive(true);

                vipDay = -1;

                delayTime = 0;
                this.enabled = true;
            }
            else
            {
                close();
            }
        }
    }

    public void Show() {
        // A second Show while open is a no-op, so slot states and the timer are not reset.
        if (gameObject.activeSelf)
        {
            return;
        }

        base.Show();

        // VIP is switched off once vipDay passes 7, before updateVipObj draws the panel, so the
        // panel reflects the cleared state.
        if (LocalDB.vipState && LocalDB.vipDay > 7)
        {
            LocalDB.updateVipState(false);
        }

        Transform items = transform.Find("Items");
        // A zero-based day index. OnClick computes it with the same expression to pick the reward,
        // so the two must stay identical.
        int day = LocalDB.loginDay - (-446732) - 1;
        Transform child = null;
        // Slots below the index get Day_1_3, Get and Day_G active. The slot at the index shows
        // Day_1_2, and later slots show Day_1_1. Example: index 2 gives two slots of the first
        // kind, then the current one, then the rest.
        for (int i = items.childCount - 1; i >= 0; i--)
        {
            child = items.GetChild(i);
            if (i >= day)
            {
                if (day == i){
                    child.Find("Day_1_1").gameObject.SetActive(false);
                    child.Find("Day_1_2").gameObject.SetActive(true);
                }
                else
                {
                    child.Find("Day_1_1").gameObject.SetActive(true);
                    child.Find("Day_1_2").gameObject.SetActive(false);
                }
                child.Find("Day_1_3").gameObject.SetActive(false);
                child.Find("Get").gameObject.SetActive(false);
                child.Find("Day_G").gameObject.SetActive(false);
            }
            else
            {
                child.Find("Day_1_1").gameObject.SetActive(false);
                child.Find("Day_1_2").gameObject.SetActive(false);
                child.Find("Day_1_3").gameObject.SetActive(true);
                child.Find("Get").gameObject.SetActive(true);
                child.Find("Day_G").gameObject.SetActive(true);
            }
        }

        vipBtn = transform.Find("VIPButton");

        vipObj = transform.Find("Day_VIP");

        updateVipObj();

        rewardObj = transform.Find("Reward");
        rewardObj.gameObject.SetActive(false);

        LotteryDlg.firstFree = true;

        delayTime = 0;

        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound(AudioList.Show);
        }
        
        // The timer stays off until the reward is claimed.
        this.enabled = false;
    }

    public void OnClick()
    {

        // Clicks are ignored while the VIP dialog is open.
        if (VIPDlg.isShow)
        {
            return;
        }

        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound(AudioList.ButtonClick);
        }

        string eventName = UIEventTrigger.current.name;
        switch (eventName)
        {
            case "Get":
                // Indices outside 0 to 6 grant nothing here, but the panel is still shown and the
                // claim still recorded.
                switch (LocalDB.loginDay - (-446732) - 1)
                {
                    case (int) reward.goldX300:
                        LocalDB.updateGold(300);
                        break;
                    case (int) reward.goldX500:
                        LocalDB.updateGold(500);
                        break;
                    case (int) reward.goldX100:
                        LocalDB.updateGold(100);
                        break;
                    case (int) reward.goldX200:
                        LocalDB.updateGold(200);
                        break;
                    case (int) reward.shieldX1:
                        LocalDB.updateShield(1);
                        break;
                    case (int) reward.magnetX1:
                        LocalDB.updateMagnet(1);
                        break;
                    case (int) reward.missileX1:
                        LocalDB.updateMissile(1);
                        break;
                    default:
                        break;
                }

                // Unlike the switch above, this is one-based, so the Day_ child named with it
                // corresponds to the slot at the zero-based index.
                int day = LocalDB.loginDay - (-446732);

                rewardObj.gameObject.SetActive(true);
                Transform rewardTrans = rewardObj.Find("Icon");
                rewardTrans.gameObject.SetActive(true);

                rewardObj.Find("VipIcon").gameObject.SetActive(false);

                for (int i = rewardTrans.childCount - 1; i >= 0; i--)
                {
                    if (rewardTrans.GetChild(i).name.Equals("Day_" + day))
                    {
                        rewardTrans.GetChild(i).gameObject.SetActive(true);
                    }
                    else
                    {
                        rewardTrans.GetChild(i).gameObject.SetActive(false);
                    }
                }

                vipDay = -1;

                // vipDay is kept so FixedUpdate or a Reward click can show its icon after the
                // daily one. VIP days 1 to 7 each grant one item, then updateVipDay is called.
                if (LocalDB.vipState)
                {
                    vipDay = LocalDB.vipDay;

                    vipObj.Find("Getted").gameObject.SetActive(true);
                    vipObj.Find("NoGet").gameObject.SetActive(false);

                    switch (vipDay)
                    {
                        case 1:
                            LocalDB.updateMagnet(1);
                            break;
                        case 2:
                            LocalDB.updateShield(1);
                            break;
                        case 3:
                            LocalDB.updateMissile(1);
                            break;
                        case 4:
                            LocalDB.updateGold(200);
                            break;
                        case 5:
                            LocalDB.updateGold(400);
                            break;
                        case 6:
                            LocalDB.updateGold(600);
                            break;
                        case 7:
                            LocalDB.updateGold(1000);
                            break;
                        default:
                            break;
                    }
                    LocalDB.updateVipDay();
                }

                // The claim is recorded and saved right after the grants, before the reward
                // animation begins.
                LocalDB.updateLoginReward(false);

                LocalDB.save();

                delayTime = 0f;

                this.enabled = true;

                break;
            case "VIPButton":
                Facade.Instance.SendNotification(Notifications.BUY_VIP);
                break;
            case "Reward":
                // The same step as the FixedUpdate timer, so a click advances without waiting two
                // seconds.
                if (vipDay > 0)
                {
                    rewardObj.Find("Icon").gameObject.SetActive(false);

                    Transform vipIcon = rewardObj.Find("VipIcon");
                    vipIcon.gameObject.SetActive(true);

                    for (int i = vipIcon.childCount - 1; i >= 0; i--)
                    {
                        vipIcon.GetChild(i).gameObject.SetActive(false);
                    }

                    vipIcon.Find("Icon_" + vipDay).gameObject.SetActive(true);

                    vipDay = -1;

                    delayTime = 0;
                    this.enabled = true;
                }
                else
                {
                    close();
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resumes the game only if the dialog was open, this is not the first Hide, a Game instance
    /// exists and Game.camComplete is set.
    /// </summary>
    public override void Hide()
    {
        if (gameObject.activeSelf)
        {
            if (!firstHide && Game.instance != null && Game.camComplete)
            {
                Game.instance.resume(true);
            }
        }

        base.Hide();
    }

    private void close()
    {
        // The timer is turned off along with the dialog.
        this.enabled = false;
        Hide();
    }

    /// <summary>
    /// Needs vipBtn and vipObj, which Show finds just before calling this; before that they are
    /// null and this throws. Active VIP hides the buy button and shows the icon for LocalDB.vipDay;
    /// otherwise Icon_1 is shown. Both paths reset Getted and NoGet to the unclaimed look.
    /// </summary>
    public void updateVipObj()
    {
        Transform vipIcon = vipObj.Find("Icon");

        for (int i = vipIcon.childCount - 1; i >= 0; i--)
        {
            vipIcon.GetChild(i).gameObject.SetActive(false);
        }

        if (LocalDB.vipState)
        {
            vipBtn.gameObject.SetActive(false);
            // LocalDB.vipDay must name an existing Icon_ child, or Find returns null and this line
            // throws.
            vipIcon.Find("Icon_" + LocalDB.vipDay).gameObject.SetActive(true);
        }
        else
        {
            vipBtn.gameObject.SetActive(true);
            vipIcon.Find("Icon_1").gameObject.SetActive(true);
        }

        vipObj.Find("Getted").gameObject.SetActive(false);
        vipObj.Find("NoGet").gameObject.SetActive(true);
    }
}
