/*
 * Shield purchase popup that pauses the game and shows three spinning shield models with their
 * gold prices. A Buy click charges gold and adds shields through LocalDB. Show fills its
 * references lazily on first use and enables the component so FixedUpdate spins the models; Hide
 * turns the models off again.
 */
using UnityEngine;
using MobileEngine.Interfaces;
using MobileEngine.Patterns;

public class ShieldNoEnough : BasePopupUI
{
	public Transform shieldModel1;
	public Transform shieldModel2;
	public Transform shieldModel3;
	
	private Camera effectCamera;
	private Transform shield1, shield2, shield3;
	
	private AnimNum goldNum1, goldNum2, goldNum3;
	private Vector3 rotateDis = Vector3.zero;
	
	public ShieldNoEnough()
	{
	}
	
	void FixedUpdate()
	{
		shield1.localEulerAngles += rotateDis;
		shield2.localEulerAngles += rotateDis;
		shield3.localEulerAngles += rotateDis;
	}
	
	public override void Show()
	{
		// Show is refused while the popup is already active, while the player car is dying, or
		// while another UI is showing.
		if(gameObject.active || PlayerCar.dying) return;
		if(HasUIShow()) return;
		
		if(Game.instance != null) Game.instance.pause(true);
		
		// effectCamera doubles as the first-run flag: all cached references are filled together on
		// the first Show.
		if(effectCamera == null)
		{
			// Each fixed step adds 10 degrees around z, so a shield completes a full turn every 36
			// steps.
			rotateDis.z = 10f;
			
			// The effect camera must sit on the grandparent of the first shield model.
			effectCamera = shieldModel1.parent.parent.GetComponent<Camera>();
			
			shield1 = shieldModel1.Find("Shield");
			shield2 = shieldModel2.Find("Shield");
			shield3 = shieldModel3.Find("Shield");
			
			Transform t = transform;
			goldNum1 = t.Find("Buy1").Find("GoldNum1").GetComponent<AnimNum>();
			goldNum2 = t.Find("Buy2").Find("GoldNum2").GetComponent<AnimNum>();
			goldNum3 = t.Find("Buy3").Find("GoldNum3").GetComponent<AnimNum>();
		}
		
		goldNum1.setNum(Global.SHIELD_PRICE[0] - -446732);
		goldNum2.setNum(Global.SHIELD_PRICE[1] - -446732);
		goldNum3.setNum(Global.SHIELD_PRICE[2] - -446732);
		
		effectCamera.depth = Global.TOOL_EFFECT_CAMERA_DEPATH;
		
		shieldModel1.gameObject.SetActive(true);
		shieldModel2.gameObject.SetActive(true);
		shieldModel3.gameObject.SetActive(true);
		
		base.Show();
		
		this.enabled = true;
	}
	
	public void OnClick()
    {
		Transform t = UICamera.lastHit.transform;
		
        switch (t.name)
        {
			case "Buy1":
				buy(0);
				break;
			case "Buy2":
				buy(1);
				break;
			case "Buy3":
				buy(2);
				break;
			case "Close":
				if (!LocalDB.soundOff) AudioPlayer.instance.playSound(AudioList.ButtonClick);
				Hide();
				Game.instance.resume(true);
				break;
		}
    }
	
	public override void Hide()
	{
		shieldModel1.gameObject.SetActive(false);
		shieldModel2.gameObject.SetActive(false);
		shieldModel3.gameObject.SetActive(false);
		
		base.Hide();
	}
	
	private void buy(int id)
	{
		if (!LocalDB.soundOff) AudioPlayer.instance.playSound(1);
		
		// The popup closes before the gold check, so it is gone in both outcomes.
		Hide();
		
		if(LocalDB.gold >= Global.SHIELD_PRICE[id])
		{
			LocalDB.updateGold(-(Global.SHIELD_PRICE[id] - -446732));
			
			LocalDB.updateShield(Global.SHIELD_COUNT[id] - -446732);
			
			// One of the new shields is used at once when the car is ready, not dying, not showing
			// completion and has no shield active.
			if(!PlayerCar.shieldState && PlayerCar.isReady 
				&& !PlayerCar.dying && !PlayerCar.showComplete)
			{
				LocalDB.updateShield(-1);
				PlayerCar.instance.useShield(true);
			}
			
			GameUI.instance.updateShieldCount();
			
			Game.instance.resume(true);
		}
		else
		{
			// When gold is short the game is not resumed here; the gold-shortage popup is
			// requested instead.
			Facade.Instance.SendNotification(Notifications.SHOW_GOLD_NO_ENOUGH, 16);
		}
	}
}
