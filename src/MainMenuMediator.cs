/*
 * Connects the main menu to its popups through notifications. On registration it finds each dialog
 * under the popup root, shows the end-loading screen, hides every dialog and then shows the menu.
 * HandleNotification either opens a dialog in place or removes this mediator before loading
 * another scene. It also passes payment results 44 and 45 back to MainMenu.
 */
using UnityEngine;
using System.Collections;
using MobileEngine.Patterns;
using System.Collections.Generic;
using MobileEngine.Interfaces;

public class MainMenuMediator : Mediator {
	private MainMenu main;

	private Loading loading;
	private SettingDlg setting;
	private LoginRewardDlg loginRewardDlg;
	private VIPDlg vip;
	private GoldNoEnough goldNotEnough;
	private LotteryDlg lottery;
	private AboutDlg about;

	public MainMenuMediator(MainMenu main) {
		this.main = main;
	}

	public override void OnRegister() {
		// This path must match the scene hierarchy, and every child looked up below must exist
		// under it.
		Transform obj = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
		loading = obj.Find("Loading").GetComponent<Loading>();

		EndLoading endLoading = obj.Find("EndLoading").GetComponent<EndLoading>();
		endLoading.Show();
		setting = obj.Find("Setting").GetComponent<SettingDlg>();
		loginRewardDlg = obj.Find("Everyday").GetComponent<LoginRewardDlg>();
		vip = obj.Find("VIP").GetComponent<VIPDlg>();
		goldNotEnough = obj.Find("GoldNotEnough").GetComponent<GoldNoEnough>();
		lottery = obj.Find("Lottery").GetComponent<LotteryDlg>();
		about = obj.Find("About").GetComponent<AboutDlg>();

		// All dialogs are hidden before main.Show, so the menu appears with no popup open.
		setting.Hide();
		loginRewardDlg.Hide();
		vip.Hide();
		loading.hide();
		goldNotEnough.Hide();
		lottery.Hide();
		about.Hide();

		main.Show();
	}

	public override IList<int> ListNotificationInterests()
	{
		List<int> list = new List<int>();
		list.Add(Notifications.SHOW_SELECT_LEVEL);
		list.Add(Notifications.SHOW_SETTING);
		list.Add(Notifications.SHOW_SHOP);
		list.Add(Notifications.ENTER_GAME);
 		list.Add(Notifications.SHOW_GIFT_DLG);
		list.Add(Notifications.SHOW_LOGIN_REWARD);

		list.Add(Notifications.SHOW_SELECT_CAR);
		list.Add(Notifications.SHOW_VIP_DLG);

		list.Add(Notifications.SHOW_LOTTERY_DLG);
		
		list.Add(Notifications.SHOW_GOLD_NO_ENOUGH);

		list.Add(Notifications.SHOW_ABOUT_DLG);

		// 44 and 45 carry payment success and failure raised by MainMenu's payment handlers.
		list.Add(44);
		list.Add(45);
		
		return list;
	}

	public override void HandleNotification(INotification notification) {
		object body = notification.Body;
		switch (notification.Name)
		{
			// The mediator is removed before Load so this mediator stops handling notifications
			// during the scene change.
			case Notifications.SHOW_SELECT_LEVEL:{
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("SelectLevelUI");
				}
				break;
			case Notifications.SHOW_SETTING:{
				setting.Show();
				}
				break;
			case Notifications.SHOW_SHOP:{
				Global.shopFromScene = "MainMenuUI";
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("Shop");
  				}
				break;
			case Notifications.ENTER_GAME: {
				Facade.Instance.RemoveMediator(MediatorName);
				// Entering the game directly loads lv0 with 0_A recorded as the clicked level
				// item.
				LevelItem.clickedItemName = "0_A";
				loading.Load("lv0");
					}
				break;
			case Notifications.SHOW_LOGIN_REWARD: {
				loginRewardDlg.Show();
					}
				break;
			case Notifications.SHOW_SELECT_CAR: {
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("SelectCarUI");
					}
				break;
			case Notifications.SHOW_VIP_DLG: {
				vip.Show();
					}
				break;
			case Notifications.SHOW_GOLD_NO_ENOUGH: {
				goldNotEnough.Show();
				break;
			}
			case Notifications.SHOW_LOTTERY_DLG: {
				lottery.Show();
				break;
			}
			case Notifications.SHOW_ABOUT_DLG: {
				about.Show();
				break;
			}
			case 44: {
				// The body is the billing id boxed as int; id 9 also refreshes the VIP element in
				// the login reward dialog.
				main.paySuccess((int)body);
				if ((int)body == 9) {
					loginRewardDlg.updateVipObj();
				}
				break;
			}
			case 45: {
				main.payFailed((int)body);
				break;
			}
		}
	}
}
