/*
 * A help popup that pauses the game while open and steps through the pages listed in Game.helpIds,
 * one per close. Once the list is used up, it starts the GameUI countdown.
 */
using UnityEngine;

using MobileEngine.Interfaces;
using MobileEngine.Patterns;
using System;

public class HelpDlg : BasePopupUI {

    /// <summary>
    /// An index into Game.helpIds, advanced on each close before the next entry is checked.
    /// </summary>
    public static int curHelpIdx = -1;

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

        base.Show();

        if (! LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound((int)Global.GameSound.HelpBuyPropDlg);
        }
        
        this.enabled = false;
    }

    public void onClick()
    {
        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound(AudioList.ButtonClick);
        }

        if (UIEventTrigger.current.name.Equals("Close"))
        {
            Hide();
            curHelpIdx++;
            // Example: with helpIds {3, 5} and index 0, closing moves to 1; since 5 is not
            // negative, GOTO_HELP is sent again after 0.15 s. The next close moves to 2, past the
            // end, and the countdown starts. A negative entry also ends the sequence.
            if (curHelpIdx < Game.helpIds.Count && Game.helpIds[curHelpIdx] >= 0)
            {
                GameTimer.Start(0.15f, 1, null, delegate() {
                    Facade.Instance.SendNotification(Notifications.GOTO_HELP);
                }, true);
            }
            else
            {
                GameUI.instance.showCountDown();
            }
        }
    } 

    /// <summary>
    /// Each Hide after the first resumes the game that Show paused.
    /// </summary>
    public override void Hide()
    {
        if (!firstHide && Game.instance != null)
        {
            Game.instance.resume(false);
        }
        base.Hide();
    }
}
