/*
 * Popup that plays the show sound when opened and hides itself when the element named Close is
 * clicked; both sounds are muted when LocalDB.soundOff is set.
 */
using UnityEngine;

public class AboutDlg : BasePopupUI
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

        if (cName.Equals("Close"))
        {
            Hide();
        }
    }
}
