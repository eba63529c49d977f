using UnityEngine;
using System.Collections;
using MobileEngine.Patterns;
using System.Collections.Generic;
using MobileEngine.Interfaces;

/// <summary>
/// Wires the main menu popups and routes menu notifications; scene changes remove this mediator
/// first so it gets no more notifications after leaving.
/// </summary>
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

		// All popups start hidden before the menu is shown.
		setting.Hide();
		loginRewardDlg.Hide();
		vip.Hide();
		loading.hide();
		goldNotEnough.Hide();
		lottery.Hide();
		about.Hide();

		main.Show();
	}

	/// <summary>
	/// Any notification number must be listed here to reach HandleNotification.
	/// </summary>
	public override IList<int> ListNotificationInterests()
	{
		List<int> list = new List<int>();
		list.Add(1);
		list.Add(10);
		list.Add(12);
		list.Add(2);
 		list.Add(29);
		list.Add(32);

		list.Add(33);
		list.Add(34);

		list.Add(39);
		
		list.Add(14);

		list.Add(43);

		list.Add(44);
		list.Add(45);
		
		return list;
	}

	public override void HandleNotification(INotification notification) {
		object body = notification.Body;
		int name = notification.Name;
		switch (name)
		{
			case 1:{
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("SelectLevelUI");
				}
				break;
			case 10:{
				setting.Show();
				}
				break;
			case 12:{
				Global.shopFromScene = "MainMenuUI";
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("Shop");
  				}
				break;
			case 2: {
				Facade.Instance.RemoveMediator(MediatorName);
				LevelItem.clickedItemName = "0_A";
				loading.Load("lv0");
					}
				break;
			case 32: {
				loginRewardDlg.Show();
					}
				break;
			case 33: {
				Facade.Instance.RemoveMediator(MediatorName);
				loading.Load("SelectCarUI");
					}
				break;
			case 34: {
				vip.Show();
					}
				break;
			case 14: {
				goldNotEnough.Show();
				break;
			}
			case 39: {
				lottery.Show();
				break;
			}
			case 43: {
				about.Show();
				break;
			}
			case 44: {
				// Body is the billing id, boxed as int; the VIP id also refreshes the daily reward
				// VIP display.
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
