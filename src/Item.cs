/*
 * Drives one track object (pickup, obstacle, moving hazard, gate, switch or boss marker) through
 * placement, per-step checks and damage. Awake caches the transform, collider and animation and
 * leaves the component disabled, reset places the object from numeric parameters and rebuilds the
 * state for its type, and checkHit advances it by one step of Time.fixedDeltaTime, returning true
 * when the object is finished. OnCollisionEnter and hurt react to physics hits from bullets,
 * missiles and the car, sharing the hitted, crashState and crashTime fields with checkHit. The
 * player reference, car height and scene half-width are static, so every Item shares them.
 */
using UnityEngine;

public class Item : MonoBehaviour {
	/// <summary>
	/// The type picks the branches taken in reset and checkHit; any type without its own case in
	/// checkHit goes to the default branch, which only runs the crash flight.
	/// </summary>
	public enum ITEM_TYPE{
		SUGAR, OBSTACLE, BOX, TNT_BOX, OREO, BIG_COOKIE, BIG_MOUTH, RUN_MAN, JUMP_MAN, FLY_MAN, 
		BILLIARDS, CHANGE_AREO, CHANGE_SMALL, CHANGE_BOTTLE, SMALL_OBSTACLE, FORK, BOTTLE, FENCE, 
		TOMATO, BALLOON, BANANA, SCENE_TURN_TRIGGER, HELP_TRIGGER, MAGNET, ORNA, SPEED, LETTER, 
		GATE, SWITCH, GYRO, PENCIL, RUN_BALL, BOSS1, BOSS2, BOSS3, TIP_ARROW, COIN, GUM, SNOW_BALL, 
		SNOW_MAN, RAND_TOOL, BATTERY, DRAGON, BOSS4, NUT,
	}
	private Transform trans;
	public ITEM_TYPE type = ITEM_TYPE.SUGAR;
	/// <summary>
	/// Used by SUGAR only: set once the sugar has reached the car and started shrinking, after
	/// which it is pinned 5 units behind the car until it is recycled.
	/// </summary>
	private bool scaled = false;
	public int score = 0;
	public bool isBlock = false;
	/// <summary>
	/// Child poses recorded on the first reset of a BOX, TNT_BOX or FLY_MAN and restored on later
	/// resets; index i matches trans.GetChild(i), so the child count must not change between
	/// resets.
	/// </summary>
	private Vector3[] partsOriginPos;
	private Vector3[] partsOriginAngle;
	/// <summary>
	/// Per-child flight directions and spins built by initPartsDir; reset sets partsDir to null so
	/// the next initPartsDir call draws new values.
	/// </summary>
	private Vector3[] partsDir;
	private Vector3[] partsAngle;
	/// <summary>
	/// Renderers tinted red by hurt and back to white by updateState and reset; a Bullet collision
	/// deals damage only when this array is not empty.
	/// </summary>
	public Transform[] hurtParts;
	[HideInInspector]
	public Bounds bounds;
	[System.Serializable]
	public class AnimSet{
		public AnimationClip[] clips;
		public float[] speed;
		public float[] triggerDis;
		[HideInInspector]
		public bool[] triggered;
	}
	public AnimSet animSet;
	/// <summary>
	/// For LETTER it is passed to addLetter; a SWITCH adds it to Game.instance.switchItemsId, and a
	/// GATE opens once its own id appears in that list.
	/// </summary>
	public int id = 0;
	private bool hitted = false;
	/// <summary>
	/// One timer with several uses: the length of a crash flight (over 1.5 s ends it), the sugar
	/// pull (0.3 s forces a snap) and the magnet pull for COIN and RAND_TOOL (over 0.5 s collects
	/// the object).
	/// </summary>
	private float crashTime = 0;
	/// <summary>
	/// Scale of the per-step drift: reset sets moveSpeed to Global.VECTOR_BACK times this value.
	/// Types that do not set it in reset keep the value from this instance's earlier reset, or 0 if
	/// none.
	/// </summary>
	private float moveZRatio = 0;
	private Bounds leftBounds, midBounds, rightBounds;
	private bool hurtState = false;
	private float hurtTime = 0;
	public float initBlood = 100f;
	private float blood;
	private Transform rotateBody;
	[HideInInspector]
	public Animation defAnim;
	/// <summary>
	/// Sideways step per call for GYRO, reversed at ±sceneHalfW; RUN_MAN and FLY_MAN also get a
	/// random value in reset.
	/// </summary>
	private float moveX = 0.2f;
	private Collider defCollider;
	private bool canOpenGate = false;
	private Vector3 moveSpeed = Vector3.zero;
	private Vector3 rotateSpeed = Vector3.zero;
	/// <summary>
	/// Set for FORK, PENCIL and NUT once the car comes within triggerDis in z; after that their
	/// animation plays forward.
	/// </summary>
	private bool triggered = false;
	/// <summary>
	/// Set by checkCrashDir after a hit in snowball state; while it is set the object moves by
	/// crashDir and turns by crashAngle on each call.
	/// </summary>
	private bool crashState = false;
	private Vector3 randDir = Vector3.zero;
	private Vector3 crashDir = Vector3.zero;
	private Vector3 randAngle = Vector3.zero;
	private Vector3 crashAngle = Vector3.zero;
	/// <summary>
	/// Makes the FORK or NUT drop sound play only once per reset.
	/// </summary>
	private bool droped = false;
	/// <summary>
	/// Set by checkAnimTrigger when a clip starts and cleared by the DRAGON branch after it plays
	/// one sound.
	/// </summary>
	private bool animTriggered = false;
	/// <summary>
	/// Collider height of the car plus 1.5, computed on the first reset that finds a PlayerCar; -1
	/// means not yet computed. A box collider 2 units tall gives 3.5.
	/// </summary>
	private static float carHeight = -1f;
	/// <summary>
	/// Shared by every Item; set in reset and again at the start of each checkHit call.
	/// </summary>
	private static PlayerCar player = null;
	/// <summary>
	/// Game.sceneHalfW minus 1, cached on the first reset; GYRO reverses its sideways motion at
	/// this value.
	/// </summary>
	private static float sceneHalfW = -1f;
	/// <summary>
	/// Passed to player.flashCar when this object hits the car outside snowball state.
	/// </summary>
	public int lossLife = -1;
	/// <summary>
	/// Distance in z between car and object at which FORK, PENCIL and NUT start their animation;
	/// reset overwrites it.
	/// </summary>
	public float triggerDis = 150;
	public Collider refCollider;
	public Animation refAnimation;
	public bool isWood = true;
	private static Vector3 shakePos = new Vector3(1f, 1f, 1f);
	/// <summary>
	/// refCollider and refAnimation, when set, replace the components on this GameObject, so hit
	/// tests and clips can live on a child.
	/// </summary>
	private void Awake(){
		trans = transform;
		defCollider = collider;
		if(refCollider != null){
			defCollider = refCollider;
		}
		crashTime = 0;
		if(defCollider != null){
			bounds = defCollider.bounds;
		}
		defAnim = animation;
		if(refAnimation != null){
			defAnim = refAnimation;
		}
		// A set with no clips is nulled so later code can test animSet for null; checkAnimTrigger
		// reads animSet without a null test, so a DRAGON needs at least one clip.
		if(animSet != null){
			if(animSet.clips.Length > 0){
				animSet.triggered = new bool[animSet.clips.Length];
			}
			else{
				animSet.clips = null;
				animSet.triggerDis = null;
				animSet.triggered = null;
				animSet.speed = null;
				animSet = null;
			}
		}
		// The component stays disabled and has no Update method; its work runs through reset and
		// checkHit.
		enabled = false;
	}
	/// <summary>
	/// Boss items ignore physics contacts; their only logic is the distance test in checkHit.
	/// </summary>
	private void OnCollisionEnter(Collision info){
		if(type == ITEM_TYPE.BOSS1 || type == ITEM_TYPE.BOSS2 || type == ITEM_TYPE.BOSS3 || type == ITEM_TYPE.BOSS4){
			return;
		}
		string name = info.transform.name;
		if(name.Equals("Bullet")){
			// Velocities are zeroed so the bullet's impact does not knock the object away; objects
			// without hurtParts take no damage.
			if(hurtParts.Length > 0){
				if(rigidbody != null){
					rigidbody.velocity = Vector3.zero;
					rigidbody.angularVelocity = Vector3.zero;
				}
				hurt(Bullet.damage);
			}
		}
		else if(name.Equals("Missile")){
				// A missile destroys any non-boss object whatever its blood: it spawns a bomb
				// effect here, recycles this object and then tells the missile it hit.
				EffectItem bomb = (EffectItem)Game.instance.getItem("BombEffect", true);
				bomb.reset(trans.position);
			Game.instance.recycleItem(this);
			info.transform.GetComponent<Missile>().hitObj();
		}
		else if(type == ITEM_TYPE.BILLIARDS && name.Equals("Body")){
			if(!LocalDB.soundOff){
				AudioPlayer.instance.playSound((int)Global.GameSound.BilliardsDown);
			}
		}
		// Car contacts count only for blocking objects. In flash state the collider is turned off
		// so the car passes through; in snowball state the object flies off and the car only plays
		// a hurt sound; otherwise the camera shakes and the car flashes with lossLife.
		if(isBlock && name.Equals("Car")){
			hitted = true;
			if(PlayerCar.snowBallState){
				checkCrashDir();
			}
			int _score = score;
			if(PlayerCar.flashState){
				if(defCollider != null){
					defCollider.enabled = false;
				}
				if(type != ITEM_TYPE.BOX && type != ITEM_TYPE.TNT_BOX){
					_score = 0;
				}
				if(_score < 0){
					_score = 0;
				}
			}
			else if(!PlayerCar.dying){
				if(PlayerCar.snowBallState){
					if(!LocalDB.soundOff){
						AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
					}
				}
				else{
					Game.instance.shakeCam(Global.VECTOR_ONE * 2f, 0.2f);
					player.flashCar(lossLife);
					if(!LocalDB.soundOff && type == ITEM_TYPE.BATTERY){
						AudioPlayer.instance.playSound((int)Global.GameSound.Battery);
					}
				}
			}
		}
	}
	public bool checkHit(float camZ){
		if(type != ITEM_TYPE.ORNA){
			// Any object except ORNA that has fallen below y = -10 is done.
			if(trans.position.y < -10){
				return true;
			}
		}
		// The red hurt flash is timed here, so it fades only while checkHit keeps being called.
		if(hurtState){
			updateState();
		}
		player = PlayerCar.instance;
		// Anything behind camZ is done, except boss markers, which stay until the boss logic
		// handles them.
		if(trans.position.z < camZ){
			switch(type){
				case ITEM_TYPE.BOSS1:
				case ITEM_TYPE.BOSS2:
				case ITEM_TYPE.BOSS3:
				case ITEM_TYPE.BOSS4:
				return false;
				// The dragon's looping sound (DragonMove) is stopped on a half-second timer rather than
				// immediately when the dragon leaves the view.
				case ITEM_TYPE.DRAGON:
				GameTimer.Start(0.5f, 1, null, ()=>{
					AudioPlayer.instance.stopSound((int)Global.GameSound.DragonMove);
				});
				return true;
				default:
				return true;
			}
		}
		Vector3 pos = Vector3.zero;
		Vector3 angle = Vector3.zero;
		float dt = Time.fixedDeltaTime;
		switch(type){
			case ITEM_TYPE.SUGAR:
			// After being touched the sugar flies to a point carHeight above the car, moving 20%
			// of the remaining distance per call and snapping after 0.3 s. A target above y = 90
			// is replaced by carHeight alone: a car at y 95 gives 95 + carHeight, so the target
			// becomes carHeight.
			if(hitted){
				pos = player.trans.position;
				Vector3 sugarPos = trans.position;
				if(scaled){
					sugarPos.z = pos.z - 5;
					sugarPos.x = pos.x;
					trans.position = sugarPos;
					return false;
				}
				pos.y += carHeight;
				if(pos.y > 90){
					pos.y = carHeight;
				}
				trans.position = Vector3.Lerp(sugarPos, pos, 0.2f);
				if(crashTime >= 0.3f){
					trans.position = pos;
				}
				// Only the height gap is checked: with target y 3.5 and sugar at 3.4 the gap 0.1
				// is under 0.2, so the ring is counted, the sugar shrinks for 0.2 s and recycles
				// itself while this branch keeps returning false.
				if(pos.y - trans.position.y < 0.2f){
					scaled = true;
					if(!LocalDB.soundOff){
						AudioPlayer.instance.playSound((int)Global.GameSound.Ring);
					}
					GameUI.instance.addRing(1);
					player.showEatEffect();
					trans.scaleTo(0.2f, Global.VECTOR_ONE * 0.001f, false).setOnCompleteHandler((c)=>{
						Game.instance.recycleItem(this, false);
					});
				}
				crashTime += dt;
			}
			else{
				pos = player.trans.position;
				// Magnet or flash state pulls sugar within 40 units in z at 9% per call; in bottle
				// state the target is 3 up and 5 ahead. The bounds are refreshed only while the
				// sugar is pulled, otherwise the value from reset is used.
				if(PlayerCar.magnetState || PlayerCar.flashState){
					if(Mathf.Abs(trans.position.z - pos.z) < 40){
						if(pos.y > 90){
							pos.y = carHeight;
						}
						else if(PlayerCar.bottleState){
							pos.y += 3f;
							pos.z += 5f;
						}
						trans.position = Vector3.Lerp(trans.position, pos, 0.09f);
						if(crashTime > 0.3f){
							trans.position = pos;
						}
						bounds = defCollider.bounds;
						crashTime += dt;
					}
				}
				angle = trans.eulerAngles;
				angle.y += 2;
				trans.eulerAngles = angle;
				if(bounds.Intersects(player.trans.collider.bounds)){
					hitted = true;
				}
			}
			break;
			case ITEM_TYPE.BILLIARDS:
			// Crash handling shared with FORK, GATE, PENCIL, SNOW_BALL and NUT: once hit, the
			// timer runs and the object flies only if crashState was set; after 1.5 s the car's
			// rigidbody is reset and the object is done. For BILLIARDS, SNOW_BALL and NUT nothing
			// in checkHit sets hitted, so it comes from OnCollisionEnter or hurt.
			if(hitted){
				if(crashTime > 1.5f){
					player.resetRigid();
					return true;
				}
				else{
					if(crashState){
						trans.position += crashDir;
						trans.eulerAngles += crashAngle;
					}
				}
				crashTime += dt;
			}
			else{
				trans.Translate(moveSpeed, Space.World);
				rotateBody.Rotate(rotateSpeed, Space.Self);
			}
			break;
			case ITEM_TYPE.FORK:
			
			if(hitted){
				if(crashTime > 1.5f){
					player.resetRigid();
					return true;
				}
				else{
					if(crashState){
						trans.position += crashDir;
						trans.eulerAngles += crashAngle;
					}
				}
				crashTime += dt;
			}
			else if(triggered){
				// reset played this clip at speed -10 to rewind it; here it plays forward at 0.3
				// each call once triggered.
				defAnim[defAnim.clip.name].speed = 0.3f;
				defAnim.Play();
				// normalizedTime over 0.95 means the clip is nearly finished, so the drop sound
				// plays at that moment, once.
				if(!droped && defAnim[defAnim.clip.name].normalizedTime > 0.95f){
					droped = true;
					if(!LocalDB.soundOff){
						AudioPlayer.instance.playSound((int)Global.GameSound.ForkDown);
					}
				}
				// No hit is possible while the car is dying or flashing; the bounds follow the
				// animated collider.
				if(!PlayerCar.dying && !PlayerCar.flashState){
					bounds = defCollider.bounds;
					if(bounds.Intersects(player.trans.collider.bounds)){
						hitted = true;
						if(PlayerCar.snowBallState){
							checkCrashDir();
							if(!LocalDB.soundOff){
								AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
							}
						}
						else{
							Game.instance.shakeCam(Global.VECTOR_ONE * 2f, 0.2f);
							player.flashCar(lossLife);
						}
					}
				}
			}
			else if(Mathf.Abs(player.trans.position.z - trans.position.z) < triggerDis){
				triggered = true;
				defAnim.Stop();
			}
			break;
			case ITEM_TYPE.SPEED:
			// Uses the cached bounds; hitted stops a second speed pickup, but the object is not
			// removed here.
			if(!hitted && bounds.Intersects(player.trans.collider.bounds)){
				hitted = true;
				player.eatSpeed();
			}
			break;
			case ITEM_TYPE.LETTER:
			if(!hitted){
				if(PlayerCar.magnetState || PlayerCar.flashState){
					// The magnet pull for letters, coins and tools only works when either skill
					// slot holds SuperMagnet.
					if(PlayerCar.firstSkillId == (int)Global.CarSkill.SuperMagnet || PlayerCar.secondSkillId == (int)Global.CarSkill.SuperMagnet){
						pos = player.trans.position;
						if(Mathf.Abs(trans.position.z - pos.z) < 40){
							crashTime += dt;
							trans.position = Vector3.Lerp(trans.position, pos, 0.1f);
						}
					}
				}
				bounds = defCollider.bounds;
				if(bounds.Intersects(player.trans.collider.bounds)){
					hitted = true;
					if(!LocalDB.soundOff){
						AudioPlayer.instance.playSound((int)Global.GameSound.OtherProp);
					}
					GameUI.instance.addLetter(id);
					player.showEatEffect();
					return true;
				}
			}
			break;
			case ITEM_TYPE.GATE:
			if(hitted){
				if(crashTime > 1.5f){
					player.resetRigid();
					return true;
				}
				else{
					if(crashState){
						trans.position += crashDir;
						trans.eulerAngles += crashAngle;
					}
				}
				crashTime += dt;
			}
			else{
				if(!PlayerCar.dying && !PlayerCar.flashState){
					bounds = defCollider.bounds;
					if(bounds.Intersects(player.trans.collider.bounds)){
						hitted = true;
						if(PlayerCar.snowBallState){
							checkCrashDir();
							if(!LocalDB.soundOff){
								AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
							}
						}
						else{
							Game.instance.shakeCam(Global.VECTOR_ONE * 2f, 0.2f);
							player.flashCar(lossLife);
						}
					}
				}
				// Once open, the gate plays its clip forward on each call.
				if(canOpenGate){
					defAnim[defAnim.clip.name].speed = 1;
					defAnim.Play();
				}
				else{
					// Scans the collected switch ids from newest to oldest and stops at the first
					// match; duplicate ids are harmless.
					int switchId = 0;
					for (int i = Game.instance.switchItemsId.Count - 1; i >= 0; i--){
						switchId = Game.instance.switchItemsId[i];
						if(switchId == id){
							canOpenGate = true;
							defAnim.Stop();
							if(!LocalDB.soundOff){
								if(isWood){
									AudioPlayer.instance.playSound((int)Global.GameSound.GateOpen);
								}
								else{
									AudioPlayer.instance.playSound((int)Global.GameSound.DoorOpen);
								}
							}
							break;
						}
					}
				}
			}
			break;
			case ITEM_TYPE.SWITCH:
			// Picking a switch up records its id so the matching GATE opens on its next check.
			if(!hitted && bounds.Intersects(player.trans.collider.bounds)){
				if(!LocalDB.soundOff){
					AudioPlayer.instance.playSound((int)Global.GameSound.Switch);
				}
				hitted = true;
				Game.instance.switchItemsId.Add(id);
				return true;
			}
			break;
			case ITEM_TYPE.GYRO:
			// crashState is checked before hitted, so a GYRO that hit the car outside snowball
			// state keeps moving and cannot hit it again.
			if(crashState){
				if(crashTime > 1.5f){
					player.resetRigid();
					return true;
				}
				trans.position += crashDir;
				trans.eulerAngles += crashAngle;
				crashTime += dt;
			}
			else{
				trans.Translate(moveSpeed, Space.World);
				pos = trans.position;
				// Bounce between the walls: with sceneHalfW 9, x at 9.1 and moveX 0.2, moveX
				// becomes -0.2 and x drops to 8.9.
				if(pos.x > sceneHalfW || pos.x < -sceneHalfW){
					moveX = -moveX;
				}
				pos.x += moveX;
				trans.position = pos;
				if(!hitted){
					if(!PlayerCar.dying && !PlayerCar.flashState){
						bounds = defCollider.bounds;
						if(bounds.Intersects(player.trans.collider.bounds)){
							hitted = true;
							if(PlayerCar.snowBallState){
								checkCrashDir();
								if(!LocalDB.soundOff){
									AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
								}
							}
							else{
								Game.instance.shakeCam(Global.VECTOR_ONE * 2f, 0.2f);
								player.flashCar(lossLife);
							}
						}
					}
				}
			}
			break;
			case ITEM_TYPE.PENCIL:
			if(hitted){
				if(crashTime > 1.5f){
					player.resetRigid();
					return true;
				}
				else{
					if(crashState){
						trans.position += crashDir;
						trans.eulerAngles += crashAngle;
					}
				}
				crashTime += dt;
			}
			else if(triggered){
				defAnim[defAnim.clip.name].speed = 1;
				defAnim.Play();
				if(!PlayerCar.dying && !PlayerCar.flashState){
					bounds = defCollider.bounds;
					if(bounds.Intersects(player.trans.collider.bounds)){
						hitted = true;
						if(PlayerCar.snowBallState){
							checkCrashDir();
							if(!LocalDB.soundOff){
								AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
							}
						}
						else{
							Game.instance.shakeCam(Global.VECTOR_ONE * 2f, 0.2f);
							player.flashCar(lossLife);
						}
					}
				}
			}
			else if(Mathf.Abs(player.trans.position.z - trans.position.z) < triggerDis){
				triggered = true;
				defAnim.Stop();
				if(!LocalDB.soundOff){
					if(isWood){
						AudioPlayer.instance.playSound((int)Global.GameSound.Pencil);
					}
					else{
						AudioPlayer.instance.playSound((int)Global.GameSound.Stone);
					}
				}
			}
			break;
			case ITEM_TYPE.RUN_BALL:
			if(crashState){
				if(crashTime > 1.5f){
					player.resetRigid();
					return true;
				}
				trans.position += crashDir;
				trans.eulerAngles += crashAngle;
				crashTime += dt;
			}
			else{
				rotateBody.Rotate(rotateSpeed, Space.Self);
				trans.Translate(moveSpeed, Space.World);
				if(!hitted){
					if(!PlayerCar.dying && !PlayerCar.flashState){
						bounds = defCollider.bounds;
						if(bounds.Intersects(player.trans.collider.bounds)){
							hitted = true;
							if(PlayerCar.snowBallState){
								checkCrashDir();
								if(!LocalDB.soundOff){
									AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
								}
							}
							else{
								Game.instance.shakeCam(Global.VECTOR_ONE * 2f, 0.2f);
								player.flashCar(lossLife);
							}
						}
					}
				}
			}
			break;
			case ITEM_TYPE.BOSS1:
			case ITEM_TYPE.BOSS2:
			case ITEM_TYPE.BOSS3:
			case ITEM_TYPE.BOSS4:
			if(!hitted){
				// The boss is announced once, when the car comes within Global.MEET_BOSS_DIS in z.
				if(Mathf.Abs(trans.position.z - player.trans.position.z) < Global.MEET_BOSS_DIS){
					hitted = true;
					player.meetBoss(trans.GetComponent<BossItem>());
				}
			}
			break;
			case ITEM_TYPE.COIN:
			if(!hitted){
				// A coin is collected either by touching the car or after more than 0.5 s of
				// accumulated magnet pull; at a fixed step of 0.02 s that takes about 26 pulled
				// calls.
				if(PlayerCar.magnetState || PlayerCar.flashState){
					if(PlayerCar.firstSkillId == (int)Global.CarSkill.SuperMagnet || PlayerCar.secondSkillId == (int)Global.CarSkill.SuperMagnet){
						pos = player.trans.position;
						if(Mathf.Abs(trans.position.z - pos.z) < 40){
							crashTime += dt;
							trans.position = Vector3.Lerp(trans.position, pos, 0.1f);
						}
					}
				}
				angle = trans.eulerAngles;
				angle.y += 2;
				trans.eulerAngles = angle;
				bounds = defCollider.bounds;
				if(bounds.Intersects(player.trans.collider.bounds)){
					hitted = true;
					if(!LocalDB.soundOff){
						AudioPlayer.instance.playSound((int)Global.GameSound.Coin);
					}
					hitted = true;
					GameUI.instance.addCoin(1);
					player.showEatEffect();
					gameObject.SetActive(false);
					return true;
				}
				else if(crashTime > 0.5f){
					if(!LocalDB.soundOff){
						AudioPlayer.instance.playSound((int)Global.GameSound.Coin);
					}
					hitted = true;
					GameUI.instance.addCoin(1);
					player.showEatEffect();
					gameObject.SetActive(false);
					return true;
				}
			}
			break;
			case ITEM_TYPE.GUM:
			// Uses the cached bounds, like SPEED and SWITCH.
			if(!hitted && bounds.Intersects(player.trans.collider.bounds)){
				if(!LocalDB.soundOff){
					AudioPlayer.instance.playSound((int)Global.GameSound.Gum);
				}
				hitted = true;
				GameUI.instance.showGum(trans.position);
				return true;
			}
			break;
			case ITEM_TYPE.SNOW_BALL:
			if(hitted){
				if(crashTime > 1.5f){
					player.resetRigid();
					return true;
				}
				else{
					if(crashState){
						trans.position += crashDir;
						trans.eulerAngles += crashAngle;
					}
				}
				crashTime += dt;
			}
			else{
				rotateBody.Rotate(rotateSpeed, Space.Self);
				trans.Translate(moveSpeed, Space.World);
			}
			break;
			case ITEM_TYPE.SNOW_MAN:
			// Touching the snow man calls changeSnowBall on the car, and the object is done.
			if(!hitted){
				angle = trans.eulerAngles;
				angle.y += 2;
				trans.eulerAngles = angle;
				bounds = defCollider.bounds;
				if(bounds.Intersects(player.trans.collider.bounds)){
					if(!LocalDB.soundOff){
						AudioPlayer.instance.playSound((int)Global.GameSound.OtherProp);
					}
					hitted = true;
					player.changeSnowBall();
					player.showEatEffect();
					return true;
				}
			}
			break;
			case ITEM_TYPE.RAND_TOOL:
			// Same pull and two collect paths as COIN, but it hands out a random tool and is not
			// deactivated here.
			if(!hitted){
				angle = trans.eulerAngles;
				angle.y += 2;
				trans.eulerAngles = angle;
				if(PlayerCar.magnetState || PlayerCar.flashState){
					if(PlayerCar.firstSkillId == (int)Global.CarSkill.SuperMagnet || PlayerCar.secondSkillId == (int)Global.CarSkill.SuperMagnet){
						pos = player.trans.position;
						if(Mathf.Abs(trans.position.z - pos.z) < 40){
							crashTime += dt;
							trans.position = Vector3.Lerp(trans.position, pos, 0.1f);
						}
					}
				}
				bounds = defCollider.bounds;
				if(bounds.Intersects(player.trans.collider.bounds)){
					if(!LocalDB.soundOff){
						AudioPlayer.instance.playSound((int)Global.GameSound.OtherProp);
					}
					hitted = true;
					GameUI.instance.showRandTool();
					player.showEatEffect();
					player.showBoxEffect();
					return true;
				}
				else if(crashTime > 0.5f){
					if(!LocalDB.soundOff){
						AudioPlayer.instance.playSound((int)Global.GameSound.OtherProp);
					}
					hitted = true;
					GameUI.instance.showRandTool();
					player.showEatEffect();
					player.showBoxEffect();
					return true;
				}
			}
			break;
			case ITEM_TYPE.DRAGON:
			if(crashState){
				if(crashTime > 1.5f){
					player.resetRigid();
					return true;
				}
				trans.position += crashDir;
				trans.eulerAngles += crashAngle;
				crashTime += dt;
			}
			else{
				// A dragon with no collider is decoration: it only plays its clips with sound DragonAttack.
				// A dragon with a collider moves, plays sound DragonMove, and can hit the car.
				checkAnimTrigger();
				if(defCollider == null){
					if(animTriggered){
						animTriggered = false;
						if(!LocalDB.soundOff){
							AudioPlayer.instance.playSound((int)Global.GameSound.DragonAttack);
						}
					}
				}
				else{
					if(animTriggered){
						animTriggered = false;
						if(!LocalDB.soundOff){
							AudioPlayer.instance.playSound((int)Global.GameSound.DragonMove);
						}
					}
					trans.Translate(moveSpeed, Space.World);
					if(!hitted){
						if(!PlayerCar.dying && !PlayerCar.flashState){
							bounds = defCollider.bounds;
							if(bounds.Intersects(player.trans.collider.bounds)){
								hitted = true;
								if(PlayerCar.snowBallState){
									checkCrashDir();
									// DragonMove is stopped at once only when a snowball sends the
									// dragon flying.
									AudioPlayer.instance.stopSound((int)Global.GameSound.DragonMove);
									if(!LocalDB.soundOff){
										AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
									}
								}
								else{
									Game.instance.shakeCam(Global.VECTOR_ONE * 2f, 0.2f);
									player.flashCar(lossLife);
								}
							}
						}
					}
				}
			}
			break;
			case ITEM_TYPE.NUT:
			// NUT has no car test in checkHit; its hit comes from OnCollisionEnter or hurt.
			if(hitted){
				if(crashTime > 1.5f){
					player.resetRigid();
					return true;
				}
				else{
					if(crashState){
						trans.position += crashDir;
						trans.eulerAngles += crashAngle;
					}
				}
				crashTime += dt;
			}
			else if(triggered){
				defAnim[defAnim.clip.name].speed = 1;
				defAnim.Play();
				if(!droped && defAnim[defAnim.clip.name].normalizedTime > 0.95f){
					droped = true;
					if(!LocalDB.soundOff){
						AudioPlayer.instance.playSound((int)Global.GameSound.NutDown);
					}
				}
			}
			else if(Mathf.Abs(player.trans.position.z - trans.position.z) < triggerDis){
				triggered = true;
				defAnim.Stop();
			}
			break;
			default:
			// Other types only run a crash flight started by OnCollisionEnter in snowball state.
			if(crashState){
				if(crashTime > 1.5f){
					player.resetRigid();
					return true;
				}
				trans.position += crashDir;
				trans.eulerAngles += crashAngle;
				crashTime += dt;
			}
			break;
		}
		// False means the object stays live for the next call.
		return false;
	}
	/// <summary>
	/// Arguments are the id, trigger distance, then world position, Euler angles and local scale,
	/// each as x, y, z.
	/// </summary>
	public void reset(int id, float triDis, float pX, float pY, float pZ, float aX, float aY, float aZ, float sX, float sY, float sZ){
		enabled = false;
		this.id = id;
		triggerDis = triDis;
		Vector3 pos = Vector3.zero;
		pos.x = pX;
		pos.y = pY;
		pos.z = pZ;
		trans.position = pos;
		pos.x = aX;
		pos.y = aY;
		pos.z = aZ;
		trans.eulerAngles = pos;
		pos.x = sX;
		pos.y = sY;
		pos.z = sZ;
		trans.localScale = pos;
		animTriggered = false;
		droped = false;
		crashAngle = Global.VECTOR_ZERO;
		crashDir = Global.VECTOR_ZERO;
		crashState = false;
		triggered = false;
		canOpenGate = false;
		hitted = false;
		scaled = false;
		// Clearing partsDir makes initPartsDir draw new directions the next time it runs.
		partsDir = null;
		trans = transform;
		gameObject.SetActive(true);
		// Velocities are cleared only on non-kinematic bodies.
		if(rigidbody != null && !rigidbody.isKinematic){
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
		crashTime = 0;
		if(carHeight < 0){
			player = PlayerCar.instance;
			if(player != null){
				carHeight = ((BoxCollider)player.collider).size.y + 1.5f;
			}
		}
		if(sceneHalfW < 0){
			sceneHalfW = Game.sceneHalfW - 1;
		}
		hurtState = false;
		hurtTime = 0;
		blood = initBlood;
		// Undoes any red tint left from a hurt flash before the object was recycled.
		if(hurtParts.Length > 0){
			Material material = null;
			for (int i = hurtParts.Length - 1; i >= 0; i--){
				material = hurtParts[i].renderer.material;
				material.SetColor("_TintColor", Color.white);
			}
		}
		switch(type){
			case ITEM_TYPE.SUGAR:
			trans.localScale = Vector3.one;
			break;
			case ITEM_TYPE.FLY_MAN:
			moveZRatio = Random.Range(0.3f, 0.8f);
			moveX = Random.Range(0.08f, 0.2f);
			// Random.Range(0f, 1f) > 0.3 holds about 70% of the time, so most of these objects
			// start moving toward negative x.
			if(Random.Range(0f, 1f) > 0.3f){
				moveX = -moveX;
			}
			// FLY_MAN takes its random motion and then also gets the BOX part restore.
			goto case ITEM_TYPE.BOX;
			case ITEM_TYPE.BOX:
			case ITEM_TYPE.TNT_BOX:
				Transform part = null;
				// The first reset records the pose of each child and later resets put it back.
				if(partsOriginPos == null){
					partsOriginPos = new Vector3[trans.childCount];
					partsOriginAngle = new Vector3[trans.childCount];
					for (int i = trans.childCount - 1; i >= 0; i--){
						part = trans.GetChild(i);
						partsOriginPos[i] = part.localPosition;
						partsOriginAngle[i] = part.localEulerAngles;
					}
				}
				else{
					for (int i = trans.childCount - 1; i >= 0; i--){
						part = trans.GetChild(i);
						part.localEulerAngles = partsOriginAngle[i];
						part.localPosition = partsOriginPos[i];
					}
				}
			break;
			case ITEM_TYPE.RUN_MAN:
			moveX = Random.Range(0.08f, 0.25f);
			moveZRatio = Random.Range(0.3f, 0.8f);
			if(Random.Range(0f, 1f) > 0.3f){
				moveX = -moveX;
			}

			break;
			case ITEM_TYPE.FENCE:
			leftBounds = trans.Find("Left").collider.bounds;
			midBounds = trans.Find("Mid").collider.bounds;
			rightBounds = trans.Find("Right").collider.bounds;
			break;
			case ITEM_TYPE.FORK:
			// Playing at speed -10 rewinds the clip fast to its start pose; the object is also
			// registered in Game.instance.hasAnimItems.
			defAnim[defAnim.clip.name].speed = -10;
			defAnim.Play();
			Game.instance.hasAnimItems.Add(this);
			break;
			case ITEM_TYPE.BILLIARDS:
			rotateBody = trans.Find("Body");
			moveZRatio = Random.Range(0.5f, 1f);
			rotateSpeed = Global.VECTOR_FORWARD * 7;
			break;
			case ITEM_TYPE.JUMP_MAN:
			randDir.x = Random.Range(-0.5f, 0.5f);
			randDir.y = Random.Range(0.1f, 0.3f);
			randDir.z = Random.Range(0.8f, 1.5f);
			randAngle = randDir * 4;
			break;
			case ITEM_TYPE.OREO:
			rotateBody = trans.Find("Body");
			moveZRatio = Random.Range(0.3f, 0.8f);
			rotateSpeed = Global.VECTOR_LEFT * 10;
			break;
			case ITEM_TYPE.BIG_MOUTH:
			moveZRatio = Random.Range(0.3f, 0.8f);
			break;
			case ITEM_TYPE.BIG_COOKIE:
			break;
			case ITEM_TYPE.GATE:
			defAnim[defAnim.clip.name].speed = -10;
			defAnim.Play();
			Game.instance.hasAnimItems.Add(this);
			break;
			case ITEM_TYPE.GYRO:
			moveZRatio = Random.Range(0.5f, 1f);
			moveX = Random.Range(0.08f, 0.25f);
			if(Random.Range(0f, 1f) > 0.3f){
				moveX = -moveX;
			}
			break;
			case ITEM_TYPE.PENCIL:
			defAnim[defAnim.clip.name].speed = -10;
			defAnim.Play();
			Game.instance.hasAnimItems.Add(this);
			break;
			case ITEM_TYPE.RUN_BALL:
			rotateBody = trans.Find("Body");
			moveZRatio = Random.Range(0.5f, 1f);
			rotateSpeed = Global.VECTOR_UP * 10;
			break;
			case ITEM_TYPE.BOSS1:
			case ITEM_TYPE.BOSS2:
			case ITEM_TYPE.BOSS3:
			case ITEM_TYPE.BOSS4:
			trans.GetComponent<BossItem>().enabled = false;
			break;
			case ITEM_TYPE.SNOW_BALL:
			rotateBody = trans.Find("Body");
			moveZRatio = Random.Range(0.3f, 0.8f);
			rotateSpeed = Global.VECTOR_RIGHT * 7;
			break;
			case ITEM_TYPE.DRAGON:
			moveZRatio = Random.Range(0.5f, 1f);
			break;
			case ITEM_TYPE.NUT:
			defAnim[defAnim.clip.name].speed = -10;
			defAnim.Play();
			Game.instance.hasAnimItems.Add(this);
			break;
		}
		// For example, a BILLIARDS moveZRatio of 0.7 gives moveSpeed = Global.VECTOR_BACK * 0.7,
		// applied once per checkHit call.
		moveSpeed = Global.VECTOR_BACK * moveZRatio;
		if(defCollider != null){
			// Re-enables a collider that flash state or hurt switched off.
			defCollider.enabled = true;
			bounds = defCollider.bounds;
		}
		// Lets every clip in the set fire again after reuse.
		if(animSet != null){
			for (int i = animSet.triggered.Length - 1; i >= 0; i--){
				animSet.triggered[i] = false;
			}
		}
	}
	/// <summary>
	/// Gives each child a random sideways drift of ±0.3 and a z drift proportional to
	/// PlayerCar.moveSpeed: forward 0.001–0.005 times the speed when hitCar, backward by the same
	/// range otherwise. At speed 100 that is 0.1 to 0.5. Spin is the drift times 10, and y stays 0.
	/// </summary>
	private void initPartsDir(bool hitCar = true){
		if(partsDir == null){
			partsDir = new Vector3[trans.childCount];
			partsAngle = new Vector3[partsDir.Length];
			Vector3 dir = Vector3.zero;
			float minZ = 0, maxZ = 0;
			if(hitCar){
				minZ = PlayerCar.moveSpeed * 0.001f;
				maxZ = PlayerCar.moveSpeed * 0.005f;
			}
			else{
				minZ = - PlayerCar.moveSpeed * 0.005f;
				maxZ = - PlayerCar.moveSpeed * 0.001f;
			}
			for (int i = partsDir.Length - 1; i >= 0; i--){
				dir.x = Random.Range(-0.3f, 0.3f);
				dir.z = Random.Range(minZ, maxZ);
				partsDir[i] = dir;
				partsAngle[i] = dir * 10;
			}
		}
	}
	/// <summary>
	/// With initBlood 100 and damage 30 the blood goes 70, 40, 10, -20, so the fourth hit destroys
	/// the object.
	/// </summary>
	public void hurt(float damage){
		blood -= damage;
		if(blood <= 0){
			hitted = true;
			if(!LocalDB.soundOff){
				AudioPlayer.instance.playSound((int)Global.GameSound.ObstacleDie);
			}
			// Balloons disappear without a bomb effect.
			if(type != ITEM_TYPE.BALLOON){
				EffectItem bomb = null;
				bomb = (EffectItem)Game.instance.getItem("BombEffect", true);
				bomb.reset(trans.position);
			}
			if(defCollider != null){
				defCollider.enabled = false;
			}
			// The second argument of recycleItem depends on whether a boss fight is running.
			if(PlayerCar.fightingBoss){
				Game.instance.recycleItem(this);
			}
			else{
				Game.instance.recycleItem(this, false);
			}
		}
		else{
			if(!LocalDB.soundOff){
				AudioPlayer.instance.playSound((int)Global.GameSound.ObstacleHurt);
			}
			// Each non-fatal hit restarts the flash timer; the tint is only reapplied if the flash
			// had already ended.
			hurtTime = 0;
			if(hurtState){
				return;
			}
			for (int i = hurtParts.Length - 1; i >= 0; i--){
				hurtParts[i].renderer.material.SetColor("_TintColor", Color.red);
			}
			hurtState = true;
		}
	}
	/// <summary>
	/// After more than 0.07 s of accumulated time the tint returns to white and hurtState is
	/// cleared.
	/// </summary>
	private void updateState(){
		if(hurtTime > 0.07f){
			hurtState = false;
			Material material = null;
			for (int i = hurtParts.Length - 1; i >= 0; i--){
				material = hurtParts[i].renderer.material;
				material.SetColor("_TintColor", Color.white);
			}
			return;
		}
		hurtTime += Time.fixedDeltaTime;
	}
	
	/// <summary>
	/// The object is pushed away from the car's side: if it is left of the car, x becomes negative.
	/// Each call then moves it 0.5–1.5 sideways and 0.1–0.5 up and along z, for 1.5 s.
	/// </summary>
	private void checkCrashDir(){
		crashTime = 0;
		crashState = true;
		crashAngle.x = Random.Range(-2f, 2f);
		crashAngle.y = Random.Range(-2f, 2f);
		crashAngle.z = Random.Range(-2f, 2f);
		crashDir.x = Random.Range(0.5f, 1.5f);
		crashDir.y = Random.Range(0.1f, 0.5f);
		crashDir.z = Random.Range(0.1f, 0.5f);
		if(trans.position.x < player.trans.position.x){
			crashDir.x *= -1;
		}
	}
	/// <summary>
	/// For callers that moved the object and need the cached bounds to match the collider.
	/// </summary>
	public void resetBounds(){
		if(defCollider != null){
			bounds = defCollider.bounds;
		}
	}
	/// <summary>
	/// Scans from the last clip down and starts at most one clip per call, the first untriggered
	/// one with the car inside its distance; each clip starts once per reset.
	/// </summary>
	private void checkAnimTrigger(){
		for (int i = animSet.triggered.Length - 1; i >= 0; i--){
			if(!animSet.triggered[i]){
				if(Mathf.Abs(player.trans.position.z - trans.position.z) < animSet.triggerDis[i]){
					animTriggered = true;
					defAnim.Stop();
					animSet.triggered[i] = true;
					defAnim[animSet.clips[i].name].speed = animSet.speed[i];
					defAnim.Play(animSet.clips[i].name);
					break;
				}
			}
		}
	}
}
