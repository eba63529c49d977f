/*
 * Quit confirmation popup: Yes hides it, plays sound 2, sends MAIN_STOP_SCENE_RUN and quits the
 * application after a one-shot 0.3 s timer; No plays the click sound and only hides. Buttons are
 * matched by the name of the object last hit by the UI camera.
 */
using MobileEngine.Patterns;

public class ExitDlg : BasePopupUI
{
    public override void Show()
    {
        base.Show();
    }

    public void OnClick()
    {
        string cName = UICamera.lastHit.transform.name;
        switch (cName)
        {
            case "Yes":
                Hide();
                if (!LocalDB.soundOff) AudioPlayer.instance.playSound(2);
                Facade.Instance.SendNotification(Notifications.MAIN_STOP_SCENE_RUN);

                // Quit is held back 0.3 s so the sound and MAIN_STOP_SCENE_RUN can run first.
                GameTimer.Start(0.3f, 1, null, () =>
                {
                    UnityEngine.Application.Quit();
                }, true);
                break;
            case "No":
                if (!LocalDB.soundOff) AudioPlayer.instance.playSound(AudioList.ButtonClick);
                Hide();
                break;
        }
    }
}
