/*
 * Drives the player's car on every physics step. It moves the car forward at moveSpeed, keeps it
 * inside the current track segment, bends gravity on circular and spiral segments, makes the
 * camera follow, and counts down the timed power-up states. init caches child transforms once and
 * then resets per-run state; Awake calls it, and a revive calls it again with isRevive. While
 * isReady and not paused, FixedUpdate runs checkCurScene, moveCar, reviseCar, optional tilt
 * steering, camFollow, updateState and checkSpeed in that order, and while dying it runs showDie
 * instead. Most state lives in public static flags that other classes read. The bottle and
 * snowball forms point trans at a spawned object while rigid stays on this component's own body.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MobileEngine.Interfaces;
using MobileEngine.Patterns;

public class PlayerCar : MonoBehaviour
{
	/// <summary>
	/// Each FixedUpdate turns every wheel about its local back axis by moveSpeed * fixedDeltaTime
	/// degrees, so the spin rate follows the car's speed.
	/// </summary>
	public Transform[] Wheels;
	/// <summary>
	/// Indexed by LocalDB.curWeaponIdx to pick the bullet prefab, so it needs an entry for every
	/// weapon index that can be selected.
	/// </summary>
	public Transform[] Bullets;
	
	[HideInInspector]
	public Transform trans;
	/// <summary>
	/// Set in init, so it refers to the car initialised most recently; the static paused property
	/// goes through it to reach the rigidbody.
	/// </summary>
	public static PlayerCar instance;
	public static bool isReady;
	public static bool flashState;
	public static bool dying;
	public static float camDisZ;
	public static float camHeight;
	public static float moveSpeed;
	public static bool smallState;
	public static bool bigState;
	public static bool bottleState;
	public static bool snowBallState;
	public static bool bananaState;
	public static bool magnetState;
	public static bool shieldState;
	public static bool showComplete;
	public static bool fightingBoss;
	public static bool showCar;
	public static float showCarTime;
	public static float initMaxSpeed;
	public static bool rainbowState;
	public static int firstSkillId;
	public static int secondSkillId = -1;
	public static bool missileState;
	
	/// <summary>
	/// Backing field for paused. pauseRigidKinematic keeps rigid.isKinematic as it was when pausing
	/// began, so unpausing can restore it.
	/// </summary>
	private static bool _paused;
	private static bool pauseRigidKinematic;
	
	private Scene curScene;
	/// <summary>
	/// Scales Input.acceleration.x into a steer value. For example, a tilt of 0.5 with a 0.02 s
	/// step gives 0.5 * 380 * 0.02 = 3.8.
	/// </summary>
	private float gravitySensor = 380f;
	/// <summary>
	/// Strength of Physics.gravity. resetGravity points it straight down, while circle and spiral
	/// segments point it into the surface under the car.
	/// </summary>
	private static float gravity = 20f;
	/// <summary>
	/// Half the collider width, taken once on the first init. Segment bounds are pulled in by it so
	/// the car's sides stay on the track.
	/// </summary>
	private float halfCarW;
	/// <summary>
	/// Mirrors whether rigid rotation is unfrozen. When false, reviseCar skips the tilt clamp and
	/// checkCarPos skips steering.
	/// </summary>
	private bool reviseCarAngle = true;
	private Rigidbody rigid;
	private RaycastHit hit = new RaycastHit();
	private List<Scene> scenes;
	private Transform lastHitObj;
	private float endZ;
	/// <summary>
	/// Together with endZ this marks the finish: the run ends once the car's z reaches endZ -
	/// endHalfLen.
	/// </summary>
	private float endHalfLen = -1;
	private float updateUITime;
	/// <summary>
	/// Mask for the Default layer, used by the camera-to-car ray in checkCurScene.
	/// </summary>
	private int cubeLayer;
	
	private Vector3 originScale = Global.VECTOR_ONE;
	/// <summary>
	/// Children of Body plus one final slot for the equipped weapon. partOriginPos and
	/// partOriginAngle run in parallel, so death can scatter the parts and a revive can put them
	/// back.
	/// </summary>
	private Transform[] carBodys;
	private float flashInterval;
	/// <summary>
	/// Per-step position offsets for each scattered part. Null means the car is not broken apart;
	/// readyDie fills it only when null, and init clears it.
	/// </summary>
	private Vector3[] partsDir;
	private Vector3[] partsAngle;
	private float dieStateTime;
	
	//私有变量
	private bool changing = false;
	private GameObject changeEffect;
	
	/// <summary>
	/// The state timers are static and count up in updateState, and a value above 3 ends the state.
	/// Other code sets them to 100 or 10000 to force the state to end on the next step.
	/// </summary>
	private static float smallStateTime;
	private Vector3 smallStateScale = Global.VECTOR_ONE;
	
	private static float bigStateTime;
	private Vector3 bigStateScale = Global.VECTOR_ONE;
	
	private static float bottleStateTime;
	
	private static float snowBallStateTime;
	
	private static float bananaStateTime;
	/// <summary>
	/// Added to the car's euler angles on every step of bananaState. Only y is set, to +8 or -8, so
	/// the car spins.
	/// </summary>
	private Vector3 bananaAngleDis = Global.VECTOR_ZERO;
	
	/// <summary>
	/// Reverses steering input for 3 seconds after a banana is eaten.
	/// </summary>
	private bool contraryOpState = false;
	private static float contraryOpTime;
	
	private static float flashStateTime;
	/// <summary>
	/// Set only by a revive blink, so a slope segment does not cut that blink short.
	/// </summary>
	private bool reviving;
	
	/// <summary>
	/// True once the car has fallen off the track; set through the droped property, which also runs
	/// the fall handling.
	/// </summary>
	private bool _droped=false;
	
	private Transform dizzyStar;
	private Transform shadow;
	
	//射击
	private Transform weapon;
	private bool canShoot;
	private float shootInterval;
	private float shootTime;
	/// <summary>
	/// Bullets handed back by recycleBullet; shoot takes the most recently added one before it
	/// instantiates a new bullet.
	/// </summary>
	private List<Bullet> bulletPool = new List<Bullet>();
	private Transform bulletPrefeb;
	/// <summary>
	/// Set to 1, 1.5 or 2 for weapon index 0, 1 or 2.
	/// </summary>
	private float weaponShakeDis;
	private Vector3 weaponOriginPos = Global.VECTOR_ZERO;
	
	//磁铁 护盾
	private float magnetTime;
	private Transform magnetModel;
	private float shieldTime;
	private Transform shieldModel;
	private Vector3 shieldOriginScale = Global.VECTOR_ONE;
	private int shieldSavedCount;
	
	private Transform snowBallBody;
	
	private bool camDisZUp;
	private BossItem boss;
	/// <summary>
	/// Car position when the boss fight began, with x set to 0 and y capped at 5.
	/// </summary>
	private Vector3 meetBossPos = Global.VECTOR_ZERO;
	/// <summary>
	/// Where rainbowOver puts the car back: x 0, y raised by 1 and capped at 5.
	/// </summary>
	private Vector3 startRainbowPos = Global.VECTOR_ZERO;
	
	/// <summary>
	/// The block guarded by carAnim == null runs only the first time on this component and caches
	/// children, scales, skill ids and halfCarW. Everything after it resets a run. A revive keeps
	/// the z position and weapon setup and starts a protective blink. A fresh start puts the car at
	/// z 0 and picks the weapon again. In both cases the car is placed at x 0 and y 0.2.
	/// </summary>
	public void init(bool isRevive = false)
	{
		trans = transform;
		
		if(carAnim == null)
		{
			speedEffect = Game.mainCamTrans.Find("Body/Speed");
			trans.name = "Car";
			originScale = trans.localScale;
			// Half and double the scale the car was placed with; updateState and flashCar switch
			// between these and originScale.
			smallStateScale = originScale * 0.5f;
			bigStateScale = originScale * 2f;
			magnetModel = trans.Find("Magnet");
			shieldModel = trans.Find("ShieldModel");
			shieldOriginScale = shieldModel.localScale;
			
			eatEffect = trans.Find("EatEffect");
			speedEf = trans.Find("Speed");
			
			Transform body = trans.Find("Body");
			carAnim = body.GetComponent<Animation>();
			
			// One extra slot beyond Body's children holds the weapon, filled later in the
			// fresh-start branch. With no weapon the slot stays null, and the loops over carBodys
			// skip null entries.
			carBodys = new Transform[body.childCount + 1];
			partOriginPos = new Vector3[carBodys.Length];
			partOriginAngle = new Vector3[carBodys.Length];
			Transform child = null;
			for (int i=body.childCount-1;i>=0;i--)
			{
				child = body.GetChild(i);
				carBodys[i] = child;
				partOriginPos[i] = child.localPosition;
				partOriginAngle[i] = child.localEulerAngles;
			}
			
			shadow = trans.Find("Shadow");
			dizzyStar = trans.Find("DizzyStar");
			
			missilePos = trans.Find("MissilePos");
			missilePos.gameObject.SetActive(true);
			halfCarW = collider.bounds.extents.x;
			
			initMaxSpeed = Game.carSpeed;
			
			// Skill ids are read only on the first init, for the car index selected at that
			// moment.
			PlayerCar.firstSkillId = Global.CAR_SKILL1_ID[LocalDB.curCarIdx];
			PlayerCar.secondSkillId = LocalDB.carSkill2Id[LocalDB.curCarIdx];
		}
		missileState = false;
		missileTime = 0;
		rainbowState = false;
		showCarTime = 0;
		showCar = false;
		showBossAppear = false;
		fightBossTime = 0;
		camDisZUp = false;
		camDisZUpTime = -1;
		
		// Clears every form and status flag in one chained assignment, so a revive also drops any
		// form that was active.
		bigState = _droped = contraryOpState = bananaState = snowBallState = bottleState = smallState = flashState = dying = _paused = isReady = false;
		showComplete = false;
		flashInterval = 0;
		dieStateTime = 0;
		
		instance = this;
		rigid = rigidbody;
		
		trans.localScale = originScale;
		trans.eulerAngles = Global.VECTOR_ZERO;
		scenes = Game.instance.scenes;
		moveSpeed = Game.carSpeed;
		endZ = Game.endSceneZ;
		endHalfLen = Game.endSceneHalf;
		collider.enabled = true;
		rigid.isKinematic = false;
		// Unfreezes rotation and points gravity straight down. resetRigid then damps velocity;
		// curScene may still be null here, which skips its yaw and angular-velocity reset.
		resetGravity(false, 1, false);
		resetRigid();
		cubeLayer = LayerMask.GetMask("Default");
		shootTime = 0;
		enabled = true;
		partsDir = null;
		shieldTime = 0;
		
		shieldState = false;
		shieldModel.gameObject.SetActive(false);

		dizzyStar.gameObject.active = false;
		
		shadow.gameObject.SetActive(true);

		speedEffect.gameObject.SetActive(false);
		
		eatEffect.gameObject.SetActive(false);
		
		speedEf.gameObject.SetActive(false);
		
		Vector3 pos = trans.position;
		pos.x = 0;
		pos.y = 0.2f;
		
		// A revive makes the car ready at once. flashCar(0, true) makes the rigidbody kinematic
		// and marks the blink as reviving, and the weapon animation starts again.
		if(isRevive)
		{
			isReady = true;
			flashCar(0, true);
			playWeaponAnim(true);
		}
		else
		{
			boss = null;
			pos.z = 0;
			
			//射击
			canShoot = false;
			// camFollow treats the car as fallen once its y drops below this line, 5 units under
			// the ornament height.
			deadLine = Game.instance.getOrnamentY() - 5f;
			
			magnetTime = 0;
			magnetState = false;
			magnetModel.gameObject.SetActive(false);
			
			weapon = trans.Find("Weapon");
			weapon.gameObject.SetActive(true);
			// All weapon models are switched off, then only the selected one is enabled. The
			// weapon field is moved from the container to that child, and the next fresh init
			// finds the container again through trans.Find.
			for (int i=weapon.childCount-1;i>=0;i--)
			{
				weapon.GetChild(i).gameObject.SetActive(false);
			}
			// A negative index means no weapon: canShoot stays false and weapon keeps pointing at
			// the container.
			if(LocalDB.curWeaponIdx >=0)
			{
				canShoot = true;
				weapon = weapon.Find("Weapon"+LocalDB.curWeaponIdx);
				weapon.gameObject.SetActive(true);
				int last = carBodys.Length;
				carBodys[last - 1] = weapon;
				partOriginPos[last - 1] = weapon.localPosition;
				partOriginAngle[last - 1] = weapon.localEulerAngles;
				weaponOriginPos = weapon.localPosition;
				shootInterval = Global.SHOOT_INTERVAL[LocalDB.curWeaponIdx];
				bulletPrefeb = Bullets[LocalDB.curWeaponIdx];
				weaponShakeDis = LocalDB.curWeaponIdx * 0.5f + 1;
				// Index 0 and 1 get their own shot sounds; any other index uses Weapon3.
				if(LocalDB.curWeaponIdx == 0)
				{
					shootSound = (int)Global.GameSound.Weapon1;
				}
				else if(LocalDB.curWeaponIdx == 1)
				{
					shootSound = (int)Global.GameSound.Weapon2;
				}
				else
				{
					shootSound = (int)Global.GameSound.Weapon3;
				}
				if(weaponAnim == null)
				{
					weaponAnim = weapon.GetComponent<Animation>();
				}
			}
			
			// The firing animation stays stopped on a fresh start until playWeaponAnim(true) is
			// called.
			playWeaponAnim(false);
		}
		trans.position = pos;
		camHeight = Global.NORMAL_SPEED_CAMERA_P_Y;
		camDisZ = Global.NORMAL_SPEED_CAMERA_DIS;
		// fightingBoss is not cleared by init, so a revive in a boss fight keeps the boss scenes
		// and full speed. A fresh start sets boss to null, so during a fight it falls into the
		// raised camera (height 30, distance -65).
		if(fightingBoss)
		{
			scenes = Game.instance.bossScenes;
			speedChanging = false;
			moveSpeed = initMaxSpeed;
			if(boss != null)
			{
				boss.reset(isRevive);
				boss.enabled = true;
			}
			else
			{
				camHeight = 30;
				camDisZ = -65;
			}
		}
		else
		{
			scenes = Game.instance.scenes;
			speedChanging = true;
			// Normal runs start at 20% speed with speedChanging set, and checkSpeed adds 0.3 per
			// step. With initMaxSpeed 50 the car starts at 10 and needs about 134 steps to reach
			// 50.
			moveSpeed = initMaxSpeed * 0.2f;
		}
		carAnim.Play(Global.CAR_ANIM.Shake.ToString());
		if(weaponAnim != null)
		{
			// Only weapon 0 changes its Shoot animation speed, to 2.5; the other indices keep the
			// clip's own speed.
			switch(LocalDB.curWeaponIdx)
			{
				case 0:
					weaponAnim[Global.WEAPON_ANIM.Shoot.ToString()].speed = 2.5f;
					break;
				case 1:
					break;
				case 2:
					
					break;
			}
		}
		// FreeMagnet starts each run or revive with the magnet on, and FreeShield with the shield on.
		if(firstSkillId == (int)Global.CarSkill.FreeMagnet || secondSkillId == (int)Global.CarSkill.FreeMagnet)
		{
			useMagnet(true);
		}
		if(firstSkillId == (int)Global.CarSkill.FreeShield || secondSkillId == (int)Global.CarSkill.FreeShield)
		{
			useShield(true);
		}
	}
	
	void Awake()
	{
		// LocalDB has to be loaded before init, because init reads the car index, skills and
		// weapon from it.
		LocalDB.Init();
		init();
	}
	
	void Start ()
	{
		// Resets _TintColor to opaque white on the shared materials of the body parts, so any
		// alpha left from the camera fade is undone for every renderer that shares those
		// materials.
		Transform body = trans.Find("Body");
		
		Renderer bodyR = null;
		for(int i=body.childCount-1;i>=0;i--)
		{
			bodyR = body.GetChild(i).renderer;
			if(bodyR != null && bodyR.sharedMaterial != null)
			{
				bodyR.sharedMaterial.SetColor("_TintColor", Color.white);
			}
		}
	}
	
	private void FixedUpdate()
	{
		// While loading, showing completion or changing the boss camera, input flags are dropped.
		// moveCarX(0) leaves x alone and only clamps the car to the bounds and eases its yaw back
		// toward 0.
		if (EndLoading.isLoading || showComplete || Game.bossCamChanging)
		{
			GameUI.leftClick = false;
			GameUI.rightClick = false;
			moveCarX(0);
			return;
		}
		
		if (isReady && !paused)
		{
			float rotateSpeed = moveSpeed * Time.fixedDeltaTime;
			for (int i=Wheels.Length-1;i>=0;i--)
			{
				Wheels[i].RotateAroundLocal(Global.VECTOR_BACK, rotateSpeed);
			}
			
			// During the rainbow, curScene is frozen and the camera fade and finish-line checks do
			// not run.
			if(!rainbowState)
			{
				checkCurScene();
			}
			
			moveCar();
			reviseCar();
			
			if(LocalDB.useGravitySensor)
			{
				//重力传感器
				updateCarPos();
			}
			
			camFollow();
			updateState();
			checkSpeed();
			
			// The firing step adds no time, so shots come a little more than shootInterval apart.
			// Bottle, snowball and form changes stop firing without resetting shootTime.
			if(canShoot && !bottleState && !snowBallState && !changing)
			{
				if(shootTime > shootInterval)
				{
					shootTime = 0;
					shoot();
				}
				else
				{
					shootTime += Time.fixedDeltaTime;
				}
			}
		}
		else if(dying)
		{
			showDie();
			updateState();
		}
	}
	
	/// <summary>
	/// Moves x by 0.28 per unit of dir, mirrored under contraryOpState. On a spiral, moving further
	/// left is blocked once x is below -4. checkCarPos then gets 0.7 * dir to clamp and turn the
	/// car; for example, dir 1 gives x + 0.28 and a yaw target of 10.5 degrees.
	/// </summary>
	public void moveCarX(float dir)
	{
		Vector3 pos = trans.position;
		
		if(curScene != null && curScene.isSpiral && pos.x < -4 && dir < 0)
		{
			dir = 0;
		}
		
		if (contraryOpState)
		{
			pos.x -= dir * 0.28f;
		}
		else
		{
			pos.x += dir * 0.28f;
		}
		trans.position = pos;
		
		checkCarPos(dir * 0.7f);
	}
	
	/// <summary>
	/// Countdown for the camera pull-back after a speed boost; -1 or 0 means it is idle.
	/// </summary>
	private float camDisZUpTime = -1;
	private void moveCar()
	{
		// The change effect tracks the car's x and z while a form change runs; the form-change
		// callbacks later place the car at the effect's position.
		if(changing)
		{
			Vector3 chgPos = changeEffect.transform.position;
			chgPos.x = trans.position.x;
			chgPos.z = trans.position.z;
			changeEffect.transform.position = chgPos;
		}
		float distance = moveSpeed * Time.fixedDeltaTime;
		// Snowball, banana and the finish drive along world forward, so the banana spin does not
		// bend the path. Otherwise the car moves along its own forward, and steering yaw curves
		// its path.
		if (snowBallState || bananaState || showComplete)
		{
			trans.Translate(Global.VECTOR_FORWARD * distance, Space.World);
		} 
		else
		{
			trans.Translate(Global.VECTOR_FORWARD * distance);
		}

		if(!showComplete && !fightingBoss && !rainbowState)
		{
			GameUI.instance.updateLevelPercent(trans.position.z);
		}
		
		if (curScene != null)
		{
			Vector3 dir = trans.TransformDirection(Global.VECTOR_DOWN);
			// Circle segment: a 10-unit ray along the car's own down axis. Hitting an object whose
			// name starts with "Cube" points gravity against that object's up, freezes rotation
			// and eases the car 30% toward its orientation each step. Other hits or misses inside
			// the cube z range keep the car upright; outside that range gravity returns to normal.
			if (curScene.isCircle)
			{
				if (Physics.Raycast(trans.position, dir, out hit, 10))
				{
					if (hit.transform.name.StartsWith("Cube"))
					{
						resetGravity(true, 0, false);
						Physics.gravity = hit.transform.up * -gravity;//重力
						trans.rotation = Quaternion.Lerp(trans.rotation, hit.transform.rotation, 0.3f);
					}
					else
					{
						float z = trans.position.z;
						if(z >= curScene.fistCube.position.z && z <= curScene.lastCube.position.z)
						{
							resetGravity(true, 1, false);
							trans.rotation = Quaternion.Lerp(trans.rotation, Quaternion.Euler(Global.VECTOR_ZERO), 0.05f);
						}
						else
						{
							resetGravity(false, 1, false);
						}
					}
				}
				else
				{
					float z = trans.position.z;
					if(z >= curScene.fistCube.position.z && z <= curScene.lastCube.position.z)
					{
						// With no ground under the car inside the circle, speed eases 10% per step
						// toward CIRCLE_SPEED.
						setMoveSpeed(Global.CIRCLE_SPEED);
						resetGravity(true, 1, false);
						trans.rotation = Quaternion.Lerp(trans.rotation, Quaternion.Euler(Global.VECTOR_ZERO), 0.05f);
					}
					else
					{
						resetGravity(false, 1, false);
					}
				}
				
				// If the car moves away from the surface faster than 0.05 against the current
				// gravity, its velocity is replaced by 0.2 toward gravity, which keeps it from
				// bouncing off the loop.
				if(!rigid.isKinematic)
				{
					if(Physics.gravity.y < 0)
					{
						if(rigid.velocity.y > 0.05f)
						{
							rigid.velocity = Global.VECTOR_DOWN * 0.2f;
						}
					}
					else if(rigid.velocity.y < -0.05f)
					{
						rigid.velocity = Global.VECTOR_UP * 0.2f;
					}
				}
				
				Vector3 pos = trans.position;
				// Beyond the first quarter of the segment, the car drifts left each step: 3% of
				// boundWidth when within 5 of the right edge, otherwise 0.1%. With width 40, x
				// above 15 moves 1.2 per step and other positions 0.04.
				if(pos.z > curScene.transform.position.z - curScene.HalfLength * 0.5f)
				{
					if(pos.x > curScene.boundWidth * 0.5f - 5)
					{
						pos.x -= curScene.boundWidth * 0.03f;
					}
					else
					{
						pos.x -= curScene.boundWidth * 0.001f;
					}
					trans.position = pos;
				}
			}
			else if (curScene.isSpiral)
			{
				// Spiral segment: gravity follows the surface normal under a 5-unit ray. The
				// signed angle between the car's up and the normal rolls the car by 0.7% of that
				// angle per step, and only negative angles are applied.
				if (Physics.Raycast(trans.position, dir, out hit, 5))
				{
					Physics.gravity = hit.normal.normalized * -gravity;//重力
					
					var angle = Vector3.Angle(trans.TransformDirection(Global.VECTOR_UP), hit.normal.normalized);
					
					if (Vector3.Cross(trans.up, hit.normal.normalized).z < 0)
						angle = -angle;
					if (angle < 0)
					{
						trans.RotateAround (trans.position, trans.forward, angle * 0.007f);
					}
					resetGravity(true, 0, false);
				}
				else
				{
					resetGravity(false, 1, false);
				}
					
				if(!rigid.isKinematic)
				{
					if(Physics.gravity.y < 0)
					{
						if(rigid.velocity.y > 0.05f)
						{
							rigid.velocity = Global.VECTOR_DOWN * 0.2f;
						}
					}
					else if(rigid.velocity.y < -0.05f)
					{
						rigid.velocity = Global.VECTOR_UP * 0.2f;
					}
				}
				Vector3 pos = trans.position;
				// Left of x -3 the car is pushed right by boundWidth * 2 per second; with width 30
				// and a 0.02 s step that is 1.2 per step.
				if(pos.x < -3)
				{
					pos.x += curScene.boundWidth * Time.fixedDeltaTime * 2;
					trans.position = pos;
				}
			}
		}
	}
	
	/// <summary>
	/// A non-immediate call moves only 10% of the remaining gap, so repeating it every step
	/// approaches the target geometrically.
	/// </summary>
	public void setMoveSpeed(float speed, bool immediate = false)
	{
		if(immediate)
		{
			moveSpeed = speed;
		}
		else
		{
			moveSpeed = Mathf.Lerp(moveSpeed, speed, 0.1f);
		}
	}
	
	/// <summary>
	/// freeze also sets reviseCarAngle, which keeps the angle clamping in reviseCar and checkCarPos
	/// in step with frozen rotation. Only reset == 1 rewrites Physics.gravity; a 0 keeps the
	/// gravity direction the caller set.
	/// </summary>
	private void resetGravity(bool freeze, int reset = 1, bool resetSpeed = false)
	{
		if(freeze)
		{
			rigid.freezeRotation = true;
			reviseCarAngle = false;
		}
		else
		{
			rigid.freezeRotation = false;
			reviseCarAngle = true;
		}
		if(reset == 1)
		{
			Physics.gravity = Global.VECTOR_DOWN * gravity;
		}
	}
	
	/// <summary>
	/// Camera x snaps to the car. z eases 15% per step toward car z + camDisZ, with 30 more
	/// distance for the snowball. y eases 2% only while the car is below 50, so the flash blink's
	/// jumps to 100 do not drag the camera up.
	/// </summary>
	private void camFollow()
	{
		Vector3 pos = Game.mainCamTrans.position;
		Vector3 camTarget = trans.position + new Vector3(0, camHeight, 0);
		pos.x = camTarget.x;

		float posY = trans.position.y;
		if(posY > -20)
		{
			if(snowBallState)
			{
				pos.z = Mathf.Lerp(pos.z, camTarget.z + camDisZ-30, 0.15f);
			}
			else
			{
				pos.z = Mathf.Lerp(pos.z, camTarget.z + camDisZ, 0.15f);
			}
			if (posY < 50)
			{
				pos.y = Mathf.Lerp(pos.y, camTarget.y, 0.02f);
			}
			// Falling below deadLine, or anywhere below -20, marks the car as dropped once; the
			// droped setter runs the death handling.
			if(!_droped && posY < deadLine)
			{
				droped = true;
			}
		}
		else
		{
			if(!_droped)
			{
				droped = true;
			}
		}
		
		Game.mainCamTrans.position = pos;
		
		pos = Game.mainCamTrans.eulerAngles;
		// During a boss fight with no boss set, the camera pitches toward 25 degrees; otherwise it
		// eases toward the normal pitch.
		if(fightingBoss && boss == null)
		{
			pos.x = Mathf.Lerp (pos.x, 25, 0.02f);
		}
		else
		{
			pos.x = Mathf.Lerp (pos.x, Global.NORMAL_SPEED_CAMERA_R_X, 0.01f);
		}
		
		Game.mainCamTrans.eulerAngles = pos;
	}
	
	private void reviseCar()
	{
		//校正边界
		if(curScene == null)
		{
			return;
		}
		
		Vector3 pos = trans.position;
		
		// Bounds are the segment's width about its centre, pulled in by half the car width. For
		// example, centre 0, width 20 and halfCarW 1 give left -9 and right 9.
		float sceneX = curScene.transform.position.x;
		float halfBorderW = curScene.boundWidth * 0.5f;
		float left = sceneX - halfBorderW + halfCarW;
		float right = sceneX + halfBorderW - halfCarW;
		if(curScene.isCircle)
		{
			left -= halfCarW * 1.1f;
		}
		else if(curScene.isSpiral)
		{
			// On a spiral, going more than two car half-widths past either bound counts as
			// falling. The bounds are then widened by ten half-widths, so the clamp below rarely
			// applies there.
			bool drop = false;
			if(pos.x < left - halfCarW * 2)
			{
				drop = true;
			}
			else if(pos.x > right + halfCarW * 2)
			{
				drop = true;
			}
			if(drop && !_droped)
			{
				droped = true;
			}
			left -= halfCarW * 10;
			right += halfCarW * 10;
		}
		// Hitting a bound snaps rotation flat and stops spinning, so a collision at the wall
		// cannot tip the car over.
		if(pos.x < left)
		{
			trans.eulerAngles = Global.VECTOR_ZERO;
			pos.x = left;
			if(!rigid.isKinematic)
			{
				rigid.angularVelocity = Global.VECTOR_ZERO;
			}
		}
		else if(pos.x > right)
		{
			trans.eulerAngles = Global.VECTOR_ZERO;
			pos.x = right;
			if(!rigid.isKinematic)
			{
				rigid.angularVelocity = Global.VECTOR_ZERO;
			}
		}
		trans.position = pos;
		
		if(!reviseCarAngle || curScene.isSpiral)
		{
			return;
		}
		
		// DeltaAngle maps stored angles such as 350 to -10, so the clamp limits roll and pitch to
		// 10 degrees and yaw to 15 degrees in both directions.
		if(!snowBallState && !bananaState)
		{
			Vector3 euler = trans.eulerAngles;
			float angle = Mathf.DeltaAngle(0, euler.z);
			if(angle > 10)
			{
				euler.z = 10;
			}
			else if(angle < -10)
			{
				euler.z = -10;
			}
			
			angle = Mathf.DeltaAngle(0, euler.x);
			if(angle > 10)
			{
				euler.x = 10;
			}
			else if(angle < -10)
			{
				euler.x = -10;
			}
			
			angle = Mathf.DeltaAngle(0, euler.y);
			if(angle > 15)
			{
				euler.y = 15;
			}
			else if(angle < -15)
			{
				euler.y = -15;
			}
			trans.eulerAngles = euler;
		} 
			
		// Angular velocity is cleared every step, so the rotation set above is not overwritten by
		// physics.
		if(!rigid.isKinematic)
		{
			rigid.angularVelocity = Global.VECTOR_ZERO;
		}
	}
	
	private void updateCarPos()
	{
		checkCarPos(Input.acceleration.x * gravitySensor * Time.fixedDeltaTime);
	}
	
	/// <summary>
	/// Uses the same bounds as reviseCar, but on a spiral it only widens them and does not check
	/// for falling. Out of bounds it clamps and returns before any steering. Otherwise steering
	/// turns the yaw toward steer * 15 degrees by 10% per step, or, in banana or snowball form,
	/// slides the car 0.15 sideways.
	/// </summary>
	private void checkCarPos(float steer)
	{
		if(curScene == null)
		{
			return;
		}

		float sceneX = curScene.transform.position.x;
		float halfBorderW = curScene.boundWidth * 0.5f;
		float left = sceneX - halfBorderW + halfCarW;
		float right = sceneX + halfBorderW - halfCarW;
		float posX = trans.position.x;
		if(curScene.isCircle)
		{
			left -= halfCarW * 1.1f;
		}
		else if(curScene.isSpiral)
		{
			left -= halfCarW * 10f;
			right += halfCarW * 10f;
		}
		if(posX < left)
		{
			trans.eulerAngles = Global.VECTOR_ZERO;
			Vector3 pos = trans.position;
			pos.x = left;
			trans.position = pos;
			if(!rigid.isKinematic)
			{
				rigid.angularVelocity = Global.VECTOR_ZERO;
			}
			return;
		}
		else if(posX > right)
		{
			trans.eulerAngles = Global.VECTOR_ZERO;
			Vector3 pos = trans.position;
			pos.x = right;
			trans.position = pos;
			if(!rigid.isKinematic)
			{
				rigid.angularVelocity = Global.VECTOR_ZERO;
			}
			return;
		}
		
		if(!reviseCarAngle)
		{
			return;
		}

		if(contraryOpState)
		{
			steer = -steer;
		}
			
		if(curScene.isSpiral && posX < -4 && steer < 0)
		{
			steer = 0;
		}
		
		if(!bananaState && !snowBallState)
		{
			Vector3 euler = trans.eulerAngles;
			euler.y = steer * 15;
			
			trans.rotation = Quaternion.Lerp(trans.rotation, Quaternion.Euler(euler), 0.1f);
		}
		else
		{
			Vector3 pos = trans.position;
			if(steer > 0)
			{
				pos.x = trans.position.x + 0.15f;
			}
			else if(steer < 0)
			{
				pos.x = trans.position.x - 0.15f;
			}
			trans.position = pos;
		}
	}
	
	/// <summary>
	/// Picks the first segment in the list whose z span contains the car. If none does, curScene
	/// keeps its previous value.
	/// </summary>
	private void checkCurScene()
	{
		int sceneCnt = scenes.Count;
		
		float z = trans.position.z;
		float curZ = 0;
		float halfLen = 0;
		Scene scene = null;
		Scene targetScene = null;
		for(int i=0;i<sceneCnt;i++)
		{
			scene = scenes[i];
			if(scene != null)
			{
				halfLen = scene.HalfLength;
				curZ = scene.transform.position.z;
				if(z >= curZ - halfLen && z <= curZ + halfLen)
				{
					targetScene = scene;
					break;
				}
			}
		}
		Vector3 pos = trans.position;
		if(targetScene != null)
		{
			// On entering a new segment without having fallen, speed is set to ease back, the car
			// is levelled keeping its yaw, and velocity is damped. A spiral entry also pulls x 20%
			// toward the centre and hides the shadow.
			if(curScene != targetScene)
			{
				resetGravity(false, 1, true);
				
				if(!_droped)
				{
					speedChanging = true;
					if(!snowBallState && !bananaState)
					{
						Vector3 euler = Global.VECTOR_ZERO;
						euler.y = trans.eulerAngles.y;
						trans.eulerAngles = euler;
					}
					if(!rigid.isKinematic)
					{
						if(Physics.gravity.y > 0)
						{
							rigid.velocity = Global.VECTOR_UP * 0.2f;
						}
						else
						{
							rigid.velocity *= 0.5f;
						}
						rigid.angularVelocity = Global.VECTOR_ZERO;
					}
				
					if(targetScene.isSpiral)
					{
						pos.x = Mathf.Lerp(pos.x, 0, 0.2f);
						trans.position = pos;
						shadow.gameObject.active = false;
					}
					else
					{
						shadow.gameObject.active = true;
					}
				}
			}
			// A slope segment forces the form timers past 3 so those forms end on the next
			// updateState. Flash ends too, unless it is a revive blink.
			if(targetScene.hasSlope)
			{
				bottleStateTime = snowBallStateTime = smallStateTime = bigStateTime = 100;
				if(flashState && !reviving)
				{
					flashStateTime = 100;
				}
			}
			
			curScene = targetScene;
		}
		
		// The ray goes from the camera toward the car and only tests the Default layer. A mesh
		// named "Body" that it hits is faded to alpha 0.4 through _TintColor, and only one object
		// is faded at a time.
		if(Physics.Raycast(Game.mainCamTrans.position, trans.position - Game.mainCamTrans.position, out hit, 50, cubeLayer))
		{
			Transform hitObj = hit.transform;
			if(hitObj.name.Equals("Body"))
			{
				Material material = hitObj.renderer.material;
				if(material.HasProperty("_TintColor"))
				{
					if(hitObj != lastHitObj)
					{
						if(lastHitObj != null)
						{
							resetHitObj();
						}
						Color color = material.GetColor("_TintColor");
						color.a = 0.4f;
						material.SetColor("_TintColor", color);
						lastHitObj = hitObj;
					}
				}
				else
				{
					if(lastHitObj != null)
					{
						resetHitObj();
					}
				}
			}
			else
			{
				if(lastHitObj != null)
				{
					resetHitObj();
				}
			}
		}
		else
		{
			if(lastHitObj != null)
			{
				resetHitObj();
			}
		}

		//结束
		if(!fightingBoss && pos.z >= endZ - endHalfLen)
		{
			if(!_droped)
			{
				if(!showComplete)
				{
					AudioPlayer.instance.stopSound((int)Global.GameSound.SnowBallRun);
					speedEffect.gameObject.SetActive(false);
					speedEf.gameObject.SetActive(false);
					showComplete = true;
					// Velocity can only be cleared while the rigidbody is non-kinematic, so it is
					// briefly released, zeroed and then locked for the scripted finish.
					rigid.isKinematic = false;
					rigid.velocity = Global.VECTOR_ZERO;
					rigid.angularVelocity = Global.VECTOR_ZERO;
					rigid.isKinematic = true;
				
					pos = trans.position;
					pos.z += 10;
					int posX = (int)pos.x;
					pos.x = 0;
					pos.y = 0.2f;
					// Over 0.5 s the car tweens 10 units ahead to the track centre at ground
					// height; the timed forms are forced to end and banana and reversed steering
					// stop at once.
					trans.positionTo(0.5f, pos);
					pos =  Global.VECTOR_ZERO;
					pos.y = 0;
					trans.eulerAngles = pos;
					// The turn direction depends on which side of the centre the car was on: right
					// of centre turns to -180 and left turns to 180. When the turn finishes,
					// GAME_COMPLETED is sent.
					if(posX > 0)
					{
						pos.y = -180;
					}
					else
					{
						pos.y = 180;
					}
				
					if(flashState)
					{
						flashStateTime = 100;
					}
					if(snowBallState)
					{
						snowBallStateTime = 100;
					}
					if(bottleState)
					{
						bottleStateTime = 100;
					}
					if(smallState)
					{
						smallStateTime = 100;
					}
					if(bigState)
					{
						bigStateTime = 100;
					}
					bananaState = contraryOpState = false;
				
					trans.eulerAnglesTo(0.5f, pos).setOnCompleteHandler(c=>{
						Facade.Instance.SendNotification(Notifications.GAME_COMPLETED);
					});
				}
			}
			else if(!ReviveDlg.isShow)
			{
				useShield(false);
				paused = dying = true;
				
				Game.instance.failed(true);
			}
		}
	}
	
	/// <summary>
	/// Sets alpha back to 1 on the material instance of the last faded body and forgets it; callers
	/// check lastHitObj for null first.
	/// </summary>
	private void resetHitObj()
	{
		Material material = lastHitObj.renderer.material;
		Color color = material.GetColor("_TintColor");
		color.a = 1;
		material.SetColor("_TintColor", color);
		lastHitObj = null;
	}
	
	/// <summary>
	/// Each step the scattered parts move by their offsets and the camera creeps forward at 20
	/// units per second. After 1.5 s of this, with no revive dialog showing, the game fails and any
	/// boss is hidden.
	/// </summary>
	public void showDie()
	{
		if(partsDir != null)
		{
			Transform part = null;
			for(int i=partsDir.Length-1;i>=0;i--)
			{
				part = carBodys[i];
				if(part != null)
				{
					part.localPosition += partsDir[i];
					part.localEulerAngles += partsAngle[i];
				}
			}
		}
		if(!ReviveDlg.isShow)
		{
			if (dieStateTime > 1.5f)
			{
				dieStateTime = 0;
				Game.instance.failed(true, true);
				if(boss != null)
				{
					boss.enabled = false;
					boss.gameObject.SetActive(false);
				}
			}
			else
			{
				Vector3 pos = Game.mainCamTrans.position;
				pos.z += (20 * Time.fixedDeltaTime);
				Game.mainCamTrans.position = pos;
				dieStateTime += Time.fixedDeltaTime;
			}
		}
	}
	
	private Vector3[] partOriginPos;
	private Vector3[] partOriginAngle;
	private int shootSound;
	private float deadLine;
	/// <summary>
	/// Stops the animations, forces the timed forms to end and pauses the car.
	/// </summary>
	public void readyDie()
	{
		carAnim.Stop();
		playWeaponAnim(false);
		
		bigStateTime = smallStateTime = snowBallStateTime = bottleStateTime = flashStateTime = 100;
		dieStateTime = 0;
		dying = true;
		paused = true;

		// The parts are scattered only once per death. Each part gets a new random x in ±0.2 and
		// keeps the z left from the previous part, so the first part's z is 0. partsAngle is ten
		// times that vector in degrees per step.
		if(partsDir == null)
		{
			//分解
			Vector3 dir = Global.VECTOR_ZERO;
			partsDir= new Vector3[carBodys.Length];
			partsAngle= new Vector3[partsDir.Length];
			for(int i=carBodys.Length-1;i>=0;i--)
			{
				dir.x = UnityEngine.Random.Range(-0.2f, 0.2f);
				partsDir[i] = dir;
				dir.z = UnityEngine.Random.Range(-0.1f, 0.15f);
				partsAngle[i] = dir * 10;
			}
			shadow.gameObject.active = false;
			dizzyStar.gameObject.active = false;
		}
		
		speedEffect.gameObject.SetActive(false);
		
		speedEf.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// All timers run on fixedDeltaTime, so durations are in seconds of physics time. Each form
	/// ends after 3 s, banana after 0.8 s, reversed steering after 3 s and rainbow after 10 s.
	/// </summary>
	private void updateState()
	{
		float deltaTime = Time.fixedDeltaTime;
		if(flashState)
		{
			// The blink moves the car between y 0.2 and y 100 every 0.1 s, so during the 3 s flash
			// it is off the track half of the time.
			if(!showComplete && !_droped)
			{
				if(flashInterval > 0.1f)
				{
					flashInterval = 0;
					
					Vector3 pos = trans.position;
					if(pos.y > 50)
					{
						pos.y = 0.2f;
						trans.position = pos;
					}
					else
					{
						pos.y = 100;
						trans.position = pos;
					}
				}
				else
				{
					flashInterval += deltaTime;
				}
			}

			// When the flash ends, the car gets the scale of its current form back, gravity is
			// reset and it is placed at y 0.2. It stays kinematic if it is a bottle or snowball.
			if(flashStateTime > 3)
			{
				flashStateTime = 0;
				flashState = false;
				if(smallState)
				{
					trans.localScale = smallStateScale;
				}
				else if(bigState)
				{
					trans.localScale = bigStateScale;
				}
				else
				{
					trans.localScale = originScale;
				}
				if(!bottleState && !snowBallState)
				{
					rigid.isKinematic = false;
				}
				reviving = false;
				if(!_droped)
				{
					resetGravity(false, 1, true);
					if(!rigid.isKinematic)
					{
						rigid.velocity = Global.VECTOR_ZERO;
						rigid.angularVelocity = Global.VECTOR_ZERO;
					}
					Vector3 pos = trans.position;
					pos.y = 0.2f;
					trans.position = pos;
				}
			}
			else
			{
				flashStateTime += deltaTime;
			}
		}

		if(smallState)
		{
			// Ending small form lifts the car to y 100 and makes it kinematic. After 0.3 s, or at
			// once when dying or finishing, it returns at original scale at the change effect's x
			// and z.
			if(smallStateTime > 3 && !changing)
			{
				if(!LocalDB.soundOff)
				{
					AudioPlayer.instance.playSound((int)Global.GameSound.Change);
				}
				smallStateTime = 0;
				float time = 0.3f;
				if(dying || showComplete)
				{
					smallState = false;
					changing = false;
					changeEffect.SetActive(false);
					dieStateTime = 0;
					time = 0;
				}
				else
				{
					changing = true;
					showChangeEffect(10, true);
				}
				Vector3 pos = trans.position;
				pos.y = 100;
				trans.position = pos;
				rigid.isKinematic = true;
				GameTimer.Start(time, 1, null, ()=>
				{
					smallState = false;
					changing = false;
					changeEffect.SetActive(false);
					if(!_droped)
					{
						if (!bottleState && !snowBallState && !flashState)
						{
							rigid.isKinematic = false;
							if(time > 0.1f)
							{
								pos = changeEffect.transform.position;
							}
							else
							{
								pos = trans.position;
							}
							pos.y = 0.2f;
							trans.position = pos;
						}
						trans.localScale = originScale;
						trans.eulerAngles = Global.VECTOR_ZERO;
						if(!rigid.isKinematic)
						{
							rigid.velocity = Global.VECTOR_ZERO;
							rigid.angularVelocity = Global.VECTOR_ZERO;
						}
					}
				}, true);
			}
			else
			{
				smallStateTime += deltaTime;
			}
		}

		if(bigState)
		{
			// Ending big form follows the same steps as small form, only returning from double
			// scale.
			if(bigStateTime > 3 && !changing)
			{
				if(!LocalDB.soundOff)
				{
					AudioPlayer.instance.playSound((int)Global.GameSound.Change);
				}
				bigStateTime = 0;
				float time = 0.3f;
				if(dying || showComplete)
				{
					bigState = false;
					changing = false;
					changeEffect.SetActive(false);
					dieStateTime = 0;
					time = 0;
				}
				else
				{
					changing = true;
					showChangeEffect(10, true);
				}
				Vector3 pos = trans.position;
				pos.y = 100;
				trans.position = pos;
				
				rigid.isKinematic = true;
				GameTimer.Start(time, 1, null, ()=>
				{
					bigState = false;
					changing = false;
					changeEffect.SetActive(false);
					if(!_droped)
					{
						if (!bottleState && !snowBallState && !flashState)
						{
							rigid.isKinematic = false;
							if(time > 0.1f)
							{
								pos = changeEffect.transform.position;
							}
							else
							{
								pos = trans.position;
							}
							pos.y = 0.2f;
							trans.position = pos;
						}
						trans.localScale = originScale;
						trans.eulerAngles = Global.VECTOR_ZERO;
						if(!rigid.isKinematic)
						{
							rigid.velocity = Global.VECTOR_ZERO;
							rigid.angularVelocity = Global.VECTOR_ZERO;
						}
					}
				}, true);
			}
			else
			{
				bigStateTime += deltaTime;
			}
		}
		
		if(bottleState)
		{
			// Ending bottle form shrinks the bottle to near zero. After the delay the bottle
			// object is destroyed, trans goes back to the car and the car lands at the effect's
			// position.
			if(bottleStateTime > 3 && !changing)
			{
				bottleStateTime = 0;
				float time = 0.3f;
				if(dying || showComplete)
				{
					bottleState = false;
					changing = false;
					changeEffect.SetActive(false);
					dieStateTime = 0;
					time = 0;
				}
				else
				{
					changing = true;
					showChangeEffect(10, true);
				}
				trans.localScale = Global.VECTOR_ONE * 0.001f;
				GameTimer.Start(time, 1, null, ()=>
				{
					bottleState = false;
					changing = false;
					changeEffect.SetActive(false);
					
					Transform preTrans = trans;
					Vector3 pos = preTrans.position;
					trans = transform;
					trans.localScale = originScale;
					if(time > 0.1f)
					{
						pos = changeEffect.transform.position;
					}
					else
					{
						pos.y = 0.2f;
					}
					pos.y = 0.2f;
					trans.position = pos;
					trans.eulerAngles = Global.VECTOR_ZERO;
					rigid.isKinematic = false;
					if(!rigid.isKinematic)
					{
						rigid.velocity = Global.VECTOR_ZERO;
						rigid.angularVelocity = Global.VECTOR_ZERO;
					}
					GameObject.Destroy(preTrans.gameObject);
				}, true);
			}
			else
			{
				bottleStateTime += deltaTime;
			}
		}
		
		// Ending snowball form keeps the spawned snowball and enables its SnowBallDestroy
		// component, then flashCar(0, false) gives the car a 3 s blink. While the form lasts, the
		// ball body turns about its local left axis by moveSpeed * 0.1 degrees each step.
		if(snowBallState)
		{
			if(snowBallStateTime > 3 && !changing)
			{
				if(!LocalDB.soundOff)
				{
					AudioPlayer.instance.playSound((int)Global.GameSound.Change);
					AudioPlayer.instance.stopSound((int)Global.GameSound.SnowBallRun);
				}
				snowBallStateTime = 0;
				float time = 0.3f;
				
				if(dying || showComplete)
				{
					snowBallState = false;
					changing = false;
					snowBallBody = null;
					changeEffect.SetActive(false);
					dieStateTime = 0;
					time = 0;
				}
				else
				{
					changing = true;
					showChangeEffect(10, true);
				}
				
				GameTimer.Start(time, 1, null, ()=>
				{
					snowBallState = false;
					changing = false;
					snowBallBody = null;
					changeEffect.SetActive(false);
					
					Transform preTrans = trans;
					Vector3 pos = preTrans.position;
					trans = transform;
					trans.localScale = originScale;
					if(time > 0.1f)
					{
						pos = changeEffect.transform.position;
					}
					else
					{
						pos.y = 0.2f;
					}
					pos.y = 0.2f;
					trans.position = pos;
					trans.eulerAngles = Global.VECTOR_ZERO;
					rigid.isKinematic = false;
					if(!rigid.isKinematic)
					{
						rigid.velocity = Global.VECTOR_ZERO;
						rigid.angularVelocity = Global.VECTOR_ZERO;
					}
					
					preTrans.GetComponent<SnowBallDestroy>().enabled = true;
					
					flashCar(0, false);
				}, true);
			}
			else
			{
				snowBallStateTime += deltaTime;
				if(snowBallBody != null)
				{
					snowBallBody.Rotate(Global.VECTOR_LEFT * moveSpeed * 0.1f, Space.Self);
				}
			}
		}
		
		if(bananaState)
		{
			// Banana spin lasts 0.8 s. Afterwards the car is made dynamic again unless it is
			// flashing or a snowball, and is levelled except on circle or spiral segments.
			if(bananaStateTime > 0.8f)
			{
				bananaStateTime = 0;
				bananaState = false;
				if(!flashState && !snowBallState)
				{
					rigid.isKinematic = false;
				}
				if(!rigid.isKinematic && !_droped)
				{
					rigid.velocity = Global.VECTOR_ZERO;
					rigid.angularVelocity = Global.VECTOR_ZERO;
					if(!curScene.isCircle && !curScene.isSpiral)
					{
						trans.eulerAngles = Global.VECTOR_ZERO;
					}
				}
			}
			else
			{
				bananaStateTime += deltaTime;
				trans.eulerAngles += bananaAngleDis;
			}
		}
		
		if (contraryOpState)
		{
			if(contraryOpTime > 3)
			{
				contraryOpTime = 0;
				contraryOpState = false;
				dizzyStar.gameObject.SetActive(false);
			}
			else
			{
				contraryOpTime += deltaTime;
				// The dizzy star turns 5 degrees per step while steering is reversed.
				Vector3 angle = dizzyStar.localEulerAngles;
				angle.y += 5;
				dizzyStar.localEulerAngles = angle;
			}
		}
		
		// MagnetTimeNoLimit keeps the magnet on with no timeout. MagnetTimeX2 doubles the magnet time
		// from 5 to 10 seconds, and the UI gets the fraction of time used.
		if(magnetState && firstSkillId != (int)Global.CarSkill.MagnetTimeNoLimit && secondSkillId != (int)Global.CarSkill.MagnetTimeNoLimit)
		{
			magnetTime += Time.fixedDeltaTime;
			if(firstSkillId == (int)Global.CarSkill.MagnetTimeX2 || secondSkillId == (int)Global.CarSkill.MagnetTimeX2)
			{
				//2倍持续时间
				GameUI.instance.updateMagnetTime(magnetTime/10f);
				if(magnetTime > 10f)
				{
					useMagnet(false);
				}
			}
			else
			{
				GameUI.instance.updateMagnetTime(magnetTime/Global.MAGNET_TIME);
				if(magnetTime > Global.MAGNET_TIME)
				{
					useMagnet(false);
				}
			}
		}
		
		if(shieldState)
		{
			shieldTime += Time.fixedDeltaTime;
			// ShieldTimeX2 doubles the shield duration from 5 to 10 seconds.
			if(firstSkillId == (int)Global.CarSkill.ShieldTimeX2 || secondSkillId == (int)Global.CarSkill.ShieldTimeX2)
			{
				//2倍持续时间
				GameUI.instance.updateShieldTime(shieldTime/10f);
				if(shieldTime > 10f)
				{
					useShield(false);
				}
			}
			else
			{
				GameUI.instance.updateShieldTime(shieldTime/Global.SHIELD_TIME);
				if(shieldTime > Global.SHIELD_TIME)
				{
					useShield(false);
				}
			}
		}
		
		// At 10 s the rainbow ends and rainbowOver puts the car back where the rainbow began.
		if(rainbowState)
		{
			if(rainbowTime > 10)
			{
				rainbowOver();
			}
			else
			{
				rainbowTime += deltaTime;
			}
		}
		
		// Missile cooldown is 0.5 s; the UI receives the elapsed fraction.
		if(missileState)
		{
			missileTime += deltaTime;
			GameUI.instance.updateMissileTime(missileTime/0.5f);
			if(missileTime > 0.5f)
			{
				missileState = false;
				missileTime = 0;
			}
		}
	}
	
	/// <summary>
	/// Speed effects are always switched off. Dying or the finish ignore the call. A call during an
	/// active flash only restarts its 3 s timer and does no damage. Otherwise the car becomes
	/// kinematic and blinks.
	/// </summary>
	public void flashCar(int lossLife, bool isRevive = false)
	{
		speedEffect.gameObject.SetActive(false);
		
		speedEf.gameObject.SetActive(false);
		
		if (dying || showComplete)
		{
			return;
		}
		flashStateTime = 0;
		if(flashState)
		{
			return;
		}
		flashState = true;
		if(!rigid.isKinematic)
		{
			rigid.velocity = Global.VECTOR_ZERO;
			rigid.angularVelocity = Global.VECTOR_ZERO;
		}
		
		rigid.isKinematic = true;
		
		if(isRevive)
		{
			reviving = true;
			return;
		}
		
		// Only a negative lossLife counts as a hit. The shield absorbs the hit if active. FixHurt1
		// limits the loss to one life, and outside boss fights the speed drops to 1% and
		// speedAt0Time holds it there for 0.1 seconds.
		if(lossLife < 0)
		{
			if(!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
			}
			if(shieldState)
			{
				useShield(false);
				GameUI.instance.updateShieldTime(1);
			}
			else
			{
				if(firstSkillId == (int)Global.CarSkill.FixHurt1 || secondSkillId == (int)Global.CarSkill.FixHurt1)
				{
					lossLife = -1;
				}
				GameUI.instance.updateLife(lossLife);
				if(!fightingBoss)
				{
					moveSpeed = initMaxSpeed*0.01f;
					speedAt0Time = 0.1f;
					speedChanging = true;
					camDisZUp = false;
					camDisZUpTime = -1;
					camDisZ = Mathf.Lerp(camDisZ, Global.NORMAL_SPEED_CAMERA_DIS, 0.3f);
				}
			}
		}
		
		// When lives run out, the blink is cancelled and flashInterval is set to -100.
		if(GameUI.life>0)
		{
			flashInterval = 0;
			trans.eulerAngles = Global.VECTOR_ZERO;
		}
		else
		{
			if(!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.GameSound.PlayerDie);
			}
			flashState = false;
			flashInterval = -100;
		}
	}
	
	/// <summary>
	/// Ignored while dying or in bottle or snowball form. Calling it again while small only
	/// restarts the 3 s timer. The car waits at y 100 for 0.3 s, then lands at half scale at the
	/// change effect's position.
	/// </summary>
	public void changeSmall()
	{
		if(dying)
		{
			return;
		}
		if(bottleState || snowBallState)
		{
			return;
		}
		smallStateTime = 0;
		if (smallState)
		{
			return;
		}
		if(!LocalDB.soundOff)
		{
			AudioPlayer.instance.playSound((int)Global.GameSound.Change);
		}
		changing = true;
		smallState = true;
		showChangeEffect(10, true);
		
		Vector3 pos = trans.position;
		pos.y = 100;
		trans.position = pos;
		rigid.isKinematic = true;
		
		GameTimer.Start(0.3f, 1, null, ()=>
		{
			changing = false;
			if (!bottleState && !snowBallState && !flashState)
			{
				rigid.isKinematic = false;
			}
			changeEffect.SetActive(false);
			smallStateTime = 0;
			if(!rigid.isKinematic)
			{
				rigid.velocity = Global.VECTOR_ZERO;
				rigid.angularVelocity = Global.VECTOR_ZERO;
			}
			trans.localScale = smallStateScale;
			trans.eulerAngles = Global.VECTOR_ZERO;
			pos = changeEffect.transform.position;
			pos.y = 0;
			trans.position = pos;
		}, true);
	}
	
	/// <summary>
	/// Same as changeSmall, but the car lands at double scale.
	/// </summary>
	public void changeBig()
	{
		if(dying)
		{
			return;
		}
		if(bottleState || snowBallState)
		{
			return;
		}
		bigStateTime = 0;
		if (bigState)
		{
			return;
		}
		if(!LocalDB.soundOff)
		{
			AudioPlayer.instance.playSound((int)Global.GameSound.Change);
		}
		
		changing = true;
		bigState = true;
		showChangeEffect(10, true);
		Vector3 pos = trans.position;
		pos.y = 100;
		trans.position = pos;
		
		rigid.isKinematic = true;
		
		GameTimer.Start(0.3f, 1, null, ()=>
		{
			changing = false;
			
			if (!bottleState && !snowBallState && !flashState)
			{
				rigid.isKinematic = false;
			}
			changeEffect.SetActive(false);
			
			bigStateTime = 0;
			if(!rigid.isKinematic)
			{
				rigid.velocity = Global.VECTOR_ZERO;
				rigid.angularVelocity = Global.VECTOR_ZERO;
			}
			trans.localScale = bigStateScale;
			trans.eulerAngles = Global.VECTOR_ZERO;
			pos = changeEffect.transform.position;
			pos.y = 0;
			trans.position = pos;
		}, true);
	}
	
	/// <summary>
	/// Replaces the car with a spawned bottle and ends small, big and flash. An active snowball is
	/// destroyed first. After 0.3 s the bottle appears at y 6 named "Car" on the Player layer and
	/// becomes trans, while the car itself stays kinematic at y 100.
	/// </summary>
	public void changeBottle()
	{
		if(dying)
		{
			return;
		}
		bottleStateTime = 0;
		flashState = false;
		if(bottleState)
		{
			return;
		}
		changing = true;
		bottleState = true;
		showChangeEffect(10, true);
		
		smallState = false;
		bigState = false;
		Vector3 pos = trans.position;
		
		if(snowBallState)
		{
			snowBallState = false;
			snowBallBody = null;
			
			Transform preTrans = trans;
			trans = transform;
			Destroy(preTrans.gameObject);
		}
		
		pos.y = 100;
		trans.position = pos;
		
		rigid.isKinematic = true;
		
		GameTimer.Start(0.3f, 1, null, ()=>
		{	
			changing = false;
			changeEffect.SetActive(false);
			bottleStateTime = 0;
			
			Transform bottle = ((GameObject)Instantiate(Resources.Load("Props/Bottle"))).transform;
			bottle.name = "Car";
			bottle.gameObject.layer = LayerMask.NameToLayer("Player");
		
			bottle.eulerAngles = Global.VECTOR_ZERO;
			pos = changeEffect.transform.position;
			
			pos.y = 6;
			
			bottle.position = pos;
			trans = bottle;
		}, true);
	}
	
	/// <summary>
	/// An active flash is forced to end. The spawned snowball loses its Item component so it does
	/// not act as a pickup, is turned 180 degrees, is placed at y 9 and becomes trans; the children
	/// of its Effect object are switched on.
	/// </summary>
	public void changeSnowBall()
	{
		if(dying)
		{
			return;
		}
		snowBallStateTime = 0;
		
		if(flashState)
		{
			flashStateTime = 100;
		}
		
		if(snowBallState)
		{
			return;
		}
		if(!LocalDB.soundOff)
		{
			AudioPlayer.instance.playSound((int)Global.GameSound.Change);
			AudioPlayer.instance.playSound((int)Global.GameSound.SnowBallRun);
		}
		changing = true;
		snowBallState = true;
		showChangeEffect(10, true);
		
		smallState = false;
		bigState = false;
		Vector3 pos = trans.position;
		if(bottleState)
		{
			bottleState = false;
			Transform preTrans = trans;
			trans = transform;
			Destroy(preTrans.gameObject);
		}
		
		pos.y = 100;
		trans.position = pos;
		
		rigid.isKinematic = true;
		
		GameTimer.Start(0.3f, 1, null, ()=>
		{
			changing = false;
			changeEffect.SetActive(false);
			snowBallStateTime = 0;
			Transform snowBall = ((GameObject)Instantiate(Resources.Load("Props/SnowBall"))).transform;
			Item script = snowBall.GetComponent<Item>();
			if(script != null)
			{
				Destroy(script);
			}
			snowBallBody = snowBall.Find("Body");
			snowBall.name = "Car";
			snowBall.gameObject.layer = LayerMask.NameToLayer("Player");
		
			Vector3 angle = Global.VECTOR_ZERO;
			angle.y = 180;
			snowBall.localEulerAngles = angle;
			pos = changeEffect.transform.position;
			pos.y = 9;
			snowBall.position = pos;
			
			trans = snowBall;
			
			snowBall = trans.Find("Effect");
			for(int i=snowBall.childCount-1;i>=0;i--)
			{
				snowBall.GetChild(i).gameObject.SetActive(true);
			}
		}, true);
	}
	
	/// <summary>
	/// The change effect is created on first use and reused. It is placed at the car's x and z at
	/// height posY.
	/// </summary>
	private void showChangeEffect(float posY, bool show)
	{
		if(changeEffect == null)
		{
			changeEffect = (GameObject)Instantiate(Resources.Load("Effect/ChangeEffect"));
		}
		Vector3 pos = trans.position;
		pos.y = posY;
		changeEffect.transform.position = pos;
		if(show)
		{
			changeEffect.SetActive(true);
		}
	}
	
	/// <summary>
	/// Yaw and spin are reset only on a known flat segment. Velocity is set to 0.2 upward when
	/// gravity points up, and otherwise halved.
	/// </summary>
	public void resetRigid()
	{
		int reset = -1;
		if((curScene != null) && (!curScene.isCircle && !curScene.isSpiral))
		{
			reset = 1;
		}
		if(reset > 0)
		{
			Vector3 eular = trans.eulerAngles;
			eular.y = 0;
			trans.eulerAngles = eular;
		}
		if(!rigid.isKinematic)
		{
			if(Physics.gravity.y > 0)
			{
				rigid.velocity = Global.VECTOR_UP * 0.2f;
			}
			else
			{
				rigid.velocity *= 0.5f;
			}
			if(reset > 0)
			{
				rigid.angularVelocity = Global.VECTOR_ZERO;
			}
		}
	}
	
	/// <summary>
	/// Bottle and snowball forms, and car index 3, are unaffected. Each banana restarts both
	/// timers. The spin direction is chosen at random only when the car is not already spinning.
	/// </summary>
	public void eatBanana()
	{
		if(bottleState || snowBallState)
		{
			return;
		}
		if(LocalDB.curCarIdx == 3)
		{
			return;
		}
		contraryOpState = true;
		
		bananaStateTime = 0;
		contraryOpTime = 0;
		dizzyStar.gameObject.SetActive(true);
		
		if(!bananaState)
		{
			trans.eulerAngles = Global.VECTOR_ZERO;
			if(UnityEngine.Random.Range(0f, 1f) >= 0.5f)
			{
				bananaAngleDis.y = 8f;
			}
			else
			{
				bananaAngleDis.y = -8f;
			}
		}
		bananaState = true;
	}
	
	public void eatMagnet()
	{
	}
	
	public static bool paused
	{
		get
		{
			return _paused;
		}
		// Pausing twice keeps the kinematic flag saved by the first pause. Unpausing restores that
		// flag; this needs instance to be set.
		set
		{
			if(!value)
			{
				instance.rigid.isKinematic = pauseRigidKinematic;
			}
			else
			{
				if(!_paused)
				{
					pauseRigidKinematic = instance.rigid.isKinematic;
				}
				instance.rigid.isKinematic = true;
			}
			_paused = value;
		}
	}
	
	public bool droped
	{
		// Setting true forces every form timer to end, makes the car fall, and on the first fall
		// shakes the camera, takes 5 lives and breaks the car apart. The death sound plays on
		// every true set.
		set
		{
			if(value)
			{
				bottleStateTime = snowBallStateTime = smallStateTime = bigStateTime = flashStateTime = 10000;
				rigid.isKinematic = false;
				if(rigid.velocity.y > 0)
				{
					rigid.velocity = Global.VECTOR_DOWN * 0.1f;
				}
				resetGravity(false, 1, false);
				if(!_droped)
				{
					Game.instance.shakeCam(Global.VECTOR_ONE * 2, 0.3f);
					GameUI.instance.updateLife(-5);
					readyDie();
				}
				if(!LocalDB.soundOff)
				{
					AudioPlayer.instance.playSound((int)Global.GameSound.PlayerDie);
				}
			}
			_droped = value;
		}
	}
	
	/// <summary>
	/// The bullet starts at the weapon with the car's rotation. A prefab without a Bullet component
	/// gives null and nothing is fired.
	/// </summary>
	private void shoot()
	{
		if(!LocalDB.soundOff)
		{
			AudioPlayer.instance.playSound(shootSound);
		}
		Bullet bullet = null;
		int poolCnt = bulletPool.Count;
		if(poolCnt > 0)
		{
			bullet = bulletPool[poolCnt-1];
			bulletPool.RemoveAt(poolCnt-1);
		}
		else
		{
			bullet = ((Transform)Instantiate(bulletPrefeb)).GetComponent<Bullet>();
		}
		if(bullet != null)
		{
			bullet.reset(trans.eulerAngles, weapon.position);
		}
	}
	
	/// <summary>
	/// Deactivates and pools a bullet; returning the same bullet twice does not add it twice.
	/// </summary>
	public void recycleBullet(Bullet bullet)
	{
		if(!bulletPool.Contains(bullet))
		{
			bullet.gameObject.SetActive(false);
			bulletPool.Add(bullet);
		}
	}

	public void useMagnet(bool use)
	{
		magnetTime = 0;
		magnetState = use;
		if(use)
		{
			magnetModel.gameObject.SetActive(true);
		}
		else
		{
			magnetModel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Turning the shield off plays a 0.3 s scale-up to 15 times and then hides the model unless
	/// the shield was turned on again. Turning it on cancels that tween first.
	/// </summary>
	public void useShield(bool use)
	{
		shieldTime = 0;
		shieldState = use;
		Go.killAllTweensWithTarget(shieldModel);
		if(use)
		{
			shieldModel.localScale = shieldOriginScale;
			shieldModel.gameObject.SetActive(true);
		}
		else
		{
			shieldModel.scaleTo(0.3f, shieldOriginScale * 15, false).setOnCompleteHandler(d=>
			{
				if(!shieldState)
				{
					shieldModel.gameObject.SetActive(false);
				}
				shieldModel.localScale = shieldOriginScale;
            });
		}
	}
	
	public Scene getCurScene()
	{
		return curScene;
	}

	/// <summary>
	/// Puts the parts back in place and moves the car to x 0, y 0.2. Outside a boss fight, z
	/// advances a quarter of the current segment's length and is capped at the finish, so curScene
	/// must be set.
	/// </summary>
	public void readyRevive()
	{
		rigid.isKinematic = true;
		
		Transform child = null;
		Vector3 pos = trans.position;
		pos.x = 0;
		pos.y = 0.2f;
		for(int i=carBodys.Length-1;i>=0;i--)
		{
			child = carBodys[i];
			if(child != null)
			{
				child.localPosition = partOriginPos[i];
				child.localEulerAngles = partOriginAngle[i];
			}
		}
		if(fightingBoss)
		{
			if(boss != null)
			{
				boss.reset(true);
			}
		}
		else
		{
			pos.z += curScene.HalfLength * 0.5f;
			if(pos.z > endZ - endHalfLen)
			{
				pos.z = endZ - endHalfLen;
			}
		}
		
		trans.position = pos;
		trans.eulerAngles = Global.VECTOR_ZERO;
	}
	
	/// <summary>
	/// Can only enable shooting; false is ignored.
	/// </summary>
	public void updateCanShoot(bool value)
	{
		if(value)
		{
			canShoot = true;
		}
	}
	
	private float speedAt0Time;
	private bool speedChanging = true;
	/// <summary>
	/// Sets speed to 1.5 times the maximum and starts a 1 s camera pull-back; checkSpeed then
	/// brings the speed back down. With initMaxSpeed 40, going from 60 back to 40 takes about 67
	/// steps.
	/// </summary>
	public void eatSpeed()
	{
		if(!LocalDB.soundOff)
		{
			AudioPlayer.instance.playSound((int)Global.GameSound.SpeedLine);
		}
		camDisZUp = true;
		camDisZUpTime = 1;
		moveSpeed = initMaxSpeed * 1.5f;
		speedChanging = true;
		speedEffect.gameObject.SetActive(true);
		
		speedEf.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Only one phase runs per step: first the 0.1 s hold after a hit, then the boost camera
	/// countdown, then the speed ramp of 0.3 per step. The ramp ends once speed and camera distance
	/// are both within 0.2 of normal.
	/// </summary>
	private void checkSpeed()
	{
		if(speedAt0Time > 0)
		{
			speedAt0Time -= Time.fixedDeltaTime;
		}
		else if(camDisZUpTime > 0)
		{
			camDisZUpTime -= Time.fixedDeltaTime;
			camDisZ = Mathf.Lerp(camDisZ, -76.5f, 0.04f);
			if(camDisZUpTime < -1)
			{
				camDisZ = -67.5f;
			}
		}
		else if(speedChanging)
		{
			if(moveSpeed > initMaxSpeed)
			{
				moveSpeed -= 0.3f;
			}
			else if(moveSpeed < initMaxSpeed)
			{
				moveSpeed += 0.3f;
			}
			camDisZ = Mathf.Lerp(camDisZ, Global.NORMAL_SPEED_CAMERA_DIS, 0.02f);
			if(Mathf.Abs(moveSpeed - initMaxSpeed) < 0.2f)
			{
				speedEffect.gameObject.SetActive(false);
				
				speedEf.gameObject.SetActive(false);
				if(Mathf.Abs(camDisZ - Global.NORMAL_SPEED_CAMERA_DIS) < 0.2f)
				{
					speedChanging = false;
					moveSpeed = initMaxSpeed;
					camDisZ = Global.NORMAL_SPEED_CAMERA_DIS;
				}
			}
		}
	}
	
	/// <summary>
	/// Forces every timed state, banana included, to end next step. It switches to the boss scenes
	/// at full speed and a normal camera, then resets the boss.
	/// </summary>
	public void meetBoss(BossItem bossItem)
	{
		GameUI.leftClick = false;
		GameUI.rightClick = false;
		GameUI.instance.endProgress(true);
		bottleStateTime = snowBallStateTime = smallStateTime = bigStateTime= flashStateTime= bananaStateTime= contraryOpTime = 100;
		fightingBoss = true;
		fightBossTime = 0;
		scenes = Game.instance.bossScenes;
		camDisZUpTime = 0;
		speedChanging = false;
		moveSpeed = initMaxSpeed;
		camDisZUp = false;
		camDisZ = Global.NORMAL_SPEED_CAMERA_DIS;
		camHeight = Global.NORMAL_SPEED_CAMERA_P_Y;
		meetBossPos = trans.position;
		meetBossPos.x = 0;
		if(meetBossPos.y > 5)
		{
			meetBossPos.y = 5;
		}
		boss = bossItem;
		boss.reset(false);
		speedEffect.gameObject.SetActive(false);
		
		speedEf.gameObject.SetActive(false);
		GameUI.instance.meetBoss();
	}
	
	public void bossDie()
	{
		recycleBoss();
		Game.instance.bossDie();
	}
	
	
	public void bossGo()
	{
		if(boss != null)
		{
			boss.enabled = true;
		}
	}
	
	public void pauseBoss()
	{
		if(boss != null)
		{
		}
	}
	
	public void resumeBoss()
	{
		if(boss != null)
		{
		}
	}
	
	/// <summary>
	/// Hands the boss back to Game's item recycling and clears the reference.
	/// </summary>
	public void recycleBoss()
	{
		if(boss != null)
		{
			boss.enabled = false;
			Game.instance.recycleItem(boss.GetComponent<Item>(), true);
			boss = null;
		}
	}
	
	public BossItem getBoss()
	{
		return boss;
	}
	
	private static bool _showBossAppear;
	public static bool showBossAppear
	{
		get
		{
			return _showBossAppear;
		}
		// Turning this on also drops the left and right input flags.
		set
		{
			_showBossAppear = value; 
			if(value)
			{
				GameUI.leftClick = false;
				GameUI.rightClick = false;
			}
		}
	}
	
	public void playWeaponAnim(bool play)
	{
		if(weaponAnim != null)
		{
			if(play)
			{
				weaponAnim.Play(Global.WEAPON_ANIM.Shoot.ToString());
			}
			else
			{
				weaponAnim.Stop();
			}
		}
	}
	private float rainbowTime;
	/// <summary>
	/// Ends the forms, speeds the car to 1.5 times the maximum and moves it to the origin at
	/// RAINBOW_CAR_Y + 1. The camera is placed at camDisZ behind it and is reset. startRainbowPos
	/// keeps the return point.
	/// </summary>
	public void rainbowGetted()
	{
		rainbowState = true;
		rainbowTime = 0;
		GameUI.instance.endProgress(true);
		snowBallStateTime = smallStateTime = bigStateTime= flashStateTime= 100;
		snowBallState = smallState = bigState = flashState = false;
		Game.instance.readyGetRainbow();
		camDisZUpTime = 0;
		speedChanging = false;
		moveSpeed = initMaxSpeed * 1.5f;
		camDisZUp = false;
		camDisZ = Global.NORMAL_SPEED_CAMERA_DIS;
		startRainbowPos = trans.position;
		
		startRainbowPos.x = 0;
		startRainbowPos.y++;
		if(startRainbowPos.y > 5)
		{
			startRainbowPos.y = 5;
		}
		Vector3 pos = Global.VECTOR_ZERO;
		pos.y = Global.RAINBOW_CAR_Y + 1;
		trans.position = pos;
		trans.eulerAngles = Global.VECTOR_ZERO;
		pos = Global.VECTOR_ZERO;
		pos.x = Global.NORMAL_SPEED_CAMERA_R_X;
		pos.y = 0;
		Game.mainCamTrans.eulerAngles = pos;
		pos = Global.VECTOR_ZERO;
		pos.x = 0;
		pos.y = trans.position.y + Global.NORMAL_SPEED_CAMERA_P_Y;
		pos.z += camDisZ;
		Game.mainCamTrans.position = pos;
		speedEffect.gameObject.SetActive(true);
		
		speedEf.gameObject.SetActive(true);
		if(!LocalDB.soundOff)
		{
			AudioPlayer.instance.playSound((int)Global.GameSound.RainbowWhite);
			
		}
		if(!rigid.isKinematic)
		{
			rigid.velocity = Global.VECTOR_ZERO;
			rigid.angularVelocity = Global.VECTOR_ZERO;
		}
	}

	/// <summary>
	/// Puts the car back at the saved return point at full speed and places the camera there.
	/// </summary>
	private void rainbowOver()
	{
		
		rainbowState = false;
		rainbowTime = 0;
		Game.instance.readyOverRainbow();
		camDisZUpTime = 0;
		speedChanging = false;
		moveSpeed = initMaxSpeed;
		camDisZUp = false;
		camDisZ = Global.NORMAL_SPEED_CAMERA_DIS;
		trans.position = startRainbowPos;
		trans.eulerAngles = Global.VECTOR_ZERO;
		Vector3 pos = Global.VECTOR_ZERO;
		pos.x = Global.NORMAL_SPEED_CAMERA_R_X;
		pos.y = 0;
		Game.mainCamTrans.eulerAngles = pos;
		pos = trans.position;
		pos.x = 0;
		pos.y += Global.NORMAL_SPEED_CAMERA_P_Y;
		pos.z += camDisZ;
		Game.mainCamTrans.position = pos;
		speedEffect.gameObject.SetActive(false);
		
		speedEf.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Only one missile at a time; a second call during the 0.5 s cooldown is ignored. The missile
	/// is set up from missilePos.
	/// </summary>
	public void useMissile()
	{
		if(missileState)
		{
			return;
		}
		missileState = true;
		missileTime = 0;
		Missile missile = (Missile)Game.instance.getItem("Missile", false);
		missile.reset(missilePos);
		if(!LocalDB.soundOff)
		{
			AudioPlayer.instance.playSound(6);
		}
	}
	
	private Animation carAnim;
	private Animation weaponAnim;
	private float missileTime;
	private Transform missilePos;
	private float fightBossTime;
	private Transform speedEffect;
	private Transform speedEf;
	private Transform eatEffect;
	/// <summary>
	/// Ignored while the effect is visible. The 0.2 s tween to its current scale acts as a timer
	/// that hides it again.
	/// </summary>
	public void showEatEffect()
	{
		if(eatEffect.gameObject.activeSelf)
		{
			return;
		}
		eatEffect.gameObject.SetActive(true);
		Go.killAllTweensWithTarget(eatEffect);
		Go.to(eatEffect, 0.2f, new GoTweenConfig().scale(eatEffect.localScale)).setOnCompleteHandler(c=>eatEffect.gameObject.SetActive(false));
	}
	
	/// <summary>
	/// Spawns the box effect as a child of the current trans, 5 up and 5 ahead; it is not removed
	/// here.
	/// </summary>
	public void showBoxEffect()
	{
		Transform eff = ((Transform)Instantiate(Resources.Load<Transform>(Global.BOX_EFFECT)));
		eff.parent = trans;
		eff.localScale = Global.VECTOR_ONE;
		eff.localEulerAngles = Global.VECTOR_ZERO;
		Vector3 pos = Global.VECTOR_ZERO;
		pos.y = 5;
		pos.z = 5;
		eff.localPosition = pos;
	}
}
