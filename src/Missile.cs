/*
 * Pooled projectile: reset parents it to a launch point with zeroed transform, then a 0.1 s timer
 * detaches it and starts FixedUpdate. Each unpaused step spins the body and moves it forward;
 * after 5 s, or on hitObj, it is recycled to Game.
 */
using UnityEngine;

public class Missile : Item
{
	public static int damage = 50;
	
	private Vector3 objRotateSpeed;
	
	private Transform missileTrans;
	
	private Vector3 moveDis;
	
	private float stateTime = 0;
	private Transform missileBody;
	
	void Awake()
	{
		missileTrans = transform;
		missileBody = missileTrans.Find("Body");
	
		enabled = false;
	}
	
	void FixedUpdate()
	{
		if(GameUI.paused) return;
		
		missileBody.Rotate(objRotateSpeed, Space.Self);
		missileTrans.Translate(moveDis, Space.Self);
		
		stateTime += Time.fixedDeltaTime;
		if(stateTime > 5)
		{
			enabled = false;
			Game.instance.recycleItem(this, true);
		}
	}
	
	public void reset(Transform missilePos)
	{
		gameObject.SetActive(true);
		
		enabled = false;
		
		this.stateTime = 0;
		
		missileTrans.parent = missilePos;
		missileTrans.localScale = Global.VECTOR_ONE;
		missileTrans.localPosition = Global.VECTOR_ZERO;
		missileTrans.localEulerAngles = Global.VECTOR_ZERO;
		
		this.objRotateSpeed = Global.VECTOR_RIGHT * 5;
		// Forward distance per fixed step, 150 above the car speed, applied in local space.
		this.moveDis = Vector3.forward * (Game.carSpeed + 150) * Time.fixedDeltaTime;
		
		// The missile stays attached to the launch point for 0.1 s, then is unparented with zeroed
		// world rotation and starts moving.
		GameTimer.Start(0.1f, 1, null, () => {
			missileTrans.parent = null;
			missileTrans.eulerAngles = Global.VECTOR_ZERO;
			
			enabled = true;
		}, true);
	}
	
	public void hitObj()
	{
		Game.instance.recycleItem(this, true);
	}
}
