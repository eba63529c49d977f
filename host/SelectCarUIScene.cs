using UnityEngine;

public static partial class Scenes
{
	static void selectCar()
	{
		audio(typeof(Global.SelectCarSound), typeof(Global.SelectCarMusic));
		SelectCar screen = new GameObject("SelectCar").AddComponent<SelectCar>();
		screen.carPort = carPort();
		screen.carPoint = new GameObject("CarPoint").transform;
		screen.weaponPoint = new GameObject("WeaponPoint").transform;
		screen.weaponPoint.position = new Vector3(3, 1, -2);
		screen.weaponPoint.eulerAngles = new Vector3(0, 30, 0);
		// The price labels of cars 1..4 under BuyCar/Text and the five life icons, taken by index.
		Transform[] prices = row(screen.transform.Find("CarUI/BuyCar/Text"), "Car", 1, 4);
		for (int i = 0; i < prices.Length; i++)
			prices[i].gameObject.AddComponent<UILabel>().text = (Global.CAR_GOLD_PRICE[i + 1] - LocalDB.SALT).ToString();
		row(screen.transform.Find("CarUI/Life/LifeIcon"), "Life", 1, 5);
		Transform popup = popups("Loading", "EndLoading", "GoldBuy", "GoldNotEnough", "Lottery", "VIP", "GiftBag");
		lottery(popup, popup.Find("VIP"), popup.Find("GoldNotEnough"));
		row(popup.Find("GiftBag/Gifts"), "GiftBag", 0, 4);
	}

	/// <summary>
	/// The turntable with the six garage cars, each dropping in (Down) and rocking (Shake); the last
	/// car's body has the material that is tinted black while it is locked.
	/// </summary>
	static Transform carPort()
	{
		Transform port = new GameObject("CarPort").transform;
		port.gameObject.AddComponent<AutoRotate>();
		foreach (Transform car in row(port.Find("Cars"), "Car_", 1, 6))
		{
			Animation anim = car.gameObject.AddComponent<Animation>();
			anim.playAutomatically = false;
			anim.AddClip(new AnimationClip(), Global.CAR_ANIM.Down.ToString());
			anim.AddClip(new AnimationClip { loop = true }, Global.CAR_ANIM.Shake.ToString());
		}
		port.Find("Cars/Car_6/Body").gameObject.AddComponent<MeshRenderer>();
		return port;
	}
}
