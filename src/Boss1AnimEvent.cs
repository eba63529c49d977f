/*
 * Forwards animation callbacks from a child object to the Boss1 component on the root, which Awake
 * finds once.
 */
using UnityEngine;

public class Boss1AnimEvent : MonoBehaviour
{

	private Boss1 boss;

	// Use this for initialization
	void Awake ()
	{
		boss = transform.root.GetComponent<Boss1> ();
		this.enabled = false;
	}
	
	public void openWeaponOver ()
	{
		boss.openWeaponOver ();
	}
	
	public void turnBackOver ()
	{
		boss.turnBackOver ();
	}
	
	public void openFireOver ()
	{
		boss.openFireOver ();
	}
}
