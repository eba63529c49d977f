/*
 * Warns the HUD when the door opens, and ends the attack after turnAttack.
 */
using UnityEngine;

//冰激凌大盗：Body上的Boss3AnimEvent把动画事件转给这里
public class Boss3 : Boss
{
	public void openDoorOver ()
	{
		GameUI.instance.bossReadyFire (1);
		readyAttackOver ();
	}

	public void turnAttackOver ()
	{
		attackOver ();
	}
}
