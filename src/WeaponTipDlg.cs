/*
 * Shows a weapon tip popup with a sound. Buy closes it, sets SelectCar.showWeapon and sends
 * SChangeCar; Close closes it and sends SWeaponTip instead.
 */
using UnityEngine;
using MobileEngine.Patterns;
using MobileEngine.Interfaces;

public class WeaponTipDlg : BasePopupUI {

	public WeaponTipDlg() {
	
	}

    public override void Show()
    {
        base.Show();
        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound(AudioList.Show);
        }

        enabled = false;
    }

    public void onClick() {
        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound(AudioList.ButtonClick);
        }
        string buttonName = UIEventTrigger.current.name;

        if (buttonName.Equals("Buy"))
        {
            Hide();
            // The flag is set before the notification so its handler already sees it.
            SelectCar.showWeapon = true;
            Facade.Instance.SendNotification(Cmds.SChangeCar);
        }
        else if (buttonName.Equals("Close")) {
            Hide();
            Facade.Instance.SendNotification(Cmds.SWeaponTip);
        }
    }
}
