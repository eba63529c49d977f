/*
 * Modal with a fixed thank-you text shown over a paused game; both buttons close it and send
 * SHOW_COMPLETE_DLG.
 */
using UnityEngine;

using MobileEngine.Patterns;

public class ReviewDlg : BasePopupUI {
	
	private UILabel tip;

	public override void Show () {
		if(gameObject.active) {
			return;
		}
		if(Game.instance != null) {
			Game.instance.pause(true);
			// endProgress runs only when a Game exists, together with the pause.
			GameUI.instance.endProgress(true);
		}
		
		if(tip == null) {
			tip = transform.Find("Tips").GetComponent<UILabel>();
		}
		tip.text = "THX FOR GIVING US REVIEW.\nYOU WILL GET THIS GAME FOREVER\nFREE AS REWARDS.";
		
		base.Show();
	}

	public void  OnClick ()
	{
		if (!LocalDB.soundOff) AudioPlayer.instance.playSound (AudioList.ButtonClick);
		
		// Takes the clicked name from UICamera.lastHit, not UIEventTrigger.current.
		switch (UICamera.lastHit.transform.name)
		{
		case "Yes":
			Hide ();
			Facade.Instance.SendNotification (Notifications.SHOW_COMPLETE_DLG);
			break;
		case "No":
			Hide ();
			Facade.Instance.SendNotification (Notifications.SHOW_COMPLETE_DLG);
			break;
		}
	}
}
