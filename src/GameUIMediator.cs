/*
 * Routes game notifications to the in-game popup dialogs. OnRegister finds each dialog by scene
 * path and child name, shows the end-of-loading screen and hides the rest. Because the fields are
 * filled there, HandleNotification relies on registration having run first.
 * ListNotificationInterests names the notifications this mediator subscribes to.
 * HandleNotification then does one of three things: it shows a dialog, forwards to
 * GameUI.instance, or removes this mediator and starts a scene load through the Loading component.
 * A new case in the switch also needs its name added to the interest list to be routed here.
 */
using System.Collections.Generic;
using UnityEngine;
using MobileEngine.Patterns;
using MobileEngine.Interfaces;

public class GameUIMediator : Mediator
{
	/// <summary>
	/// Dialog components cached by OnRegister; they stay null until it runs.
	/// </summary>
	private PauseDlg pause;
	private CompleteDlg complete;
    private Loading loading;
    private FailedDlg failed;
    private ReviveDlg revive;

    private PropBuyDlg buyPropDlg;
    private GoldNoEnough goldNoEnough;
    private HelpDlg help;
    private GiftBagDlg gift;

	public GameUIMediator(){
		//nothing
	}

	/// <summary>
	/// GameObject.Find and Transform.Find return null for a missing path or child name, so renaming
	/// a scene object makes the following transform or GetComponent access throw here.
	/// </summary>
	public override void OnRegister (){
		Transform uiRoot = GameObject.Find("/UIRoot/Camera/Anchor/GameUI").transform;
		Transform popupRoot = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;

		pause = popupRoot.Find("PauseDlg").GetComponent<PauseDlg>();
		complete = popupRoot.Find("CompleteDlg").GetComponent<CompleteDlg>();
		failed = popupRoot.Find("FailedDlg").GetComponent<FailedDlg>();
        loading = popupRoot.Find("Loading").GetComponent<Loading>();
        revive = popupRoot.Find("ReviveDlg").GetComponent<ReviveDlg>();

        // EndLoading is shown once and not kept in a field, and it is not among the dialogs hidden
        // below.
        EndLoading endLoading = popupRoot.Find("EndLoading").GetComponent<EndLoading>();
        endLoading.Show();

        buyPropDlg = popupRoot.Find("PropBuy").GetComponent<PropBuyDlg>();
        goldNoEnough = popupRoot.Find("GoldNotEnough").GetComponent<GoldNoEnough>();
        help = popupRoot.Find("Help").GetComponent<HelpDlg>();
        gift = popupRoot.Find("GiftBag").GetComponent<GiftBagDlg>();

		// Every cached dialog starts hidden, so each appears only when its notification arrives.
		pause.Hide();
		complete.Hide();
		failed.Hide();
        revive.Hide();

        buyPropDlg.Hide();
        goldNoEnough.Hide();
        help.Hide();
        gift.Hide();

	}

	public override IList<int> ListNotificationInterests (){
		List<int> interestList = new List<int>();
		interestList.Add(Notifications.GOTO_START_ACTION);
        interestList.Add(Notifications.GAME_COMPLETED);
        interestList.Add(Notifications.GAME_PAUSE);
		interestList.Add(Notifications.GAME_START);
        interestList.Add(Notifications.GAME_FAILED);
        interestList.Add(Notifications.GOTO_HELP);
        interestList.Add(Notifications.GAME_OVER);
		interestList.Add(Notifications.GAME_ROBOT_ED);
		interestList.Add(Notifications.APPLE_CHANGE);

        interestList.Add(Notifications.USER_ADD_ROTATE);
        interestList.Add(Notifications.ADD_USER_DEAD);
		interestList.Add(Notifications.ADD_USER_ONWAY);

        interestList.Add(Notifications.GAME_REBORN);

        interestList.Add(Notifications.GO_RESTART);

        interestList.Add(Notifications.GOTO_MAIN_MENU);

        interestList.Add(Notifications.GO_NEXTLEVEL);

        interestList.Add(Notifications.BUY_ITEM);

        interestList.Add(Notifications.GOLD_NOT_ENOUGH);

        interestList.Add(Notifications.UPDATE_ITEM_NUM);

        interestList.Add(Notifications.SHOW_GIFT);

        interestList.Add(Notifications.PAY_SUCCESS);

        interestList.Add(Notifications.PAY_FAILED);

		return interestList;
	}

	/// <summary>
	/// Body is read only for the two payment results, where it must be a boxed int.
	/// </summary>
	public override void HandleNotification (INotification notification){
		object context = notification.Body;
		switch (notification.Name) 
		{
		case Notifications.GOTO_START_ACTION:
			// The mediator removes itself before Loading waits 0.5 s and swaps scenes, so
			// notifications sent during that delay are not handled here.
			Facade.Instance.RemoveMediator(MediatorName);
            loading.Load("SelectLevelUI");
			break;
        case Notifications.GAME_PAUSE:
            pause.Show();
            break;
		case Notifications.GAME_COMPLETED:
			complete.Show();
			break;
		case Notifications.GAME_START:
			Facade.Instance.RemoveMediator(MediatorName);
            loading.Load("Game");
			break;
        case Notifications.GAME_FAILED:
            failed.Show();
            break;
        case Notifications.GOTO_HELP:
            help.Show();
            break;
        case Notifications.GAME_ROBOT_ED:
            break;
        case Notifications.APPLE_CHANGE:
            break;
        case Notifications.GAME_OVER:
            break;
        case Notifications.USER_ADD_ROTATE:
            break;
        case Notifications.ADD_USER_DEAD:
            break;
		case Notifications.ADD_USER_ONWAY:
			break;
        case Notifications.GAME_REBORN:
            revive.Show();
            break;
        case Notifications.GO_RESTART:
            break;
        case Notifications.GOTO_MAIN_MENU:
            Facade.Instance.RemoveMediator(MediatorName);
            loading.Load("MainMenuUI");
            break;
        case Notifications.GO_NEXTLEVEL:
            break;
        case Notifications.BUY_ITEM:
            buyPropDlg.Show();
            break;
        case Notifications.GOLD_NOT_ENOUGH:
            goldNoEnough.Show();
            break;
        case Notifications.UPDATE_ITEM_NUM:
            GameUI.instance.updateNums();
            break;
        case Notifications.SHOW_GIFT:
            gift.Show();
            break;
        case Notifications.PAY_SUCCESS:
            // Unboxing throws InvalidCastException if Body is not an int, and
            // NullReferenceException if it is null.
            GameUI.instance.paySuccess((int)context);
            break;
        case Notifications.PAY_FAILED:
            GameUI.instance.payFailed((int)context);
            break;
		default:
			break;
		}
	}

    
}
