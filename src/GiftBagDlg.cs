/*
 * A popup offering one gift pack at a time, chosen by the static curGiftId, which is set before
 * Show. Show activates only the child of Gifts named for that id, and the buy button passes the
 * same id on to billing.
 */
using UnityEngine;
using System;

using MobileEngine.Interfaces;
using MobileEngine.Patterns;

public class GiftBagDlg : BasePopupUI {

    /// <summary>
    /// Ids 0 to 4 start billing; any other id shows no pack child, and Buy then only hides the
    /// dialog.
    /// </summary>
    public static int curGiftId = 0;

    public override void Show()
    {
        base.Show();

        Transform giftParent = transform.Find("Gifts");
        // Every child is visited so states left by an earlier Show are reset. Example: with
        // curGiftId 2, only GiftBag2 stays active.
        for (int i = giftParent.childCount - 1; i >= 0; i--)
        {
            if (giftParent.GetChild(i).name.Equals("GiftBag" + curGiftId))
            {
                giftParent.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                giftParent.GetChild(i).gameObject.SetActive(false);
            }
        }

        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound(AudioList.Show);
        }
        
        this.enabled = false;
    }

    public void onClick()
    {
        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound(AudioList.ButtonClick);
        }

        string eventName = UIEventTrigger.current.name;
        if (eventName.Equals("BuyButton"))
        {
            Hide();
            switch (curGiftId)
            {
                case 0:
                    Facade.Instance.DoBilling(0);
                    break;
                case 1:
                    Facade.Instance.DoBilling(1);
                    break;
                case 2:
                    Facade.Instance.DoBilling(2);
                    break;
                case 3:
                    Facade.Instance.DoBilling(3);
                    break;
                case 4:
                    Facade.Instance.DoBilling(4);
                    break;
            }
        }
        else if (eventName.Equals("Close"))
        {
            // Closing during a game sends GOTO_START_ACTION, which GameUIMediator turns into a
            // load of the SelectLevelUI scene.
            Hide();
            if (Game.instance != null)
            {
                Facade.Instance.SendNotification(Notifications.GOTO_START_ACTION);
            }
        }
    }
}
