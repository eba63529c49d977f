/*
 * Settings popup that toggles control mode, sound and music through LocalDB and mirrors each flag
 * on Open/Close child markers. Show and every click that changes a setting call updateBtnState,
 * which also starts or pauses music track 0 to match the music flag.
 */
using UnityEngine;

public class SettingDlg : BasePopupUI
{
	public SettingDlg()
	{
	}
	
	void FixedUpdate()
	{
	}
	
	public override void Show()
	{
		base.Show();
		
		updateBtnState();
		
		if(!LocalDB.soundOff) AudioPlayer.instance.playSound(AudioList.Show);
		
		// Disabling the component stops Unity from calling the empty FixedUpdate while the dialog
		// is up.
		this.enabled = false;
	}
	
	public void OnClick()
    {
		// The sound flag is checked before any toggle: pressing SoundBtn while sound is on still
		// plays the click, pressing it while sound is off does not.
		if(!LocalDB.soundOff) AudioPlayer.instance.playSound(AudioList.ButtonClick);
		
        switch (UIEventTrigger.current.name)
        {
            case "GravityBtn":
				// Gravity and Touch act as a radio pair; clicking the mode that is already
				// selected changes nothing.
				if(!LocalDB.useGravitySensor)
				{
					LocalDB.updateUseGravity(true);
					updateBtnState();
				}
                break;
            case "TouchBtn":
				if(LocalDB.useGravitySensor)
				{
					LocalDB.updateUseGravity(false);
                	updateBtnState();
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
			case "Close":
				Hide();
				break;
        }
    }
	
	private void updateBtnState()
	{
		Transform btn = transform.Find("GravityBtn");
		
		Transform touchBtn = transform.Find("TouchBtn");
		
		if(LocalDB.useGravitySensor)
		{
			btn.Find("Open").gameObject.SetActive(true);
			btn.Find("Close").gameObject.SetActive(false);
			
			touchBtn.Find("Open").gameObject.SetActive(false);
			touchBtn.Find("Close").gameObject.SetActive(true);
		}
		else
		{
			btn.Find("Open").gameObject.SetActive(false);
			btn.Find("Close").gameObject.SetActive(true);
			
			touchBtn.Find("Open").gameObject.SetActive(true);
			touchBtn.Find("Close").gameObject.SetActive(false);
		}
		
		btn = transform.Find("SoundBtn");
		if(LocalDB.soundOff)
		{
			btn.Find("Close").gameObject.SetActive(true);
			btn.Find("Open").gameObject.SetActive(false);
		}
		else
		{
			btn.Find("Close").gameObject.SetActive(false);
			btn.Find("Open").gameObject.SetActive(true);
		}
		
		btn = transform.Find("MusicBtn");
		if(LocalDB.musicOff)
		{
			btn.Find("Close").gameObject.SetActive(true);
			btn.Find("Open").gameObject.SetActive(false);
			
			// This runs on every refresh, so opening the dialog or changing any setting also
			// reapplies the music state.
			AudioPlayer.instance.pauseMusic(0);
		}
		else
		{
			btn.Find("Close").gameObject.SetActive(false);
			btn.Find("Open").gameObject.SetActive(true);
			
			AudioPlayer.instance.playMusic(0);
		}
	}
}
