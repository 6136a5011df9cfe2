// Stands in for the platform's in-app billing store (Google Play / App Store), to which InAppEventListener
// sends every real-money purchase. It answers each one as NOT paid; only a test's own code may set AnswerPaidForTest.
using System;
using UnityEngine;

public static class BillingStore
{
	public static bool AnswerPaidForTest = false;

	public static void Purchase(string productId, Action<bool> onPaid)
	{
		Debug.Log("BillingStore Purchase " + productId + (AnswerPaidForTest ? " paid" : " not paid"));
		onPaid(AnswerPaidForTest);
	}
}
