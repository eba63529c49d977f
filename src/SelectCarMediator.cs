/*
 * Connects the car-selection screen to the shared notification system. On registration it finds
 * the popup dialogs under one popup root, hides them and the loading panel, shows the end-loading
 * panel and then the SelectCar view. HandleNotification receives the names listed in
 * ListNotificationInterests. It either shows one dialog, forwards a counter refresh or payment
 * result to SelectCar, or removes this mediator and loads another scene.
 */
using UnityEngine;
using System.Collections.Generic;
using MobileEngine.Patterns;
using MobileEngine.Interfaces;

public class SelectCarMediator:Mediator
{
    /// <summary>
    /// The view given at construction. OnRegister shows it, and the counter and payment
    /// notifications call back into it.
    /// </summary>
    private SelectCar selectCar;
    private Loading loading;
    private GoldBuyDlg buyGoldDlg;
    private GoldNoEnough goldNoEnough;
    private LotteryDlg lottery;
    private VIPDlg vip;
    private GiftBagDlg gift;

    public SelectCarMediator(SelectCar selectCar)
    {
        this.selectCar = selectCar;
    }

    public override void OnRegister()
    {
        // Each dialog is looked up by name under this root. Transform.Find returns null for a
        // missing child, and the chained GetComponent then throws, so these names must match the
        // scene hierarchy.
        Transform popup = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
        loading = popup.Find("Loading").GetComponent<Loading>();
        EndLoading endLoading = popup.Find("EndLoading").GetComponent<EndLoading>();
        endLoading.Show();
        buyGoldDlg = popup.Find("GoldBuy").GetComponent<GoldBuyDlg>();
        goldNoEnough = popup.Find("GoldNotEnough").GetComponent<GoldNoEnough>();
        lottery = popup.Find("Lottery").GetComponent<LotteryDlg>();
        vip = popup.Find("VIP").GetComponent<VIPDlg>();
        gift = popup.Find("GiftBag").GetComponent<GiftBagDlg>();
        // Every dialog starts hidden, so it appears only when its own notification arrives.
        loading.hide();
        buyGoldDlg.Hide();
        goldNoEnough.Hide();
        lottery.Hide();
        vip.Hide();
        gift.Hide();
        selectCar.show();
    }

    /// <summary>
    /// Only the names returned here are delivered to HandleNotification.
    /// </summary>
    public override IList<int> ListNotificationInterests()
    {
        List<int> il = new List<int>();
        il.Add(UINotificationDefine.EVENT_PLAY);
        il.Add(UINotificationDefine.EVENT_MAINMENU);
        il.Add(UINotificationDefine.EVENT_BUYGOLDDLG);
        il.Add(UINotificationDefine.EVENT_NOTENOUGH);
        il.Add(UINotificationDefine.EVENT_LOTTERY);
        il.Add(UINotificationDefine.EVENT_VIPDLG);
        il.Add(UINotificationDefine.EVENT_GIFTDLG);
        il.Add(UINotificationDefine.EVENT_UPDATENUMS);
        il.Add(UINotificationDefine.EVENT_PAYSUCCESS);
        il.Add(UINotificationDefine.EVENT_PAYFAILED);
        return il;
    }

    public override void HandleNotification(INotification notification)
    {
        // Only the two payment cases use the body, and they unbox it as the int billing id. A null
        // body or one of another type makes that cast throw.
        object body = notification.Body;
        switch(notification.Name)
        {
            case UINotificationDefine.EVENT_PLAY:
                // The mediator is removed before the load starts, so this screen stops reacting to
                // notifications while the next scene comes up.
                Facade.Instance.RemoveMediator(MediatorName);
                loading.Load("SelectLevelUI");
                break;
            case UINotificationDefine.EVENT_GOBACK:
                Facade.Instance.RemoveMediator(MediatorName);
                loading.Load("SelectCarUI");
                break;
            case UINotificationDefine.EVENT_MAINMENU:
                Facade.Instance.RemoveMediator(MediatorName);
                loading.Load("MainMenuUI");
                break;
            case UINotificationDefine.EVENT_BUYGOLDDLG:
                buyGoldDlg.Show();
                break;
            case UINotificationDefine.EVENT_NOTENOUGH:
                goldNoEnough.Show();
                break;
            case UINotificationDefine.EVENT_LOTTERY:
                lottery.Show();
                break;
            case UINotificationDefine.EVENT_VIPDLG:
                vip.Show();
                break;
            case UINotificationDefine.EVENT_GIFTDLG:
                gift.Show();
                break;
            case UINotificationDefine.EVENT_UPDATENUMS:
                selectCar.updateNums();
                break;
            case UINotificationDefine.EVENT_PAYSUCCESS:
                selectCar.paySuccess((int)body);
                break;
            case UINotificationDefine.EVENT_PAYFAILED:
                selectCar.payFailed((int)body);
                break;
        }
    }
}
