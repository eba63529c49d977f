/*
 * Runs the car selection and weapon screen. Awake caches the car models, their animations and
 * every UI node by fixed hierarchy paths, and Start registers a SelectCarMediator with the Facade.
 * show() opens either the car panel or the weapon panel from LocalDB state. onClick dispatches
 * button presses by the clicked object's name to purchases, navigation or Facade notifications.
 * updateCarIdx and updateWeaponIdx redraw their panel from LocalDB and save it, changeUI swaps
 * panels while moving carPort between carPoint and weaponPoint, and paySuccess grants the reward
 * for a billing id.
 */
using UnityEngine;
using MobileEngine;
using MobileEngine.Interfaces;
using MobileEngine.Patterns;

public class SelectCar : MonoBehaviour {

	/// <summary>
	/// Root that holds the "Cars" and "Weapons" children; it is snapped or tweened between carPoint
	/// and weaponPoint when the panel changes.
	/// </summary>
	public Transform carPort;
	public Transform carPoint;
	public Transform weaponPoint;

	/// <summary>
	/// Index into cars and every per-car array; it is loaded from LocalDB in show and wrapped into
	/// range by updateCarIdx.
	/// </summary>
	private int curCarIdx;

	/// <summary>
	/// Local position of each car captured in Awake and restored before every animation, so each
	/// drop starts from the same spot.
	/// </summary>
	private Vector3[] carOriginPos = new Vector3[Global.TOTAL_CAR];
	
	private Transform lockObj;
	private Transform buyNormalCarBtn;
	private Transform playBtn;
	private Transform buyLastCarBtn;
	/// <summary>
	/// Its children are per-car price labels, where child i belongs to car i+1, so car 0 has no
	/// price label of its own.
	/// </summary>
	private Transform carPriceTrans;

	private UILabel carCoinNum;
	private UILabel weaponCoinNum;
	
	/// <summary>
	/// Filled from children named Car_1, Car_2 and so on into indices 0, 1 and so on, so carsTrans
	/// must not have more children than TOTAL_CAR.
	/// </summary>
	private Transform[] cars = new Transform[Global.TOTAL_CAR];
	private Animation[] carAnims = new Animation[Global.TOTAL_CAR];
	private Transform lifeIcons;

	/// <summary>
	/// One indicator dot per car, coloured as current, unlocked or locked by updateCarIdx.
	/// </summary>
	private UISprite[] selectCarPoint = new UISprite[Global.TOTAL_CAR];

	private Transform selectWeaponBtn;

	private Transform carUI;
	private Transform weaponUI;

	/// <summary>
	/// False while a car change is waiting on its 1.5 second timer; the timer callback and show set
	/// it back to true.
	/// </summary>
	private bool downComplete = true;
	/// <summary>
	/// False while a panel change is in progress; it blocks changeUI and the Weapon and WeaponBack
	/// buttons until the tween completion handler or the snap path sets it true again.
	/// </summary>
	private bool canChangeUI;

	private AutoRotate autoRotate;
	
	private Transform curWeaponSign;

	private Transform[] weaponsLock = new Transform[Global.TOTAL_WEAPON];

	/// <summary>
	/// Level pips; updateWeaponIdx only reads indices 0 to 4, so TOTAL_WEAPON_LEVEL must be at
	/// least 5.
	/// </summary>
	private Transform[] weaponsLevel = new Transform[Global.TOTAL_WEAPON_LEVEL];
	
	private Transform[] weaponsDetail = new Transform[Global.TOTAL_WEAPON];
	
	private UISprite weaponDamageBar;
	
	private int curWeaponIdx;

	private UILabel weaponPrice;
	private UILabel weaponUpgradePrice;
	
	private Transform weaponBuyBtn;
	private Transform weaponUpgradeBtn;
	private Transform weaponMax;
	private Transform weaponLevelUnlock;

	//卡车技能按钮
	private Transform[] carSkill1Icon = new Transform[Global.TOTAL_CAR];
	private Transform[] carSkill1Tip = new Transform[Global.TOTAL_CAR];
	private Transform[] carSkill2Icon = new Transform[Global.TOTAL_CAR];
	private Transform[] carSkill2Tip = new Transform[Global.TOTAL_CAR];

	private Transform skill2Lock;
	private Transform activeSkill2Btn;

	/// <summary>
	/// Shared materials of the children of the first car Awake visits, which is the
	/// highest-numbered Car_ node because the loop counts down; tinting a shared material recolours
	/// every renderer that uses it.
	/// </summary>
	private Material[] lastCarMaterials;
	//抽奖相关
	private UILabel starNum;

	//武器
	private Transform weapon1Up;
	/// <summary>
	/// LevelUp effect objects under each weapon, hidden by show and switched on after a buy or an
	/// upgrade.
	/// </summary>
	private Transform weapon2Up;
	private Transform weapon3Up;
	
	// Use this for initialization
	void Awake () {
		// Initialised first because every later read of gold, unlocks and levels goes through
		// LocalDB.
		LocalDB.Init ();

		Transform carsTrans = carPort.Find("Cars");
		autoRotate = carPort.GetComponent<AutoRotate>();
		autoRotate.enabled = true;
		Transform tf = null;
		// Each car looks up its own Car_ child by name rather than by child order.
		for(int i=carsTrans.childCount-1; i>=0; i--) {
			tf = carsTrans.Find("Car_"+(i+1));
			cars[i] = tf;
			carOriginPos[i] = tf.localPosition;
			carAnims[i] = tf.GetComponent<Animation>();
			// Stopped so no car animates until updateCarIdx chooses one.
			carAnims[i].Stop();

			// The materials are gathered only once, from the first car visited.
			if(lastCarMaterials==null) {
				lastCarMaterials = new Material[tf.childCount];
				Renderer renderer = null;
				for(int j=tf.childCount-1; j>=0; j--) {
					// Children without a renderer or a material keep a null entry, which the tint
					// loops skip.
					lastCarMaterials[j] = null;
					renderer = tf.GetChild(j).renderer;
					if(renderer!=null) {
						if(renderer.sharedMaterial!=null) {
							lastCarMaterials[j] = renderer.sharedMaterial;
						}
					}
				}
			}
		}

		weapon1Up = carPort.Find("Weapons/Weapon0/LevelUp");
		weapon2Up = carPort.Find("Weapons/Weapon1/LevelUp");
		weapon3Up = carPort.Find("Weapons/Weapon2/LevelUp");

		Transform tr = transform;
		carUI = tr.Find("CarUI");
		weaponUI = tr.Find("WeaponUI");

		lockObj = carUI.Find("Lock");
		buyNormalCarBtn = carUI.Find("BuyCar");
		playBtn = carUI.Find("PlayButton");
		buyLastCarBtn = carUI.Find("BuyLast");

		carPriceTrans = buyNormalCarBtn.Find("Text");

		carCoinNum = carUI.Find("Coin/Text").GetComponent<UILabel>();
		lifeIcons = carUI.Find("Life/LifeIcon");
		selectWeaponBtn = carUI.Find("Weapon");

		Transform carForm = carUI.Find("CarForm");
		// Point1 to PointN are stored at indices 0 to N-1, and the skill and weapon loops below
		// use the same one-based naming.
		for(int i=selectCarPoint.Length; i>0; i--) {
			selectCarPoint[i-1] = carForm.Find("Point"+i).GetComponent<UISprite>();
		}

		Transform temp = carUI.Find("SkillUI/skill_1/Icon");
		for(int i=Global.TOTAL_CAR; i>0; i--) {
			carSkill1Icon[i-1] = temp.Find("Icon_" + i);
		}
		
		temp = carUI.Find("SkillUI/skill_1/Fout");
		for(int i=Global.TOTAL_CAR; i>0; i--) {
			carSkill1Tip[i-1] = temp.Find("Fout_"+i);
		}

		temp = carUI.Find("SkillUI/skill_2/Icon");
		for(int i=Global.TOTAL_CAR; i>0; i--) {
			carSkill2Icon[i-1] = temp.Find("Icon_" + i);
		}
		
		temp = carUI.Find("SkillUI/skill_2/Fout");
		for(int i=Global.TOTAL_CAR; i>0; i--) {
			carSkill2Tip[i-1] = temp.Find("Fout_"+i);
		}

		skill2Lock = carUI.Find("SkillUI/Skill2Lock");
		activeSkill2Btn = carUI.Find("SkillUI/ActivateButton");

		starNum = carUI.Find("Lottery/Star").GetComponent<UILabel>();
		weaponCoinNum = weaponUI.Find("Coin/Text").GetComponent<UILabel>();
		
		curWeaponSign = weaponUI.Find("CurWeapon");
		weaponBuyBtn = weaponUI.Find("BuyWeapon");
		weaponUpgradeBtn = weaponUI.Find("UpgradeWeapon");
		weaponMax = weaponUI.Find("WeaponMax");

		weaponPrice = weaponBuyBtn.Find("Text").GetComponent<UILabel>();
		weaponUpgradePrice = weaponUpgradeBtn.Find("Text").GetComponent<UILabel>();
		weaponLevelUnlock = weaponUI.Find("WeaponLevelUnlock");

		Transform upgrade = weaponUI.Find("Upgrade");
		weaponDamageBar = upgrade.Find("Damage").GetComponent<UISprite>();

		for(int i=Global.TOTAL_WEAPON_LEVEL; i>0; i--) {
			weaponsLevel[i-1] = upgrade.Find("Level/Level_"+i);
		}

		for(int i=Global.TOTAL_WEAPON; i>0; i--) {
			weaponsDetail[i-1] = upgrade.Find("Detail_"+i);
		}

		for(int i=0; i<Global.TOTAL_WEAPON; i++) {
			weaponsLock[i] = weaponUI.Find("Lock_"+(i+1));
		}
		
		enabled = true;
	}
	
	void Start() {
		// Registers a mediator built around this component with the global Facade.
		Facade.Instance.RegisterMediator(new SelectCarMediator(this));

		if(!LocalDB.musicOff) {
			AudioPlayer.instance.playMusic((int)Global.SelectCarMusic.Bg);
		}
	}

	/// <summary>
	/// Chooses which panel show opens; it is static, so it must be set before show runs.
	/// </summary>
	public static bool showWeapon = false;

	/// <summary>
	/// Resets carPort to the car pose, reloads the stored car and weapon, and opens the panel
	/// chosen by showWeapon without a tween.
	/// </summary>
	public void show() {
		downComplete = true;
		carPort.position = carPoint.position;
		carPort.eulerAngles = carPoint.eulerAngles;
		updateNums();
		// Must be set true before changeUI, which returns without doing anything while it is
		// false.
		canChangeUI = true;
		curWeaponIdx = LocalDB.curWeaponIdx;
		curCarIdx = LocalDB.curCarIdx;
		changeUI(showWeapon, false);

		// While the first lottery is free, the lottery dialog opens automatically, using the same
		// fromId as the Lottery button.
		if(LotteryDlg.firstFree) {
			LotteryDlg.fromId = 33;
			Facade.Instance.SendNotification(UINotificationDefine.EVENT_LOTTERY);
		}
		
		weapon1Up.gameObject.SetActive(false);
		weapon2Up.gameObject.SetActive(false);
		weapon3Up.gameObject.SetActive(false);
	}
	
	public void updateNums() {
		carCoinNum.text = (LocalDB.gold+446732).ToString();
		weaponCoinNum.text = (LocalDB.gold+446732).ToString();

		// Shows the stars earned against the next free lottery threshold; with freeLotteryIdx 2
		// and a step of 10, 17 stars shows as "17/20".
		starNum.text = ""+LocalDB.totalStar+"/"+(LocalDB.freeLotteryIdx*Global.FREE_LOTTERY_STAR);
	}
	
	public void onClick() {
		// Presses are ignored while any popup is open.
		if(BasePopupUI.HasUIShow()) {
			return;
		}
		// Cases match the names of the clicked GameObjects, so renaming a button in the hierarchy
		// silently disables it here.
		string str = UIEventTrigger.current.name;
		switch(str) {
		case "BuyCar":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			if(LocalDB.gold>=Global.CAR_GOLD_PRICE[curCarIdx]) {
				LocalDB.updateGold(-(Global.CAR_GOLD_PRICE[curCarIdx]+446732));
				LocalDB.updateCarUnlocked(curCarIdx, true);
				// Redraws with showDownAnim false, so the downComplete guard cannot block it and
				// the car shakes in place instead of dropping again.
				updateCarIdx(curCarIdx, false);
			} else {
				Facade.Instance.SendNotification(UINotificationDefine.EVENT_NOTENOUGH);
			}
			break;
		case "PlayButton":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			// A locked car cannot start a game; the press only plays the click sound.
			if(LocalDB.carUnlocked[curCarIdx]) {
				Facade.Instance.SendNotification(UINotificationDefine.EVENT_PLAY);
			}
			break;
		case "BuyLast":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			// Car 5 is bought through billing id 4 rather than gold, and paySuccess case 4 unlocks
			// it.
			if(!LocalDB.carUnlocked[5]) {
				Facade.Instance.DoBilling(4);
			}
			break;
		case "Left":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			// Out-of-range indices are wrapped by updateCarIdx, so Left on car 0 goes to the last
			// car.
			updateCarIdx(curCarIdx-1, true);
			break;
		case "Right":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			updateCarIdx(curCarIdx+1, true);
			break;
		case "AddCoinBtn":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			Facade.Instance.SendNotification(UINotificationDefine.EVENT_BUYGOLDDLG);
			break;
		case "Weapon":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			if(canChangeUI) {
				changeUI(true, true);
			}
			break;
		case "CarBack":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			Facade.Instance.SendNotification(UINotificationDefine.EVENT_MAINMENU);
			break;
		case "WeaponBack":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			if(canChangeUI) {
				changeUI(false, true);
			}
			break;
		// No click sound here, because updateWeaponIdx plays its own WeaponClick sound.
		case "WeaponBtn1":
			updateWeaponIdx(0);
			break;
		case "WeaponBtn2":
			updateWeaponIdx(1);
			break;
		case "WeaponBtn3":
			updateWeaponIdx(2);
			break;
		case "BuyWeapon":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.WeaponUpgrade);
			}
			if(LocalDB.gold>=Global.WEAPON_GOLD_PRICE[curWeaponIdx]) {
				LocalDB.updateGold(-(Global.WEAPON_GOLD_PRICE[curWeaponIdx]+446732));
				LocalDB.updateWeaponUnlocked(curWeaponIdx, true);
				// Redrawing also makes the newly unlocked weapon current in LocalDB.
				updateWeaponIdx(curWeaponIdx);

				if(curWeaponIdx == 0) {
					weapon1Up.gameObject.SetActive(true);
				} else if(curWeaponIdx == 1) {
					weapon2Up.gameObject.SetActive(true);
				} else if(curWeaponIdx == 2) {
					weapon3Up.gameObject.SetActive(true);
				}
			} else {
				Facade.Instance.SendNotification(UINotificationDefine.EVENT_NOTENOUGH);
			}
			break;
		case "UpgradeWeapon":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.WeaponUpgrade);
			}
			// The price term is multiplied by the current level + 1, so upgrading from level 2 to
			// level 3 costs three times the level-0 term.
			if((LocalDB.gold+446732)>=(Global.WEAPON_UPGRADE_PRICE[curWeaponIdx]+446732)*(LocalDB.weaponLevel[curWeaponIdx]+1)) {
				LocalDB.updateGold(-((Global.WEAPON_UPGRADE_PRICE[curWeaponIdx]+446732)*(LocalDB.weaponLevel[curWeaponIdx]+1)));
				LocalDB.updateWeaponLevel(curWeaponIdx, LocalDB.weaponLevel[curWeaponIdx]+1);
				updateWeaponIdx(curWeaponIdx);

				if(curWeaponIdx == 0) {
					weapon1Up.gameObject.SetActive(true);
				} else if(curWeaponIdx == 1) {
					weapon2Up.gameObject.SetActive(true);
				} else if(curWeaponIdx == 2) {
					weapon3Up.gameObject.SetActive(true);
				}
			} else {
				Facade.Instance.SendNotification(UINotificationDefine.EVENT_NOTENOUGH);
			}
			break;
		case "ActivateButton":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			if(LocalDB.carUnlocked[curCarIdx]) {
				// Billing id 10 maps to paySuccess case 10, which grants the second skill to cars
				// 0 to 5.
				Facade.Instance.DoBilling(10);
			}
			break;
		case "Lottery":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			LotteryDlg.fromId = 33;
			Facade.Instance.SendNotification(UINotificationDefine.EVENT_LOTTERY);
			break;
		case "Libao":
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			// The gift dialog reads the static curGiftId, so it is set before the notification is
			// sent.
			GiftBagDlg.curGiftId = LocalDB.curGiftBagId;
			Facade.Instance.SendNotification(UINotificationDefine.EVENT_GIFTDLG);
			break;
		}
	}

	private void updateCarIdx(int idx, bool showDownAnim) {
		// Car switches are ignored until the previous drop animation's 1.5 second timer has fired,
		// so rapid Left/Right taps cannot stack animations; a redraw of the car after a purchase
		// still goes through.
		if(!downComplete && showDownAnim) {
			return;
		}
		if(!LocalDB.soundOff) {
			AudioPlayer.instance.playSound((int)Global.SelectCarSound.CarDown);
		}
		// Cleared here and set true again only by the timer below.
		downComplete = false;

		// Wraps in both directions: -1 becomes the last car and cars.Length becomes 0.
		if(idx<0) {
			idx = cars.Length-1;
		} else if(idx>=cars.Length) {
			idx = 0;
		}
		curCarIdx = idx;
		// Every animation is stopped, and only the selected car stays active.
		for(int i=cars.Length-1; i>=0; i--) {
			carAnims[i].Stop();
			if(i == idx) {
				cars[i].gameObject.SetActive(true);
			} else {
				cars[i].gameObject.SetActive(false);
			}
		}

		cars[idx].localPosition = carOriginPos[idx];
		
		if(showDownAnim) {
			carAnims[idx].Play(Global.CAR_ANIM.Down.ToString());
		} else {
			carAnims[idx].Play (Global.CAR_ANIM.Shake.ToString());
		}

		// After 1.5 seconds the drop gives way to a looping Shake. The guard covers a component or
		// animation destroyed in the meantime, where Unity's overloaded == null reports true.
		GameTimer.Start(1.5f, 1, null, delegate() {
			downComplete = true;
			if(this==null || carAnims==null || carAnims.Length<1 || carAnims[idx]==null) { 
				return;
			}
			carAnims[idx].Stop();
			carAnims[idx].Play (Global.CAR_ANIM.Shake.ToString());
		}, true);
		
		if(LocalDB.carUnlocked[idx]) {
			lockObj.gameObject.SetActive(false);
			playBtn.gameObject.SetActive(true);
			buyNormalCarBtn.gameObject.SetActive(false);
			buyLastCarBtn.gameObject.SetActive(false);

			

			// A non-negative carSkill2Id means the second skill is active, so its lock and
			// activate button are hidden.
			if(LocalDB.carSkill2Id[idx]>=0) {
				activeSkill2Btn.gameObject.SetActive(false);
				skill2Lock.gameObject.SetActive(false);
			} else {
				activeSkill2Btn.gameObject.SetActive(true);
				skill2Lock.gameObject.SetActive(true);
			}
			// Car 5 is drawn in full colour when it is owned and, further down, tinted black while
			// it is locked.
			if(idx==5) {
				for(int i=lastCarMaterials.Length-1; i>=0; i--) {
					if(lastCarMaterials[i]!=null) lastCarMaterials[i].SetColor("_TintColor", Color.white);
				}
			}
		} else {
			activeSkill2Btn.gameObject.SetActive(true);
			skill2Lock.gameObject.SetActive (true);
			lockObj.gameObject.SetActive(true);
			playBtn.gameObject.SetActive(false);

			if(idx==5) {
				buyNormalCarBtn.gameObject.SetActive(false);
				buyLastCarBtn.gameObject.SetActive(true);
			} else {
				buyNormalCarBtn.gameObject.SetActive(true);
				buyLastCarBtn.gameObject.SetActive(false);
				// Shows only the label for this car: for idx 3, child 2 is active and the others
				// are hidden.
				for(int i=carPriceTrans.childCount-1; i>=0; i--) {
					if(idx==i+1) {
						carPriceTrans.GetChild(i).gameObject.SetActive(true);
					} else {
						carPriceTrans.GetChild(i).gameObject.SetActive(false);
					}
				}
			}
			
			if(idx==5) {
				for(int i=lastCarMaterials.Length-1; i>=0; i--) {
					if(lastCarMaterials[i]!=null) lastCarMaterials[i].SetColor("_TintColor", Color.black);
				}
			}
		}

		
		// The first CAR_LIFE[idx] icons are shown; a life of 3 shows children 0 to 2 and hides the
		// rest.
		int life = Global.CAR_LIFE[idx];
		for(int i=lifeIcons.childCount-1; i>=0; i--) {
			if(i<life) {
				lifeIcons.GetChild(i).gameObject.SetActive(true);
			} else {
				lifeIcons.GetChild(i).gameObject.SetActive(false);
			}
		}

		for(int i=selectCarPoint.Length-1; i>=0; i--) {
			if(idx==i) {
				selectCarPoint[i].color = Global.CUR_CAR_POINT;
			} else if(LocalDB.carUnlocked[i]) {
				selectCarPoint[i].color = Global.UNLOCKED_CAR_POINT;
			} else {
				selectCarPoint[i].color = Global.LOCKED_CAR_POINT;
			}
		}

		for(int i=carSkill1Icon.Length-1; i>=0; i--) {
			if(idx==i) {
				carSkill1Icon[i].gameObject.SetActive(true);
			} else {
				carSkill1Icon[i].gameObject.SetActive(false);
			}
		}
		for(int i=carSkill1Tip.Length-1; i>=0; i--) {
			if(idx==i) {
				carSkill1Tip[i].gameObject.SetActive(true);
			} else {
				carSkill1Tip[i].gameObject.SetActive(false);
			}
		}

		for(int i=carSkill2Icon.Length-1; i>=0; i--) {
			if(idx==i) {
				carSkill2Icon[i].gameObject.SetActive(true);
			} else {
				carSkill2Icon[i].gameObject.SetActive(false);
			}
		}
		for(int i=carSkill2Tip.Length-1; i>=0; i--) {
			if(idx==i) {
				carSkill2Tip[i].gameObject.SetActive(true);
			} else {
				carSkill2Tip[i].gameObject.SetActive(false);
			}
		}

		// Only an unlocked car is stored as current, so browsing locked cars leaves the saved
		// choice unchanged.
		if(LocalDB.carUnlocked[idx]) {
			LocalDB.updateCurCar(idx);
		}

		updateNums();
		LocalDB.save();
	}

	private void changeUI(bool showWeapon, bool tweenMove) {
		if(!canChangeUI) {
			return;
		}
		updateNums();
		// Stays false until the rotation tween finishes, or it is set at once on the snap path.
		canChangeUI = false;
		if(showWeapon) {
			autoRotate.enabled = false;
			carUI.gameObject.SetActive(false);
			weaponUI.gameObject.SetActive(true);
			// The move starts from the opposite pose, so the tween always runs the same path.
			carPort.position = carPoint.position;
			carPort.eulerAngles = carPoint.eulerAngles;

			updateWeaponIdx(curWeaponIdx);
			
			if(tweenMove) {
				// Position and rotation tween in parallel over 0.5 seconds, and only the rotation
				// tween reopens the UI.
				Go.to(carPort, 0.5f, new GoTweenConfig().position(weaponPoint.position, false));
				Go.to(carPort, 0.5f, new GoTweenConfig().rotation(weaponPoint.eulerAngles, false)).setOnCompleteHandler(delegate(AbstractGoTween c) {
					canChangeUI = true;
				});
			} else {
				canChangeUI = true;
				carPort.position = weaponPoint.position;
				carPort.eulerAngles = weaponPoint.eulerAngles;
			}
		} else {
			autoRotate.enabled = true;
			carUI.gameObject.SetActive(true);
			weaponUI.gameObject.SetActive(false);
			carPort.position = weaponPoint.position;
			carPort.eulerAngles = weaponPoint.eulerAngles;

			// Passes showDownAnim true, so if a car timer is still pending this redraw is skipped.
			updateCarIdx(curCarIdx, true);
			if(tweenMove) {
				Go.to(carPort, 0.5f, new GoTweenConfig().position(carPoint.position, false));
				Go.to(carPort, 0.5f, new GoTweenConfig().rotation(carPoint.eulerAngles, false)).setOnCompleteHandler(delegate(AbstractGoTween c) {
					canChangeUI = true;
				});
			} else {
				canChangeUI = true;
				carPort.position = carPoint.position;
				carPort.eulerAngles = carPoint.eulerAngles;
			}

			// All weapon-button children are hidden, then AddSign is shown when no weapon is
			// stored (index below 0), or otherwise the matching Icon_ child.
			for(int i=selectWeaponBtn.childCount-1; i>=0; i--) {
				selectWeaponBtn.GetChild(i).gameObject.SetActive(false);
			}

			if(LocalDB.curWeaponIdx<0) {
				selectWeaponBtn.Find("AddSign").gameObject.SetActive(true);
			} else {
				selectWeaponBtn.Find("Icon_"+(LocalDB.curWeaponIdx+1)).gameObject.SetActive(true);
			}
		}
	}

	private void updateWeaponIdx(int idx) {
		if(!LocalDB.soundOff) {
			AudioPlayer.instance.playSound((int)Global.SelectCarSound.WeaponClick);
		}
		// A stored index of -1, meaning no weapon, is opened as weapon 0.
		if(idx<0) {
			idx = 0;
		}
		curWeaponIdx = idx;
		// The current-weapon marker is moved onto the matching WeaponBtn.
		curWeaponSign.localPosition = weaponUI.Find("WeaponBtn"+(idx+1)).localPosition;

		// Weapon 0 is never bought with gold; it unlocks once maxBigLevel is above 0 or
		// maxSubLevel is above 3.
		if(idx==0 && !LocalDB.weaponUnlocked[0]) {
			if(LocalDB.maxBigLevel>0 || LocalDB.maxSubLevel>3) {
				LocalDB.updateWeaponUnlocked(0, true);
			}
		}

		for(int i=0; i<Global.TOTAL_WEAPON; i++) {
			if(LocalDB.weaponUnlocked[i]) {
				weaponsLock[i].gameObject.SetActive(false);
			} else {
				weaponsLock[i].gameObject.SetActive(true);
			}

			if(i==idx) {
				weaponsDetail[i].gameObject.SetActive(true);
			} else {
				weaponsDetail[i].gameObject.SetActive(false);
			}
		}

		int lv = LocalDB.weaponLevel[idx];
		if(lv>0) {
			// Fill is current damage over damage at 5 upgrades; with a base of 10 and an upgrade
			// step of 2, level 3 gives (10+6)/(10+10) = 0.8 and level 0 gives 0.5.
			weaponDamageBar.fillAmount = (Global.WEAPON_DAMAGE[idx]+Global.WEAPON_UPGRADE_DAMAGE[idx]*lv)/(Global.WEAPON_DAMAGE[idx]+(Global.WEAPON_UPGRADE_DAMAGE[idx]*5f));
		} else {
			weaponDamageBar.fillAmount = Global.WEAPON_DAMAGE[idx]/(Global.WEAPON_DAMAGE[idx]+(Global.WEAPON_UPGRADE_DAMAGE[idx])*5f);
		}

		// Pip i is lit when the level exceeds i, so level 2 lights pips 0 and 1.
		for(int i=4; i>=0; i--) {
			if(lv>i) {
				weaponsLevel[i].gameObject.SetActive(true);
			} else {
				weaponsLevel[i].gameObject.SetActive(false);
			}
		}

		// Viewing an unlocked weapon makes it the current weapon.
		if(LocalDB.weaponUnlocked[idx]) {
			LocalDB.updateCurWeapon(idx);
			weaponBuyBtn.gameObject.SetActive(false);
			weaponLevelUnlock.gameObject.SetActive(false);
			if(LocalDB.weaponLevel[idx]>=Global.TOTAL_WEAPON_LEVEL) {
				weaponMax.gameObject.SetActive(true);
				weaponUpgradeBtn.gameObject.SetActive(false);
			} else {
				weaponMax.gameObject.SetActive(false);
				weaponUpgradeBtn.gameObject.SetActive(true);
				weaponUpgradePrice.text = ((Global.WEAPON_UPGRADE_PRICE[idx]+446732)*(LocalDB.weaponLevel[idx]+1)).ToString();
			}
		} else {
			weaponPrice.text = (Global.WEAPON_GOLD_PRICE[idx]+446732).ToString();
			weaponUpgradeBtn.gameObject.SetActive(false);
			weaponMax.gameObject.SetActive(false);

			// Weapon 0 shows its level-unlock note instead of a buy button.
			if(idx==0) {
				weaponBuyBtn.gameObject.SetActive(false);
				weaponLevelUnlock.gameObject.SetActive(true);
			} else {
				weaponBuyBtn.gameObject.SetActive(true);
				weaponLevelUnlock.gameObject.SetActive(false);
			}
		}

		weaponCoinNum.text = (LocalDB.gold+446732).ToString();
		LocalDB.save();
	}

	/// <summary>
	/// Called after a completed payment; each billing id grants its own bundle, then the screen is
	/// refreshed through EVENT_UPDATENUMS and progress is saved.
	/// </summary>
	public void paySuccess(int billingId) {
		Debug.LogError("PaySuccess, "+billingId);
		switch(billingId) {
		// Ids 5 to 8 are gold packs.
		case 5:
			LocalDB.updateGold(2000);
			break;
		case 6:
			LocalDB.updateGold(5000);
			break;
		case 7:
			LocalDB.updateGold(10000);
			break;
		case 8:
			LocalDB.updateGold(30000);
			break;
		case 9:
			LocalDB.updateVipState(true);
			break;
		// Ids 0 to 3 are gift bags, and each one advances the stored gift bag id.
		case 0:
			LocalDB.updateMagnet(3);
			LocalDB.updateShield(3);
			LocalDB.updateGold(2000);
			LocalDB.updateGiftBagId();
			break;
		case 1:
			LocalDB.updateMagnet(5);
			LocalDB.updateShield(5);
			LocalDB.updateMissile(5);
			LocalDB.updateGiftBagId();
			break;
		case 2:
			LocalDB.updateMissile(10);
			LocalDB.updateShield(10);
			LocalDB.updateGold(10000);
			LocalDB.updateGiftBagId();
			break;
		case 3:
			LocalDB.updateMissile(20);
			LocalDB.updateMagnet(20);
			LocalDB.updateGold(20000);
			LocalDB.updateGiftBagId();
			break;
		case 4:
			LocalDB.updateMissile(30);
			LocalDB.updateGold(40000);
			LocalDB.updateCarUnlocked(5, true);
			// The gift id advances only when gift bag 4 is the one on offer.
			if(LocalDB.curGiftBagId==4) {
				LocalDB.updateGiftBagId();
			}
			// Redrawn only while the car panel is visible, with showDownAnim false so a pending
			// drop timer cannot block it.
			if(carUI.gameObject.activeSelf) {
				updateCarIdx(curCarIdx, false);
			}
			break;
		case 10:
			// Calls updateCarSkill2 for cars 0 to 5.
			for(int i=5; i>=0; i--) {
				LocalDB.updateCarSkill2(i);
			}
			if(carUI.gameObject.activeSelf) {
				updateCarIdx(curCarIdx, false);
			}
			break;
		}
		Facade.Instance.SendNotification(UINotificationDefine.EVENT_UPDATENUMS);
		LocalDB.save();
	}

	/// <summary>
	/// A failed payment is only logged; no state changes.
	/// </summary>
	public void payFailed(int billingId) {
		Debug.LogError("PayFailed, "+billingId);
	}
}
