/*
 * Drives the level-select screen and its popup dialogs from notifications. The constructor finds
 * every dialog under the shared popup anchor, shows the EndLoading overlay and hides the rest.
 * OnRegister then shows the level screen. HandleNotification handles the ids listed in
 * ListNotificationInterests: it opens a dialog, refreshes counts, forwards a payment result, or
 * detaches this mediator and loads another scene through the Loading popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MobileEngine.Interfaces;
using MobileEngine.Patterns;

public class SelectLevelMediator : Mediator
{
	private SelectLevel selectLevel;
	private Loading loading;
	private GoldBuyDlg buyGoldDlg;
	private PropBuyDlg buyPropDlg;
	private TaskDlg taskDlg;
	private GoldNoEnough goldNotEnough;
	private LotteryDlg lottery;
	private VIPDlg vip;
	private GiftBagDlg gift;
	private WeaponTipDlg weaponTip;
	private CarTipDlg carTip;
	
	public SelectLevelMediator(SelectLevel selectLevel)
	{
		// GameObject.Find returns only active objects, so the popup root must be active here. The
		// Transform.Find calls below also reach inactive children, but a missing child makes the
		// following GetComponent throw.
		Transform popup = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
		
		loading = popup.Find("Loading").GetComponent<Loading>();
		EndLoading endLoading = popup.Find("EndLoading").GetComponent<EndLoading>();
		
		endLoading.Show();
		
		buyGoldDlg = popup.Find("GoldBuy").GetComponent<GoldBuyDlg>();
		buyPropDlg = popup.Find("PropBuy").GetComponent<PropBuyDlg>();
		taskDlg = popup.Find("Target").GetComponent<TaskDlg>();
		goldNotEnough = popup.Find("GoldNotEnough").GetComponent<GoldNoEnough>();
		lottery = popup.Find("Lottery").GetComponent<LotteryDlg>();
		vip = popup.Find("VIP").GetComponent<VIPDlg>();
		gift = popup.Find("GiftBag").GetComponent<GiftBagDlg>();
		weaponTip = popup.Find("WeaponTip").GetComponent<WeaponTipDlg>();
		carTip = popup.Find("CarTip").GetComponent<CarTipDlg>();
		
		// Every dialog starts hidden, so only EndLoading is visible until a notification opens
		// one.
		loading.hide();
		buyGoldDlg.Hide();
		buyPropDlg.Hide();
		taskDlg.Hide();
		goldNotEnough.Hide();
		lottery.Hide();
		vip.Hide();
		gift.Hide();
		weaponTip.Hide();
		carTip.Hide();
		
		this.selectLevel = selectLevel;
	}
	
	public override void OnRegister() 
	{
		// The level screen appears only once the facade registers this mediator, not at
		// construction.
		selectLevel.Show();
	}
	
	public override IList<int> ListNotificationInterests() 
	{
		List<int> l = new List<int>();
        l.Add(Notifications.SHOW_MAIN);
		l.Add(Notifications.ENTER_GAME);
        l.Add(Notifications.SHOW_SHOP);
        l.Add(Notifications.SHOW_SELECT_CAR);
		l.Add(Notifications.SHOW_BUY_GOLD_DLG);
		l.Add(Notifications.SHOW_BUY_PROP_DLG);
		l.Add(Notifications.SHOW_TASK_DLG);
		l.Add(Notifications.UPDATE_NUMS);
		l.Add(Notifications.SHOW_GOLD_NO_ENOUGH);
		l.Add(Notifications.SHOW_LOTTERY_DLG);
		l.Add(Notifications.SHOW_VIP_DLG);
		l.Add(Notifications.SHOW_GIFT_BAG_DLG);
		l.Add(Notifications.SHOW_WEAPON_TIP_DLG);
		l.Add(Notifications.SHOW_CAR_TIP_DLG);
		// Ids 44 and 45 have no named constant; HandleNotification routes them to selectLevel's
		// paySuccess and payFailed.
		l.Add(44);
		l.Add(45);
        return l;
	}
	
	public override void HandleNotification(INotification notification) 
	{
        object body = notification.Body;
        switch (notification.Name)
        {
			case Notifications.SHOW_MAIN:
				// Each scene switch removes this mediator from the facade before starting the
				// load.
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("MainMenuUI");
				break;
			case Notifications.ENTER_GAME:
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("Game");
				break;
			case Notifications.SHOW_SHOP:
				// Of the scene switches, only the shop route records the scene it came from.
				Global.shopFromScene = "SelectLevelUI";
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("Shop");
				break;
			case Notifications.SHOW_SELECT_CAR:
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("SelectCarUI");
				break;
			case Notifications.SHOW_BUY_GOLD_DLG:
				buyGoldDlg.Show();
				break;
			case Notifications.SHOW_BUY_PROP_DLG:
				buyPropDlg.Show();
				break;
			case Notifications.SHOW_TASK_DLG:
				taskDlg.Show();
				break;
			case Notifications.UPDATE_NUMS:
				// Also refreshes the task dialog's prop count, whether or not that dialog is open.
				selectLevel.updateGold();
				taskDlg.updatePropNum();
				break;
			case Notifications.SHOW_GOLD_NO_ENOUGH:
				goldNotEnough.Show();
				break;
			case Notifications.SHOW_LOTTERY_DLG:
				lottery.Show();
				break;
			case Notifications.SHOW_VIP_DLG:
				vip.Show();
				break;
			case Notifications.SHOW_GIFT_BAG_DLG:
				gift.Show();
				break;
			case Notifications.SHOW_WEAPON_TIP_DLG:
				weaponTip.Show();
				break;
			case Notifications.SHOW_CAR_TIP_DLG:
				carTip.Show();
				break;
			case 44:
				// The body must be a boxed int: a null body throws NullReferenceException and any
				// other type throws InvalidCastException when unboxed.
				selectLevel.paySuccess((int)body);
				break;
			case 45:
				selectLevel.payFailed((int)body);
				break;
        }
	}
}
