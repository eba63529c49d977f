/*
 * Routes shop notifications to the shop screen and its popups. The constructor finds the popup
 * anchor and keeps the loading, gold-shortage, slot and gift dialogs. It shows the end-loading
 * panel and hides the other three dialogs so each starts closed. HandleNotification then opens a
 * dialog, asks the shop to go to the bank or refresh item counts, or leaves the shop by
 * unregistering and loading the scene held in Global.shopFromScene.
 */
using UnityEngine;
using System.Collections;
using MobileEngine.Patterns;
using MobileEngine.Interfaces;
using System.Collections.Generic;

public class ShopMediator : Mediator {

	private Loading loading;
	private Shop shop;
	private GoldNoEnough goldNoEnough;
	private SlotDlg slot;
	private GiftDlg giftDlg;
	
	public ShopMediator(Shop shopDlg){
		shop = shopDlg;
		Transform t = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
		loading = t.Find("Loading").GetComponent<Loading>();
		t.Find("EndLoading").GetComponent<EndLoading>().Show();
		
		goldNoEnough = t.Find("GoldNoEnough").GetComponent<GoldNoEnough>();
		slot = t.Find("SlotDlg").GetComponent<SlotDlg>();
		giftDlg = t.Find("GiftDlg").GetComponent<GiftDlg>();
		
		goldNoEnough.Hide();
		slot.Hide();
		giftDlg.Hide();
	}
	
	public override void OnRegister()
	{
	}
	
	public override IList<int> ListNotificationInterests()
	{
	    List<int> notifications = new List<int>();
	
	    notifications.Add(Cmds.SMbankBack);
	    notifications.Add(Cmds.SMGoldNoEnough);
		notifications.Add(Cmds.SShowSlot);
		notifications.Add(Cmds.SSlotGo);
		notifications.Add(Cmds.SSwitchScene);
		notifications.Add(Cmds.SShowGift);
		
	    return notifications;
	}

	public override void HandleNotification(INotification notification)
	{
		object data = notification.Body;
	    switch(notification.Name)
		{
			case Cmds.SMbankBack:
				shop.goBank();
				break;
			case Cmds.SMGoldNoEnough:
				goldNoEnough.Show();
				break;
			case Cmds.SShowSlot:
				bool levelComplete = false;
				if (data!=null) {
					// A missing body counts as false, so the slot opens as if no level was
					// completed.
					levelComplete = (bool)data;
				}
				slot.Show(levelComplete);
				break;
			case Cmds.SSlotGo:
				shop.updatePropNums();
				break;
			case Cmds.SSwitchScene:
				// Unregistering first stops this mediator from taking more notifications while the
				// next scene loads.
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load(Global.shopFromScene);
				break;
			case Cmds.SShowGift:
				giftDlg.Show();
				break;
		}
		
	}
    
}
