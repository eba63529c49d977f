/*
 * Revive offer: opening it sends the hide messages for the magnet and shield shortage dialogs,
 * pauses the Game, ends the progress display and sets the static isShow. Its buttons start
 * billing, spend gold on a normal revive, or close and send SHOW_FAILED.
 */
using UnityEngine;

using MobileEngine.Patterns;

public class ReviveDlg : BasePopupUI {
	public static int reviveCount;

	public static bool isShow = false;
	public override void Show () {
		if (gameObject.active) 
		{
			return;
		}
		Facade.Instance.SendNotification (Notifications.HIDE_MAGNET_NO_ENOUGH);
		
		Facade.Instance.SendNotification (Notifications.HIDE_SHIELD_NO_ENOUGH);
		
		if (Game.instance != null) 
		{
			Game.instance.pause (true);
		}
		// Unlike the pause above, endProgress is called even when Game.instance is null.
		GameUI.instance.endProgress(true);
		
		isShow = true;

		base.Show ();
		
		if (!LocalDB.soundOff) 
		{
			AudioPlayer.instance.playSound (AudioList.Show);
		}
	}

	public void  OnClick ()
	{
		if(!LocalDB.soundOff) {
		AudioPlayer.instance.playSound (AudioList.ButtonClick);
		}
		switch (UIEventTrigger.current.name)
		{
		case "BuyProp":
			Facade.Instance.DoBilling(3);
			break;
		case "Normal":
			if(!LocalDB.soundOff) 
			{
				AudioPlayer.instance.stopSound (AudioList.ButtonClick);
				AudioPlayer.instance.playSound ((int)Global.GameSound.GoldBuyClick);
			}
			// The threshold is goldNumOffsets plus 500 while the deduction is the plain 500; with
			// an offset of 1000, gold must be at least 1500 and then drops by 500.
			if (LocalDB.gold >= (GameUI.goldNumOffsets + 500))
			{
				Hide();
				LocalDB.updateGold (-500);
				
				Game.instance.revive(false);
			} else {
				// Short gold leaves the dialog open and only sends the not-enough message.
				Facade.Instance.SendNotification(Notifications.SHOW_GOLD_NO_ENOUGH);
			}
			break;
		case "Super":
			Hide ();
			Facade.Instance.DoBilling (11);
			
			break;
		case "Close":
			Hide ();
			Facade.Instance.SendNotification (Notifications.SHOW_FAILED);
			break;
		}
	}

	public override void Hide()
	{
		// isShow is cleared on every path that closes the dialog, before base.Hide runs.
		isShow = false;
		base.Hide();
	}
}
