/*
 * Offers three magnet packs for gold in a popup that pauses the game, with three magnet models
 * rotating on an effect camera while it is open. Show does nothing while the popup is already
 * active, the player is dying or another popup is showing. buy charges gold and adds magnets, and
 * if a magnet can be used right now it spends one at once before resuming. Close also resumes, but
 * a purchase without enough gold only hides the popup and raises the gold-shortage notification.
 */
using UnityEngine;
using MobileEngine.Patterns;
using MobileEngine.Interfaces;

public class MagnetNoEnough : BasePopupUI {
	public Transform magnetModel1;
	public Transform magnetModel2;
	public Transform magnetModel3;

	private Camera effectCamera;
	/// <summary>
	/// Zero until the first Show sets y to 3, after which FixedUpdate turns each model 3 degrees
	/// per fixed step.
	/// </summary>
	private Vector3 rotateDis = Vector3.zero;

	private AnimNum goldNum1;
	private AnimNum goldNum2;
	private AnimNum goldNum3;

	void FixedUpdate() {
		magnetModel1.localEulerAngles += rotateDis;
		magnetModel2.localEulerAngles += rotateDis;
		magnetModel3.localEulerAngles += rotateDis;
	}

	public override void Show() {
		if (gameObject.active || PlayerCar.dying) {
			return;
		}
		if (BasePopupUI.HasUIShow()) {
			return;
		}
		if (Game.instance != null) {
			Game.instance.pause(true);
		}

		// The lookups run once per instance; the effect camera is the grandparent of the first
		// model.
		if (effectCamera == null) {
			rotateDis.y = 3f;
			effectCamera = magnetModel1.parent.parent.GetComponent<Camera>();

			Transform obj = transform;
			goldNum1 = obj.Find("Buy1").Find("GoldNum1").GetComponent<AnimNum>();
			goldNum2 = obj.Find("Buy2").Find("GoldNum2").GetComponent<AnimNum>();
			goldNum3 = obj.Find("Buy3").Find("GoldNum3").GetComponent<AnimNum>();
		}

		// The displayed prices subtract GameUI.goldNumOffsets from MAGNET_PRICE, as the amount
		// charged in buy does.
		goldNum1.setNum(Global.MAGNET_PRICE[0] - GameUI.goldNumOffsets);
		goldNum2.setNum(Global.MAGNET_PRICE[1] - GameUI.goldNumOffsets);
		goldNum3.setNum(Global.MAGNET_PRICE[2] - GameUI.goldNumOffsets);

		effectCamera.depth = Global.TOOL_EFFECT_CAMERA_DEPATH;
		magnetModel1.gameObject.SetActive(true);
		magnetModel2.gameObject.SetActive(true);
		magnetModel3.gameObject.SetActive(true);

		base.Show();
		enabled = true;
	}

	public void OnClick() {
		string btnName = UICamera.lastHit.transform.name;
		switch (btnName)
		{
			case "Buy1":
				buy(0);
				break;
			case "Buy2":
				buy(1);
				break;
			case "Buy3":
				buy(2);
				break;
			case "Close":
				if (!LocalDB.soundOff) AudioPlayer.instance.playSound(AudioList.ButtonClick);
				Hide();
				Game.instance.resume(true);
				break;
		}
	}

	public override void Hide() {
		magnetModel1.gameObject.SetActive(false);
		magnetModel2.gameObject.SetActive(false);
		magnetModel3.gameObject.SetActive(false);

		base.Hide();
	}

	private void buy(int id) {
		if (!LocalDB.soundOff) AudioPlayer.instance.playSound(1);

		Hide();

		if (LocalDB.gold >= Global.MAGNET_PRICE[id]) {
			LocalDB.updateGold(-(Global.MAGNET_PRICE[id] - GameUI.goldNumOffsets));
			LocalDB.updateMagnet(Global.MAGNET_COUNT[id] - GameUI.goldNumOffsets);
			
			// Spends one of the new magnets right away only if none is active, PlayerCar.isReady
			// is set, and dying and showComplete are not.
			if (!PlayerCar.magnetState && PlayerCar.isReady && !PlayerCar.dying && !PlayerCar.showComplete) {
				LocalDB.updateMagnet(-1);
				GameUI.instance.updateMagnetState(true);
				PlayerCar.instance.useMagnet(true);
			}
			
			GameUI.instance.updateMagnetCount();

			Game.instance.resume(true);
		} else {
			// Hide already ran and resume is not called here, so the game stays paused while the
			// gold dialog (body 15) is shown.
			Facade.Instance.SendNotification(Notifications.SHOW_GOLD_NO_ENOUGH, 15);
		}
	}
}
