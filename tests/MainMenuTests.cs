using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void StartPlaysMusicAndOpensPlayAfterTwoSecondsWithTheDailyReward()
	{
		Play.start("MainMenuUI");
		Assert.True(AudioPlayer.instance.transform.Find("Music/Bg").GetComponent<AudioSource>().isPlaying);
		Play.wait(1f);
		Assert.False(Play.find("MainMenu/PlayBtn").GetComponent<Collider>().enabled);
		Play.wait(1.2f);
		Assert.True(Play.find("MainMenu/PlayBtn").GetComponent<Collider>().enabled);
		Assert.True(Play.shown("Popup/Everyday"));
	}
}
