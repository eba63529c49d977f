/*
 * Runs the in-race HUD: it shows lives, task counters, power-up buttons and bars, splat overlays,
 * floating score tips, the boss panels and the start countdown, and it turns button presses into
 * steering and power-up use. Awake finds and caches HUD children by path and sizes the life row to
 * the current car. Start then runs a timer that either opens the first-level help or calls
 * showCountDown, which finally sets PlayerCar.isReady. FixedUpdate does nothing until that flag is
 * set and nothing is paused or changing; after that it ages timed effects and feeds button state
 * to PlayerCar. Race counters are static fields shared with other classes, and reset() sets them
 * up again for each run or revive.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MobileEngine.Patterns;

/// <summary>
/// A single component whose instance is published through the static field instance, so gameplay
/// code, TextTip and billing callbacks reach it without holding a reference.
/// </summary>
public class GameUI : MonoBehaviour {

	/// <summary>
	/// Ids of the rainbow letters collected in this run. addLetter keeps them distinct, and reset
	/// clears them.
	/// </summary>
	[HideInInspector]
	public List<int> rainLetters = new List<int>();

	/// <summary>
	/// Assigned in Awake. TextTip reads it in its constructor and in update, so score tips can only
	/// be made after Awake has run.
	/// </summary>
	public static GameUI instance = null;
	/// <summary>
	/// The offset that stored gold and the salted price tables carry (LocalDB.SALT).
	/// </summary>
	public const int goldNumOffsets = LocalDB.SALT;

	private const float START_ANGLE_Z = 340.0f;
	private readonly Vector3 startPos = Vector3.zero;

	private const float MID_ANGLE_Z = 359.9f;
	private const float END_ANGLE_Z = 380.0f;
	private readonly Vector3 endPos = Vector3.zero;
	private readonly Vector3 angle = Vector3.zero;

	private readonly Vector3 originPos = Vector3.zero;

	private const float MOVE_DIS = 500.0f;
	/// <summary>
	/// UnityEngine.Random.Range with int bounds excludes the upper bound, so each splat burst rolls
	/// 2 to 7 before the extra one added by the creation loops.
	/// </summary>
	private const int MIN_FRAGMENT = 2;
	private const int MAX_FRAGMENT = 8;
	/// <summary>
	/// The lowest random scale for a newly created tomato splat. A reused splat may go down to 0.8
	/// times this, and both cases cap at twice these values (304 and 222).
	/// </summary>
	private const float TOMATO_S_X = 152.0f;
	private const float TOMATO_S_Y = 111.0f;
	private const float BALLOON_S_X = 166.0f;
	private const float BALLOON_S_Y = 122.0f;

	/// <summary>
	/// The template that both showTomato and showGum clone for their splats.
	/// </summary>
	public Transform gumPrefab;
	/// <summary>
	/// Splat sprites are kept after they fade out and are hidden, not destroyed, so later bursts
	/// can reuse the inactive ones before cloning more.
	/// </summary>
	private List<UISprite> tomatoes = new List<UISprite>();
	private List<UISprite> gums = new List<UISprite>();
	/// <summary>
	/// Duration of each half of a life icon's pop: growing to 3x, then shrinking back.
	/// </summary>
	private const float START_NUM_TWEEN_TIME = 0.2f;

	/// <summary>
	/// flashTaskIcon uses 1.5 times this, so 0.15 s to swell and 0.15 s to shrink.
	/// </summary>
	private const float SCALE_TIME = 0.1f;
	private Vector3 startOriginScale = Vector3.zero;

	public Transform textPrefab;
	/// <summary>
	/// textList holds tips still animating and textPool holds hidden tips waiting for reuse. A tip
	/// sits in at most one of them, moved by showScore and recycleText.
	/// </summary>
	private List<TextTip> textList = new List<TextTip>();
	private List<TextTip> textPool = new List<TextTip>();
	/// <summary>
	/// One floating score label built from a textPrefab clone that has "Score" and "Tip" children.
	/// GameUI.FixedUpdate steps it through update until it hides itself and goes back to the pool.
	/// </summary>
	internal class TextTip {
		/// <summary>
		/// color is used for good tips and lifeColor for the rest. Both are static, so every tip
		/// shares them.
		/// </summary>
		private static Color color = new Color(1.0f, 0.9f, 0.0f, 1.0f);
		private static Color lifeColor = new Color(1.0f, 0.15f, 0.15f, 1.0f);
		private UILabel label;
		private Transform trans;
		private float showTime;
		private UISprite tip;

		/// <summary>
		/// Sets up a fresh clone. reset repeats the same visual setup for a pooled tip, so a change
		/// here usually needs the same change there.
		/// </summary>
		public TextTip(Transform textTrans, string text, Vector3 pos, bool goodTip, bool lifeScore) {
			label = textTrans.Find("Score").GetComponent<UILabel>();
			label.alpha = 1.0f;
			tip = textTrans.Find("Tip").GetComponent<UISprite>();
			tip.alpha = 1.0f;
			label.text = text;
			if (goodTip) {
				label.color = color;
			}
			else {
				label.color = lifeColor;
			}

			// Puts the tip under the HUD so that its local position is measured from GameUI.
			textTrans.parent = GameUI.instance.transform;
			// Removes a UIPanel that the clone may carry, so the label is drawn by a panel higher
			// in the hierarchy and not by a panel of its own.
			if (textTrans.GetComponent<UIPanel>() != null) {
				UnityEngine.Object.Destroy(textTrans.GetComponent<UIPanel>());
			}
			// The world position is cleared first, then the local one, and pos is applied only for
			// life-score tips. Any other tip starts at the HUD origin whatever pos was passed.
			textTrans.position = Vector3.zero;
			textTrans.localPosition = Vector3.zero;
			if (lifeScore) {
				textTrans.localPosition = pos;
			}
			else {
			}
			trans = textTrans;
			textTrans.gameObject.SetActive(true);
			showTime = 0.0f;
		}

		/// <summary>
		/// Called once per FixedUpdate step. Each step raises the tip by 0.2, fades the label by
		/// 0.01 and the backing sprite by 0.005, and adds fixedDeltaTime to showTime. With Unity's
		/// default 0.02 s step, the tip lasts about 50 steps, rises about 10 units and ends with
		/// the label near half alpha.
		/// </summary>
		public void update() {
			if (showTime < 1.0f) {
				Vector3 textLocalPos = trans.localPosition;
				textLocalPos.y += 0.2f;
				trans.localPosition = textLocalPos;
				label.alpha -= 0.01f;
				tip.alpha -= 0.005f;
				showTime += Time.fixedDeltaTime;
			}
			else {
				// Hides the tip and returns it to the pool. FixedUpdate walks textList backwards,
				// so this tip can be removed during that loop.
				trans.gameObject.SetActive(false);
				instance.recycleText(this);
			}
		}

		/// <summary>
		/// Sets a pooled tip up again in place. It skips the Find calls and the reparenting, which
		/// the constructor already did for this object.
		/// </summary>
		public void reset(string text, Vector3 pos, bool goodTip, bool lifeScore) {
			label.text = text;
			label.alpha = 1.0f;
			tip.alpha = 1.0f;
			if (goodTip) {
				label.color = color;
			}
			else {
				label.color = lifeColor;
			}
			trans.position = Vector3.zero;
			trans.localPosition = Vector3.zero;
			if (lifeScore) {
				trans.localPosition = pos;
			}
			else {
			}
			trans.gameObject.SetActive(true);
			showTime = 0.0f;
		}
	}

	/// <summary>
	/// Pools the tip only if it was actually active. A second call for the same tip finds nothing
	/// to remove and adds no duplicate.
	/// </summary>
	private void recycleText(TextTip tip) {
		if (textList.Remove(tip)) {
			textPool.Add(tip);
		}
	}

	public static int score;
	/// <summary>
	/// Current lives. updateLife keeps this between 0 and curCarTotalLife.
	/// </summary>
	public static int life;

	public static int totalSugar;
	/// <summary>
	/// curSugar counts up toward totalSugar, and addSugar stops it at that cap.
	/// </summary>
	public static int curSugar;

	/// <summary>
	/// While true, FixedUpdate does nothing, which freezes tips, splats, steering and the progress
	/// bar.
	/// </summary>
	public static bool paused;
	
	public static UnityEngine.Object TomatoBomb;

	/// <summary>
	/// The life cap for the selected car. Awake reads it from Global.CAR_LIFE, and updateLife
	/// clamps life to it.
	/// </summary>
	public static int curCarTotalLife;
	/// <summary>
	/// The score given per life lost. showLossLifeScore multiplies the negative life change by it.
	/// </summary>
	public static int everyLifeScore;

	/// <summary>
	/// Set by OnPressDown and cleared by OnPressUp and reset. FixedUpdate keeps steering while
	/// either flag is held.
	/// </summary>
	public static bool leftClick;
	public static bool rightClick;

	public static int coinCount;
	public static int ringCount;
	/// <summary>
	/// Set by showMissileTip. While it is true, the Missile button works even if
	/// PlayerCar.missileState is true.
	/// </summary>
	public static bool missileTipState;
	private static bool buyToolShow;

	private float iconStartY;
	private float iconTotalDis;
	private float lastY;

	private bool tomatoState;
	private bool gumState;
	/// <summary>
	/// The box in which splats are scattered. reset computes it as 30% of the screen on each side
	/// of the centre, less a small scaled margin.
	/// </summary>
	private float minX;
	private float maxX;
	private float minY;
	private float maxY;

	private Transform startLevel;
	private GameObject stateProgress;
	private Transform progressBar;
	/// <summary>
	/// While this is set, FixedUpdate counts progressTime down and shrinks progressBar. It clears
	/// the flag once the time drops below zero.
	/// </summary>
	private bool progressing;
	private float barOriginScaleX;

	private Transform firstHelp;
	private bool showHelp;
	private UISpriteAnimation helpIcon;
	private UISpriteAnimation helpTitle;
	private Transform finger;
	private float helpAngleDis = 1.0f;
	private Vector3 helpOriginAngle = Vector3.zero;
	private Vector3 fingerOriginPos = Vector3.zero;
	private float fingerMoveDis = 0.8f;
	private float showHelpTime = Global.SHOW_FIRST_HELP_TIME;

	private float tomatoTime;
	private float gumTime;
	private float progressTime;

	/// <summary>
	/// Index i holds the icon for life i+1. Awake fills both lists only up to the car's life count,
	/// and updateLife shows or hides the entries of livingLife.
	/// </summary>
	private List<Transform> livingLife = new List<Transform>(5);
	private List<Transform> missedLife = new List<Transform>(5);

	private Transform starBar;
	private Transform star1;
	private Transform star2;
	private Transform star3;
	private Vector3 starBarScale = Vector3.one;
	private Vector3 starScale = Vector3.zero;
	/// <summary>
	/// Per star, -1 means hidden and 1 means shown. showStar and hideStar check this value so that
	/// repeated calls do nothing.
	/// </summary>
	private int[] starState = new int[] {-1, -1, -1};

	private bool showMovedTip;
	private Transform movedTip;
	private float movedTipTime;
	private Vector3 movedTipOriginPos = Vector3.zero;

	private UISprite forceHelpBg;
	private bool stopForceTip;
	private bool magnetForceTipped;
	private bool shieldForceTipped;
	private UISpriteAnimation forceHelpTip;

	private Transform countDown;
	private Transform bossHp;
	private Transform bossTip;
	private Transform rainBow;
	private Transform leftBtn;
	private Transform rightBtn;
	private UILabel magnetNum;
	private UILabel shieldNum;
	private UILabel missileNum;
	private Transform percentTrans;
	private Transform percentLine;
	private float levelLineDis;
	private UISprite shieldTimeBar;
	private UISprite magnetTimeBar;
	private UISprite missileTimeBar;
	private Transform randTool;
	private Transform missileTip;
	private Transform bossHitTip;
	private Transform curBossHitTip;
	private Camera uiCam;
	private Transform bossHitTipPos;

	/// <summary>
	/// Three slots that run parallel to SelectLevel.taskIds and SelectLevel.taskNums. Each icon's
	/// frame is set to its task id, which is how flashTaskIcon finds the slot.
	/// </summary>
	private UISpriteAnimation[] taskIcons = new UISpriteAnimation[3];
	private UILabel[] taskNums = new UILabel[3];

	/// <summary>
	/// LocalDB.Init runs first because LocalDB.curCarIdx is read right after. instance is set early
	/// so that anything created later can already use it.
	/// </summary>
	private void Awake() {
		LocalDB.Init();
		instance = this;

		Transform trans = transform;

		curCarTotalLife = Global.CAR_LIFE[LocalDB.curCarIdx];
		Transform lifeTrans = trans.Find("lifeAll");
		// Keeps only as many life icons as the car has. For a car with 3 lives, icons Life_4/Life4
		// up to TOTAL_LIFE are destroyed and each list ends with 3 entries.
		for (int i = 1; i <= Global.TOTAL_LIFE; ++i) {
			if (i > curCarTotalLife) {
				UnityEngine.Object.Destroy(lifeTrans.Find("Life_" + i).gameObject);
				UnityEngine.Object.Destroy(lifeTrans.Find("Life" + i).gameObject);
			}
			else {
				livingLife.Add(lifeTrans.Find("Life_" + i));
				missedLife.Add(lifeTrans.Find("Life" + i));
			}
		}

		lifeTrans = trans.Find("Condition");
		Transform tempCondition = null;
		int taskId = 0;
		// Slot i uses the child Condition_(i+1). Its icon is sent to the frame equal to the task
		// id, and its label starts at "0/target". A negative target hides the label.
		for (int i = SelectLevel.taskIds.Length - 1; i >= 0; --i) {
			taskId = SelectLevel.taskIds[i];
			tempCondition = lifeTrans.Find("Condition_" + (i + 1));
			taskIcons[i] = tempCondition.Find("Icon_1").GetComponent<UISpriteAnimation>();
			taskIcons[i].RebuildSpriteList();
			taskIcons[i].gotoAndStop(taskId);
			taskNums[i] = tempCondition.Find("Text").GetComponent<UILabel>();
			taskNums[i].text = "0/" + SelectLevel.taskNums[i];
			if (SelectLevel.taskNums[i] < 0) {
				taskNums[i].gameObject.SetActive(false);
			}
		}
		// This loop touches all three slots, so it expects SelectLevel.taskIds to have filled each
		// of them in the loop above.
		for (int i = taskIcons.Length - 1; i >= 0; --i) {
			taskIcons[i].GetComponent<UISprite>().MakePixelPerfect();
			taskIcons[i].transform.localScale = Global.VECTOR_ONE * 0.6f;
		}

		countDown = trans.Find("Count");

		iconTotalDis = Mathf.Abs(iconStartY * 2.0f);
		lastY = iconStartY;

		bossHp = trans.Find("BossHP");
		bossLifeBar = bossHp.Find("BossHP").GetComponent<UISprite>();
		bossLifeBar.fillAmount = 1.0f;

		bossTip = trans.Find("BossTip");
		rainBow = trans.Find("Rainbow");
		leftBtn = trans.Find("LeftBtn");
		rightBtn = trans.Find("RightBtn");
		percentTrans = trans.Find("Percent/Shade");
		percentLine = percentTrans.Find("Line");
		// The vertical length of the progress track, taken from its Origin and End markers.
		// updateLevelPercent scales the car's progress to this length.
		levelLineDis = Mathf.Abs(percentLine.Find("Origin").localPosition.y - percentLine.Find("End").localPosition.y);

		Transform tempTrans = trans.Find("Magnet");
		magnetNum = tempTrans.Find("Num").GetComponent<UILabel>();
		magnetTimeBar = tempTrans.Find("BG1").GetComponent<UISprite>();
		magnetBg = tempTrans.Find("BG").GetComponent<UISprite>();
		tempTrans = trans.Find("Shield");
		shieldNum = tempTrans.Find("Num").GetComponent<UILabel>();
		shieldTimeBar = tempTrans.Find("BG1").GetComponent<UISprite>();
		tempTrans = trans.Find("Missile");
		missileNum = tempTrans.Find("Num").GetComponent<UILabel>();
		missileTimeBar = tempTrans.Find("BG1").GetComponent<UISprite>();

		randTool = trans.Find("RandTool");
		missileTip = trans.Find("MissileTip");
		bossHitTip = trans.Find("BossHitTip");

		// The UI camera, found on the root's "Camera" child. The boss hit tip uses it to turn
		// screen points into HUD positions.
		uiCam = trans.root.Find("Camera").GetComponent<Camera>();
	}

	/// <summary>
	/// Hides the mask, registers the mediator that passes notifications to this HUD, and turns off
	/// the green countdown lights so the countdown begins with only red lights showing.
	/// </summary>
	private void Start() {
		transform.Find("GameMask").gameObject.SetActive(false);
		Facade.Instance.RegisterMediator(new GameUIMediator());

		countDown.Find("BG_3/Green").gameObject.SetActive(false);
		countDown.Find("BG_2/Green").gameObject.SetActive(false);
		countDown.Find("BG_1/Green").gameObject.SetActive(false);

		// Power-up bars start full. OnClick empties a bar before using its item.
		magnetTimeBar.fillAmount = 1.0f;
		shieldTimeBar.fillAmount = 1.0f;
		missileTimeBar.fillAmount = 1.0f;

		randTool.gameObject.SetActive(false);
		missileTip.gameObject.SetActive(false);

		if (!LocalDB.musicOff) {
			AudioPlayer.instance.playMusic((int)Global.GameMusic.GameMusic);
		}

		countDown.gameObject.SetActive(true);
		// After 0.5 s, the very first level opens the help dialog through GOTO_HELP instead of the
		// countdown. The help flow is then responsible for starting it.
		GameTimer.Start(0.5f, 1, null, delegate {
			if( SelectLevel.curBigLevel == 0 && SelectLevel.curSubLevel == 0) {
				HelpDlg.curHelpIdx = 0;
				Facade.Instance.SendNotification(Notifications.GOTO_HELP);
			}
			else {
				showCountDown();
			}
		}, true);
	}

	/// <summary>
	/// Does nothing while paused, while the boss camera or intro is playing, or before the
	/// countdown has set PlayerCar.isReady.
	/// </summary>
	private void FixedUpdate() {
		if (paused || Game.bossCamChanging || PlayerCar.showBossAppear || PlayerCar.showCar || !PlayerCar.isReady) {
			return;
		}

		// The bar shows what is left of a 3 s span. With progressTime at 1.5, scale.x is half of
		// barOriginScaleX. The bar is hidden on the first step after the time drops below zero.
		if (progressing) {
			if (progressTime < 0.0f) {
				progressing = false;
				stateProgress.SetActive(false);
			}
			else {
				float ratio = progressTime / 3.0f;
				Vector3 scale = progressBar.localScale;
				scale.x = ratio * barOriginScaleX;
				progressBar.localScale = scale;
			}
			progressTime -= Time.fixedDeltaTime;
		}

		// Splats lose 0.001 alpha per step for their 3 s life; at 0.02 s steps that is about 150
		// steps, or about 0.15 alpha. When the time runs out they are hidden for reuse.
		if (tomatoState) {
			if (tomatoTime < 0.0f) {
				tomatoState = false;
				for (int i = tomatoes.Count - 1; i >= 0; --i) {
					tomatoes[i].gameObject.SetActive(false);
				}
			}
			else {
				for (int i = tomatoes.Count - 1; i >= 0; --i) {
					tomatoes[i].alpha -= 0.001f;
				}
			}
			tomatoTime -= Time.fixedDeltaTime;
		}

		if (gumState) {
			if (gumTime < 0.0f) {
				gumState = false;
				for (int i = gums.Count - 1; i >= 0; --i) {
					gums[i].gameObject.SetActive(false);
				}
			}
			else {
				for (int i = gums.Count - 1; i >= 0; --i) {
					gums[i].alpha -= 0.001f;
				}
			}
			gumTime -= Time.fixedDeltaTime;
		}

		TextTip tip = null;
		// The loop runs backwards because tip.update may take the current tip out of textList
		// through recycleText.
		for (int i = textList.Count - 1; i >= 0; --i) {
			tip = textList[i];
			if (tip != null) {
				tip.update();
			}
			else {
				textList.RemoveAt(i);
			}
		}

		// Left takes priority over right. With neither held and no gravity sensor, the car is told
		// to stop moving sideways. With the sensor on, this method does not call moveCarX.
		if (leftClick) {
			PlayerCar.instance.moveCarX(-1.0f);
		}
		else if (rightClick) {
			PlayerCar.instance.moveCarX(1.0f);
		}
		else if(!LocalDB.useGravitySensor) {
			PlayerCar.instance.moveCarX(0.0f);
		}

		// Keeps the boss hit marker on its target point while a boss is shown.
		if (curBossHitTip != null) {
			updateBossTipPos();
		}
	}

	/// <summary>
	/// Button handler routed by the clicked object's name. It ignores clicks while a popup, the
	/// result screen or the slot dialog is up, or before the race is ready.
	/// </summary>
	public void OnClick() {
		if (BasePopupUI.HasUIShow() || PlayerCar.showComplete || SlotDlg.isShow || !PlayerCar.isReady) {
			return;
		}
		if (!LocalDB.soundOff) {
			AudioPlayer.instance.playSound((int)Global.GameSound.Click);
		}
		switch (UIEventTrigger.current.name) {
			case "pause":
				Facade.Instance.SendNotification(Notifications.GAME_PAUSE);
				Facade.Instance.ShowInterstitial(AD_POS.PAUSE);
				break;
			
			// Works only while no magnet is active. The bar is emptied first; then one magnet is
			// spent if any are stored, or otherwise the buy dialog opens. curPropId is set before
			// the notification so the dialog knows which item to offer.
			case "Magnet":
				if (!PlayerCar.magnetState) {
					if (!LocalDB.soundOff) {
						AudioPlayer.instance.stopSound((int)Global.GameSound.Click);
						AudioPlayer.instance.playSound((int)Global.GameSound.MagnetClick);
					}
					
					updateMagnetTime(0.0f);
					if (LocalDB.magnetCount > 0) {
						LocalDB.updateMagnet(-1);
						magnetNum.text = LocalDB.magnetCount.ToString();
						PlayerCar.instance.useMagnet(true);
					}
					else {
						PropBuyDlg.curPropId = Global.PropId.Magnet;
						Facade.Instance.SendNotification(Notifications.BUY_ITEM);
					}
				}
				break;
			
			case "Shield":
				if (!PlayerCar.shieldState) {
					if (!LocalDB.soundOff) {
						AudioPlayer.instance.stopSound((int)Global.GameSound.Click);
						AudioPlayer.instance.playSound((int)Global.GameSound.ShieldClick);
					}
					
					updateShieldTime(0.0f);
					if (LocalDB.shieldCount > 0) {
						LocalDB.updateShield(-1);
						shieldNum.text = LocalDB.shieldCount.ToString();
						PlayerCar.instance.useShield(true);
					}
					else {
						PropBuyDlg.curPropId = Global.PropId.Shield;
						Facade.Instance.SendNotification(Notifications.BUY_ITEM);
					}
				}
				break;
			
			// Also allowed while a missile tip is pending. showMissileTip already added one
			// missile to the stored count, so this tap spends it and hides the tip.
			case "Missile":
				if (!PlayerCar.missileState || missileTipState) {
					updateMissileTime(0.0f);
					if (missileTipState) {
						missileTipState = false;
						missileTip.gameObject.SetActive(false);
					}
					if (LocalDB.missileCount > 0) {
						PlayerCar.instance.useMissile();
						LocalDB.updateMissile(-1);
						missileNum.text = LocalDB.missileCount.ToString();
					}
					else {
						PropBuyDlg.curPropId = Global.PropId.Missile;
						Facade.Instance.SendNotification(Notifications.BUY_ITEM);
					}
				}
				break;
		}
	}

	/// <summary>
	/// Moves the car at once and sets the flag so that FixedUpdate keeps steering it on later
	/// steps.
	/// </summary>
	public void OnPressDown() {
		if (BasePopupUI.HasUIShow() || PlayerCar.showComplete || SlotDlg.isShow || Game.bossCamChanging || !PlayerCar.isReady || PlayerCar.paused || PlayerCar.showBossAppear || PlayerCar.showCar) {
			return;
		}
		switch (UIEventTrigger.current.name) {
		case "LeftBtn":
			leftClick = true;
			PlayerCar.instance.moveCarX(-1.0f);
			break;
		case "RightBtn":
			rightClick = true;
			PlayerCar.instance.moveCarX(1.0f);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Has no guard, so a release always clears the held flag, even if a popup opened during the
	/// press.
	/// </summary>
	public void OnPressUp() {
		switch (UIEventTrigger.current.name) {
		case "LeftBtn":
			leftClick = false;
			PlayerCar.instance.moveCarX(0.0f);
			break;
		case "RightBtn":
			rightClick = false;
			PlayerCar.instance.moveCarX(0.0f);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Reuses the most recently pooled tip if there is one; otherwise it clones textPrefab. In both
	/// cases the tip joins textList, where FixedUpdate animates it.
	/// </summary>
	public void showScore(String text, Vector3 pos, bool goodTip, bool lifeScore = false) {
		TextTip tip = null;
		int poolSize = textPool.Count;
		if (poolSize > 0) {
			tip = textPool[poolSize - 1];
			textPool.RemoveAt(poolSize - 1);
			tip.reset(text, pos, goodTip, lifeScore);
		}
		else {
			tip = new TextTip((Transform)Instantiate(textPrefab), text, pos, goodTip, lifeScore);
		}
		textList.Add(tip);
	}

	/// <summary>
	/// Only life losses produce a tip. For example, with lossLife -1 and everyLifeScore 50 it shows
	/// "-50" at local height 200.
	/// </summary>
	private void showLossLifeScore(int lossLife) {
		if (lossLife < 0) {
			showScore((lossLife * everyLifeScore).ToString(), new Vector3(0.0f, 200.0f, 0.0f), false, true);
		}
	}

	/// <summary>
	/// Positions the progress marker along the track. carZ is capped at Game.endSceneZ, so with
	/// carZ at half of endSceneZ the line sits at -levelLineDis/2. endSceneZ must not be zero.
	/// </summary>
	public void updateLevelPercent(float carZ) {
		Vector3 pos = Global.VECTOR_ZERO;
		if (carZ > Game.endSceneZ) {
			carZ = Game.endSceneZ;
		}
		pos.y = -carZ / Game.endSceneZ * levelLineDis;
		percentLine.localPosition = pos;
	}

	/// <summary>
	/// Adds sugar up to totalSugar. A negative num is not stopped at zero.
	/// </summary>
	public void addSugar(int num) {
		curSugar += num;
		if (curSugar > totalSugar) {
			curSugar = totalSugar;
		}
	}

	/// <summary>
	/// With revive set, only lives are restored (5, or 1 without superRevive), with no fail check.
	/// Otherwise the run starts over: counters are cleared, the splat area is computed again, and
	/// boss, rainbow and hit-tip displays are hidden.
	/// </summary>
	public void reset(int totalSugar, bool revive = false) {
		paused = false;
		enabled = true;
		if (revive) {
			if (Game.instance.superRevive) {
				updateLife(5, false, true);
			}
			else {
				updateLife(1, false, true);
			}
		}
		else {
			score = 0;
			life = 0;
			curSugar = 0;

			GameUI.totalSugar = totalSugar;
			coinCount = -446732;
			ringCount = 0;

			float startWidthOffset = 20;
			// For example, with a 1280 px wide screen and scaleX 1, minX = -384 + 20 = -364 and
			// maxX = 364.
			minX = Screen.width * (-0.3f) + startWidthOffset * LocalDB.scaleX;
			maxX = Screen.width * 0.3f - startWidthOffset * LocalDB.scaleX;

			float startHeightOffset = 10;
			minY = Screen.height * (-0.3f) + startHeightOffset * LocalDB.scaleY;
			maxY = Screen.height * 0.3f - startHeightOffset * LocalDB.scaleY;

			bossHp.gameObject.SetActive(false);
			bossTip.gameObject.SetActive(false);
			rainBow.gameObject.SetActive(false);
			for (int i = rainBow.childCount - 1; i >= 0; --i) {
				rainBow.GetChild(i).gameObject.SetActive(false);
			}
			rainLetters.Clear();

			ReviveDlg.reviveCount = 0;

			if (PlayerCar.fightingBoss) {
				percentTrans.parent.gameObject.SetActive(false);
			}
			else {
				percentTrans.parent.gameObject.SetActive(true);
			}

			// life was just set to 0, so this gives min(5, curCarTotalLife) lives. updateOnly
			// stops the zero-life check from failing the run.
			updateLife(5, false, true);

			bossHitTipPos = null;
			curBossHitTip = null;
			for (int i = bossHitTip.childCount - 1; i >= 0; --i) {
				bossHitTip.GetChild(i).gameObject.SetActive(false);
			}
		}
		// Both paths refresh the item counts, release the steering buttons and match the button
		// visibility to the control setting.
		updateNums();
		leftClick = false;
		rightClick = false;
		updateControl();
		missileTipState = false;
	}

	/// <summary>
	/// Adds value to life, clamps it between 0 and curCarTotalLife, and fails the run if life ends
	/// at zero, unless updateOnly is set. Icons change only when life actually changed, and the
	/// Life task label is updated in every case.
	/// </summary>
	public void updateLife(int value, bool scale = true, bool updateOnly = false) {
		int tempLife = life;
		life += value;
		if (life > curCarTotalLife) {
			life = curCarTotalLife;
		}
		else if (life < 0) {
			life = 0;
		}

		if (life <= 0 && !updateOnly) {
			Game.instance.failed(false, true);
		}

		if (life != tempLife) {
			// Icons below life are shown, and visible ones at or above it pop out. For example,
			// going from 3 to 2 lives makes icon index 2 grow to 3x, shrink back and then hide.
			if (scale) {
				for (int i = livingLife.Count - 1; i >= 0; --i) {
					if (i < life) {
						livingLife[i].gameObject.SetActive(true);
					}
					else {
						Transform trans = livingLife[i];
						if (trans.gameObject.activeSelf) {
							Vector3 objScale = trans.localScale;
							// objScale and trans are new variables on each pass of the loop, so
							// each icon's tween returns to that icon's own scale.
							trans.scaleTo(START_NUM_TWEEN_TIME, objScale * 3.0f).setOnCompleteHandler ((AbstractGoTween c) => {
								trans.scaleTo(START_NUM_TWEEN_TIME, objScale).setOnCompleteHandler ((AbstractGoTween d) => {
									trans.gameObject.SetActive(false);
								});
							});
						}
					}
				}
			}
			else {
				for (int i = livingLife.Count - 1; i >= 0; --i) {
					if (i < life) {
						livingLife[i].gameObject.SetActive(true);
					}
					else {
						livingLife[i].gameObject.SetActive(false);
					}
				}
			}
		}

		// The Life task tracks remaining lives. Only the first match from the end is updated.
		for (int i = SelectLevel.taskIds.Length - 1; i >= 0; --i) {
			if (SelectLevel.taskIds[i] == (int)Global.TaskType.Life) {
				taskNums[i].text = life + "/" + SelectLevel.taskNums[i];
				flashTaskIcon((int)Global.TaskType.Life);
				break;
			}
		}
	}

	/// <summary>
	/// Each call restarts the 3 s fade timer. Every inactive splat is reused and counts against
	/// num. The creation loop runs while num &gt;= 0, so it makes num+1 new splats, or none if
	/// reuse drove num below zero. For example, num 4 with 2 reused leaves num 2, so 3 new splats
	/// are made.
	/// </summary>
	public void showTomato() {
		if (tomatoState) {
			tomatoTime = 3.0f;
		}
		tomatoTime = 3.0f;

		tomatoState = true;

		int num = UnityEngine.Random.Range(MIN_FRAGMENT, MAX_FRAGMENT);
		UISprite clone = null;
		Vector3 pos = Vector3.zero;
		Vector3 scale = Vector3.one;
		Transform trans = null;

		if (tomatoes.Count > 0) {
			for (int i = tomatoes.Count - 1; i >= 0; --i) {
				clone = tomatoes[i];
				if (!clone.gameObject.active) {
					num--;
					trans = clone.transform;

					scale.x = UnityEngine.Random.Range(TOMATO_S_X * 0.8f, 304.0f);
					scale.y = UnityEngine.Random.Range(TOMATO_S_Y * 0.8f, 222.0f);
					trans.localScale = scale;

					pos.x = UnityEngine.Random.Range(minX, maxX);
					pos.y = UnityEngine.Random.Range(minY, maxY);
					trans.localPosition = pos;

					clone.alpha = UnityEngine.Random.Range(0.5f, 0.8f);

					clone.gameObject.SetActive(true);
					// The int range gives frame 0 or 1.
					trans.GetComponent<UISpriteAnimation>().gotoAndStop(UnityEngine.Random.Range(0, 2));
				}
			}
		}
		UISpriteAnimation sAnim = null;
		Transform parrentTrans = transform;
		for (; num >= 0;--num) {
			trans = (Transform)Instantiate(gumPrefab);
			trans.parent = parrentTrans;

			scale.x = UnityEngine.Random.Range(TOMATO_S_X, 304.0f);
			scale.y = UnityEngine.Random.Range(TOMATO_S_Y, 222.0f);
			trans.localScale = scale;

			pos.x = UnityEngine.Random.Range(minX, maxX);
			pos.y = UnityEngine.Random.Range(minY, maxY);
			trans.localPosition = pos;

			clone = trans.GetComponent<UISprite>();
			// A low depth places the splat under widgets that have a higher depth.
			clone.depth = -9;
			clone.MakePixelPerfect();
			clone.alpha = UnityEngine.Random.Range(0.5f, 0.8f);

			sAnim = clone.GetComponent<UISpriteAnimation>();
			sAnim.RebuildSpriteList();
			sAnim.gotoAndStop(UnityEngine.Random.Range(0, 2));
			tomatoes.Add(clone);
		}
	}

	/// <summary>
	/// Works like showTomato: each call restarts the 3 s timer, reuses inactive splats, then
	/// creates num+1 new ones. Gum picks frames 0 to 2 and scales 2 to 4 on each axis.
	/// </summary>
	public void showGum(Vector3 pos) {
		if (gumState) {
			gumTime = 3.0f;
		}
		gumTime = 3.0f;
		
		gumState = true;

		int num = UnityEngine.Random.Range(MIN_FRAGMENT, MAX_FRAGMENT);
		UISprite clone = null;
		Vector3 tempPos = Vector3.zero;
		Transform trans = null;
		Vector3 scale = Vector3.one;
		if (gums.Count > 0) {
			for (int i = gums.Count - 1; i >= 0; --i) {
				clone = gums[i];
				if (!clone.gameObject.active) {
					num--;
					trans = clone.transform;

					tempPos.x = UnityEngine.Random.Range(minX, maxX);
					tempPos.y = UnityEngine.Random.Range(minY, maxY);
					trans.localPosition = tempPos;

					clone.alpha = UnityEngine.Random.Range(0.5f, 0.8f);

					clone.gameObject.SetActive(true);
					trans.GetComponent<UISpriteAnimation>().gotoAndStop(UnityEngine.Random.Range(0, 3));
					// The random scale is assigned after MakePixelPerfect, so it is the scale that
					// stays.
					clone.MakePixelPerfect();
					scale.x = UnityEngine.Random.Range(2.0f, 4.0f);
					scale.y = UnityEngine.Random.Range(2.0f, 4.0f);
					trans.localScale = scale;
				}
			}
		}
		Transform parrentTrans = transform;
		UISpriteAnimation sAnim = null;
		for (; num >= 0; --num) {
			trans = (Transform)Instantiate(gumPrefab);
			trans.parent = parrentTrans;

			tempPos.x = UnityEngine.Random.Range(minX, maxX);
			tempPos.y = UnityEngine.Random.Range(minY, maxY);
			trans.localPosition = tempPos;

			clone = trans.GetComponent<UISprite>();
			clone.alpha = UnityEngine.Random.Range(0.5f, 0.8f);
			clone.depth = -9;

			sAnim = trans.GetComponent<UISpriteAnimation>();
			sAnim.RebuildSpriteList();
			sAnim.gotoAndStop(UnityEngine.Random.Range(0, 3));
			clone.MakePixelPerfect();
			scale.x = UnityEngine.Random.Range(2.0f, 4.0f);
			scale.y = UnityEngine.Random.Range(2.0f, 4.0f);
			trans.localScale = scale;
			gums.Add(clone);
		}
	}

	/// <summary>
	/// A negative time makes the next FixedUpdate step hide the bar, as long as progressing is set.
	/// </summary>
	public void endProgress(bool hideProgress = true) {
		progressTime = -1.0f;
	}

	/// <summary>
	/// Gray marks the magnet button while one is in use; white restores it.
	/// </summary>
	public void updateMagnetState(bool used) {
		if (used) {
			magnetBg.color = Color.gray;
		}
		else {
			magnetBg.color = Color.white;
		}
	}

	public void updateShield(bool used) {
		if (used) {
			shieldBg.color = Color.gray;
		}
		else {
			shieldBg.color = Color.white;
		}
	}

	/// <summary>
	/// These show the count as "X" plus the number, while updateNums and OnClick write the bare
	/// number.
	/// </summary>
	public void updateMagnetCount() {
		magnetNum.text = "X" + LocalDB.magnetCount;
	}

	public void updateShieldCount() {
		shieldNum.text = "X" + LocalDB.shieldCount;
	}

	private UISprite magnetBg;
	private UISprite shieldBg;
	private Transform magnetTip;
	private Transform shieldTip;
	/// <summary>
	/// Starts a run of pulses unless one is already counting (1 to 10), a magnet is active, or the
	/// moved tip is showing. Setting the count to 0 starts a new run of ten pulses.
	/// </summary>
	public void startMagnetTip() {
		if ((magnetTipCount > 0 && magnetTipCount <= 10) || PlayerCar.magnetState || showMovedTip) {
			magnetTime = 0.0f;
			return;
		}
		if (magnetTip != null) {
			magnetTipCount = 0;
			magnetTip.gameObject.SetActive(true);
			showMagnetTip();
		}
	}
	
	public void startShieldTip() {
		if ((shieldTipCount > 0 && shieldTipCount <= 10) || PlayerCar.shieldState || showMovedTip) {
			return;
		}
		if (shieldTip != null) {
			shieldTipCount = 0;
			shieldTip.gameObject.SetActive(true);
			showShieldTip();
		}
	}

	private int magnetTipCount;
	private int shieldTipCount;
	private float magnetTime;
	/// <summary>
	/// Each pulse kills earlier tweens, jumps to 4x scale and shrinks back over 0.5 s, and its
	/// completion calls this method again. With limitCount, the eleventh call hides the tip and
	/// resets the count, so a run is about ten pulses (about 5 s). Without it, pulses continue
	/// until stopForceTip is set.
	/// </summary>
	private void showMagnetTip(bool limitCount = true) {
		magnetTipCount++;
		if (limitCount && magnetTipCount > 10) {
			magnetTipCount = 0;
			magnetTip.gameObject.SetActive(false);
		}
		else {
			Go.killAllTweensWithTarget(magnetTip);
			if (stopForceTip) {
				return;
			}
			Vector3 scale = magnetTip.localScale;
			magnetTip.localScale = scale * 4.0f;
			magnetTip.scaleTo(0.5f, scale).setOnCompleteHandler ((AbstractGoTween c) => {
				showMagnetTip(limitCount);
			});
		}
	}
	
	/// <summary>
	/// The same pulse loop as showMagnetTip, for the shield button.
	/// </summary>
	private void showShieldTip(bool limitCount = true) {
		shieldTipCount++;
		if (limitCount && shieldTipCount > 10) {
			shieldTipCount = 0;
			shieldTip.gameObject.SetActive(false);
		}
		else {
			Go.killAllTweensWithTarget(shieldTip);
			if (stopForceTip) {
				return;
			}
			Vector3 scale = shieldTip.localScale;
			shieldTip.localScale = scale * 4.0f;
			shieldTip.scaleTo(0.5f, scale).setOnCompleteHandler ((AbstractGoTween c) => {
				showShieldTip(limitCount);
			});
		}
	}

	/// <summary>
	/// Ratios above 0.9 show three stars, above 0.6 two, and otherwise one. For example, 0.75 shows
	/// stars 0 and 1 and hides star 2 if it is up. Star 0 is only ever shown here.
	/// </summary>
	private void updateStar(float ratio) {
		if (ratio > 0.9f) {
			if (starState[0] < 0) {
				showStar(0);
			}
			if (starState[1] < 0) {
				showStar(1);
			}
			if (starState[2] < 0) {
				showStar(2);
			}
		}
		else if (ratio > 0.6f) {
			if (starState[0] < 0) {
				showStar(0);
			}
			if (starState[1] < 0) {
				showStar(1);
			}
			if (starState[2] > 0) {
				hideStar(2);
			}
		}
		else {
			if (starState[0] < 0) {
				showStar(0);
			}
			if (starState[1] > 0) {
				hideStar(1);
			}
			if (starState[2] > 0) {
				hideStar(2);
			}
		}
	}

	/// <summary>
	/// The star pops from 3x down to starScale over 0.3 s. Earlier tweens are killed so a
	/// half-finished hide cannot override it.
	/// </summary>
	private void showStar(int id) {
		if (starState[id] > 0) {
			return;
		}
		starState[id] = 1;
		Transform star = null;
		if (id == 0) {
			star = star1;
		}
		else if (id == 1) {
			star = star2;
		}
		else {
			star = star3;
		}
		Go.killAllTweensWithTarget(star);
		star.localEulerAngles = Vector3.zero;
		star.localScale = starScale * 3.0f;
		star.gameObject.SetActive(true);
		star.scaleTo(0.3f, starScale);
	}
	
	/// <summary>
	/// The star grows to 3x while spinning from 180 to 360 degrees over 0.3 s, and is deactivated
	/// when the spin ends.
	/// </summary>
	private void hideStar(int id) {
		if (starState[id] < 0) {
			return;
		}
		starState[id] = -1;
		Transform star = null;
		if (id == 0) {
			star = star1;
		}
		else if (id == 1) {
			star = star2;
		}
		else {
			star = star3;
		}
		Go.killAllTweensWithTarget(star);
		star.scaleTo(0.3f, starScale * 3.0f);
		Vector3 angle = Vector3.zero;
		angle.z = 180.0f;
		star.localEulerAngles = angle;
		angle.z = 360.0f;
		star.localEulerAnglesTo(0.3f, angle).setOnCompleteHandler ((AbstractGoTween c) => {
			star.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Hides every star at once with no animation and empties the bar. Resetting starState lets
	/// showStar animate again later.
	/// </summary>
	public void hideAllStar() {
		Vector3 barScale = starBarScale;
		barScale.x = 0.0f;
		starBar.localScale = barScale;
		for (int i = starState.Length - 1; i >= 0; --i) {
			starState[i] = -1;
		}
		Go.killAllTweensWithTarget(star1);
		Go.killAllTweensWithTarget(star2);
		Go.killAllTweensWithTarget(star3);
		star1.gameObject.SetActive(false);
		star2.gameObject.SetActive(false);
		star3.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns early if the help backdrop is already visible. Otherwise it pauses the game and
	/// shows the help frame for the magnet (frame 0) or the shield (frame 1), with a count one
	/// higher than stored and a pulse that runs without the ten-pulse limit.
	/// </summary>
	public void showForceHelp(bool isMagnet) {
		if (forceHelpBg.gameObject.active) {
			return;
		}
		forceHelpBg.gameObject.SetActive(true);
		Game.instance.pause(false);
		Go.killAllTweensWithTarget(forceHelpBg);
		forceHelpBg.alpha = 0.5f;
		stopForceTip = false;

		if (isMagnet) {
			if (forceHelpTip != null) {
				forceHelpTip.gameObject.SetActive(true);
				forceHelpTip.gotoAndStop(0);
				forceHelpTip.transform.localScale *= 1.4f;
			}
			magnetForceTipped = true;
			magnetNum.text = "X" + (LocalDB.magnetCount + 1);
			magnetBg.color = Color.white;
			magnetTip.gameObject.SetActive(true);
			showMagnetTip(false);
		}
		else {
			if (forceHelpTip != null) {
				forceHelpTip.gameObject.SetActive(true);
				forceHelpTip.gotoAndStop(1);
				forceHelpTip.transform.localScale *= 1.4f;
			}
			shieldForceTipped = true;
			shieldNum.text = "X" + (LocalDB.shieldCount + 1);
			shieldBg.color = Color.white;
			shieldTip.gameObject.SetActive(true);
			showShieldTip(false);
		}
	}

	/// <summary>
	/// Sets the pulse count to 100, so any running limited pulse loop exceeds 10 on its next call
	/// and hides the tip.
	/// </summary>
	public void useMagnet() {
		magnetNum.text = "X" + LocalDB.magnetCount;
		magnetBg.color = Color.gray;
		magnetTipCount = 100;
	}

	/// <summary>
	/// A chain of one-shot timers: the three red lights go out at 0.5, 1.5 and 2.5 s, the camera
	/// then moves into race position over 1.2 s, "Go" lights the greens at 3.3 s, and the race
	/// becomes ready at 3.8 s. Every step checks countDown against null and stops the chain if the
	/// HUD has been destroyed.
	/// </summary>
	public void showCountDown() {
		GameTimer.Start(0.5f, 1, null, delegate {
			if (countDown == null) {
				return;
			}
			if (!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.GameSound.Ready321);
			}
			countDown.Find("BG_3/Red").gameObject.SetActive(false);
			GameTimer.Start(1.0f, 1, null, delegate {
				if (countDown == null) {
					return;
				}
				if (!LocalDB.soundOff) {
					AudioPlayer.instance.playSound((int)Global.GameSound.Ready321);
				}
				countDown.Find("BG_2/Red").gameObject.SetActive(false);
				GameTimer.Start(1.0f, 1, null, delegate {
					if (countDown == null) {
						return;
					}
					if (!LocalDB.soundOff) {
						AudioPlayer.instance.playSound((int)Global.GameSound.Ready321);
					}
					countDown.Find("BG_1/Red").gameObject.SetActive(false);

					Vector3 carPos = PlayerCar.instance.trans.position;
					Vector3 tempPos = Global.VECTOR_ZERO;
					// Boss fights use a camera that is higher and farther back (y +30, z -65) with
					// a 25 degree pitch. Other levels use the Global camera constants.
					if (PlayerCar.fightingBoss) {
						tempPos.y = carPos.y + 30.0f;
						tempPos.z = carPos.z + -45.0f - 20.0f;
					}
					else {
						tempPos.y = carPos.y + Global.NORMAL_SPEED_CAMERA_P_Y;
						tempPos.z = carPos.z + Global.NORMAL_SPEED_CAMERA_DIS;
					}
					Game.mainCamTrans.positionTo(1.2f, tempPos);
					tempPos = Global.VECTOR_ZERO;
					if (PlayerCar.fightingBoss) {
						tempPos.x = 25.0f;
					}
					else {
						tempPos.x = Global.NORMAL_SPEED_CAMERA_R_X;
					}
					Game.mainCamTrans.rotationTo(1.2f, tempPos);

					GameTimer.Start(0.8f, 1, null, delegate {
						if (countDown == null) {
							return;
						}
						if (!LocalDB.soundOff) {
							AudioPlayer.instance.playSound((int)Global.GameSound.Go);
						}
						countDown.Find("BG_3/Green").gameObject.SetActive(true);
						countDown.Find("BG_2/Green").gameObject.SetActive(true);
						countDown.Find("BG_1/Green").gameObject.SetActive(true);
						GameTimer.Start(0.5f, 1, null, delegate {
							if (countDown == null) {
								return;
							}
							countDown.gameObject.SetActive(false);
							// Setting isReady unblocks FixedUpdate, the press handlers and
							// OnClick.
							PlayerCar.isReady = true;
							PlayerCar.instance.playWeaponAnim(true);
						}, true);
					}, true);
				}, true);
			}, true);
		}, true);
	}

	/// <summary>
	/// With the gravity sensor on, the on-screen steering buttons are hidden.
	/// </summary>
	public void updateControl() {
		if (LocalDB.useGravitySensor) {
			leftBtn.gameObject.SetActive(false);
			rightBtn.gameObject.SetActive(false);
		}
		else {
			leftBtn.gameObject.SetActive(true);
			rightBtn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Ids 0 to 3 light Icon1 to Icon4. A repeated id is recorded once. When four distinct letters
	/// are held, the rainbow effect fires and the letter panel is hidden. The Letter task label
	/// shows the number of distinct letters.
	/// </summary>
	public void addLetter(int id) {
		rainBow.gameObject.SetActive(true);
		rainBow.Find("BG").gameObject.SetActive(true);
		switch (id) {
		case 0: 
			rainBow.Find("Icon1").gameObject.SetActive(true);
			break;
		case 1: 
			rainBow.Find("Icon2").gameObject.SetActive(true);
			break;
		case 2: 
			rainBow.Find("Icon3").gameObject.SetActive(true);
			break;
		case 3: 
			rainBow.Find("Icon4").gameObject.SetActive(true);
			break;
		}
		if (!rainLetters.Contains(id)) {
			rainLetters.Add(id);
		}
		if (rainLetters.Count >= 4) {
			PlayerCar.instance.rainbowGetted();
			rainBow.gameObject.SetActive(false);
			for (int i = rainBow.childCount - 1; i >= 0;--i) {
				rainBow.GetChild(i).gameObject.SetActive(false);
			}
		}

		for (int i = SelectLevel.taskIds.Length - 1; i >= 0; --i) {
			if (SelectLevel.taskIds[i] == (int)Global.TaskType.Letter) {
				taskNums[i].text = rainLetters.Count + "/" + SelectLevel.taskNums[i];
				flashTaskIcon((int)Global.TaskType.Letter);
				break;
			}
		}
	}

	/// <summary>
	/// Does nothing if there is no boss. Otherwise it shows the icon and hit marker for the boss
	/// type, shows the HP bar full and the intro tip, and after 2.5 s hides the tip and calls
	/// bossGo. Setting bossHitTipPos together with curBossHitTip lets FixedUpdate start tracking
	/// the marker.
	/// </summary>
	public void meetBoss() {
		BossItem boss = PlayerCar.instance.getBoss();
		if (boss == null) {
			return;
		}
		for (int i = 1; i < 5; ++i) {
			bossTip.Find("BossIcon/BossIcon_" + i).gameObject.SetActive(false);
			bossHp.Find("BossIcon/Icon_" + i).gameObject.SetActive(false);
		}
		switch (boss.type) {
		case Global.BossType.Boss1:
			bossTip.Find("BossIcon/BossIcon_1").gameObject.SetActive(true);
			bossHp.Find("BossIcon/Icon_1").gameObject.SetActive(true);
			curBossHitTip = bossHitTip.Find("Boss1");
			break;
		case Global.BossType.Boss2:
			bossTip.Find("BossIcon/BossIcon_2").gameObject.SetActive(true);
			bossHp.Find("BossIcon/Icon_2").gameObject.SetActive(true);
			curBossHitTip = bossHitTip.Find("Boss2");
			break;
		case Global.BossType.Boss3:
			bossTip.Find("BossIcon/BossIcon_3").gameObject.SetActive(true);
			bossHp.Find("BossIcon/Icon_3").gameObject.SetActive(true);
			curBossHitTip = bossHitTip.Find("Boss3");
			break;
		case Global.BossType.Boss4:
			bossTip.Find("BossIcon/BossIcon_4").gameObject.SetActive(true);
			bossHp.Find("BossIcon/Icon_4").gameObject.SetActive(true);
			curBossHitTip = bossHitTip.Find("Boss4");
			break;
		}
		bossHp.gameObject.SetActive(true);
		bossTip.gameObject.SetActive(true);
		bossLifeBar.fillAmount = 1.0f;
		GameTimer.Start(2.5f, 1, null, delegate {
			bossTip.gameObject.SetActive(false);
			PlayerCar.instance.bossGo();
		}, true);

		for (int i = bossHitTip.childCount - 1; i >= 0; --i) {
			bossHitTip.GetChild(i).gameObject.SetActive(false);
		}
		curBossHitTip.gameObject.SetActive(true);
		curBossHitTip.Find("Tip1").gameObject.SetActive(false);
		curBossHitTip.Find("Tip2").gameObject.SetActive(false);
		bossHitTipPos = boss.fireTipPos;
	}

	/// <summary>
	/// Hides the HP bar and marks the first boss task found (from the end) as complete. The icon
	/// flashed is chosen by the current big level, not by the task id. Both hit-tip references are
	/// cleared together, which ends tracking in FixedUpdate.
	/// </summary>
	public void bossDie() {
		bossHp.gameObject.SetActive(false);
		int taskId = 0;
		for (int i = SelectLevel.taskIds.Length - 1; i >= 0; --i) {
			taskId = SelectLevel.taskIds[i];
			// The Boss1 to Boss4 tasks are boss-kill tasks. The one flashed depends on the current
			// big level.
			if (taskId == (int)Global.TaskType.Boss1 || taskId == (int)Global.TaskType.Boss2 || taskId == (int)Global.TaskType.Boss3 || taskId == (int)Global.TaskType.Boss4) {
				taskNums[i].text = SelectLevel.taskNums[i] + "/" + SelectLevel.taskNums[i];
				if (SelectLevel.curBigLevel == 0) {
					flashTaskIcon((int)Global.TaskType.Boss1);
				}
				else if (SelectLevel.curBigLevel == 1) {
					flashTaskIcon((int)Global.TaskType.Boss2);
				}
				else if (SelectLevel.curBigLevel == 2) {
					flashTaskIcon((int)Global.TaskType.Boss3);
				}
				else if (SelectLevel.curBigLevel == 3) {
					flashTaskIcon((int)Global.TaskType.Boss4);
				}
				break;
			}
		}
		for (int i = bossHitTip.childCount - 1; i >= 0; --i) {
			bossHitTip.GetChild(i).gameObject.SetActive(false);
		}
		curBossHitTip = null;
		bossHitTipPos = null;
	}

	private UISprite bossLifeBar;
	public void updateBossLifeBar(float ratio) {
		bossLifeBar.fillAmount = ratio;
	}

	/// <summary>
	/// Finds the slot whose icon frame equals taskId (set in Awake), swells it from 0.6 to 0.9
	/// scale and back. Earlier tweens are killed first so repeated flashes do not drift the scale.
	/// </summary>
	private void flashTaskIcon(int taskId) {
		Transform icon = null;
		for (int i = taskIcons.Length - 1; i >= 0; --i) {
			if (taskIcons[i] != null && taskIcons[i].currentFrame == taskId) {
				icon = taskIcons[i].transform;
				break;
			}
		}
		if (icon != null) {
			Go.killAllTweensWithTarget(icon);
			Vector3 scale = Global.VECTOR_ONE * 0.6f;
			icon.scaleTo(SCALE_TIME * 1.5f, scale * 1.5f).setOnCompleteHandler ((AbstractGoTween c) => {
				icon.scaleTo(SCALE_TIME * 1.5f, scale);
			});
		}
	}

	/// <summary>
	/// ringCount adds up over the run since reset, and the Ring task label shows it against the
	/// target.
	/// </summary>
	public void addRing(int num) {
		ringCount += num;
		for (int i = SelectLevel.taskIds.Length - 1; i >= 0; --i) {
			if (SelectLevel.taskIds[i] == (int)Global.TaskType.Ring) {
				taskNums[i].text = ringCount + "/" + SelectLevel.taskNums[i];
				flashTaskIcon((int)Global.TaskType.Ring);
				break;
			}
		}
	}

	public void addCoin(int num) {
		coinCount += num;
	}

	public void updateNums() {
		magnetNum.text = LocalDB.magnetCount.ToString();
		shieldNum.text = LocalDB.shieldCount.ToString();
		missileNum.text = LocalDB.missileCount.ToString();
	}

	public void updateMagnetTime(float ratio) {
		magnetTimeBar.fillAmount = ratio;
	}
	
	public void updateShieldTime(float ratio) {
		shieldTimeBar.fillAmount = ratio;
	}

	public void updateMissileTime(float ratio) {
		missileTimeBar.fillAmount = ratio;
	}

	/// <summary>
	/// When rainbowState is on, only types 3 to 5 can come up; otherwise any of 0 to 5. Child index
	/// i is shown only when it equals type, and the banner fades to half alpha over 1 s, then
	/// hides.
	/// </summary>
	public void showRandTool() {
		Go.killAllTweensWithTarget(randTool.GetComponent<UISprite>());
		randTool.gameObject.SetActive(true);
		int type = 0;
		if (PlayerCar.rainbowState) {
			type = UnityEngine.Random.Range(3, 6);
		}
		else {
			type = UnityEngine.Random.Range(0, 6);
		}
		for (int i = randTool.childCount - 1; i >= 0; --i) {
			if (i == type) {
				randTool.GetChild(i).gameObject.SetActive(true);
			}
			else {
				randTool.GetChild(i).gameObject.SetActive(false);
			}
		}
		Go.to(randTool.GetComponent<UISprite>(), 1.0f, new GoTweenConfig().floatProp("alpha", 0.5f)).setOnCompleteHandler ((AbstractGoTween c) => {
			randTool.gameObject.SetActive(false);
		});
		switch (type) {
		case (int)Global.RandTool.ChangeBig:
			PlayerCar.instance.changeBig();
			PlayerCar.instance.useShield(true);
			break;
		case (int)Global.RandTool.ChangeSmall:
			PlayerCar.instance.changeSmall();
			break;
		case (int)Global.RandTool.Magnet:
			PlayerCar.instance.useMagnet(true);
			break;
		// missileState is cleared before useMissile, so the missile fires even if one is already
		// active.
		case (int)Global.RandTool.Missile:
			PlayerCar.missileState = false;
			PlayerCar.instance.useMissile();
			break;
		case (int)Global.RandTool.Shield:
			PlayerCar.instance.useShield(true);
			break;
		case (int)Global.RandTool.SnowBall:
			PlayerCar.instance.changeSnowBall();
			break;
		}
	}

	public void arriveEnd() {
		for (int i = SelectLevel.taskIds.Length - 1; i >= 0; --i) {
			if (SelectLevel.taskIds[i] == (int)Global.TaskType.ArriveEnd) {
				taskNums[i].text = SelectLevel.taskNums[i] + "/" + SelectLevel.taskNums[i];
				flashTaskIcon((int)Global.TaskType.ArriveEnd);
				break;
			}
		}
	}

	/// <summary>
	/// Shows Tip1 or Tip2 according to fireId. The target is projected through the main camera to
	/// screen space, z is set to 0, and the UI camera turns it back into a HUD position. The marker
	/// hides after 1 s unless the boss has been cleared by then.
	/// </summary>
	public void bossReadyFire(int fireId) {
		Go.killAllTweensWithTarget(curBossHitTip);
		curBossHitTip.gameObject.SetActive(true);
		curBossHitTip.Find("Tip1").gameObject.SetActive(false);
		curBossHitTip.Find("Tip2").gameObject.SetActive(false);
		curBossHitTip.Find("Tip" + fireId).gameObject.SetActive(true);

		Vector3 worldPos = bossHitTipPos.position;
		worldPos = Game.mainCam.WorldToScreenPoint(worldPos);
		worldPos.z = 0;
		worldPos = uiCam.ScreenToWorldPoint(worldPos);
		curBossHitTip.position = worldPos;
		GameTimer.Start(1.0f, 1, null, delegate {
			if (curBossHitTip != null) {
				curBossHitTip.gameObject.SetActive(false);
			}
		}, true);
	}

	/// <summary>
	/// Repeats the projection from bossReadyFire every step. It needs bossHitTipPos whenever
	/// curBossHitTip is set, which meetBoss and bossDie keep paired.
	/// </summary>
	private void updateBossTipPos() {
		Vector3 worldPos = bossHitTipPos.position;
		worldPos = Game.mainCam.WorldToScreenPoint(worldPos);
		worldPos.z = 0;
		worldPos = uiCam.ScreenToWorldPoint(worldPos);
		curBossHitTip.position = worldPos;
	}

	/// <summary>
	/// Adds one missile to the stored count straight away and flags the tip, so the next Missile
	/// tap spends it even while a missile is active.
	/// </summary>
	public void showMissileTip() {
		missileTipState = true;
		missileTip.gameObject.SetActive(true);
		LocalDB.missileCount += 1;
		missileNum.text = LocalDB.missileCount.ToString();
	}

	/// <summary>
	/// Id 3 adds 20 missiles, 20 magnets and 20000 gold. Id 4 adds 30 missiles and 40000 gold,
	/// unlocks car 5 and goes back to the start screen. Id 8 adds 30000 gold, and id 11 revives.
	/// LocalDB.save runs for every id.
	/// </summary>
	public void paySuccess(int billingId) {
		Debug.LogError("PaySuccess, " + billingId);
		switch (billingId) { 
			case 3:
				LocalDB.updateMissile(20);
				LocalDB.updateMagnet(20);
				LocalDB.updateGold(20000);
			break;
			case 4:
				LocalDB.updateMissile(30);
				LocalDB.updateGold(40000);
				LocalDB.updateCarUnlocked(5, true);
				Facade.Instance.SendNotification(Notifications.GOTO_START_ACTION);
				break;
		case 11:
				Game.instance.revive(true);
				break;

			case 8:
				LocalDB.updateGold(30000);
				break;
		}
		LocalDB.save();
	}

	/// <summary>
	/// Id 4 goes back to the start screen. Id 11 sends GAME_REBORN only if the revive dialog is not
	/// already showing.
	/// </summary>
	public void payFailed(int billingId) {
		Debug.LogError("PayFailed, " + billingId);
		switch (billingId) {
		case 4:
			Facade.Instance.SendNotification(Notifications.GOTO_START_ACTION);
			break;
		case 11:
			if (!ReviveDlg.isShow) {
				Facade.Instance.SendNotification(Notifications.GAME_REBORN);
			}
			break;
		}
	}
}
