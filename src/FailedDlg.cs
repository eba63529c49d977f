/*
 * Level-failed popup: Show pauses the game, ends the progress display, shows an interstitial,
 * plays the failure sound and saves LocalDB. Close either offers a gift bag or returns to the
 * start screen, and RestartButton replays the same level.
 */
using MobileEngine.Patterns;
using UnityEngine;

public class FailedDlg : BasePopupUI
{
    /// <summary>
    /// Cleared each time an open dialog is hidden.
    /// </summary>
    public static bool paymenting = false;

    public override void Show()
    {
        if (gameObject.active)
        {
            return;
        }

        if (Game.instance != null)
        {
            Game.instance.pause(false);
        }
        
        GameUI.instance.endProgress(true);

        base.Show();

        Facade.Instance.ShowInterstitial(AD_POS.LEVEL_SUCCESS);

        if (!LocalDB.soundOff)   AudioPlayer.instance.playSound((int)Global.GameSound.Failed);

        LocalDB.save();
    }

    public void OnClick()
    {
        if (!LocalDB.soundOff)   AudioPlayer.instance.playSound(AudioList.ButtonClick);

        string cName = UIEventTrigger.current.name;
        switch (cName)
        {
            case "Close":
                Hide();
                // 几率显示优惠
                if (Random.Range(1, 101) < 50)
                {
                    if(LocalDB.carUnlocked[5])
                    {
                        GiftBagDlg.curGiftId = 3;
                    }
                    else
                    {
                        GiftBagDlg.curGiftId = 4;
                    }

                    Facade.Instance.SendNotification(Notifications.SHOW_GIFT);
                }
                else
                {
                    Facade.Instance.SendNotification(Notifications.GOTO_START_ACTION);
                }
                break;

            case "RestartButton":
                // restart pressed
                Hide();

                LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
                // GAME_START carries a tag built from the big level, e.g. lv2 for big level 2.
                Facade.Instance.SendNotification(Notifications.GAME_START, string.Format("lv{0}", SelectLevel.curBigLevel));
                break;
        }
    }

    public override void Hide()
    {
        // The game resumes only from the second Hide on and only when Game.camComplete is set.
        if (gameObject.active)
        {
            if (!firstHide && Game.instance != null && Game.camComplete)
            {
                Game.instance.resume(true);
            }
            paymenting = false;
        }

        base.Hide();
    }
}
