/*
 * Runs purchases and holds the store's catalogue. BuyInAppProduct records the product as pending,
 * then either hands a cash product to BillingStore or debits steel coins from the server wallet
 * after checking the balance. Both paths end in OnPurchaseDone, which reads the pending id, grants
 * the product and raises purchaseSuccessfull, or in OnPurchaseFailed, which raises purchaseFailed
 * with that id. The catalogue is parsed once from its text file and kept in a static list.
 * Ownership is stored in PlayerPrefs under "inapp_" plus the product id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The store: the product catalogue, what was bought, and the purchases (steel coins through the server wallet, cash through the billing store)
public class InAppEventListener : MonoBehaviour
{
	public static event Action<string> purchaseSuccessfull;
	public static event Action<string> purchaseFailed;

	private static InAppEventListener instance = null;
	private static List<InAppProduct> products = null;

	private string pendingProductId = null;

	public static InAppEventListener GetInstance()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("InAppEventListener");
			instance = go.AddComponent<InAppEventListener>();
			DontDestroyOnLoad(go);
		}
		return instance;
	}

	public void BuyInAppProduct(string productId)
	{
		if (Debug.isDebugBuild) Debug.Log("InAppEventListener BuyInAppProduct " + productId);

		InAppProduct product = GetProductInfo(productId);
		// The result callbacks below carry no product id; they read this one.
		pendingProductId = productId;

		if (product.purchaseType == PurchaseType.CASH)
		{
			BillingStore.Purchase(productId, OnBillingResult);
			return;
		}

		int cost = Convert.ToInt32(product.cost);
		// Checked against PlayblazerManager's wallet balance before any request. For example, a
		// cost of 50 with 40 coins shows the pop-up and reports failure without contacting the
		// server.
		if (PlayblazerManager.GetWalletSteelCoins() < cost)
		{
			AsyncGlobals.ProductToScroll = productId;		// the popup's YES goes to the bank for it
			PurchasePopUpController.Show(PurchasePopUpController.DisplayMode.WITH_YES_NO_BUTTONS, "You need " + cost + " coins\nGet more coins?");
			OnPurchaseFailed(null);
			return;
		}

		Hashtable data = new Hashtable();
		data.Add("amount", cost);
		new PB_Request(PlayblazerRequest.PB_DEBIT_WALLET_CURRENCY, data, OnWalletDebited, OnPurchaseFailed, true);
	}

	void OnBillingResult(bool paid)
	{
		if (paid)
		{
			OnPurchaseDone();
		}
		else
		{
			OnPurchaseFailed(null);
		}
	}

	void OnWalletDebited(object result)
	{
		// The server's reply carries the new balance under "currency", which replaces the local
		// balance before the product is granted.
		PlayblazerManager.SetWalletCurrency(Convert.ToSingle(((Hashtable)result)["currency"]));
		OnPurchaseDone();
	}

	void OnPurchaseDone()
	{
		string productId = pendingProductId;
		InAppProduct product = GetProductInfo(productId);
		UnlockPurchase(product);
		// After a robot purchase, the whole unlocked mask is rebuilt from PlayerPrefs and sent to
		// the profile.
		if (product.section == InAppProductSection.ROBOTS) PlayblazerManager.GetInstance().SetUserRobotsUnlocked(GetRobotsUnlocked());
		if (purchaseSuccessfull != null) purchaseSuccessfull(productId);
	}

	void OnPurchaseFailed(object error)
	{
		if (Debug.isDebugBuild) Debug.Log("InAppEventListener purchase failed " + pendingProductId);
		if (purchaseFailed != null) purchaseFailed(pendingProductId);
	}

	// gives what the product holds; boosts are equipped by EquipBuffController on purchaseSuccessfull
	public static void UnlockPurchase(InAppProduct product)
	{
		int quantity = Convert.ToInt32(product.quantity);
		switch (product.productPurchaseID)
		{
		case "armor_pack":
			AsyncGlobals.AddBuff(APS.PARAMS.ARMOR, quantity);
			break;
		case "power_pack":
			AsyncGlobals.AddBuff(APS.PARAMS.POWER, quantity);
			break;
		case "speed_pack":
			AsyncGlobals.AddBuff(APS.PARAMS.SPEED, quantity);
			break;
		case "powercore_pack_6":
			PlayblazerManager.GetInstance().SetUserEnergy(quantity);
			break;
		default:
			// Products with no matching case are handled by section. Bank packs credit the
			// quantity as coins, boosts get nothing here, and every other section is marked
			// purchased in PlayerPrefs.
			if (product.section == InAppProductSection.BANK_PACKS)
			{
				PlayblazerManager.GetInstance().CreditWalletCurrency(quantity);
			}
			else if (product.section != InAppProductSection.BOOSTS)
			{
				product.SetPurchased(true);		// robots, BYOR, gallery, boost slots
			}
			break;
		}
	}

	public static List<InAppProduct> GetAllProducts()
	{
		if (products == null)
		{
			products = new List<InAppProduct>();
			TextAsset catalogue = (TextAsset)AssetBundles.LoadResource("AsyncMultiplayer/data/inapp_products.txt", AssetBundles.abMenuPrefabs);
			foreach (string line in catalogue.text.Split('\n'))
			{
				// Comment lines and blank lines are skipped. Every other line needs at least eight
				// comma-separated fields in this order: id, section, purchase type, cost,
				// quantity, currency, ready flag, discount flag. The section and purchase type
				// must be enum names.
				if (line.StartsWith("#") || line.Trim() == string.Empty)
					continue;

				string[] values = line.Trim().Split(',');
				InAppProduct product = new InAppProduct();
				product.productPurchaseID = values[0];
				product.section = (InAppProductSection)Enum.Parse(typeof(InAppProductSection), values[1]);
				product.purchaseType = (PurchaseType)Enum.Parse(typeof(PurchaseType), values[2]);
				product.cost = values[3];
				product.quantity = values[4];
				product.currency = values[5];
				product.bIsReadyForPurchase = values[6] == "1";
				product.bIsOnDiscount = values[7] == "1";
				products.Add(product);
			}
		}
		return products;
	}

	public static InAppProduct GetProductInfo(string productId)
	{
		return GetAllProducts().Find(p => p.productPurchaseID == productId);
	}

	public static InAppProduct[] GetProductInfo(InAppProductSection section)
	{
		return GetAllProducts().FindAll(p => p.section == section).ToArray();
	}

	public static string GetCostOfProduct(string productId)
	{
		return GetProductInfo(productId).cost;
	}

	public static bool IsProductPurchased(string productId)
	{
		return PlayerPrefs.GetInt("inapp_" + productId, 0) == 1;
	}

	public static bool IsFeatureUnlocked(InAppFeatures feature)
	{
		return IsProductPurchased(feature == InAppFeatures.BYOR ? "byor" : "gallery_unlock");
	}

	// Ambush is the starter robot, owned from the first run
	public static bool IsRobotUnlocked(InAppRobots robot)
	{
		// A robot's product id is its enum name in lower case, e.g. AQUABOT is bought as
		// "aquabot".
		return robot == InAppRobots.AMBUSH || IsProductPurchased(robot.ToString().ToLower());
	}

	public static int GetRobotsUnlocked()
	{
		int robots = 0;
		foreach (InAppRobots robot in Enum.GetValues(typeof(InAppRobots)))
		{
			if (IsRobotUnlocked(robot))
				robots |= (int)robot;
		}
		return robots;
	}

	public static int GetNumberOfRobotsUnlocked(int robotsUnlocked)
	{
		int count = 0;
		// Each step clears the lowest set bit, so the loop counts set bits. For example, 11
		// (binary 1011) becomes 10, then 8, then 0, which counts 3.
		for (; robotsUnlocked != 0; robotsUnlocked &= robotsUnlocked - 1)
			count++;
		return count;
	}

	// the last robot the store offers
	public static InAppRobots GetMaxRobotAllowed()
	{
		InAppRobots max = InAppRobots.NONE;
		foreach (InAppProduct product in GetProductInfo(InAppProductSection.ROBOTS))
		{
			InAppRobots robot = AsyncRobotInfo.GetRobotId(product.productPurchaseID);
			// Compares enum values, which grow with each robot's bit, so the highest ready robot
			// wins. If no robot is ready, the result stays NONE.
			if (product.bIsReadyForPurchase && robot > max)
				max = robot;
		}
		return max;
	}

	public static int GetMaxRobotCount()
	{
		return Array.FindAll(GetProductInfo(InAppProductSection.ROBOTS), p => p.bIsReadyForPurchase).Length;
	}
}
