/*
 * In-game shop for the prop type in the static curPropId. Opening pauses the Game, caches label
 * references on first use and fills three offers from Global's count and price tables. A Buy click
 * checks LocalDB.gold against the price; it then deducts gold, adds props, sends UPDATE_NUMS and
 * plays a shrinking tip, or sends SHOW_GOLD_NO_ENOUGH when gold is short. Hiding resumes the Game.
 * Table values become real numbers by subtracting -446732 wherever they are shown or applied.
 */
using UnityEngine;

using MobileEngine.Patterns;

public class PropBuyDlg : BasePopupUI {
	/// <summary>
	/// Must be set before Show, because updateProp, buyProp and showBuyTip all branch on it; a
	/// value other than Magnet, Shield or Missile shows no panel and buys nothing.
	/// </summary>
	public static Global.PropId curPropId;
	
	private Transform magnetUI;
	private Transform shieldUI;
	private Transform missileUI;

	private UILabel prop1Count;
	private UILabel prop2Count;
	private UILabel prop3Count;
	
	private UILabel prop1Price;
	private UILabel prop2Price;
	private UILabel prop3Price;

	private Transform tipObj;
	private UILabel tipNum;

	public override void Show () {
		if(gameObject.active || PlayerCar.dying) {
			return;
		}
		if(Game.instance != null) {
			Game.instance.pause(true);
		}
		
		base.Show ();
		
		if(!LocalDB.soundOff) {
			AudioPlayer.instance.playSound(5);
		}
		// A null magnetUI marks the whole cache as empty: every reference below is looked up
		// together, once, on the first Show.
		if(magnetUI == null) {
			magnetUI = transform.Find ("MagnetUI");
			shieldUI = transform.Find("ShieldUI");
			missileUI = transform.Find ("MissileUI");
			
			Transform prop1 = transform.Find("Item1");
			prop1Count = prop1.Find("Count").GetComponent<UILabel>();
			prop1Price = prop1.Find("Price").GetComponent<UILabel>();
			
			Transform prop2 = transform.Find("Item2");
			prop2Count = prop2.Find("Count").GetComponent<UILabel>();
			prop2Price = prop2.Find("Price").GetComponent<UILabel>();
			
			Transform prop3 = transform.Find("Item3");
			prop3Count = prop3.Find("Count").GetComponent<UILabel>();
			prop3Price = prop3.Find("Price").GetComponent<UILabel>();

			tipObj = transform.Find("Tip");
			tipNum = tipObj.Find("Count").GetComponent<UILabel>();
		}
		
		updateProp();
		// isShow is static, so it reflects whichever instance was shown or hidden last.
		isShow = true;
		
		enabled = false;
	}

	public static bool isShow = false;

	public void  onClick ()
	{
		string name = UIEventTrigger.current.name;
		
		if(!LocalDB.soundOff) {
			AudioPlayer.instance.playSound(AudioList.ButtonClick);
		}
		switch(name) {
		case "Close":
			Hide();
			break;
		case "Buy1" :
			// A buy stops the click sound just started above and plays its own sound instead.
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.stopSound(AudioList.ButtonClick);
				AudioPlayer.instance.playSound(1);
			}
			// Buy1–Buy3 map to index 0–2, which selects both the Item1–Item3 row and the entry in
			// each count and price table.
			buyProp(0);
			break;
		case "Buy2" :
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.stopSound(AudioList.ButtonClick);
				AudioPlayer.instance.playSound(1);
			}
			buyProp(1);
			break;
		case "Buy3" :
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.stopSound(AudioList.ButtonClick);
				AudioPlayer.instance.playSound(1);
			}
			buyProp(2);
			break;
		}
	}

	public override void Hide()
	{
		if(gameObject.activeSelf && !firstHide && Game.instance != null) {
			Game.instance.resume(true);
		}
		base.Hide();
		isShow = false;
	}

	void  updateProp ()
	{
		// Everything is hidden first, so changing curPropId between openings never leaves two
		// panels visible.
		tipObj.gameObject.SetActive (false);
		
		magnetUI.gameObject.SetActive (false);
		shieldUI.gameObject.SetActive (false);
		missileUI.gameObject.SetActive(false);
		
		switch (curPropId) 
		{
		case Global.PropId.Magnet :
			magnetUI.gameObject.SetActive (true);
			// Subtracting -446732 adds 446732; a stored -446729, for example, shows as "X3".
			prop1Count.text = "X" + (Global.MAGNET_COUNT [0] - -446732).ToString ();
			prop2Count.text = "X" + (Global.MAGNET_COUNT [1] - -446732).ToString ();
			prop3Count.text = "X" + (Global.MAGNET_COUNT [2] - -446732).ToString ();
			prop1Price.text = (Global.MAGNET_PRICE [0] - -446732).ToString ();
			prop2Price.text = (Global.MAGNET_PRICE [1] - -446732).ToString ();
			prop3Price.text = (Global.MAGNET_PRICE [2] - -446732).ToString ();
			break;
		case Global.PropId.Shield :
			shieldUI.gameObject.SetActive (true);
			prop1Count.text = "X" + (Global.SHIELD_COUNT [0] - -446732).ToString ();
			prop2Count.text = "X" + (Global.SHIELD_COUNT [1] - -446732).ToString ();
			prop3Count.text = "X" + (Global.SHIELD_COUNT [2] - -446732).ToString ();
			prop1Price.text = (Global.SHIELD_PRICE [0] - -446732).ToString ();
			prop2Price.text = (Global.SHIELD_PRICE [1] - -446732).ToString ();
			prop3Price.text = (Global.SHIELD_PRICE [2] - -446732).ToString ();
			break;
		case Global.PropId.Missile:
			missileUI.gameObject.SetActive(true);
			prop1Count.text = "X"+(Global.MISSILE_COUNT [0] - -446732).ToString ();
			prop2Count.text = "X"+(Global.MISSILE_COUNT [1] - -446732).ToString ();
			prop3Count.text = "X"+(Global.MISSILE_COUNT [2] - -446732).ToString ();
			prop1Price.text = (Global.MISSILE_PRICE [0] - -446732).ToString ();
			prop2Price.text = (Global.MISSILE_PRICE [1] - -446732).ToString ();
			prop3Price.text = (Global.MISSILE_PRICE [2] - -446732).ToString ();
			break;
		}
	}

	void  buyProp (int  idx)
	{
		switch (curPropId) {
		case Global.PropId.Magnet :
			// Gold and price both carry the offset, so they compare as stored. If gold is short,
			// nothing changes and only the not-enough message is sent.
			if (LocalDB.gold >= Global.MAGNET_PRICE [idx]) {
				// Gold drops by the unshifted price and the magnet count rises by the unshifted
				// count; UPDATE_NUMS then tells listeners to refresh.
				LocalDB.updateGold (-(Global.MAGNET_PRICE [idx] - -446732));
				LocalDB.updateMagnet (Global.MAGNET_COUNT [idx] - -446732);
				Facade.Instance.SendNotification (Notifications.UPDATE_NUMS);
				showBuyTip(idx);
			} else {
				Facade.Instance.SendNotification (Notifications.SHOW_GOLD_NO_ENOUGH);
			}
			break;
		case Global.PropId.Shield :
			if (LocalDB.gold >= Global.SHIELD_PRICE [idx]) {
				LocalDB.updateGold (-(Global.SHIELD_PRICE [idx] - -446732));
				LocalDB.updateShield (Global.SHIELD_COUNT [idx] - -446732);
				Facade.Instance.SendNotification (Notifications.UPDATE_NUMS);
				showBuyTip(idx);
			} else {
				Facade.Instance.SendNotification (Notifications.SHOW_GOLD_NO_ENOUGH);
			}
			break;
		case Global.PropId.Missile :
			if (LocalDB.gold >= Global.MISSILE_PRICE [idx]) {
				LocalDB.updateGold(-(Global.MISSILE_PRICE[idx] - -446732));
				LocalDB.updateMissile (Global.MISSILE_COUNT [idx] - -446732);
				Facade.Instance.SendNotification (Notifications.UPDATE_NUMS);
				showBuyTip(idx);
			} else {
				Facade.Instance.SendNotification(Notifications.SHOW_GOLD_NO_ENOUGH);
			}
			break;
		}
	}

	void showBuyTip(int idx) {
		// Killing earlier tweens lets quick repeat purchases restart the tip from full size rather
		// than continue a running shrink.
		Go.killAllTweensWithTarget(tipObj);
		tipObj.localScale = Global.VECTOR_ONE;
		tipObj.gameObject.SetActive(true);
		// Shrinks to 1% over one second, then deactivates the tip.
		Go.to(tipObj, 1f, new GoTweenConfig().scale(Global.VECTOR_ONE * 0.01f, false)).setOnCompleteHandler((c) => {
			tipObj.gameObject.SetActive(false);
		});

		switch(curPropId) {
		case Global.PropId.Magnet :
			// Exactly one of Tip1–Tip3 is shown, matching the magnet, shield or missile branch.
			tipObj.Find("Tip1").gameObject.SetActive(true);
			tipObj.Find("Tip2").gameObject.SetActive(false);
			tipObj.Find("Tip3").gameObject.SetActive(false);
			tipNum.text = "X" + (Global.MAGNET_COUNT[idx] - -446732).ToString ();
			break;
		case Global.PropId.Shield :
			tipObj.Find("Tip1").gameObject.SetActive(false);
			tipObj.Find("Tip2").gameObject.SetActive(true);
			tipObj.Find("Tip3").gameObject.SetActive(false);
			tipNum.text = "X" + (Global.SHIELD_COUNT[idx] - -446732).ToString();
			break;
		case Global.PropId.Missile:
			tipObj.Find("Tip1").gameObject.SetActive(false);
			tipObj.Find("Tip2").gameObject.SetActive(false);
			tipObj.Find("Tip3").gameObject.SetActive(true);
			tipNum.text = "X" + (Global.MISSILE_COUNT[idx] - -446732).ToString();
			break;
		}
	}
}
