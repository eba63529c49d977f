/*
 * Binds one UISlider to the sound or the music volume of AudioPlayer, and shows frame 0 of the
 * Slider child's animation at zero volume and frame 1 otherwise.
 */
using UnityEngine;

public class Bar
{
	private static int SOUND = 0;
	
	private UISlider bar;
	private UISpriteAnimation slider;

	private int channel  = SOUND;

	private float oldValue = -1;
	public Bar(string channel, Transform trans)
	{
		bar = trans.GetComponent<UISlider>();
		slider = trans.Find("Slider").GetComponent<UISpriteAnimation>();
		
		slider.RebuildSpriteList();
		slider.gotoAndStop(1);
		// Only the exact string "sound" picks the sound channel; any other string drives music.
		if(channel.Equals("sound")) {
			this.channel = SOUND;
		}  else {
			this.channel = MUSIC;
		}
		bar.onChange.Add (new EventDelegate(updateValue));
	}

	private static int MUSIC = 1;
	
	public void updateValue()
	{
		float value = bar.value;
		// oldValue starts at -1, so the first slider value always passes this check.
		if(Mathf.Approximately(oldValue, value)) {
			return;
		}
		if(value < 0) {
			value = 0;
		}
		oldValue = value;
		if(channel == SOUND) {
			AudioPlayer.instance.setSoundVolume(value);
		} else {
			AudioPlayer.instance.setMusicVolume(value);
		}
		
		updateSign(value);
	}
	
	private void  updateSign (float value)
	{
		if (Mathf.Approximately (value, 0)) 
		{
			slider.gotoAndStop (0);
		}
		else 
		{
			slider.gotoAndStop (1);
		}
	}	
}
