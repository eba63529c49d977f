// Stand-in for the phone side's callback bridge: the native billing SDK reports each purchase's end
// here, with the billing id and the SDK's data.
using System;

public static class FacadeListener
{
	public static event Action<int, string> OnPaymentSuccessEvent;
	public static event Action<int, string> OnPaymentCancelEvent;
	public static event Action<int, string> OnPaymentFailureEvent;
	public static event Action<int, string> OnPaymentTimesOutEvent;

	internal static void paymentSucceeded(int billingId, string data)
	{
		if (OnPaymentSuccessEvent != null)
			OnPaymentSuccessEvent(billingId, data);
	}

	internal static void paymentFailed(int billingId, string data)
	{
		if (OnPaymentFailureEvent != null)
			OnPaymentFailureEvent(billingId, data);
	}
}
