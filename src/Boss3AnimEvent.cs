/*
 * Relays animation event calls to the Boss3 component on the root transform, and disables its own
 * updates in Awake.
 */
using UnityEngine;

//Boss3的动画事件
public class Boss3AnimEvent : MonoBehaviour {

	private Boss3 boss;
	// Use this for initialization
	void Awake () {
        boss = transform.root.GetComponent<Boss3>();
        enabled = false;
	}	

    public void openDoorOver()
    {
        boss.openDoorOver();
    }

    public void turnAttackOver()
    {
        boss.turnAttackOver();
    }
}
