/*
 * A popup shown when gold runs short; its button hides it and starts billing with id 8, the same
 * id GoldBuyDlg uses for Gold_4.
 */
using UnityEngine;

using MobileEngine.Interfaces;
using MobileEngine.Patterns;

public class GoldNoEnough : BasePopupUI {

    /// <summary>
    /// The id passed to Show(int), or -1 after the parameterless Show, which resets it so an
    /// earlier id does not carry over.
    /// </summary>
    public static int fromId = -1;

    public override void Show()
    {
        fromId = -1;
        base.Show();
    }

    public void Show(int id)
    {
        fromId = id;
        base.Show();
    }

    public void OnClick()
    {
        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound(AudioList.ButtonClick);
        }

        string eventName = UIEventTrigger.current.name;
        switch (eventName)
        {
            case "Button":
                Hide();
                Facade.Instance.DoBilling(8);
                break;
            case "Back":
                Hide();
                break;
            default:
                break;
        }
    }
}
