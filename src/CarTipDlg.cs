using UnityEngine;
using MobileEngine.Patterns;

public class CarTipDlg : BasePopupUI
{
    public override void Show()
    {
        base.Show();
        if (!LocalDB.soundOff)   AudioPlayer.instance.playSound(AudioList.Show);  // play the show sound

        // Fixed bug:马上点击会触发 
        enabled = false;
    }

    public void onClick()
    {
        if (!LocalDB.soundOff)   AudioPlayer.instance.playSound(AudioList.ButtonClick);

        string cName = UIEventTrigger.current.name;

        if (cName.Equals("Buy"))
        {
            Hide();

            // Buy opens car selection with the weapon view off before SHOW_SELECT_CAR is sent.
            SelectCar.showWeapon = false;

            Facade.Instance.SendNotification(Notifications.SHOW_SELECT_CAR);
        }
        else if (cName.Equals("Close"))
        {
            Hide();

            Facade.Instance.SendNotification(Notifications.SHOW_TASK_DLG);
        }
    }
}
