/*
 * Shows the VIP offer popup with a sound and keeps the static isShow flag in step with Show and
 * Hide. Clicking Button closes it and starts VIP billing through the facade; Close only closes it.
 */
using UnityEngine;
using MobileEngine.Patterns;

public class VIPDlg : BasePopupUI {
    public static bool isShow = false;
	public VIPDlg() {
	
	}

    public override void Show()
    {
        base.Show();
        isShow=true;
        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound(AudioList.Show);
        }

        enabled = false;
    }

    public override void Hide()
    {
        base.Hide();
        isShow = false;
    }

    public void onClick() {
        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound(AudioList.ButtonClick);
        }
        string buttonName = UIEventTrigger.current.name;

        if (buttonName.Equals("Button"))
        {
            Hide();
            Facade.Instance.DoBilling((int)PayType.PayVip);
        }
        else if (buttonName.Equals("Close")) {
            Hide();
        }
    }
}
