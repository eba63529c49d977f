/*
 * Boots the main menu scene and routes its buttons. It sets up the facade once per process and
 * local data on every load, reads the purchase tip texts from a JSON resource, registers the menu
 * mediator and turns payment callbacks into notifications 44 and 45. The menu object starts
 * hidden, and Show brings it back through nested timers, keeping PlayBtn unclickable until the
 * inner timer fires.
 */
using UnityEngine;
using MobileEngine.Patterns;
using MobileEngine.Interfaces;
using LitJson;

public class MainMenu : MonoBehaviour {
	private static bool hasInit = false;
	void Awake() {
		// The static flag outlives scene reloads, so only the first load sets up the facade.
		if (!hasInit) {
			hasInit = true;
			Facade.Instance.Init();
		}
		LocalDB.Init();
		enabled = true;
	}

	void Start() {
		// Resources/Data/About must hold string values under buySuccess and buyFailed.
		TextAsset taText = Resources.Load("Data/About") as TextAsset;
		JsonData jdData = JsonMapper.ToObject(taText.text);
		Global.buySuccessTip = (string)jdData["buySuccess"];
		Global.buyFailedTip = (string)jdData["buyFailed"];

		Facade.Instance.RegisterMediator(new MainMenuMediator(this));
		// Hidden right after the mediator is registered; Show reactivates it.
		gameObject.SetActive(false);
		enabled = true;

		if (!LocalDB.musicOff) {
			AudioPlayer.instance.playMusic(0);
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Removing before adding keeps exactly one subscription per static handler when Start runs
		// again on a later load.
		FacadeListener.OnPaymentSuccessEvent -= onPaySuccess;
		FacadeListener.OnPaymentSuccessEvent += onPaySuccess;
		FacadeListener.OnPaymentCancelEvent -= onPayFailed;
		FacadeListener.OnPaymentCancelEvent += onPayFailed;
		FacadeListener.OnPaymentFailureEvent -= onPayFailed;
		FacadeListener.OnPaymentFailureEvent += onPayFailed;
		FacadeListener.OnPaymentTimesOutEvent -= onPayFailed;
		FacadeListener.OnPaymentTimesOutEvent += onPayFailed;
	}

	void OnDestroy() {
		LocalDB.save();
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Facade.Instance.OnQuit();
		}
	}

	public void Show() {
		transform.Find("PlayBtn").collider.enabled = false;
		// The outer callback shows the menu and starts the inner timer, which re-enables PlayBtn
		// and then opens the login reward if one is pending.
		GameTimer.Start(0.5f, 1, null, delegate {
			GameTimer.Start(1.5f, 1, null, delegate {
				transform.Find("PlayBtn").collider.enabled = true;

				if (LocalDB.hasLoginReward) {
					Facade.Instance.SendNotification(Notifications.SHOW_LOGIN_REWARD);
				}
			}, true);
			gameObject.SetActive(true);
		}, true);
	}

	public void OnClick()
	{
		if (BasePopupUI.HasUIShow()) {
			return;
		}

		if (!LocalDB.soundOff) {
			AudioPlayer.instance.playSound(AudioList.ButtonClick);
		}

		string btnName = UIEventTrigger.current.name;
		switch (btnName)
		{
			case "PlayBtn":
				SelectCar.showWeapon = false;
				Facade.Instance.SendNotification(Notifications.SHOW_SELECT_CAR);
				break;
			case "Setting":
				Facade.Instance.SendNotification(Notifications.SHOW_SETTING);
				break;
			case "MoreGame":
				Facade.Instance.ShowMoreGame(true);
				break;
			case "About":
				Facade.Instance.SendNotification(Notifications.SHOW_ABOUT_DLG);
				break;
			case "TuiChu":
				Facade.Instance.OnQuit();
				break;
		}
	}

	public void paySuccess(int billingId) {
		Debug.LogError("PaySuccess, " + billingId);

		// Billing id 9 turns on VIP; every success is saved.
		if (billingId == 9) {
			LocalDB.updateVipState(true);
		}

		LocalDB.save();
	}
	public void payFailed(int billingId) {
		Debug.LogError("PayFailed, " + billingId);
	
	}

	/// <summary>
	/// Forwarded as notification 44 (or 45 below) with the billing id as body; the mediator passes
	/// it to paySuccess or payFailed.
	/// </summary>
	private static void onPaySuccess(int billingId, string data) {
		Facade.Instance.SendNotification(44, billingId);
	}

	private static void onPayFailed(int billingId, string data) {
		Facade.Instance.SendNotification(45, billingId);
	}
}
