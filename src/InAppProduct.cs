/*
 * Holds one parsed catalogue line, with every number kept as text. SetPurchased stores ownership
 * in PlayerPrefs under "inapp_" plus the id, which IsProductPurchased reads.
 */
using UnityEngine;

// one line of the product catalogue (AsyncMultiplayer/data/inapp_products.txt)
public class InAppProduct
{
	public string productPurchaseID;
	public InAppProductSection section;
	public PurchaseType purchaseType;
	public string cost;
	public string quantity;
	public string currency;
	public bool bIsReadyForPurchase;
	public bool bIsOnDiscount;

	public void SetPurchased(bool purchased)
	{
		PlayerPrefs.SetInt("inapp_" + productPurchaseID, purchased ? 1 : 0);
	}
}
