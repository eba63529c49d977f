using UnityEngine;
using System.Collections;
using MobileEngine.Patterns;
using MobileEngine.Interfaces;
using System.Collections.Generic;

/// <summary>
/// Mediator for the shop screen: it owns the popup dialogs found under the shared popup anchor and
/// routes shop notifications to them.
/// </summary>
public class ShopMediator : Mediator {

	private Loading loading;
	private Shop shop;
	private GoldNoEnough goldNoEnough;
	private SlotDlg slot;
	private GiftDlg giftDlg;
	
	public ShopMediator(Shop shopDlg){
		shop = shopDlg;
		// The lookup uses an absolute hierarchy path, so the constructor throws if the popup
		// anchor or any named child is missing from the scene.
		GameObject g = GameObject.Find("/Popup/Camera/Anchor/Popup");
		Transform t = g.transform;
		loading = t.Find("Loading").GetComponent<Loading>();
		t.Find("EndLoading").GetComponent<EndLoading>().Show();
		
		goldNoEnough = t.Find("GoldNoEnough").GetComponent<GoldNoEnough>();
		slot = t.Find("SlotDlg").GetComponent<SlotDlg>();
		giftDlg = t.Find("GiftDlg").GetComponent<GiftDlg>();
		
		// The dialogs start hidden so that only a notification can show them.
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
	
	    notifications.Add((int)Cmds.SMbankBack);
	    notifications.Add((int)Cmds.SMGoldNoEnough);
		notifications.Add((int)Cmds.SShowSlot);
		notifications.Add((int)Cmds.SSlotGo);
		notifications.Add((int)Cmds.SSwitchScene);
		notifications.Add((int)Cmds.SShowGift);
		
	    return notifications;
	}

	public override void HandleNotification(INotification notification)
	{
		object data = notification.Body;
	    int name = notification.Name;
	    switch(name)
		{
			case (int)Cmds.SMbankBack:
				shop.goBank();
				break;
			case (int)Cmds.SMGoldNoEnough:
				goldNoEnough.Show();
				break;
			case (int)Cmds.SShowSlot:
				// A missing body counts as "level not complete", so the slot then reports back
				// with SSlotGo rather than SGotoGame.
				bool levelComplete = false;
				if (data!=null) {
					levelComplete = (bool)data;
				}
				slot.Show(levelComplete);
				break;
			case (int)Cmds.SSlotGo:
				shop.updatePropNums();
				break;
			case (int)Cmds.SSwitchScene:
				// The mediator unregisters itself before the scene load, so no later notification
				// reaches dialogs that are being torn down.
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load(Global.shopFromScene);
				break;
			case (int)Cmds.SShowGift:
				giftDlg.Show();
				break;
		}
		
	}
    
}
