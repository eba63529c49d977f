/*
 * Pause popup: showing it pauses the running Game, and hiding it resumes play and saves LocalDB.
 * Its buttons go to level select, restart the current level, or toggle control mode, sound and
 * music. Each toggle writes LocalDB first, then updateBtnState redraws the Open/Close children and
 * pauses or plays music to match.
 */
using UnityEngine;

using MobileEngine.Patterns;

public class PauseDlg : BasePopupUI
{

    public override void Show()
    {
		// Refuses to open while already active or while PlayerCar.dying is set.
		if(gameObject.active || PlayerCar.dying) {
			return;
		}
		
		if (Game.instance != null) {
			Game.instance.pause(true);
		}
        base.Show();
		updateBtnState();
    }

    public void OnClick()
    {
		if(!LocalDB.soundOff) {
			AudioPlayer.instance.playSound(AudioList.ButtonClick);
		}
        switch (UIEventTrigger.current.name)
        {
            case "Back":
                Hide();
                Facade.Instance.SendNotification(Notifications.SHOW_SELECT_LEVEL);
                break;
            case "Restart":
                Hide();
				// For big level 2, sub level 5 this sets "2_5" and sends ENTER_GAME with "lv2".
				LevelItem.clickedItemName = SelectLevel.curBigLevel.ToString() + "_" + SelectLevel.curSubLevel.ToString();
                Facade.Instance.SendNotification(Notifications.ENTER_GAME, "lv"+SelectLevel.curBigLevel);
                break;
            case "Resume":
                Hide();
                break;
			case "GravityBtn":
			// Only a real change of mode writes LocalDB and rebuilds the controls; clicking the
			// active mode does nothing.
			if(!LocalDB.useGravitySensor) {
				LocalDB.updateUseGravity(true);
				updateBtnState();
				GameUI.instance.updateControl();
			}
				break;
			case "TouchBtn":
			if(LocalDB.useGravitySensor) {
				LocalDB.updateUseGravity(false);
				updateBtnState();
				GameUI.instance.updateControl();
			}
				break;
			case "SoundBtn":
			LocalDB.updateSoundOff(!LocalDB.soundOff);
			updateBtnState();
				break;
			case "MusicBtn":
				LocalDB.updateMusicOff(!LocalDB.musicOff);
			updateBtnState();
				break;
        }
    }

    public override void Hide()
    {
		// Resume and save happen only if the dialog is visible, this is not the first hide, and a
		// Game exists.
		if(gameObject.activeSelf && !firstHide && Game.instance != null) {
			Game.instance.resume(true);
			LocalDB.save();
		}
        base.Hide();
    }

	void  showGiftDlg ()
	{
		// Calls the base Hide directly, skipping the override, so the game stays paused and
		// nothing is saved.
		base.Hide ();
		
		Facade.Instance.SendNotification (Notifications.SHOW_GIFT_DLG);
	}

	private void updateBtnState()
	{
		Transform gravityBtn = transform.Find("GravityBtn");
		Transform touchBtn = transform.Find("TouchBtn");
		if(LocalDB.useGravitySensor) {
			gravityBtn.Find("Open").gameObject.SetActive(true);
			gravityBtn.Find("Close").gameObject.SetActive(false);
			touchBtn.Find("Open").gameObject.SetActive(false);
			touchBtn.Find("Close").gameObject.SetActive(true);
		} else {
			gravityBtn.Find("Open").gameObject.SetActive(false);
			gravityBtn.Find("Close").gameObject.SetActive(true);
			touchBtn.Find("Open").gameObject.SetActive(true);
			touchBtn.Find("Close").gameObject.SetActive(false);
		}
		Transform obj = transform.Find("SoundBtn");
		if(LocalDB.soundOff) 
		{
			obj.Find("Close").gameObject.SetActive(true);
			obj.Find("Open").gameObject.SetActive(false);
		}
		else 
		{
			obj.Find("Close").gameObject.SetActive(false);
			obj.Find("Open").gameObject.SetActive(true);
		}
		
		obj = transform.Find("MusicBtn");
		if(LocalDB.musicOff) 
		{
			obj.Find("Close").gameObject.SetActive(true);
			obj.Find("Open").gameObject.SetActive(false);
			// This runs on every Show and toggle, so music track 0 is paused or played each time,
			// not only on the music button.
			AudioPlayer.instance.pauseMusic(0);
		}
		else 
		{
			obj.Find("Close").gameObject.SetActive(false);
			obj.Find("Open").gameObject.SetActive(true);
			AudioPlayer.instance.playMusic(0);
		}
	}
}
