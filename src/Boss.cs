/*
 * Runs a boss fight on the road. reset places the boss high above the road and sets its blood,
 * attack count and clip speeds. FixedUpdate then drops it in, waits three seconds, and switches
 * between trailing the car and attacking. The public callbacks readyAttackOver,
 * cookieBossThrowBall, jumpMaxOver and attackOver are called from outside to move each attack
 * forward. Up to two balls are pooled items that FixedUpdate moves and hands back through
 * Game.instance.recycleItem. Once the attack count is used up or blood reaches zero, the die clip
 * plays and the boss disables itself.
 */
using UnityEngine;

public class Boss : BossItem
{
	#region The static variables for Animator's State

	/// <summary>
	/// Clip names built from ANIM_STATE in enum order. animSpeed uses the same indices, so index 1
	/// is readyJump and 3 is readyBall, as reset assumes.
	/// </summary>
	private static string[] animStateNames = new string[]
	{
		ANIM_STATE.run.ToString(),
		ANIM_STATE.readyJump.ToString(),
		ANIM_STATE.jumpAttack.ToString(),
		ANIM_STATE.readyBall.ToString(),
		ANIM_STATE.ballAttack.ToString(),
		ANIM_STATE.die.ToString()
	};

	#endregion

	/// <summary>
	/// Life change passed to PlayerCar.flashCar when the car touches the boss.
	/// </summary>
	public int lossLife = -2;

	/// <summary>
	/// Gap kept on z between boss and car: the boss is eased toward the car's z minus this value.
	/// </summary>
	public float normalDis = 50f;
	private float attackDis = 50f;
	private float attackInterval = 2f;
	private float sideMoveInteval = 1f;
	/// <summary>
	/// Size of the first vertical step of a jump. jumpMaxOver sets jumpDis to its negative for the
	/// descent.
	/// </summary>
	private float initJumpDis = 0.5f;
	private float jumpDis = 0.2f;
	/// <summary>
	/// Added to jumpDis on each jump step. reset sets it to 0.02, and each attack start takes its
	/// absolute value, which undoes jumpMaxOver's sign flip.
	/// </summary>
	private float jumpAcc = 0.08f;
	private Vector3 moveSpeed = Vector3.zero;
	private float ball2Rate = -1f;// -1 mean no ball 2
	private float[] animSpeed = new float[animStateNames.Length];
	/// <summary>
	/// While true, the ball is pinned to ballPosTrans on every step instead of flying.
	/// </summary>
	private bool ball1StayAtBoss = true;
	private bool ball2StayAtBoss = true;

	[HideInInspector]
	public Transform ballPosTrans;
	[HideInInspector]
	public BOSS_TYPE bossType;

	private Animation anim;
	private Transform trans;
	/// <summary>
	/// True once the drop-in from height has landed.
	/// </summary>
	private bool ready = false;
	private float attackTime = 0;
	private bool canAttack = false;
	private ATTACK_TYPE attackType;
	private bool sideMoving = false;
	private float sideMoveTime = 0;
	private float sideMovePosX = 0;
	private float halfBoundW = 0;
	private bool attacking = false;
	private Transform camTrans;
	private Item curBall1;
	private int totalAttackCount = 0;
	private int curAttackCount = 0;
	/// <summary>
	/// Becomes true three seconds after reset, counted separately from ready. Until then no attack
	/// timing runs.
	/// </summary>
	private bool isReady = false;
	private float readyTime = 0;
	private bool curBall1MovingX = false;
	private float curBall1TargetX = 0;
	private bool dying = false;
	private float dyingTime = 0;
	private Item curBall2;
	private bool curBall2MovingX = false;
	private float curBall2TargetX = 0;
	/// <summary>
	/// True from choosing an attack until readyAttackOver. While set, the boss stops its forward
	/// translation.
	/// </summary>
	private bool readyAttack = false;

	private string curState;

	#region Event

	/// <summary>
	/// The hit is skipped while the boss is dying or the car is already flashing, so one contact
	/// cannot cost life repeatedly. The car's bullets take blood; at zero the death check runs on
	/// the next step.
	/// </summary>
	void OnCollisionEnter (Collision info)
	{
		if (!dying && !PlayerCar.flashState && info.transform.name.Equals ("Car")) {
			PlayerCar.instance.flashCar (lossLife);
		} else if (info.transform.name.Equals ("Bullet") && blood > 0) {
			blood -= Bullet.damage;
			GameUI.instance.updateBossLifeBar (blood / initBlood);
			if (blood <= 0) {
				canAttack = false;
				// attackTime starts at attackInterval, so it passes the interval check on the next
				// step, and with curAttackCount at the total that check takes the death branch.
				attackTime = attackInterval;
				curAttackCount = totalAttackCount;
			}
		}
	}

	#endregion

	/// <summary>
	/// Balls still in play are recycled when the death starts, so none is left on the road during
	/// the death animation.
	/// </summary>
	void FixedUpdate ()
	{
		// Nothing moves while either pause flag is set, including the timers that add
		// fixedDeltaTime.
		if (PlayerCar.paused || GameUI.paused) {
			return;
		}

		Vector3 pos = Vector3.zero;
		float camZ = Game.instance.camBg.position.z;

		if (curBall1 != null) {
			// checkHit runs on every step, but its result only counts once the ball has finished
			// its sideways move.
			bool ball1Hit = curBall1.checkHit (camTrans.position.z);
			if (ball1StayAtBoss) {
				curBall1.transform.position = ballPosTrans.position;
			} else {
				if (curBall1MovingX) {
					pos = curBall1.transform.position;
					// Each step closes 1.6% of the gap, so a 5-unit offset takes about 200 steps
					// to come within 0.2.
					pos.x = Mathf.Lerp (pos.x, curBall1TargetX, 0.016f);
					curBall1.transform.position = pos;
					if (Mathf.Abs (pos.x - curBall1TargetX) < 0.2f) {
						curBall1MovingX = false;
					}
				} else {
					if (ball1Hit) {
						Game.instance.recycleItem (curBall1, true);
						curBall1 = null;
						curBall1MovingX = false;
					} else {
						// A ball less than 10 units ahead of the camera has passed the player and
						// is recycled.
						if (curBall1.transform.position.z < camTrans.position.z + 10f) {
							Game.instance.recycleItem (curBall1, true);
							curBall1 = null;
							curBall1MovingX = false;
						}
					}
				}
			}
		}

		// Same handling as ball 1, using ball 2's flags and target.
		if (curBall2 != null) {
			bool ball2Hit = curBall2.checkHit (camTrans.position.z);
			if (ball2StayAtBoss) {
				curBall2.transform.position = ballPosTrans.position;
			} else {
				if (curBall2MovingX) {
					pos = curBall2.transform.position;
					pos.x = Mathf.Lerp (pos.x, curBall2TargetX, 0.016f);
					curBall2.transform.position = pos;
					if (Mathf.Abs (pos.x - curBall2TargetX) < 0.2f) {
						curBall2MovingX = false;
					}
				} else {
					if (ball2Hit) {
						Game.instance.recycleItem (curBall2, true);
						curBall2 = null;
						curBall2MovingX = false;
					} else {
						if (curBall2.transform.position.z < camTrans.position.z + 10f) {
							Game.instance.recycleItem (curBall2, true);
							curBall2 = null;
							curBall2MovingX = false;
						}
					}
				}
			}
		}

		// Waits 2.5 seconds of fixed steps for the die clip, then disables this component so
		// FixedUpdate stops, and notifies PlayerCar.
		if (dying) {
			dyingTime += Time.fixedDeltaTime;
			if (dyingTime > 2.5f) {
				dying = false;
				this.enabled = false;
				PlayerCar.instance.bossDie ();
			}
			return;
		}

		if (!readyAttack) {
			// Keeps pace with the car by moving forward at Game.carSpeed.
			trans.Translate (Vector3.forward * Game.carSpeed * Time.fixedDeltaTime);
		}
		if (!ready) {
			// Drop-in: y falls 0.5 per step while z eases toward the car. From y = 30 this takes
			// 60 steps to reach 0, which sets ready and shakes the camera for 0.2.
			if (trans.position.y > 0.1f) {
				pos = trans.position;
				pos.y -= 0.5f;
				pos.z = Mathf.Lerp (pos.z, PlayerCar.instance.trans.position.z - normalDis, 0.015f);
				trans.position = pos;
				if (pos.y <= 0.1f) {
					ready = true;
					Go.to (camTrans, 0.2f, new GoTweenConfig ().shake (new Vector3 (1, 1), GoShakeType.Position).setUpdateType (GoUpdateType.FixedUpdate));
				}
			}
		}

		pos = camTrans.position;
		// During the fight the camera's z is forced to a fixed offset from the car on every step.
		pos.z = PlayerCar.instance.trans.position.z + PlayerCar.camDisZ;
		camTrans.position = pos;

		if (isReady) {
			if (canAttack) {
				// Jump motion: y rises by jumpDis each step and z advances 2.85 times its size.
				// With jumpDis 0.5 and jumpAcc 0.02 the rise goes 0.5, 0.52, 0.54. Once jumpDis
				// turns negative, y is clamped at 0.
				if (attacking && (attackType == ATTACK_TYPE.Jump)) {
					pos = trans.position;
					pos.y += jumpDis;
					if (pos.y < 0) {
						pos.y = 0;
					} else {
						pos.z += Mathf.Abs (jumpDis) * 2.85f;// 已经跳起来再执行
					}
					trans.position = pos;

					jumpDis += jumpAcc;
				}
			} else {
				attackTime += Time.fixedDeltaTime;
				if (attackTime > attackInterval) {
					// The fight ends after the full attack count and a final interval have passed,
					// or on the step after the blood runs out.
					if (curAttackCount >= totalAttackCount) {
						// The kill is stored in LocalDB, which gives later fights five attacks
						// instead of six and a higher jump chance.
						anim.Stop ();
						dying = true;
						dyingTime = 0;
						recycleAllBalls ();
						playAnim (ANIM_STATE.die.ToString ());
						BossItem.bossDie = true;
						GameUI.instance.bossDie ();
						LocalDB.updateKilledBoss (true);
						if (bossType == BOSS_TYPE.BigMouth) {
							AudioPlayer.instance.playSound (20);
						} else {
							AudioPlayer.instance.playSound (21);
						}
					} else {
						// Only the kind of attack is chosen here. The move itself waits for
						// readyAttackOver.
						canAttack = true;
						attackTime = 0;
						attacking = false;
						jumpDis = initJumpDis;
						jumpAcc = Mathf.Abs (jumpAcc);
						readyAttack = true;

                        // rate is the chance of a jump: 0.45 normally, and 0.1 until a boss has
                        // been killed, so a first fight throws balls 90% of the time.
                        float rate = 0.45f;
                        if (!LocalDB.isKilledBoss())
                        {
                            rate = 0.1f;
                        }
                        if (Random.Range(0, 1f) > rate)
                        {// 扔方块
                            // The collider is off during ball attacks, so no collision reaches
                            // OnCollisionEnter then. Jump attacks turn it back on.
                            trans.collider.enabled = false;
                            attackType = ATTACK_TYPE.Ball;
                            playAnim(ANIM_STATE.readyBall.ToString());
                            ball1StayAtBoss = true;
                            ball2StayAtBoss = true;
                        }
                        else
                        {
                            trans.collider.enabled = true;
                            attackType = ATTACK_TYPE.Jump;
                            playAnim(ANIM_STATE.readyJump.ToString());
                        }
					}
				} else {
					pos = trans.position;
					// Between attacks the boss eases back to normalDis behind the car. Every
					// sideMoveInteval seconds it slides toward the car's x as it was at that
					// moment.
					pos.z = Mathf.Lerp (pos.z, PlayerCar.instance.trans.position.z - normalDis, 0.018f);
					trans.position = pos;
					
					if (sideMoving) {
						pos = trans.position;
						pos.x = Mathf.Lerp (pos.x, sideMovePosX, 0.02f);
						trans.position = pos;
						if (Mathf.Abs (pos.x - sideMovePosX) < 0.1f) {
							sideMoving = false;
						}
					} else {
						sideMoveTime += Time.fixedDeltaTime;
						if (sideMoveTime > sideMoveInteval) {
							sideMoving = true;
							sideMoveTime = 0;
							
							
							sideMovePosX = PlayerCar.instance.trans.position.x;
						}
					}
				}
			}
		} else {
			readyTime += Time.fixedDeltaTime;
			if (readyTime > 3) {
				isReady = true;
			}
		}
	}

	/// <summary>
	/// Must run before the first FixedUpdate, because it sets trans, anim and camTrans. A revive
	/// keeps the current blood; the timers and flags go back to their start values.
	/// </summary>
	public override void reset (bool revive)
	{
		trans = transform;
		// The BallPos child serves both as the ball spawn point and as fireTipPos.
		fireTipPos = ballPosTrans = trans.Find ("BallPos");
		// A revive keeps the blood already taken.
		if (!revive) {
			// Blood comes from a four-entry table indexed by SelectLevel.curBigLevel, which must
			// be 0 to 3.
			initBlood = blood = new int[] {Global.BOSS_0_9_BLOOD, Global.BOSS_1_9_BLOOD, Global.BOSS_2_9_BLOOD, Global.BOSS_3_9_BLOOD} [SelectLevel.curBigLevel];
		}
		// Disabled here; this.enabled is set true near the end of reset.
		Item curBoss = trans.GetComponent<Item> ();
		if (curBoss != null) {
			curBoss.enabled = false;
		}
		// Must run before playAnim, which uses anim. The clips sit on Body, whose BossNAnimEvent
		// relays their events to this root.
		anim = trans.Find ("Body").animation;
		playAnim (ANIM_STATE.run.ToString ());

		Vector3 pos = PlayerCar.instance.trans.position;
		pos.x = 0;
		// Starts high above the road normalDis behind the car (ahead when negative) so
		// FixedUpdate can drop it in.
		pos.y = 30;
		pos.z -= normalDis;
		trans.position = pos;
		
		trans.eulerAngles = Vector3.zero;

		halfBoundW = trans.GetComponent<BoxCollider> ().size.x * trans.localScale.x * 0.5f;
		
		ball1StayAtBoss = true;
		ball2StayAtBoss = true;
		readyAttack = false;
		
		dying = false;
		dyingTime = 0;
		
		isReady = false;
		readyTime = 0;
		attacking = false;
		jumpAcc = 0.02f;
		jumpDis = initJumpDis;
		attackTime = 0;
		canAttack = false;
		ready = false;
		
		sideMoving = false;
		sideMoveTime = 0;
		sideMovePosX = 0;
		curAttackCount = 0;
		// Balls left from a previous fight go back to the pool before the fields are cleared.
		recycleAllBalls ();
		curBall1 = curBall2 = null;
		
		curBall1TargetX = curBall2TargetX = 0;
		curBall1MovingX = curBall2MovingX = false;
		
		moveSpeed = Game.carSpeed * Time.fixedDeltaTime * Vector3.forward;

		#region Set AnimationState speed
		
		// Five attacks per fight, or six until a boss has been killed.
		totalAttackCount = 5;

		if (!LocalDB.isKilledBoss ()) {
			totalAttackCount = 6;
		}

		ball2Rate = -1;
		
		string idleState = ANIM_STATE.run.ToString ();
		// run plays at 1.5 and every other clip at 1. animSpeed keeps each value so resumeAnim can
		// restore it.
		for (int i = animStateNames.Length - 1; i >= 0; i--) {
			if (animStateNames [i].Equals (idleState)) {
				animSpeed [i] = 1.5f;
				anim [idleState].speed = 1.5f;
			} else {
				animSpeed [i] = 1f;
				anim [animStateNames [i]].speed = 1f;
			}
		}
		
		// BigCookie speeds up its two wind-up clips and writes the same values into animSpeed at
		// the readyJump and readyBall indices.
		if (bossType == BOSS_TYPE.BigCookie) {
			anim [ANIM_STATE.readyJump.ToString ()].speed = 1.8f;
			anim [ANIM_STATE.readyBall.ToString ()].speed = 2f;
			
			animSpeed [1] = 1.8f;
			animSpeed [3] = 2;
		}
		
		#endregion
		
		this.enabled = true;
		
		// The main camera, which FixedUpdate moves and shakes.
		camTrans = Camera.main.transform;

		gameObject.SetActive (true);
		
		trans.Find ("Body").gameObject.layer = LayerMask.NameToLayer ("GameEffect");
	}

	/// <summary>
	/// Ends the wind-up and starts the chosen attack. A ball attack recycles any balls still out
	/// and draws a random bullet item. BigCookie holds it at ballPosTrans until
	/// cookieBossThrowBall; otherwise it flies at once toward the car's current x. Setting
	/// attacking lets FixedUpdate run a jump.
	/// </summary>
	public void readyAttackOver ()
	{
		readyAttack = false;
		
		if (attackType == ATTACK_TYPE.Ball) {
			if (bossType == BOSS_TYPE.BigMouth) {
				AudioPlayer.instance.playSound (22);
			}

			if (curBall1 != null) {// clear ball1 first
				Game.instance.recycleItem (curBall1, true);
				curBall1 = null;
				curBall1MovingX = false;
			}
			
			if (curBall2 != null) {// clear ball2 first
				Game.instance.recycleItem (curBall2, true);
				curBall2 = null;
				curBall2MovingX = false;
			}
			
			playAnim (ANIM_STATE.ballAttack.ToString ());
			Item cur = Game.instance.getItem (Global.BOSS_BULLET [Random.Range (0, Global.BOSS_BULLET.Length)], false);
			if (cur != null) {
				cur.gameObject.layer = LayerMask.NameToLayer ("GameEffect");
				if (bossType == BOSS_TYPE.BigCookie) {
					curBall1 = cur;
					curBall1MovingX = false;
					ball1StayAtBoss = true;
					curBall1.transform.position = ballPosTrans.position;
				} else {
					curBall1 = cur;
					curBall1MovingX = true;
					curBall1TargetX = PlayerCar.instance.trans.position.x;
					cur.reset (0, 0, ballPosTrans.position.x, ballPosTrans.position.y, ballPosTrans.position.z, 0, 0, 0, 0, 0, 0);
					ball1StayAtBoss = false;
				}
			} else {
				Debug.LogError ("ball 1 get null");
			}
			// The roll lies in 0 to 1.01, so a second ball comes only when ball2Rate is above the
			// roll; a rate above 1.01 always adds one.
			if (Random.Range (0, 1.01f) < ball2Rate) {
				cur = Game.instance.getItem (Global.BOSS_BULLET [Random.Range (0, Global.BOSS_BULLET.Length)], false);
				if (cur != null) {
					cur.gameObject.layer = LayerMask.NameToLayer ("GameEffect");
					if (bossType == BOSS_TYPE.BigCookie) {
						curBall2 = cur;
						curBall1MovingX = false;
						ball2StayAtBoss = true;
						curBall2.transform.position = ballPosTrans.position;
					} else {
						curBall2 = cur;
						curBall2MovingX = true;
						cur.reset (0, 0, ballPosTrans.position.x, ballPosTrans.position.y, ballPosTrans.position.z, 0, 0, 0, 0, 0, 0);
						// Runs after ball 1's target is set, because setBall2PosX reads that
						// target.
						setBall2PosX ();
						ball2StayAtBoss = false;
					}
				} else {
					Debug.LogError ("ball 2 get null");
				}
			}
		} else {
			playAnim (ANIM_STATE.jumpAttack.ToString ());

			AudioPlayer.instance.playSound(25);
		}
		attacking = true;
	}

	/// <summary>
	/// Releases the balls a BigCookie is holding. Each is reset at ballPosTrans, given a downward
	/// velocity change of 10, and sent sideways toward the car's x, with ball 2 placed by
	/// setBall2PosX. Expects readyAttackOver to have filled curBall1 already.
	/// </summary>
	public void cookieBossThrowBall ()
	{
		AudioPlayer.instance.playSound (26);

		if (curBall1 != null) {
			curBall1MovingX = true;
			ball1StayAtBoss = false;
			curBall1.reset (0, 0, ballPosTrans.position.x, ballPosTrans.position.y, ballPosTrans.position.z, 0, 0, 0, 0, 0, 0);
			curBall1.rigidbody.AddForce (new Vector3 (0, -10, 0), ForceMode.VelocityChange);
			curBall1TargetX = PlayerCar.instance.trans.position.x;
		} else {
			Debug.LogError ("throw ball now, ball 1 is null");
		}
		
		if (curBall2 != null) {
			curBall2MovingX = true;
			ball2StayAtBoss = false;
			curBall2.reset (0, 0, ballPosTrans.position.x, ballPosTrans.position.y, ballPosTrans.position.z, 0, 0, 0, 0, 0, 0);
			curBall2.rigidbody.AddForce (new Vector3 (0, -10, 0), ForceMode.VelocityChange);
			setBall2PosX ();
		}
	}

	/// <summary>
	/// Ends an attack and goes back to run. canAttack false restarts the attackTime wait in
	/// FixedUpdate, a jump is snapped to the ground, and curAttackCount moves toward
	/// totalAttackCount. With chance 0.4, a GameTimer is started that calls showTalk.
	/// </summary>
	public void attackOver ()
	{
		canAttack = false;
		attacking = false;

		Vector3 pos = trans.position;
		if (attackType == ATTACK_TYPE.Jump) {
			pos.y = 0;
		}
		trans.position = pos;
		
		playAnim (ANIM_STATE.run.ToString ());
		curAttackCount++;
		if (sideMoving) {
			sideMovePosX = PlayerCar.instance.trans.position.x;
		}
		if (Random.Range (0, 1f) < 0.4f) {
			GameTimer.Start (0.5f, 1, null, () => {
				showTalk ();
			});
		}
	}
	
	/// <summary>
	/// Turns the jump from rising to falling: jumpDis becomes -0.5 and jumpAcc negative, so the
	/// steps go -0.5, -0.52, -0.54 until FixedUpdate clamps y at 0.
	/// </summary>
	public void jumpMaxOver ()
	{
		jumpDis = -initJumpDis;
		jumpAcc *= -1;
	}

	/// <summary>
	/// Null balls are skipped. Clearing the references stops FixedUpdate from handling them.
	/// </summary>
	public void recycleAllBalls ()
	{
		if (curBall1 != null) {
			Game.instance.recycleItem (curBall1, true);
		}
		if (curBall2 != null) {
			Game.instance.recycleItem (curBall2, true);
		}
		curBall1MovingX = curBall2MovingX = false;
		curBall1 = curBall2 = null;
	}
	
	/// <summary>
	/// Picks ball 2's target x within minX to maxX, at least one ball width from ball 1's target.
	/// With both bounds at 0, width 1 and ball 1 at 3, only the left side has room, giving
	/// Random.Range(0, 2). With ball 1 at -3 it takes the right side, giving Random.Range(-2, 0).
	/// </summary>
	private void setBall2PosX ()
	{
		// The full width, size.x times scale.x, used as the gap from ball 1's target.
		float ball2BoundW = curBall2.transform.GetComponent<BoxCollider> ().size.x * curBall2.transform.localScale.x;
		
		float minX = 0;
		float maxX = 0;

		bool isLeft = false;
		if ((curBall1TargetX - ball2BoundW > minX) && (curBall1TargetX + ball2BoundW < maxX)) {// 360 random
			if (Random.Range (0f, 1.01f) > 0.5f) {
				isLeft = true;
			} else {
				isLeft = false;
			}
		} else {
			if (curBall1TargetX - ball2BoundW > minX) {// only left 180
				isLeft = true;
			} else {
				isLeft = false;
			}
		}
		
		if (isLeft) {
			curBall2TargetX = Random.Range (minX, curBall1TargetX - ball2BoundW);
		} else {
			curBall2TargetX = Random.Range (curBall1TargetX + ball2BoundW, maxX);
		}
	}

	#region Animation's method

	/// <summary>
	/// anim must already be set by reset.
	/// </summary>
	private void playAnim (string stateName)
	{
		curState = stateName;
		anim.Play (stateName);
	}

	/// <summary>
	/// Freezes every boss clip. resumeAnim restores the speeds in animSpeed, which are all zero
	/// until reset fills them.
	/// </summary>
	public void pauseAnim ()
	{
		for (int i = animStateNames.Length - 1; i >= 0; i--) {
			anim [animStateNames [i]].speed = 0;
		}
	}
	
	public void resumeAnim ()
	{
		for (int i = animStateNames.Length - 1; i >= 0; i--) {
			anim [animStateNames [i]].speed = animSpeed [i];
		}
	}

	#endregion

	/// <summary>
	/// Plays the voice for the boss type. The talk anchor is picked 50/50 from the LeftTalk and
	/// RightTalk children.
	/// </summary>
	private void showTalk ()
	{
		Transform curTalkTrans = null;
		if (Random.Range (0, 1f) < 0.5f) {
			curTalkTrans = trans.Find ("LeftTalk");
		} else {
			curTalkTrans = trans.Find ("RightTalk");
		}
			
		if (bossType == BOSS_TYPE.BigMouth) {
			AudioPlayer.instance.playSound (23);
		} else {
			AudioPlayer.instance.playSound (24);
		}
	}

	#region The public parameter's Type

	/// <summary>
	/// Names must match the clip names, since clips are looked up by ToString. The order sets the
	/// animSpeed indices.
	/// </summary>
	public enum ANIM_STATE
	{
		run,
		readyJump,
		jumpAttack,
		readyBall,
		ballAttack,
		die,
	}

	public enum ATTACK_TYPE
	{
		Ball,
		Jump,
	}

	/// <summary>
	/// The two types differ in sounds, wind-up clip speeds, and whether balls are held before being
	/// thrown.
	/// </summary>
	public enum BOSS_TYPE
	{
		BigMouth,
		BigCookie,
	}

	#endregion
}
