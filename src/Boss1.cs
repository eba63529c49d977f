/*
 * Maps attack animation stages onto Boss steps: HUD warning, ball throw, attack end.
 */
using UnityEngine;

//饼干妖怪：Body上的Boss1AnimEvent把动画事件转给这里
public class Boss1 : Boss
{
	public void openWeaponOver ()
	{
		GameUI.instance.bossReadyFire (1);
		readyAttackOver ();
	}

	public void openFireOver ()
	{
		cookieBossThrowBall ();
	}

	public void turnBackOver ()
	{
		attackOver ();
	}
}
