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
		// All pop-ups are looked up under this fixed scene path, so renaming any node in it breaks
		// construction with a null reference.
		Transform popup = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
		
		loading = popup.Find("Loading").GetComponent<Loading>();
		EndLoading loading2 = popup.Find("EndLoading").GetComponent<EndLoading>();
		
		// The end-of-loading overlay is shown first; every other pop-up below starts hidden, so
		// only it is visible on entry.
		loading2.Show();
		
		buyGoldDlg = popup.Find("GoldBuy").GetComponent<GoldBuyDlg>();
		buyPropDlg = popup.Find("PropBuy").GetComponent<PropBuyDlg>();
		taskDlg = popup.Find("Target").GetComponent<TaskDlg>();
		goldNotEnough = popup.Find("GoldNotEnough").GetComponent<GoldNoEnough>();
		lottery = popup.Find("Lottery").GetComponent<LotteryDlg>();
		vip = popup.Find("VIP").GetComponent<VIPDlg>();
		gift = popup.Find("GiftBag").GetComponent<GiftBagDlg>();
		weaponTip = popup.Find("WeaponTip").GetComponent<WeaponTipDlg>();
		carTip = popup.Find("CarTip").GetComponent<CarTipDlg>();
		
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
		selectLevel.Show();
	}
	
	public override IList<int> ListNotificationInterests() 
	{
		List<int> l = new List<int>();
        l.Add(0);
		l.Add(2);
        l.Add(12);
        l.Add(33);
		l.Add(36);
		l.Add(37);
		l.Add(35);
		l.Add(38);
		l.Add(14);
		l.Add(39);
		l.Add(34);
		l.Add(40);
		l.Add(41);
		l.Add(42);
		l.Add(44);
		l.Add(45);
        return l;
	}
	
	public override void HandleNotification(INotification notification) 
	{
        object body = notification.Body;
        switch (notification.Name)
        {
			case 0:
				// The mediator is removed before the scene load starts so it stops receiving
				// notifications for dialogs that are about to be destroyed.
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("MainMenuUI");
				break;
			case 2:
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("Game");
				break;
			case 12:
				// The return scene is recorded before leaving, while this mediator still exists.
				Global.shopFromScene = "SelectLevelUI";
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("Shop");
				break;
			case 33:
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("SelectCarUI");
				break;
			case 36:
				buyGoldDlg.Show();
				break;
			case 37:
				buyPropDlg.Show();
				break;
			case 35:
				taskDlg.Show();
				break;
			case 38:
				// After a purchase, both the gold label and the task dialog's prop counts are
				// refreshed so they stay in step.
				selectLevel.updateGold();
				taskDlg.updatePropNum();
				break;
			case 14:
				goldNotEnough.Show();
				break;
			case 39:
				lottery.Show();
				break;
			case 34:
				vip.Show();
				break;
			case 40:
				gift.Show();
				break;
			case 41:
				weaponTip.Show();
				break;
			case 42:
				carTip.Show();
				break;
			case 44:
				// The body must be a boxed int here; any other type makes the cast throw
				// InvalidCastException.
				selectLevel.paySuccess((int)body);
				break;
			case 45:
				selectLevel.payFailed((int)body);
				break;
        }
	}
}
