/*
 * Runs a prize wheel popup with ten slots spaced 36 degrees apart, in the order of the RewardType
 * values. In OnClick, a paid, VIP or free button sets how many results to draw and then calls
 * slotGo. slotGo draws every result up front from the weighted rate table and enables FixedUpdate,
 * which spins the Circle transform until it settles on the first result's angle. showReward then
 * grants all results and saves. The rate table is sorted once on the first Show, and two static
 * flags carry a doubled reward and an extra draw from one spin into the next.
 */
using UnityEngine;
using System.Collections.Generic;
using MobileEngine.Patterns;
using MobileEngine.Interfaces;

public class LotteryDlg : BasePopupUI {
	/// <summary>
	/// Each value is also a slot index into slotAngles and slotRates, and the matching icon child
	/// is named Icon_ plus the value, so reordering the values changes which angle, rate and icon
	/// each reward gets.
	/// </summary>
	private enum RewardType {
		MagnetX1,
		RewardX2FreeX1,
		ShieldX1,
		CoinX300,
		MissileX1,
		CoinX2000,
		None,
		UnlockCar5,
		CoinX10000,
		MagnetX1ShieldX1MissileX1
	}

	/// <summary>
	/// Read only by updateFreeState, where only the values 1 and 33 can turn on the free button.
	/// </summary>
	public static int fromId = 1;

	public Transform[] dlgs;

	public Transform[] rewards;

	/// <summary>
	/// When set together with fromId 33, the free button shows regardless of stars, and a Free spin
	/// skips LocalDB.updateFreeLottery; slotGo and Back both clear it.
	/// </summary>
	public static bool firstFree = false;

	/// <summary>
	/// Static, so a RewardX2FreeX1 win survives closing and reopening the dialog: the next
	/// showReward doubles only its first result, and the next slotGo adds one extra draw.
	/// </summary>
	private static bool rewardX2State = false;
	private static bool freeX1State = false;

	private float[] slotAngles = new float[] { 0, 36f, 72f, 108f, 144f, 180f, 216f, 252f, 288f, 324f };
	/// <summary>
	/// Cumulative thresholds out of 100, not independent weights: after sorting, a roll of 1..100
	/// lands on the smallest rate at or above it, so each level's chance is its gap to the next
	/// lower level, e.g. rate 100 covers rolls 21..100 (80%, shared by three slots), 20 covers
	/// 11..20, 10 covers 6..10, 5 covers 2..5 and 1 covers only a roll of 1.
	/// </summary>
	private int[] slotRates = new int[] { 100, 10, 100, 100, 20, 10, 5, 1, 5, 10 };
	/// <summary>
	/// Maps a position in the sorted slotRates back to its slot index; after sorting it reads
	/// 0,2,3,4,1,5,9,6,8,7.
	/// </summary>
	private List<int> sortedRatesIdx = new List<int>();
	/// <summary>
	/// Keyed by rate (stored as float), lists every sorted position holding that rate so a draw on
	/// a tied rate is spread evenly across the tie; rates held by a single slot (20 and 1) get no
	/// entry.
	/// </summary>
	private Dictionary<float, List<int>> equalsRatesIdx = new Dictionary<float, List<int>>();

	private Transform circle;
	/// <summary>
	/// True from slotGo until the wheel stops; OnClick ignores spin buttons while it is set.
	/// </summary>
	private bool running = false;

	/// <summary>
	/// Slot index and angle of the first result, which is where the wheel stops.
	/// </summary>
	private int randIdx = 0;
	private float randAngle = 0;

	/// <summary>
	/// Rotation per fixed step in degrees: slotGo starts it at minSpeed, then FixedUpdate eases it
	/// up toward maxSpeed and back down toward minSpeed.
	/// </summary>
	private bool speedUp = true;
	private float maxSpeed = 40f;
	private float minSpeed = 1f;
	private float speed = 0;

	/// <summary>
	/// Number of results for the current spin; it also selects the reward panel named RewardX plus
	/// this count, e.g. RewardX16 for a VIP ten-spin.
	/// </summary>
	private int slotTimes = 1;
	private List<int> rewardsIds = new List<int>();

	private Transform button1;
	private Transform free;
 
	/// <summary>
	/// Runs only while enabled, which slotGo sets and Show clears.
	/// </summary>
	void FixedUpdate() {
		if (running) {
			Vector3 angles = circle.localEulerAngles;
			angles.z += speed;
			circle.localEulerAngles = angles;

			if (speedUp) {
				// Lerp closes a fixed fraction of the gap each step and never lands exactly on
				// maxSpeed, so the 0.5 tolerance is what ends the ramp-up.
				if (Mathf.Abs(speed - maxSpeed) < 0.5f) {
					speedUp = false;
				} else {
					speed = Mathf.Lerp(speed, maxSpeed, Time.fixedDeltaTime * 3f);
				}
			} else {
				// The stop check begins only once speed is within 1 of minSpeed; the window of
				// twice the step on each side of randAngle is wider than one step, so the wheel
				// cannot jump past it.
				if (Mathf.Abs(speed - minSpeed) < 1f) {
					if (Mathf.Abs(angles.z - randAngle) < Mathf.Abs(speed + speed)) {
						running = false;

						// Snaps to the exact slot angle so the wheel rests on the drawn slot
						// before the reward appears.
						angles = circle.localEulerAngles;
						angles.z = randAngle;
						circle.localEulerAngles = angles;
						
						showReward();
					}
				} else {
					speed = Mathf.Lerp(speed, minSpeed, Time.fixedDeltaTime * 5f);
				}
			}
		}
	}


	/// <summary>
	/// Each Show re-evaluates the free button and leaves the wheel stopped with FixedUpdate off;
	/// the setup block runs once per instance because circle is null only before the first lookup.
	/// </summary>
	public override void Show() {
		base.Show();

		
		if (circle == null) {
			circle = transform.Find("Circle");
			button1 = transform.Find("Button_1");
			free = transform.Find("Free");
			for (int i = 0; i < slotRates.Length; ++i) {
				sortedRatesIdx.Add(i);
			}
			// Must come before checkEqualsIdx, which records positions in sorted order.
			sortSlotRates();
			checkEqualsIdx();
		}

		updateFreeState();

		if (!LocalDB.soundOff) {
			AudioPlayer.instance.playSound(AudioList.Show);
			AudioPlayer.instance.stopSound(4);
		}
		
		running = false;
		enabled = false;
	}

	public void OnClick() {
		// Ignored while any dialog in dlgs is open; while a reward panel is visible, only Accept
		// acts, closing every panel.
		if (isDlgShow()) {
			return;
		}

		if (!LocalDB.soundOff) {
			AudioPlayer.instance.playSound(AudioList.ButtonClick);
		}

		string btnName = UIEventTrigger.current.name;
		if (isRewardShow()) {
			if (btnName.Equals("Accept")) {
				for (int i = rewards.Length - 1; i >=0; --i) {
					rewards[i].gameObject.SetActive(false);
				}
			}
		} else {
			if (running) {
				return;
			}

			switch (btnName)
			{
				case "Back":
					firstFree = false;
					Hide();
					break;
				case "Button_1":
				if (!LocalDB.soundOff) {
					AudioPlayer.instance.stopSound(AudioList.ButtonClick);
					AudioPlayer.instance.playSound(1);
				}
				// One spin costs 1000 gold and yields one result, or two for VIP.
				if (LocalDB.gold >= (GameUI.goldNumOffsets + 1000)) {
					LocalDB.updateGold(-1000);
					slotTimes = 1;
					if (LocalDB.vipState) {
						++slotTimes;
					}
					slotGo();
				} else {
					Facade.Instance.SendNotification(Notifications.SHOW_GOLD_NO_ENOUGH);
				}
				break;
			case "Button_1_VIP":
				if (!LocalDB.vipState) {
					Facade.Instance.SendNotification(Notifications.SHOW_VIP_DLG);
				}
				break;
			case "Button_2":
				if (!LocalDB.soundOff) {
					AudioPlayer.instance.stopSound(AudioList.ButtonClick);
					AudioPlayer.instance.playSound(1);
				}
				if (LocalDB.gold >= (GameUI.goldNumOffsets + 9500)) {
					LocalDB.updateGold(-9500);
					// Costs 9500 gold for ten results, or sixteen for VIP.
					slotTimes = 10;
					if (LocalDB.vipState) {
						slotTimes += 6;
					}
					slotGo();
				} else {
					Facade.Instance.SendNotification(Notifications.SHOW_GOLD_NO_ENOUGH);
				} 
				break;
			case "Button_2_VIP":
				if (!LocalDB.vipState) {
					Facade.Instance.SendNotification(Notifications.SHOW_VIP_DLG);
				}
				break;
			case "Free":
				// The free-lottery counter advances only for a normal free spin, not for a
				// firstFree one.
				if (!firstFree) {
					LocalDB.updateFreeLottery();
				}
				slotTimes = 1;
				if (LocalDB.vipState) {
					++slotTimes;
				}
				slotGo();
				break;
			}
		}
	}

	/// <summary>
	/// Draws all results before the wheel moves; result 0 sets where the wheel stops and the rest
	/// only appear in the reward panel. Each draw rolls 1..100 and scans sorted positions from the
	/// rarest upward to the first rate at or above the roll. It then breaks ties through
	/// equalsRatesIdx and maps back through sortedRatesIdx. For example, a roll of 3 lands on rate
	/// 5 and then picks slot 6 (None) or slot 8 (CoinX10000).
	/// </summary>
	private void slotGo() {
		running = true;
		firstFree = false;

		// A pending free draw from an earlier RewardX2FreeX1 adds one result and is consumed here.
		if (freeX1State) {
			slotTimes++;
		}
		freeX1State = false;

		rewardsIds.Clear();
		for (int i = 0; i < slotTimes; ++i) {
			rewardsIds.Add((int)RewardType.None);
		}

		randIdx = 3;
		int randNum = Random.Range(1, 101);
		for (int i = slotRates.Length - 1; i >= 0; --i) {
			if (slotRates[i] >= randNum) {
				randIdx = i;
				break;
			}
		}
		if (equalsRatesIdx.ContainsKey(slotRates[randIdx])) {
			List<int> eqIdxs = equalsRatesIdx[slotRates[randIdx]];
			randIdx = eqIdxs[Random.Range(0, eqIdxs.Count)];
		}
		randIdx = sortedRatesIdx[randIdx];
		// An already unlocked car is redrawn; a locked car is still rejected 40% of the time (1..4
		// out of 1..10), so the first result is the car in about 0.6% of spins.
		if (randIdx == (int)RewardType.UnlockCar5 && LocalDB.carUnlocked[5]) {
			randIdx = getRandIdxExceptId(randIdx);
		}
		
		if (randIdx == (int)RewardType.UnlockCar5 && Random.Range(1, 11) <= 4) {
			randIdx = getRandIdxExceptId(randIdx);
		}

		// Slot index times 36 degrees, e.g. slot 5 stops at 180.
		randAngle = slotAngles[randIdx];
		rewardsIds[0] = randIdx;
		speed = minSpeed;
		speedUp = true;

		int r = 0;
		for (int i = 1; i < slotTimes; ++i) {
			r = 3;
			
			randNum = Random.Range(1, 101);
			for (int j = slotRates.Length - 1; j >= 0; --j) {
				if (slotRates[j] >= randNum) {
					r = j;
					break;
				}
			}
			if (equalsRatesIdx.ContainsKey(slotRates[r])) {
				List<int> eqIdxs = equalsRatesIdx[slotRates[r]];
				r = eqIdxs[Random.Range(0, eqIdxs.Count)];
			}
			r = sortedRatesIdx[r];
			// Extra results also skip a second RewardX2FreeX1 in the same batch, then a duplicate
			// car.
			if (r == (int)RewardType.RewardX2FreeX1 && rewardsIds.Contains(r)) {
				r = getRandIdxExceptId(r);
			}
			if (r == (int)RewardType.UnlockCar5 && (LocalDB.carUnlocked[5] || rewardsIds.Contains(r))) {
				r = getRandIdxExceptId(r);
			}

			if (r == (int)RewardType.UnlockCar5 && Random.Range(1, 11) <= 4) {
				r = getRandIdxExceptId(r);
			}

			rewardsIds[i] = r;
		}
		// firstFree was cleared above, so this can swap the free button back to the paid one.
		updateFreeState();
		Facade.Instance.SendNotification(Notifications.UPDATE_NUMS);
		if (!LocalDB.soundOff) {
			AudioPlayer.instance.playSound(4);
		}
		// Enabling the component starts FixedUpdate, which runs the spin.
		enabled = true;
	}

	#region showReward
	/// <summary>
	/// Grants results in rewardsIds order. The x2 flag from a previous spin is read once, so only
	/// result 0 is doubled, and UnlockCar5 and RewardX2FreeX1 ignore the multiplier. For example, a
	/// carried x2 with CoinX2000 first gives 4000 gold.
	/// </summary>
	private void showReward() {
		if (!LocalDB.soundOff) {
			AudioPlayer.instance.stopSound(4);
			AudioPlayer.instance.playSound(3);
		}
		
		Transform rewardObj = null;
		for (int i = rewards.Length - 1; i >= 0; --i) {
			// Needs a panel named RewardX plus slotTimes whose children Reward0 upward each hold
			// Icon_ plus id children; if a name is missing, rewardObj or reward stays null.
			if (rewards[i].name.Equals("RewardX" + slotTimes)) {
				rewardObj = rewards[i];
				rewardObj.gameObject.SetActive(true);
			} else {
				rewards[i].gameObject.SetActive(false);
			}
		}
		Transform reward = null;
		int rTimes = 1;
		bool rewardX2FreeX1 = false;
		for (int i = 0; i < rewardsIds.Count; ++i) {
			if (rewardX2State) {
				rTimes = 2;
			} else {
				rTimes = 1;
			}
			rewardX2State = false;

			reward = rewardObj.Find("Reward" + i);
			reward.gameObject.SetActive(true);
			for (int j = reward.childCount - 1; j >= 0; --j) {
				if (reward.GetChild(j).name.Equals("Icon_" + rewardsIds[i])) {
					reward.GetChild(j).gameObject.SetActive(true);
				} else {
					reward.GetChild(j).gameObject.SetActive(false);
				}
			}

			switch ((RewardType)rewardsIds[i])
			{
				case RewardType.CoinX10000:
					LocalDB.updateGold(10000 * rTimes);
					break;
				case RewardType.CoinX2000:
					LocalDB.updateGold(2000 * rTimes);
					break;
				case RewardType.CoinX300:
					LocalDB.updateGold(300 * rTimes);
				break;
				case RewardType.MagnetX1:
					LocalDB.updateMagnet(1 * rTimes);
					break;
				case RewardType.MagnetX1ShieldX1MissileX1:
					LocalDB.updateMagnet(1 * rTimes);
					LocalDB.updateShield(1 * rTimes);
					LocalDB.updateMissile(1 * rTimes);
					break;
				case RewardType.MissileX1:
					LocalDB.updateMissile(1 * rTimes);
					break;
				case RewardType.None:
					break;
				case RewardType.RewardX2FreeX1:
					rewardX2FreeX1 = true;
					break;
				case RewardType.UnlockCar5:
					LocalDB.updateCarUnlocked(5, true);
					break;
				case RewardType.ShieldX1:
					LocalDB.updateShield(1 * rTimes);
					break;
			}
		}

		// Any RewardX2FreeX1 in this batch arms both flags for the next spin; otherwise both end
		// false.
		rewardX2State = rewardX2FreeX1;
		freeX1State = rewardX2FreeX1;

		LocalDB.save();

		Facade.Instance.SendNotification(Notifications.UPDATE_NUMS);
	}
	#endregion

	/// <summary>
	/// Bubble sort into descending rate order, swapping sortedRatesIdx in step so each position
	/// still knows its slot; because it swaps only on strictly greater, equal rates keep their
	/// original slot order.
	/// </summary>
	private void sortSlotRates() {
		int tempRate = 0;
		int tempIdx = 0;
		for (int j = slotRates.Length - 1; j >= 0; --j) {
			for (int i = slotRates.Length - 1; i > 0; --i) {
				tempRate = slotRates[i];
				tempIdx = sortedRatesIdx[i];
				if (slotRates[i] > slotRates[i - 1]) {
					slotRates[i] = slotRates[i - 1];
					slotRates[i - 1] = tempRate;

					sortedRatesIdx[i] = sortedRatesIdx[i - 1];
					sortedRatesIdx[i - 1] = tempIdx;
				}
			}
		}
	}

	/// <summary>
	/// For every sorted position whose rate also appears elsewhere, adds that position to the
	/// rate's list, with Contains skipping repeats, so rate 100 ends up with positions 0, 1 and 2.
	/// </summary>
	private void checkEqualsIdx() {
		int rate = 0;
		List<int> idxs = null;
		for (int i = slotRates.Length - 1; i >= 0; --i) {
			rate = slotRates[i];
			for (int j = slotRates.Length - 1; j >= 0; --j) {
				if (slotRates[j] == rate && i != j) {
					if (equalsRatesIdx.ContainsKey(rate)) {
						idxs = equalsRatesIdx[rate];
					} else {
						idxs = new List<int>();
						equalsRatesIdx.Add(rate, idxs);
					}
					if (!idxs.Contains(j)) {
						idxs.Add(j);
					}
				}
			}
		}
	}

	private bool isDlgShow() {
		for (int i = dlgs.Length - 1; i >= 0; --i) {
			if (dlgs[i].gameObject.activeSelf) {
				return true;
			}
		}
		return false;
	}

	private bool isRewardShow() {
		for (int i = rewards.Length - 1; i >= 0; --i) {
			if (rewards[i].gameObject.activeSelf) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Repeats the slotGo draw, calling itself again until the slot differs from exceptId; every
	/// other slot has a positive chance, so each retry can succeed.
	/// </summary>
	private int getRandIdxExceptId(int exceptId) {
		int r = 3;
		int randNum = Random.Range(1, 101);
		for (int j = slotRates.Length - 1; j >= 0; --j) {
			if (slotRates[j] >= randNum) {
				r = j;
				break;
			}
		}
		if (equalsRatesIdx.ContainsKey(slotRates[r])) {
			List<int> eqIdxs = equalsRatesIdx[slotRates[r]];
			r = eqIdxs[Random.Range(0, eqIdxs.Count)];
		}
		r = sortedRatesIdx[r];
		if (r == exceptId) {
			r = getRandIdxExceptId(exceptId);
		}
		return r;
	}

	private void updateFreeState() {
		// fromId 33 with firstFree always shows the free button; from 1 or 33, free shows once
		// totalStar reaches freeLotteryIdx*FREE_LOTTERY_STAR, e.g. idx 3 needs 24 stars.
		if (firstFree && fromId == 33) {
			button1.gameObject.SetActive(false);
			free.gameObject.SetActive(true);
		} else if (fromId == 33 || fromId == 1) {
			if (LocalDB.totalStar >= LocalDB.freeLotteryIdx * Global.FREE_LOTTERY_STAR) {
				button1.gameObject.SetActive(false);
				free.gameObject.SetActive(true);
			} else {
				button1.gameObject.SetActive(true);
				free.gameObject.SetActive(false);
			}
		} else {
			button1.gameObject.SetActive(true);
			free.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Stops the spin sound started in slotGo; running and enabled are left as they are until the
	/// next Show resets them.
	/// </summary>
	public override void Hide() {
		base.Hide();
		
		if (!LocalDB.soundOff) {
			AudioPlayer.instance.stopSound(4);
		}
	}
}
