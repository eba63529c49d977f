/*
 * Checks that a GameTimer started with true as its last argument fires once, only after its
 * half-second delay, even though MainMenuUI is loaded again before it fires.
 */
using UnityEngine;
using Xunit;

public class GameTimerTests
{
	[Fact]
	public void TimerFiresAfterItsDelayOnlyAndOutlivesASceneLoad()
	{
		Play.start("MainMenuUI");
		int fired = 0;
		GameTimer.Start(0.5f, 1, null, () => fired++, true);
		Play.wait(0.4f);
		Assert.Equal(0, fired);
		Player.LoadScene("MainMenuUI");
		Play.wait(0.2f);
		Assert.Equal(1, fired);
		Play.wait(1f);
		Assert.Equal(1, fired);
	}
}
