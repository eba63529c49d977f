/*
 * A gold purchase popup in which each Gold_n button starts billing with its own product number and
 * Close hides the dialog.
 */
using UnityEngine;

using MobileEngine.Interfaces;
using MobileEngine.Patterns;

public class GoldBuyDlg : BasePopupUI {

    public override void Show()
    {
        base.Show();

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
        // Button names map to billing ids, from Gold_1 as 5 up to Gold_4 as 8. Buying leaves the
        // dialog open, and unknown names do nothing.
        switch (eventName)
        {
            case "Close":
                Hide();
                break;
            case "Gold_1":
                Facade.Instance.DoBilling(5);
                break;
            case "Gold_2":
                Facade.Instance.DoBilling(6);
                break;
            case "Gold_3":
                Facade.Instance.DoBilling(7);
                break;
            case "Gold_4":
                Facade.Instance.DoBilling(8);
                break;
            default:
                break;
        }
    }
}
