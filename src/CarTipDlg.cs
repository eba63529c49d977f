using UnityEngine;
using MobileEngine.Patterns;

public class CarTipDlg : BasePopupUI
{
    public override void Show()
    {
        base.Show();
        if (!LocalDB.soundOff)   AudioPlayer.instance.playSound(2);  // play the show sound

        // Fixed bug:马上点击会触发 
        enabled = false;
    }

    public void onClick()
    {
        if (!LocalDB.soundOff)   AudioPlayer.instance.playSound(0);

        string cName = UIEventTrigger.current.name;

        if (cName.Equals("Buy"))
        {
            Hide();

            // Buy opens car selection with the weapon view off before notification 33 is sent.
            SelectCar.showWeapon = false;

            Facade.Instance.SendNotification(33);
        }
        else if (cName.Equals("Close"))
        {
            Hide();

            Facade.Instance.SendNotification(35);
        }
    }
}
