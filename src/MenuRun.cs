/*
 * Animates a looping menu backdrop: wheels spin, the scene parent scrolls forward and wraps back,
 * and the car and boss wander to random spots through chained Go tweens. A bomb is spawned at a
 * random bomb point roughly every two seconds and destroyed when its two-second life runs out.
 * Awake needs children named "Car" and "Boss" (with "Body" under the boss) and turns the component
 * off when fewer than two scenes are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuRun : MonoBehaviour
{		
	public Transform[] carWheels;
	public Transform[] bossWheels;
	public Transform[] scenes;
	
	public float moveSpeed = 100;
	public Vector2 carMoveXRange = new Vector2(-15, 15);
	public Vector2 carMoveZRange = new Vector2(-40, -25);
	public Vector2 bossMoveXRange = new Vector2(-10, 10);
	public Vector2 bossMoveZRange = new Vector2(0, 25);
	
	public Transform bombPrefab;
	public Transform[] bombPoints;
	
	private float sceneLen;
	
	private Transform scene;
	
	private enum bossAnimState
	{
		TurnForward = 0,
		TurnAttack = 1
	}
	
	private bool carTurning;
	private Transform car;
	
	private Transform boss;
	private bool bossTurning;
	private Animation bossAnim;
	
	private Vector3 speed = Global.VECTOR_ZERO;
	private Vector3 carRotate = Global.VECTOR_ZERO;
	private Vector3 bossRotate = Global.VECTOR_ZERO;
	
	private List<int> bombPointIdx;
	private float bombInterval;
	private float bombLastTime = -1;
	private Transform lastBomb;
	void Awake()
	{
		// Per-step wheel rotation with fixedDeltaTime already folded in, so FixedUpdate only
		// scales it by moveSpeed.
		speed = Global.VECTOR_BACK * Time.fixedDeltaTime * 20;
		
		// The z spacing of the first two scenes is the distance the scrolling parent jumps back
		// when it wraps.
		if(scenes.Length > 1) sceneLen = Mathf.Abs(scenes[1].position.z - scenes[0].position.z);
		else
		{
			enabled = false;
			
			return;
		}
		
		scene = scenes[0].parent;
		
		car = transform.Find("Car");
		
		boss = transform.Find("Boss");
		bossAnim = boss.Find("Body").GetComponent<Animation>();
		bossAnim.Stop();
		
		// Indices 0 to n-1 of bombPoints, from which generateBomb picks one at random.
		bombPointIdx = new List<int>();
		int bnum = bombPoints.Length;
		for(int i = 0; i < bnum; i++)
		{
			bombPointIdx.Add(i);
		}
		bombLastTime = -1;
		bombInterval = 0;
		
		enabled = true;
	}
	
	void FixedUpdate()
	{
		Vector3 mspeed = speed * moveSpeed;
		
		for(int i = carWheels.Length - 1; i >= 0; i--)
			carWheels[i].Rotate(mspeed);
		
		for(int i = bossWheels.Length - 1; i >= 0; i--)
			bossWheels[i].Rotate(mspeed);
		
		scene.Translate(Global.VECTOR_FORWARD * moveSpeed * Time.fixedDeltaTime);
		
		// Once the parent passes local z 0 it jumps back to -sceneLen, keeping x and y, so the
		// scene strip loops.
		if(scene.localPosition.z > 0)
		{
			mspeed = scene.localPosition;
			mspeed.z = -sceneLen;
			scene.localPosition = mspeed;
		}
		
		// The flags stay set until the tween chain ends, so a new wander starts only after the
		// previous one has turned back to 180.
		if(!carTurning)
			checkCarTurn();
		
		if(!bossTurning)
			checkBossTurn();
		
		if(bombInterval > 2)
		{
			bombInterval = 0;
			
			generateBomb();
		}
		
		bombInterval += Time.fixedDeltaTime;
		
		// Counts down the life set by generateBomb; the bomb is destroyed and cleared when this
		// reaches zero.
		if(bombLastTime > 0)
		{
			bombLastTime -= Time.fixedDeltaTime;
			if(bombLastTime <= 0 && lastBomb != null)
			{
				Destroy(lastBomb.gameObject);
				lastBomb = null;
			}
		}
	}
	
	private void checkCarTurn()
	{
		carTurning = true;
		
		Vector3 tarPos = car.localPosition;
		
		float checkX = Random.Range(carMoveXRange.x, carMoveXRange.y);
		float checkZ = Random.Range(carMoveZRange.x, carMoveZRange.y);
		
		float xDis = tarPos.x - checkX;
		
		float absXDis = Mathf.Abs(xDis);
		// For example, with a range of -15 to 15 (width 30), a car at x 0 and a target of 9 give
		// xDis -9 and a ratio of 0.3, so it yaws to 165 over 0.51 s and moves over 1.25 s.
		float xDisRatio = absXDis / Mathf.Abs(carMoveXRange.y - carMoveXRange.x);
		
		tarPos.x = checkX;
		tarPos.z = checkZ;
		
		// Yaw 15 degrees to one side of 180 depending on whether the target lies at greater or
		// smaller x.
		carRotate.y = xDis < 0 ? 165 : 195;
		
		Go.to(car, Mathf.Lerp(0.3f, 1, xDisRatio), new GoTweenConfig().localRotation(Quaternion.Euler(carRotate)));
		// After the move ends the car turns back to 180 over 0.3 s, and only then is carTurning
		// cleared.
		Go.to(car, Mathf.Lerp(0.5f, 3, xDisRatio), new GoTweenConfig().localPosition(tarPos)).setOnCompleteHandler
		(
			(p) => {
				carRotate.y = 180;
				Go.to(car, 0.3f, new GoTweenConfig().localRotation(Quaternion.Euler(carRotate)).onComplete(
					(p1) => {
						carTurning = false;
					}
				));
			}
		);
	}
	
	private void checkBossTurn()
	{
		bossTurning = true;
		
		// An enum's ToString gives its member name, so the clips played are "TurnForward" or
		// "TurnAttack".
		if(Random.Range(0f, 1f) > 0.5f) bossAnim.Play(bossAnimState.TurnForward.ToString());
		else bossAnim.Play(bossAnimState.TurnAttack.ToString());
		
		Vector3 tarPos = boss.localPosition;
		
		float checkX = Random.Range(bossMoveXRange.x, bossMoveXRange.y);
		float checkZ = Random.Range(bossMoveZRange.x, bossMoveZRange.y);
		
		float xDis = tarPos.x - checkX;
		
		float absXDis = Mathf.Abs(xDis);
		float xDisRatio = absXDis / Mathf.Abs(bossMoveXRange.y - bossMoveXRange.x);
		
		tarPos.x = checkX;
		tarPos.z = checkZ;
		
		bossRotate.y = xDis < 0 ? 170 : 190;
		
		Go.to(boss, Mathf.Lerp(1, 3, xDisRatio), new GoTweenConfig().localRotation(Quaternion.Euler(bossRotate)));
		Go.to(boss, Mathf.Lerp(1.5f, 5, xDisRatio), new GoTweenConfig().localPosition(tarPos)).setOnCompleteHandler
		(
			(p) =>
			{
				bossRotate.y = 180;
				Go.to(boss, 0.3f, new GoTweenConfig().localRotation(Quaternion.Euler(bossRotate)).onComplete(
				(p1) =>
				{
						bossTurning = false;
					}
				));
			}
		);
	}

	private void generateBomb()
	{
		lastBomb = null;
		Transform b = GameObject.Instantiate(bombPrefab) as Transform;
		
		// Random.Range with ints excludes the upper bound, so any index in the list can be chosen.
		b.parent = bombPoints[bombPointIdx[Random.Range(0, bombPointIdx.Count)]];
		
		Vector3 pos = Global.VECTOR_ZERO;
		pos.y = 5;
		
		b.localPosition = pos;
		b.localEulerAngles = Global.VECTOR_ZERO;
		b.localScale = Global.VECTOR_ONE;
		
		lastBomb = b;
		bombLastTime = 2;
	}
}
