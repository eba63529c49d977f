/*
 * Runs the shop screen: four tabs (cars, weapons, bank, props) switched through the curTab setter,
 * plus carousels of car and weapon models that rotate when the player taps the left or right sign.
 * Start caches every UI node by name and records each model's starting pose. updateCarIdx and
 * updateWeaponIdx reuse those poses as slots, moving each model to the slot it should occupy.
 * OnClick routes taps by the hit object's name and reads and writes gold, unlocks and selections
 * through LocalDB. Every gold amount shown is the stored value minus GOLD_OFFSET, and moveInterval
 * rate-limits the carousel moves.
 */
using UnityEngine;
using System.Collections.Generic;
using MobileEngine.Patterns;

public class Shop : MonoBehaviour {
	/// <summary>
	/// Start resets it to 0. A CarGoldBuy tap without enough gold sets it to the current car index
	/// when paymentBuying is false.
	/// </summary>
	static public int buyCarIdx = 0;

	/// <summary>
	/// Tab ids held in _curTab; each value selects one case of the curTab setter.
	/// </summary>
	private const int CAR_TAB = 1;
	private const int WEAPON_TAB = 2;
	private const int BANK_TAB = 3;
	private const int PROP_TAB = 4;

	/// <summary>
	/// Slot index that counts as the centre of each carousel: slot 2 of the car slots, and slot 1
	/// of the weapon slots before updateWeaponIdx adds its +1 shift.
	/// </summary>
	private const int CENTER_CAR_IDX = 2;
	private const int CENTER_WEAPON_IDX = 1;
	/// <summary>
	/// Seconds that must pass between carousel moves; moveInterval is compared against it both in
	/// OnClick and in the update methods.
	/// </summary>
	private const float MOVE_INTERVAL = 0.7f;

	/// <summary>
	/// Stored gold and table prices carry this offset; the shown amount is value - GOLD_OFFSET.
	/// Because the offset is negative, a stored value of -446632 shows as 100.
	/// </summary>
	private const int GOLD_OFFSET = -446732;

	public AutoRotate[] cars;
	/// <summary>
	/// When true, a car purchase without enough gold opens the no-gold notice instead of recording
	/// buyCarIdx.
	/// </summary>
	public static bool paymentBuying = false;

	/// <summary>
	/// Starts at -1 so that the first assignment of CAR_TAB in Start passes the setter's change
	/// check. Until then, the tab-dependent parts of the update methods are skipped.
	/// </summary>
	private int _curTab = -1;

	public AutoRotate[] weapons;

	public GameObject carContent;
	public GameObject weaponContent;
	public GameObject bankContent;

	private Transform trans;
	private UISpriteAnimation carBtnBg;
	private GameObject carSelectLabel;
	private GameObject carUnSelectLabel;

	private UISpriteAnimation weaponBtnBg;
	private GameObject weaponSelectLabel;
	private GameObject weaponUnSelectLabel;

	private UISpriteAnimation bankBtnBg;
	private GameObject bankSelectLabel;
	private GameObject bankUnSelectLabel;

	/// <summary>
	/// Parallel arrays indexed by position in cars: the transform plus the local pose captured in
	/// Start. The poses serve as the slot positions models are moved between.
	/// </summary>
	private Transform[] carTrans;
	private Vector3[] carPos;
	private Vector3[] carAngle;
	private Vector3[] carScale;

	/// <summary>
	/// weaponTrans holds weapons[1..TOTAL_WEAPON] at indices 0..TOTAL_WEAPON-1. The pose arrays
	/// cover every entry of weapons, including weapons[0] and weapons[TOTAL_WEAPON+1], which serve
	/// only as off-screen entry positions.
	/// </summary>
	private Transform[] weaponTrans;
	private Vector3[] weaponPos;
	private Vector3[] weaponAngle;
	private Vector3[] weaponScale;

	private int curCarIdx;
	private int curWeaponIdx;

	private GameObject carWeaponCommon;
	private GameObject leftLock;
	private GameObject leftSelect;
	private GameObject centerLock;
	private GameObject centerSelect;
	private GameObject rightLock;
	private GameObject rightSelect;

	private GameObject carGoldBuy;
	private AnimNum carGoldPrice;

	private GameObject carSelectBtn;
	private UISpriteAnimation carSelectBg;

	private AnimNum totalGold;

	private GameObject weaponGoldBuy;

	private GameObject weaponUpgrade;
	private GameObject upgradeBtn;
	private AnimNum upgradeGoldNum;
	private GameObject[] upgradeIcon = new GameObject[Global.TOTAL_WEAPON_LEVEL];

	private UISpriteAnimation weaponSelectBtnBg;
	private GameObject selectCarLabel;
	private GameObject unSelectCarLabel;
	private GameObject selectWeaponBtn;
	private GameObject unSelectWeaponBtn;

	private GameObject[] carLifeIcons = new GameObject[Global.TOTAL_LIFE];
	private GameObject carLifeTitleObj, carSkill;
	private UISpriteAnimation carSkillDetail;

	private AnimNum bankGold1;
	private AnimNum bankGold2;
	private AnimNum bankGold3;
	private Transform magnetProp;
	private Transform shieldProp;
	private Transform boxProp;

	private GameObject propContent;
	private UISpriteAnimation propBtnBg;
	private GameObject propSelectLabel;
	private GameObject propUnSelectLabel;

	private UILabel weaponCurDamage;

	private GameObject bubble1;
	private GameObject bubble2;
	private GameObject bubble3;
	/// <summary>
	/// Set by stopBubble(true). The bank and prop tabs restart the bubble animation only when it is
	/// set.
	/// </summary>
	private bool bubbleStopped;
	/// <summary>
	/// Incremented on each startBubble; a timer chain whose captured round no longer matches stops
	/// itself.
	/// </summary>
	private int bubbleRound;

	/// <summary>
	/// Seconds since the last carousel update. Update adds to it and both update methods reset it
	/// to 0.
	/// </summary>
	private float moveInterval;

	// Use this for initialization
	void Awake () {
		// LocalDB must be ready before Start reads gold, unlocks and selections from it.
		LocalDB.Init();
		Application.targetFrameRate = Global.FRAME_RATE;
		trans = transform;
	}

	void Start () {
		// Registers a mediator that holds this shop, so that notifications can reach it, for
		// example goBank and updatePropNums.
		Facade.Instance.RegisterMediator(new ShopMediator(this));

		Transform t = null;
		t = trans.Find("CarBtn");
		carBtnBg = t.Find("Bg").GetComponent<UISpriteAnimation>();
		carBtnBg.RebuildSpriteList();
		carSelectLabel = t.Find("Selected").gameObject;
		carUnSelectLabel = t.Find("UnSelected").gameObject;

		t = trans.Find("WeaponBtn");
		weaponBtnBg = t.Find("Bg").GetComponent<UISpriteAnimation>();
		weaponBtnBg.RebuildSpriteList();
		weaponSelectLabel = t.Find("Selected").gameObject;
		weaponUnSelectLabel = t.Find("UnSelected").gameObject;

		t = trans.Find("BankBtn");
		bankBtnBg = t.Find("Bg").GetComponent<UISpriteAnimation>();
		bankBtnBg.RebuildSpriteList();
		bankSelectLabel = t.Find("Selected").gameObject;
		bankUnSelectLabel = t.Find("UnSelected").gameObject;

		Transform ct = trans.Find("CarWeaponCommon");
		carWeaponCommon = ct.gameObject;
		t = ct.Find("LeftSign");
		leftLock = t.Find("Lock").gameObject;
		leftSelect = t.Find("SelectSign").gameObject;
		t = ct.Find("CenterSign");
		centerLock = t.Find("Lock").gameObject;
		centerSelect = t.Find("SelectSign").gameObject;
		t = ct.Find("RightSign");
		rightLock = t.Find("Lock").gameObject;
		rightSelect = t.Find("SelectSign").gameObject;

		t = trans.Find("CarSelect");
		carSelectBtn = t.gameObject;
		carSelectBg = t.Find("Bg").GetComponent<UISpriteAnimation>();
		carSelectBg.RebuildSpriteList();
		selectCarLabel = t.Find("Select").gameObject;
		unSelectCarLabel = t.Find("UnSelect").gameObject;

		t = trans.Find("CarGoldBuy");
		carGoldBuy = t.gameObject;
		carGoldPrice = t.Find("GoldNum").GetComponent<AnimNum>();

		t = trans.Find("CarLife");
		carLifeTitleObj = t.gameObject;

		totalGold = trans.Find("TotalGold").Find("GoldNum").GetComponent<AnimNum>();
		// Shows the current balance as the stored value minus the offset.
		totalGold.setNum(LocalDB.gold - GOLD_OFFSET);

		trans.Find("WeaponMoneyBuy").gameObject.SetActive(false);
		weaponGoldBuy = trans.Find("WeaponGoldBuy").gameObject;

		t = bankContent.transform.Find("Item1");
		bankGold1 = t.Find("GoldNum").GetComponent<AnimNum>();
		t = bankContent.transform.Find("Item2");
		bankGold2 = t.Find("GoldNum").GetComponent<AnimNum>();
		t = bankContent.transform.Find("Item3");
		bankGold3 = t.Find("GoldNum").GetComponent<AnimNum>();
				
		weaponUpgrade = trans.Find("WeaponUpgrade").gameObject;
		t = weaponUpgrade.transform;
		upgradeBtn = t.Find("UpgradeBtn").gameObject;
		upgradeGoldNum = upgradeBtn.transform.Find("GoldNum").GetComponent<AnimNum>();
		Transform tt = t.Find("WeaponSelect");
		weaponSelectBtnBg = tt.Find("Bg").GetComponent<UISpriteAnimation>();
		selectWeaponBtn = tt.Find("Select").gameObject;
		unSelectWeaponBtn = tt.Find("UnSelect").gameObject;

		weaponCurDamage = t.Find("Damage").GetComponent<UILabel>();

		int i, count;
		// Icon1..IconN children map to upgradeIcon[0..N-1]. N is TOTAL_WEAPON_LEVEL, the array's
		// length.
		count = upgradeIcon.Length;
		t = t.Find("UpgradeIcon");
		for (i = 1; i <= count; i++) {
			upgradeIcon[i - 1] = t.Find("Icon" + i).gameObject;
		}

		t = trans.Find("CarLife");
		carLifeTitleObj = t.Find("Title").gameObject;
		count = carLifeIcons.Length;
		for (i = 1; i <= count; i++) {
			carLifeIcons[i - 1] = t.Find("Icon" + i).gameObject;
		}
		t = trans.Find("CarSkill");
		carSkill = t.gameObject;
		carSkillDetail = t.Find("Detail").GetComponent<UISpriteAnimation>();
		carSkillDetail.RebuildSpriteList();

		propContent = trans.Find("PropContent").gameObject;
		t = propContent.transform;
		magnetProp = t.Find("Magnet");
		shieldProp = t.Find("Shield");
		boxProp = t.Find("SlotBox");

		t = trans.Find("PropBtn");
		propBtnBg = t.Find("Bg").GetComponent<UISpriteAnimation>();
		propBtnBg.RebuildSpriteList();
		propSelectLabel = t.Find("Selected").gameObject;
		propUnSelectLabel = t.Find("UnSelected").gameObject;

		Transform tip = trans.Find("BubbleTip");
		bubble1 = tip.Find("Bubble1").gameObject;
		bubble2 = tip.Find("Bubble2").gameObject;
		bubble3 = tip.Find("Bubble3").gameObject;

		// Rotation is turned off on every model; only the model moved to the centre slot is
		// re-enabled by updateCarIdx or updateWeaponIdx.
		int len = cars.Length;
		int p2 = len - 1;
		carTrans = new Transform[len];
		carPos = new Vector3[len];
		carAngle = new Vector3[len];
		carScale = new Vector3[len];
		AutoRotate r = null;
		for (; p2 >= 0; p2--) {
			r = cars[p2];
			r.enabled = false;
			t = r.transform;
			carTrans[p2] = t;
			carPos[p2] = t.localPosition;
			carAngle[p2] = t.localEulerAngles;
			carScale[p2] = t.localScale;
		}
		len = weapons.Length;
		p2 = len - 1;
		// Sized by TOTAL_WEAPON rather than weapons.Length, since only the inner weapons are
		// carousel items.
		weaponTrans = new Transform[Global.TOTAL_WEAPON];
		weaponPos = new Vector3[len];
		weaponAngle = new Vector3[len];
		weaponScale = new Vector3[len];
		for (; p2 >= 0; p2--) {
			r = weapons[p2];
			r.enabled = false;
			t = r.transform;
			// Skips weapons[0] and any entry past TOTAL_WEAPON, so index p2 lands at
			// weaponTrans[p2 - 1].
			if (p2 > 0 && p2 <= Global.TOTAL_WEAPON) {
				weaponTrans[p2 - 1] = t;
			}
			weaponPos[p2] = t.localPosition;
			weaponAngle[p2] = t.localEulerAngles;
			weaponScale[p2] = t.localScale;
		}
		buyCarIdx = 0;
		bubbleStopped = false;
		// Runs while _curTab is still -1, so it only places the weapon models and touches no
		// weapon-tab widgets. It also resets moveInterval to 0.
		updateWeaponIdx(0, false, true);
		curCarIdx = 0;
		// Setting CAR_TAB for the first time runs the car case, which calls updateCarIdx with
		// curCarIdx 0 and stops the bubbles.
		curTab = CAR_TAB;
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape is ignored while a popup or the slot dialog is open; otherwise it acts like
			// the Back button.
			if (BasePopupUI.HasUIShow() || SlotDlg.isShow) {
				return;
			}
			stopBubble(true);
			Facade.Instance.SendNotification(Notification.OpenMainUI);
		} else {
			// Only frames without an Escape press add to the carousel cooldown.
			moveInterval += Time.deltaTime;
		}
	}

	/// <summary>
	/// Dispatches on the name of the object last hit by the UI camera, so the scene's object names
	/// must match these case labels exactly.
	/// </summary>
	public void OnClick () {
		if (BasePopupUI.HasUIShow() || SlotDlg.isShow) {
			return;
		}
		switch(UICamera.lastHit.transform.name) {
		case "Back":
			AudioPlayer.instance.playSound(SoundType.Click);
			stopBubble(true);
			Facade.Instance.SendNotification(Notification.OpenMainUI);
			break;
		case "CarBtn":
			AudioPlayer.instance.playSound(SoundType.Click);
			if (_curTab != CAR_TAB) {
				curTab = CAR_TAB;
			}
			break;
		case "WeaponBtn":
			AudioPlayer.instance.playSound(SoundType.Click);
			if (_curTab != WEAPON_TAB) {
				curTab = WEAPON_TAB;
			}
			break;
		case "BankBtn":
			AudioPlayer.instance.playSound(SoundType.Click);
			if (_curTab != BANK_TAB) {
				curTab = BANK_TAB;
			}
			break;
		case "LeftSign":
			AudioPlayer.instance.playSound(SoundType.Click);
			// A tap inside the cooldown still plays the click sound but does not move the
			// carousel.
			if (moveInterval > MOVE_INTERVAL) {
				if (_curTab == CAR_TAB) {	//car
					updateCarIdx(curCarIdx - 1, true, true);
				} else if (_curTab == WEAPON_TAB) {	//weapon
					updateWeaponIdx(curWeaponIdx - 1, true, true);
				}
			}
			break;
		case "RightSign":
			AudioPlayer.instance.playSound(SoundType.Click);
			if (moveInterval > MOVE_INTERVAL) {
				if (_curTab == CAR_TAB) {	//car
					updateCarIdx(curCarIdx + 1, true, false);
				} else if (_curTab == WEAPON_TAB) {	//weapon
					updateWeaponIdx(curWeaponIdx + 1, true, false);
				}
			}
			break;
		case "CarGoldBuy":
			AudioPlayer.instance.playSound(SoundType.BtnNet);
			// The balance is refreshed before the check so the display matches the stored gold
			// even when the purchase fails.
			totalGold.setNum(LocalDB.gold - GOLD_OFFSET);
			// Stored gold and the table price both carry the offset, so they are compared as they
			// are; the shown price, the table value with the offset taken off, is deducted.
			if (LocalDB.gold >= Global.CAR_GOLD_PRICE[curCarIdx]) {
				LocalDB.updateGold(-(Global.CAR_GOLD_PRICE[curCarIdx] - GOLD_OFFSET));
				LocalDB.updateCarUnlocked(curCarIdx, true);
				LocalDB.updateCurCar(curCarIdx);
				updateCarIdx(curCarIdx, false, false);
				totalGold.setNum(LocalDB.gold - GOLD_OFFSET);
			} else {
				if (paymentBuying) {
					Facade.Instance.SendNotification(Notification.OpenNoGold);
				} else {
					// Nothing is bought here; the index is only recorded in the static field.
					buyCarIdx = curCarIdx;
				}
			}
			break;
		case "CarSelect":	//select
			AudioPlayer.instance.playSound(SoundType.Click);
			// Re-selecting the car that is already current does nothing. Otherwise updateCarIdx
			// redraws the select button and signs without a tween.
			if (curCarIdx != LocalDB.curCarIdx) {
				LocalDB.updateCurCar(curCarIdx);
				updateCarIdx(curCarIdx, false, false);
			}

			break;
		case "CarMoneyBuy":
			break;
		case "WeaponMoneyBuy":
			break;
		case "WeaponGoldBuy":
			AudioPlayer.instance.playSound(SoundType.BtnNet);
			totalGold.setNum(LocalDB.gold - GOLD_OFFSET);
			// Same offset rule as for cars: a table price of -446232 shows as 500, passes when the
			// displayed balance is at least 500, and deducts 500.
			if (LocalDB.gold >= Global.WEAPON_GOLD_PRICE[curWeaponIdx]) {
				LocalDB.updateGold(-(Global.WEAPON_GOLD_PRICE[curWeaponIdx] - GOLD_OFFSET));
				totalGold.setNum(LocalDB.gold - GOLD_OFFSET);
				LocalDB.updateWeaponUnlocked(curWeaponIdx, true);
				LocalDB.updateCurWeapon(curWeaponIdx);
				updateWeaponIdx(curWeaponIdx, false, false);
			} else {
				Facade.Instance.SendNotification(Notification.OpenNoGold);
			}
			break;
		case "WeaponSelect":	//select
			AudioPlayer.instance.playSound(SoundType.Click);
			if (curWeaponIdx != LocalDB.curWeaponIdx) {
				LocalDB.updateCurWeapon(curWeaponIdx);
				updateWeaponIdx(curWeaponIdx, false, false);
			}
			break;
		case "UpgradeBtn":
			AudioPlayer.instance.playSound(SoundType.BtnNet);
			// A weapon at TOTAL_WEAPON_LEVEL or above takes no action; updateWeaponIdx also hides
			// the button in that case.
			int initWeaponLevel = LocalDB.weaponLevel[curWeaponIdx];
			if (initWeaponLevel < Global.TOTAL_WEAPON_LEVEL) {
				int price = 0;
				totalGold.setNum(LocalDB.gold - GOLD_OFFSET);
				if (LocalDB.gold - GOLD_OFFSET >= price) {
					LocalDB.updateGold(-price);
					LocalDB.updateWeaponLevel(curWeaponIdx, initWeaponLevel + 1);
					updateWeaponIdx(curWeaponIdx, false, false);
					totalGold.setNum(LocalDB.gold - GOLD_OFFSET);
				} else {
					Facade.Instance.SendNotification(Notification.OpenNoGold);
				}
			}
			break;
		case "PropBtn":
			AudioPlayer.instance.playSound(SoundType.Click);
			if (_curTab != PROP_TAB) {
				curTab = PROP_TAB;
			}
			break;
		case "MagnetBuy":
			AudioPlayer.instance.playSound(SoundType.BtnNet);
			totalGold.setNum(LocalDB.gold - GOLD_OFFSET);
			if (LocalDB.gold >= Global.MAGNET_PRICE[0]) {
				LocalDB.updateGold(-(Global.MAGNET_PRICE[0] - GOLD_OFFSET));
				totalGold.setNum(LocalDB.gold - GOLD_OFFSET);
				LocalDB.updateMagnet(1);
				updatePropNums();
			} else {
				Facade.Instance.SendNotification(Notification.OpenNoGold);
			}
			break;
		case "ShieldBuy":
			AudioPlayer.instance.playSound(SoundType.BtnNet);
			totalGold.setNum(LocalDB.gold - GOLD_OFFSET);
			if (LocalDB.gold >= Global.SHIELD_PRICE[0]) {
				LocalDB.updateGold(-(Global.SHIELD_PRICE[0] - GOLD_OFFSET));
				totalGold.setNum(LocalDB.gold - GOLD_OFFSET);
				LocalDB.updateShield(1);
				updatePropNums();
			} else {
				Facade.Instance.SendNotification(Notification.OpenNoGold);
			}
			break;
		case "BoxBuy":
			AudioPlayer.instance.playSound(SoundType.BtnNet);
			totalGold.setNum(LocalDB.gold - GOLD_OFFSET);
			// The slot notification is sent before the gold is deducted, so any listener runs
			// while the old balance is still stored.
			if (LocalDB.gold >= Global.BOX_OPEN_PRICE) {
				Facade.Instance.SendNotification(Notification.OpenSlot);
				LocalDB.updateGold(-(Global.BOX_OPEN_PRICE - GOLD_OFFSET));
				totalGold.setNum(LocalDB.gold - GOLD_OFFSET);
			} else {
				Facade.Instance.SendNotification(Notification.OpenNoGold);
			}
			break;
		case "Bank1":
			AudioPlayer.instance.playSound(SoundType.Click);
			break;
		case "Bank2":
			AudioPlayer.instance.playSound(SoundType.Click);
			break;
		case "Bank3":
			AudioPlayer.instance.playSound(SoundType.Click);
			break;
		case "Box":
			AudioPlayer.instance.playSound(SoundType.Click);
			Facade.Instance.SendNotification(Notification.OpenMagnetMore);
			break;
		}
	}

	/// <summary>
	/// Write-only tab switch. Each case marks its own button with frame 0 and label Selected, sets
	/// the other three to frame 1 and UnSelected, shows its content object, and hides the widgets
	/// the tab does not use.
	/// </summary>
	int curTab {
		set {
			if (_curTab != value) {
				_curTab = value;
				switch(value) {
				case CAR_TAB:
					// The car and weapon tabs stop the bubble tips; the bank and prop tabs restart
					// them.
					stopBubble(true);
					carBtnBg.gotoAndStop(0);
					carSelectLabel.active = true;
					carUnSelectLabel.active = false;

					weaponBtnBg.gotoAndStop(1);
					weaponSelectLabel.active = false;
					weaponUnSelectLabel.active = true;
					
					bankBtnBg.gotoAndStop(1);
					bankSelectLabel.active = false;
					bankUnSelectLabel.active = true;

					propBtnBg.gotoAndStop(1);
					propSelectLabel.active = false;
					propUnSelectLabel.active = true;

					carContent.SetActive(true);
					// The other content objects are null-checked before hiding, while the content
					// object being shown is used directly.
					if (weaponContent) weaponContent.SetActive(false);
					if (bankContent) bankContent.SetActive(false);
					if (propContent) propContent.SetActive(false);
					
					carLifeTitleObj.active = true;
					carSkill.SetActive(true);
					carWeaponCommon.SetActive(true);
					weaponGoldBuy.SetActive(false);
					weaponUpgrade.SetActive(false);
					updateCarIdx(curCarIdx, false, true);
					break;
				case WEAPON_TAB:
					stopBubble(true);
					weaponBtnBg.gotoAndStop(0);
					weaponSelectLabel.active = true;
					weaponUnSelectLabel.active = false;

					carBtnBg.gotoAndStop(1);
					carSelectLabel.active = false;
					carUnSelectLabel.active = true;
					
					bankBtnBg.gotoAndStop(1);
					bankSelectLabel.active = false;
					bankUnSelectLabel.active = true;

					propBtnBg.gotoAndStop(1);
					propSelectLabel.active = false;
					propUnSelectLabel.active = true;

					weaponContent.SetActive(true);
					if (carContent) carContent.SetActive(false);
					if (bankContent) bankContent.SetActive(false);
					if (propContent) propContent.SetActive(false);

					carWeaponCommon.SetActive(true);
					// The car-only widgets and life icons are hidden here. The weapon buy and
					// upgrade panels are shown or hidden later by updateWeaponIdx.
					carSelectBtn.SetActive(false);
					carGoldBuy.SetActive(false);
					carSkill.SetActive(false);
					carLifeTitleObj.active = false;
					for (int j = carLifeIcons.Length - 1; j >= 0; j--) {
						carLifeIcons[j].active = false;
					}
					updateWeaponIdx(curWeaponIdx, false, true);
					break;
				case BANK_TAB:
					// Restarts the bubbles only after a stop, so that switching between bank and
					// prop does not start a second chain.
					if (bubbleStopped) {
						bubbleStopped = false;
						startBubble();
					}

					bankBtnBg.gotoAndStop(0);
					bankSelectLabel.active = true;
					bankUnSelectLabel.active = false;

					weaponBtnBg.gotoAndStop(1);
					weaponSelectLabel.active = false;
					weaponUnSelectLabel.active = true;

					carBtnBg.gotoAndStop(1);
					carSelectLabel.active = false;
					carUnSelectLabel.active = true;

					propBtnBg.gotoAndStop(1);
					propSelectLabel.active = false;
					propUnSelectLabel.active = true;

					bankContent.SetActive(true);
					if (carContent) carContent.SetActive(false);
					if (weaponContent) weaponContent.SetActive(false);
					if (propContent) propContent.SetActive(false);
					
					carWeaponCommon.SetActive(false);
					carGoldBuy.SetActive(false);
					carSelectBtn.SetActive(false);
					weaponGoldBuy.SetActive(false);
					weaponUpgrade.SetActive(false);
					carSkill.SetActive(false);
					carLifeTitleObj.active = false;
					for (int j = carLifeIcons.Length - 1; j >= 0; j--) {
						carLifeIcons[j].active = false;
					}
					// Bank amounts come from the table with the offset removed, the same as
					// prices.
					bankGold1.setNum(Global.BANK_GOLD[0] - GOLD_OFFSET);
					bankGold2.setNum(Global.BANK_GOLD[1] - GOLD_OFFSET);
					bankGold3.setNum(Global.BANK_GOLD[2] - GOLD_OFFSET);
					break;
				case PROP_TAB:
					if (bubbleStopped) {
						bubbleStopped = false;
						startBubble();
					}

					propBtnBg.gotoAndStop(0);
					propSelectLabel.active = true;
					propUnSelectLabel.active = false;

					weaponBtnBg.gotoAndStop(1);
					weaponSelectLabel.active = false;
					weaponUnSelectLabel.active = true;

					carBtnBg.gotoAndStop(1);
					carSelectLabel.active = false;
					carUnSelectLabel.active = true;

					bankBtnBg.gotoAndStop(1);
					bankSelectLabel.active = false;
					bankUnSelectLabel.active = true;

					propContent.SetActive(true);
					if (carContent) carContent.SetActive(false);
					if (weaponContent) weaponContent.SetActive(false);
					if (bankContent) bankContent.SetActive(false);
					
					carWeaponCommon.SetActive(false);
					carGoldBuy.SetActive(false);
					carSelectBtn.SetActive(false);
					weaponGoldBuy.SetActive(false);
					weaponUpgrade.SetActive(false);
					carSkill.SetActive(false);
					carLifeTitleObj.active = false;
					for (int j = carLifeIcons.Length - 1; j >= 0; j--) {
						carLifeIcons[j].active = false;
					}
					// Bag counts and prices are re-read from LocalDB and Global each time the prop
					// tab opens.
					magnetProp.Find("BagNum").GetComponent<UILabel>().text = LocalDB.magnetCount.ToString();
					magnetProp.Find("MagnetBuy").Find("GoldNum").GetComponent<AnimNum>().setNum(Global.MAGNET_PRICE[0] - GOLD_OFFSET);
					shieldProp.Find("BagNum").GetComponent<UILabel>().text = LocalDB.shieldCount.ToString();
					shieldProp.Find("ShieldBuy").Find("GoldNum").GetComponent<AnimNum>().setNum(Global.SHIELD_PRICE[0] - GOLD_OFFSET);
					boxProp.Find("BoxBuy").Find("GoldNum").GetComponent<AnimNum>().setNum(Global.BOX_OPEN_PRICE - GOLD_OFFSET);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Rotates the car carousel so car idx sits in the centre slot. Each car p2 moves to slot p =
	/// p2 + (CENTER_CAR_IDX - idx), wrapped once into 0..len-1. With 5 cars and idx 4: d = -2, so
	/// car 4 goes to slot 2 (centre), car 3 to slot 1 (left) and car 0 to slot 3 (right). left is
	/// the direction used to decide which car snaps instead of tweening.
	/// </summary>
	private void updateCarIdx(int idx, bool tweenMove, bool left) {
		if (tweenMove && moveInterval < MOVE_INTERVAL) {
			return;
		}
		// Reset on every call, including non-tween refreshes after a buy or select, so the arrows
		// stay blocked for MOVE_INTERVAL afterwards.
		moveInterval = 0;
		int len = carPos.Length;
		// Wraps only once, so idx must be within -len to 2*len-1; the callers pass at most one
		// step beyond either end.
		if (idx >= len) {
			idx -= len;
		} else if (idx < 0) {
			idx += len;
		}
		int p;
		p = cars.Length - 1;
		for (; p >= 0; p--) {
			cars[p].enabled = false;
		}
		int p2 = len - 1;
		// When idx equals CENTER_CAR_IDX, d is 0 and every car returns to its own starting pose.
		int d = CENTER_CAR_IDX - idx;
		Transform t = null;
		for (; p2 >= 0; p2--) {
			p = p2 + d;
			if (p >= len) {
				p -= len;
			} else if (p < 0) {
				p += len;
			}
			t = carTrans[p2];
			// Only the previous centre car and the new one tween their rotation; the others snap.
			if (tweenMove && (p2 == curCarIdx || p2 == idx)) {
				t.localEulerAnglesTo(0.5f, carAngle[p], false);
			} else {
				t.localEulerAngles = carAngle[p];
			}
			if (tweenMove) {
				// On a left move, the car arriving at slot 0 has wrapped from the far right, so it
				// is placed directly rather than tweened across the screen. On a right move, the
				// same applies to the last slot.
				if (left) {
					if (p == 0) {
						t.localPosition = carPos[p];
					} else {
						t.localPositionTo(0.5f, carPos[p], false);
					}
				} else {
					if (p == len - 1) {
						t.localPosition = carPos[p];
					} else {
						t.localPositionTo(0.5f, carPos[p], false);
					}
				}
				t.localScale = carScale[p];
			} else {
				t.localPosition = carPos[p];
				t.localScale = carScale[p];
			}
			// The side signs show the lock or selected state of the car now occupying the slot
			// next to the centre. They change only while the car tab is active.
			if (p == CENTER_CAR_IDX - 1) {
				if (_curTab == CAR_TAB) {
					if (LocalDB.carUnlocked[p2]) {
						leftLock.active = false;
						if (p2 == LocalDB.curCarIdx) {
							leftSelect.active = true;
						} else {
							leftSelect.active = false;
						}
					} else {
						leftLock.active = true;
						leftSelect.active = false;
					}
				}
			} else if (p == CENTER_CAR_IDX + 1 && _curTab == CAR_TAB) {
				if (LocalDB.carUnlocked[p2]) {
					rightLock.active = false;
					if (p2 == LocalDB.curCarIdx) {
						rightSelect.active = true;
					} else {
						rightSelect.active = false;
					}
				} else {
					rightLock.active = true;
					rightSelect.active = false;
				}
			}
		}
		// Only the centred car rotates, since all were disabled at the top of this method.
		cars[idx].enabled = true;
		curCarIdx = idx;
		if (_curTab == CAR_TAB) {
			if (LocalDB.carUnlocked[idx]) {
				carGoldBuy.SetActive(false);
				carSelectBtn.SetActive(true);
				centerLock.active = false;
				if (idx == LocalDB.curCarIdx) {
					centerSelect.active = true;
					carSelectBg.gotoAndStop(0);
					selectCarLabel.active = true;
					unSelectCarLabel.active = false;
				} else {
					centerSelect.active = false;
					carSelectBg.gotoAndStop(1);
					selectCarLabel.active = false;
					unSelectCarLabel.active = true;
				}
			} else {
				carSelectBtn.SetActive(false);
				centerLock.active = true;
				centerSelect.active = false;
				carGoldBuy.SetActive(true);
				carGoldPrice.setNum(Global.CAR_GOLD_PRICE[idx] - GOLD_OFFSET);
			}
			carSkillDetail.gotoAndStop(idx);
			// Shows the first CAR_LIFE[idx] life icons; for example, a life of 3 turns on icons 0
			// to 2 and hides the rest.
			p = Global.CAR_LIFE[idx];
			for (p2 = carLifeIcons.Length - 1; p2 >= 0; p2--) {
				if (p2 < p) {
					carLifeIcons[p2].active = true;
				} else {
					carLifeIcons[p2].active = false;
				}
			}
		}
	}

	/// <summary>
	/// Same carousel logic as updateCarIdx, over TOTAL_WEAPON items. Slots are shifted by +1 so
	/// that they index the pose arrays, where weapons[0] and weapons[len+1] are entry positions
	/// beside the ends. With 4 weapons and idx 0: d = 1, weapon 0 goes to slot 2 (centre), weapon 1
	/// to slot 3 (right) and weapon 3 wraps to slot 1 (left).
	/// </summary>
	private void updateWeaponIdx(int idx, bool tweenMove, bool left) {
		if (tweenMove && moveInterval < MOVE_INTERVAL) {
			return;
		}
		moveInterval = 0;
		// Wrapping uses TOTAL_WEAPON, not weapons.Length, because weaponTrans holds only the inner
		// weapons.
		int len = Global.TOTAL_WEAPON;
		if (idx >= len) {
			idx -= len;
		} else if (idx < 0) {
			idx += len;
		}
		int p;
		p = weapons.Length - 1;
		for (; p >= 0; p--) {
			weapons[p].enabled = false;
		}
		int p2 = len - 1;
		int d = CENTER_WEAPON_IDX - idx;
		Transform t = null;
		for (; p2 >= 0; p2--) {
			p = p2 + d;
			if (p >= len) {
				p -= len;
			} else if (p < 0) {
				p += len;
			}
			// Shifts the slot from 0..len-1 to 1..len, matching the pose index of weapons[slot].
			++p;
			t = weaponTrans[p2];
			if (tweenMove && (p2 == curWeaponIdx || p2 == idx)) {
				t.localEulerAnglesTo(0.5f, weaponAngle[p], false);
			} else {
				t.localEulerAngles = weaponAngle[p];
			}
			if (tweenMove) {
				if (left) {
					// A weapon wrapping to slot 1 on a left move first jumps to the pose of
					// weapons[0] and then tweens in. On a right move, slot len jumps to
					// weaponPos[len + 1], so weapons must have at least TOTAL_WEAPON + 2 entries.
					if (p == 1) {
						t.localPosition = weaponPos[p - 1];
						t.localPositionTo(0.5f, weaponPos[p], false);
					} else {
						t.localPositionTo(0.5f, weaponPos[p], false);
					}
				} else {
					if (p == len) {
						t.localPosition = weaponPos[p + 1];
						t.localPositionTo(0.5f, weaponPos[p], false);
					} else {
						t.localPositionTo(0.5f, weaponPos[p], false);
					}
				}
				t.localScale = weaponScale[p];
			} else {
				t.localPosition = weaponPos[p];
				t.localScale = weaponScale[p];
			}
			// Slots 1 and 3 are the two sides of the centre slot 2 after the +1 shift.
			if (_curTab == WEAPON_TAB) {
				if (p == 1) {
					if (LocalDB.weaponUnlocked[p2]) {
						leftLock.active = false;
						if (p2 == LocalDB.curWeaponIdx) {
							leftSelect.active = true;
						} else {
							leftSelect.active = false;
						}
					} else {
						leftLock.active = true;
						leftSelect.active = false;
					}
				} else if (p == 3) {
					if (LocalDB.weaponUnlocked[p2]) {
						rightLock.active = false;
						if (p2 == LocalDB.curWeaponIdx) {
							rightSelect.active = true;
						} else {
							rightSelect.active = false;
						}
					} else {
						rightLock.active = true;
						rightSelect.active = false;
					}
				}
			}
		}
		// Offset by one because weaponTrans[idx] is weapons[idx + 1].
		weapons[idx + 1].enabled = true;
		curWeaponIdx = idx;
		if (_curTab == WEAPON_TAB) {
			if (LocalDB.weaponUnlocked[idx]) {
				weaponGoldBuy.SetActive(false);
				weaponUpgrade.SetActive(true);
				p = LocalDB.weaponLevel[idx];
				if (p >= Global.TOTAL_WEAPON_LEVEL) {
					upgradeBtn.SetActive(false);
				} else {
					upgradeBtn.SetActive(true);
				}
				for (p2 = upgradeIcon.Length - 1; p2 >= 0; p2--) {
					if (p2 < p) {
						upgradeIcon[p2].active = true;
					} else {
						upgradeIcon[p2].active = false;
					}
				}
				centerLock.active = false;
				if (idx == LocalDB.curWeaponIdx) {
					centerSelect.active = true;
					weaponSelectBtnBg.gotoAndStop(0);
					selectWeaponBtn.active = true;
					unSelectWeaponBtn.active = false;
				} else {
					centerSelect.active = false;
					weaponSelectBtnBg.gotoAndStop(1);
					selectWeaponBtn.active = false;
					unSelectWeaponBtn.active = true;
				}
				// Damage grows by 20% of its base per level and is truncated to an int; for
				// example, a base of 10 at level 3 gives 10 * 1.6 = 16.
				weaponCurDamage.text = ((int)(Global.WEAPON_DAMAGE[idx] * (1 + LocalDB.weaponLevel[idx] * 0.2F))).ToString();
			} else {
				weaponGoldBuy.SetActive(true);
				weaponUpgrade.SetActive(false);
				centerLock.active = true;
				centerSelect.active = false;
				weaponGoldBuy.transform.Find("GoldNum").GetComponent<AnimNum>().setNum(Global.WEAPON_GOLD_PRICE[idx] - GOLD_OFFSET);
				weaponGoldBuy.transform.Find("Damage").GetComponent<UILabel>().text = Global.WEAPON_DAMAGE[idx].ToString();
			}
		}
	}

	/// <summary>
	/// Public entry to open the bank tab; it goes through the setter, so it does nothing if the
	/// bank tab is already showing.
	/// </summary>
	public void goBank () {
		curTab = BANK_TAB;
	}

	/// <summary>
	/// Refreshes the balance and bag counts only while the prop tab is active; on other tabs the
	/// values are re-read when the prop tab opens.
	/// </summary>
	public void updatePropNums () {
		if (_curTab == PROP_TAB) {
			totalGold.setNum(LocalDB.gold - GOLD_OFFSET);
			magnetProp.Find("BagNum").GetComponent<UILabel>().text = LocalDB.magnetCount.ToString();
			shieldProp.Find("BagNum").GetComponent<UILabel>().text = LocalDB.shieldCount.ToString();
		}
	}

	/// <summary>
	/// Hides all three bubbles, then shows them one by one through chained GameTimer callbacks,
	/// waits, and starts over. Each step checks bubbleStopped and its round again, so
	/// stopBubble(true) or a newer start ends the loop at its next step.
	/// </summary>
	private void startBubble () {
		bubble1.active = false;
		bubble2.active = false;
		bubble3.active = false;
		if (bubbleStopped) {
			return;
		}
		// Captured by each callback; a later startBubble increments the counter and makes this
		// chain stop at its next step.
		int round = ++bubbleRound;
		GameTimer.Start(0.2F, 1, null, delegate {
			if (bubbleStopped || round != bubbleRound) {
				return;
			}
			bubble1.active = true;
			GameTimer.Start(0.2F, 1, null, delegate {
				if (bubbleStopped || round != bubbleRound) {
					return;
				}
				bubble2.active = true;
				GameTimer.Start(0.2F, 1, null, delegate {
					if (bubbleStopped || round != bubbleRound) {
						return;
					}
					bubble3.active = true;
					GameTimer.Start(1F, 1, null, delegate {
						if (bubbleStopped || round != bubbleRound) {
							return;
						}
						startBubble();
					}, true);
				}, true);
			}, true);
		}, true);
	}

	/// <summary>
	/// Acts only when the flag changes. Passing true hides the bubbles at once, and the pending
	/// timer callbacks then see the flag and stop; passing false only clears the flag and does not
	/// restart anything.
	/// </summary>
	private void stopBubble (bool value) {
		if (bubbleStopped != value) {
			bubbleStopped = value;
			if (value) {
				bubble1.active = false;
				bubble2.active = false;
				bubble3.active = false;
			}
		}
	}
}
