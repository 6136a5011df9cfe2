/*
 * Opens the boost-slot popup and the robot upgrade popup directly, without loading a scene. It
 * drives them through their own buttons and the purchase popup's two buttons, checking messages,
 * events, pack counts and coins. The constructor gives each test a new PlayerPrefs folder and a
 * guest logged in to a new local server, which supplies the 1000 coins.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The boost and robot-upgrade popups, worked through their own buttons and the purchase popup's.
[Collection("Game")]
public class PopupsTests
{
	public PopupsTests()
	{
		EngineLoop.Reset();
		PlayerPrefs.UseFolder(Path.Combine(Path.GetTempPath(), "popups-" + Guid.NewGuid()));
		bool loggedIn = false;
		PlayblazerManager.BASE_URL = new PlayblazerServer.Server().Start();
		PlayblazerManager.GetInstance().GuestLogin("popups-" + Guid.NewGuid(), "ambush", () => loggedIn = true, null);
		Assert.True(EngineLoop.RunUntil(() => loggedIn));		// 1000 coins
	}

	/// <summary>
	/// Walks down one child name at a time from root, taps the button found last, and runs one
	/// frame so the tap's handler takes effect before the caller checks.
	/// </summary>
	static void Tap(Transform root, params string[] names)
	{
		foreach (string name in names)
			root = Utility.FindTransform(root, name);
		root.GetComponent<UIButton>().Tap();
		EngineLoop.Step();
	}

	static Transform PurchasePopUp()
	{
		// Fails the test if the purchase popup is not showing before its children are read.
		Assert.True(PurchasePopUpController.isOnScreen());
		return GameObject.Find("purchase_popup").transform;
	}

	static string PurchasePopUpMessage()
	{
		return PurchasePopUp().Find("message_text").GetComponent<SpriteText>().Text;
	}

	[Fact]
	public void ABoughtBoostIsEquippedInAFreeSlotTheCrossUnequipsItAndALockedSlotIsOffered()
	{
		EquipBuffController.Init();
		EngineLoop.Step();
		EquipBuffController.Show();
		Transform popup = GameObject.Find("equipBuffPopUp").transform;

		Tap(popup, "buff_slot_1", "unlock_slot");
		Assert.Equal("Pay 100 coins to unlock this boost slot.", PurchasePopUpMessage());
		// In the purchase popup, button_2 confirms and button_1 declines, as the last step of this
		// test shows.
		Tap(PurchasePopUp(), "button_2");
		Assert.True(EngineLoop.RunUntil(() => InAppEventListener.IsProductPurchased("buff_slot_1")));

		int[] equipped = null;
		// Clones the slot array, so the check sees it as it was when the event fired.
		Action<int[]> updated = e => equipped = (int[])e.Clone();
		EquipBuffController.EquippedBuffsUpdated += updated;
		try
		{
			Tap(Utility.FindTransform(popup, "scroll_list").GetComponent<UIScrollList>().GetItem((int)Buff.BuffType.SHIELD).transform, "buy_buff");
			Assert.Equal("Pay 50 coins to get this boost equipped.", PurchasePopUpMessage());
			Tap(PurchasePopUp(), "button_2");
			Assert.True(EngineLoop.RunUntil(() => equipped != null));
			// The shield goes into the first slot; -1 marks an empty slot.
			Assert.Equal(new[] { (int)Buff.BuffType.SHIELD, -1, -1 }, equipped);
			// 1000 coins, less 100 for the slot and 50 for the shield, leave 850.
			Assert.Equal(850, PlayblazerManager.GetWalletSteelCoins());

			Tap(popup, "buff_slot_1", "buff", "cross");
			Assert.Equal(new[] { -1, -1, -1 }, equipped);
			// Once unequipped, the shield goes back to EQUIP rather than BUY.
			Assert.Equal(Buff.BuffState.EQUIP, new Buff(Buff.BuffType.SHIELD).state);
		}
		finally
		{
			// The event is static, so the handler is removed even on failure, which keeps it out
			// of later tests.
			EquipBuffController.EquippedBuffsUpdated -= updated;
		}

		Tap(popup, "buff_slot_2", "unlock_slot");
		Assert.Equal("Pay 250 coins to unlock this boost slot.", PurchasePopUpMessage());
		Tap(PurchasePopUp(), "button_1");
		Assert.False(PurchasePopUpController.isOnScreen());
		Assert.False(InAppEventListener.IsProductPurchased("buff_slot_2"));
	}

	[Fact]
	public void AnArmorUpgradeUsesOnePackRaisesTheNewStatsAndStopsAtTheCapacityLeft()
	{
		AsyncGlobals.ARMOR_BUFF_COUNT = 5;
		UpgradeRobotController.Init();
		EngineLoop.Step();
		APS upgraded = null;
		// Rebuilds the stats from their encoded string, so later upgrades do not change the
		// captured value.
		Action<APS, string> onUpgraded = (aps, robot) => upgraded = new APS(aps.GetEncodeAPS());
		UpgradeRobotController.UpgradedAPS += onUpgraded;
		try
		{
			// Armor 8 with 2 points of capacity left, and five armor packs.
			UpgradeRobotController.Show(new APS(8, 8, 8, 2), "ambush", "ambush");
			Transform popup = GameObject.Find("upgradePopUp").transform;

			Tap(popup, "armor", "selection", "upgrade_button");
			// One tap moves one capacity point into armor and spends one pack.
			Assert.Equal("9,8,8,1", upgraded.GetEncodeAPS());
			Assert.Equal(4, AsyncGlobals.ARMOR_BUFF_COUNT);

			Tap(popup, "armor", "selection", "upgrade_button");
			Tap(popup, "armor", "selection", "upgrade_button");
			// The second tap uses the last capacity point; the third finds none, spends no pack
			// and shows the capacity message.
			Assert.Equal("10,8,8,0", upgraded.GetEncodeAPS());
			Assert.Equal(3, AsyncGlobals.ARMOR_BUFF_COUNT);
			Assert.Equal("No capacity left. Robot has reached it's highest capacity!!", PurchasePopUpMessage());
		}
		finally
		{
			UpgradeRobotController.UpgradedAPS -= onUpgraded;
		}
	}

	[Fact]
	public void AskingForMorePacksWithTooFewCoinsOffersTheStore()
	{
		// Too few coins for a pack, and no armor packs, so the add-more button must try to sell
		// some.
		PlayblazerManager.userProfile.currency = 50;
		AsyncGlobals.ARMOR_BUFF_COUNT = 0;
		UpgradeRobotController.Init();
		EngineLoop.Step();
		UpgradeRobotController.Show(new APS(8, 8, 8, 2), "ambush", "ambush");

		Tap(GameObject.Find("upgradePopUp").transform, "armor_button", "armor_count", "add_more");
		Assert.Equal("Get more coins?", PurchasePopUpMessage());
		Tap(PurchasePopUp(), "button_2");
		// Accepting closes the upgrade popup and asks for Loading with the store next, scrolled to
		// the product named in ProductToScroll.
		Assert.False(UpgradeRobotController.isOnScreen());
		Assert.Equal("bank.pack.31", AsyncGlobals.ProductToScroll);
		Assert.Equal("store", Globals.nextLevelToLoad);
		Assert.Contains("Loading", EngineLoop.ScenesAsked);
	}
}
