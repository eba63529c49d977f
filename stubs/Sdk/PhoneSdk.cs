// Stand-in for the phone side that Facade hands on to: the carrier billing SDK and the ad network.
// There is no phone here, so every purchase ends unpaid and ads only print.
using System;

public static class PhoneSdk
{
	private static bool paysForTest = false;

	/// <summary>
	/// Only a test's own call makes billing pay; nothing in the game or the host calls this.
	/// </summary>
	public static void payForTest(bool pays)
	{
		paysForTest = pays;
	}

	/// <summary>
	/// Ends the purchase at once through FacadeListener: the failure event for that billing id,
	/// unless a test has set billing to pay.
	/// </summary>
	public static void pay(int billingId, string billingCode)
	{
		Console.WriteLine("Billing " + billingId + " (code " + billingCode + "): " + (paysForTest ? "paid" : "not paid"));
		if (paysForTest)
			FacadeListener.paymentSucceeded(billingId, billingCode);
		else
			FacadeListener.paymentFailed(billingId, billingCode);
	}

	public static void showInterstitial(string position)
	{
		Console.WriteLine("Ad: interstitial at " + position);
	}
}
