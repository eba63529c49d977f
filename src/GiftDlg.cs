/*
 * A popup that bounces into view when shown. On hiding, it clears the static paymenting flag and
 * resumes a running game.
 */
using UnityEngine;

using MobileEngine.Interfaces;
using MobileEngine.Patterns;

public class GiftDlg : BasePopupUI {

    public static bool paymenting = false;

    public override void Show()
    {
        // A Show while the dialog is already active is ignored, so the bounce tween does not
        // restart.
        if (gameObject.active)
        {
            return;
        }
        base.Show();

        Transform thisTran = transform;
        Vector3 vt = showScale;

        // Starts at 30% of the show scale and bounces back to full size over 0.4 s.
        thisTran.localScale = vt * 0.3f;

        Go.to(thisTran, 0.4f, new GoTweenConfig()
            .scale(vt, false)
            .setEaseType(GoEaseType.BounceOut));
    }

    public void OnClick()
    {
        if (!LocalDB.soundOff) AudioPlayer.instance.playSound(AudioList.ButtonClick);

        string buttonName = UICamera.lastHit.transform.name;

        switch (buttonName) {
            case "Cancel":
                Hide();
                break;
            case "Buy":
                break;
        }
    }

    public override void Hide()
    {
        if (gameObject.active)
        {
            // Resume is skipped on the first Hide, when there is no Game instance, or when
            // Game.camComplete is false.
            if (!firstHide && Game.instance != null && Game.camComplete)
            {
                Game.instance.resume(true);
            }
            // paymenting is cleared on any Hide of an active dialog, whichever button closed it.
            paymenting = false;
        }
        base.Hide();
    }
}
