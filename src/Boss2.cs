/*
 * Warns the HUD at MissilePointOver, and ends ball and missile attacks the same way.
 */
using UnityEngine;

//大嘴怪：Body上的Boss2AnimEvent把动画事件转给这里
public class Boss2 : Boss
{
	public void MissilePointOver ()
	{
		GameUI.instance.bossReadyFire (1);
		readyAttackOver ();
	}

	public void BallAttackOver ()
	{
		attackOver ();
	}

	public void MissileAttackOver ()
	{
		attackOver ();
	}
}
