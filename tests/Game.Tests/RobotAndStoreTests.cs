/*
 * Plays a new player through the robot list, the upgrade popup from a robot row and from the
 * versus screen, the power core panel, the store, BYOR, the gallery and sparring. Each test checks
 * shown text, the scene asked for next, the globals that scene reads, and the coins kept on the
 * server after a restart. NewPlayer builds each player on a new server with the stat and pack
 * caches cleared. GiveCoins credits the server and restarts, so the home screen shows the new
 * balance.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// Robots, the starter robot, upgrades, power cores, the store, BYOR, the gallery, practice.
[Collection("Game")]
public class RobotAndStoreTests
{
	const string Home = "AsyncMultiplayer/PlayerHomeScreen/";

	static string NewPlayer(string name)
	{
		TestGame.NewServer();
		// Left false; the power-core test then expects the paid refill to fail and raise
		// purchaseFailed.
		BillingStore.AnswerPaidForTest = false;
		// a fresh install: the robots' stats and the upgrade packs are read again from its own prefs
		AsyncGlobals.robotAPSData = null;
		AsyncGlobals.ARMOR_BUFF_COUNT = 1;
		AsyncGlobals.POWER_BUFF_COUNT = 0;
		AsyncGlobals.SPEED_BUFF_COUNT = 0;
		string device = name + "-" + Guid.NewGuid();
		TestGame.Start(device);
		return device;
	}

	// gives the player coins on the server, then starts again so that the home screen reads them
	static void GiveCoins(string device, float amount)
	{
		PlayblazerManager.GetInstance().CreditWalletCurrency(amount);
		// Lets the credit request finish before the restart reads the profile.
		Program.Settle(1);
		TestGame.Start(device);
	}

	/// <summary>
	/// The scene most recently asked for.
	/// </summary>
	static string LastScene() { return EngineLoop.ScenesAsked.Last(); }

	[Fact]
	public void AStarterRobotIsClaimedOnceThenSelectedAndKeptOnTheServer()
	{
		string device = NewPlayer("robots");
		// A new player's robot button first offers the free starter robot.
		TestGame.Tap("select_pc_button");
		Assert.Contains("panel free_robot_selection_panel", TestGame.Shown());

		TestGame.Tap("select_aquabot");
		TestGame.Tap("free_robot_selection_panel/next_button");
		string shown = TestGame.Shown();
		Assert.DoesNotContain("panel free_robot_selection_panel", shown);
		Assert.Contains("Aquabot/select_button_text: SELECT", shown);

		// A claimed robot shows SELECT and must still be selected to become the home robot.
		TestGame.Tap("Aquabot_select_button");
		Assert.Contains("home_panel/robot_name: Aquabot", TestGame.Shown());
		TestGame.Tap("FTUE_NARRATOR_ROBOT_SELECTED");
		TestGame.Tap("FTUE_NARRATOR_WELCOME");
		EngineLoop.PressKey(KeyCode.Escape);
		Program.Settle(1);
		// Once the narrator bubbles are dismissed, Escape brings up the status panel.
		Assert.Contains("panel current_status_right_panel", TestGame.Shown());

		TestGame.Start(device);
		// The server keeps the starter robot as a bit beside the default one, and the free choice
		// is not offered again.
		Assert.Equal((int)(InAppRobots.AMBUSH | InAppRobots.AQUABOT), PlayblazerManager.userProfile.robotsUnlocked);
		Assert.Contains("home_panel/robot_name: Aquabot", TestGame.Shown());
		TestGame.Tap("select_pc_button");
		Assert.DoesNotContain("panel free_robot_selection_panel", TestGame.Shown());
	}

	[Fact]
	public void ARobotIsBoughtWithSteelCoinsAndSelected()
	{
		string device = NewPlayer("buy");
		// 1000 starting coins plus 1000 given make 2000.
		GiveCoins(device, 1000);
		TestGame.Tap("select_pc_button");
		TestGame.Tap("free_robot_selection_panel/next_button");

		TestGame.Tap("Aquabot_buy_button");
		string shown = TestGame.Shown();
		Assert.DoesNotContain("Aquabot_buy_button", shown);
		Assert.Contains("Aquabot_upgrade_button", shown);
		// Aquabot costs 1500, which leaves 500, and its buy button becomes an upgrade button.
		Assert.Contains("player_character_panel/currency_text: 500\n", shown);
		Assert.Contains("home_panel/robot_name: Aquabot", shown);

		TestGame.Start(device);
		Assert.Equal(500, PlayblazerManager.GetWalletSteelCoins());
		Assert.True(InAppEventListener.IsRobotUnlocked(InAppRobots.AQUABOT));
		Assert.Equal((int)(InAppRobots.AMBUSH | InAppRobots.BLUEBOT | InAppRobots.AQUABOT), PlayblazerManager.userProfile.robotsUnlocked);
	}

	[Fact]
	public void ARobotDearerThanTheWalletOffersTheBankTabOfTheStore()
	{
		string device = NewPlayer("dear");
		TestGame.Tap("select_pc_button");
		TestGame.Tap("Bluebot_buy_button");
		// The new player's 1000 coins are too few, so the purchase popup offers the store instead.
		Assert.Contains("purchase_popup/message_text: You need 1500 coins", TestGame.Shown());

		// Here button_1 goes to the store's bank tab through the Loading scene.
		TestGame.Tap("purchase_popup/button_1");
		Assert.Equal("Loading", LastScene());
		Assert.Equal("store", Globals.nextLevelToLoad);
		Assert.Equal(eStoreTab.BANK, Globals.gStoreTabSelected);

		TestGame.Start(device);
		// Nothing was charged, and the robot stays locked.
		Assert.Equal(1000, PlayblazerManager.GetWalletSteelCoins());
		Assert.False(InAppEventListener.IsRobotUnlocked(InAppRobots.BLUEBOT));
	}

	[Fact]
	public void UnlockOnNewNoisyBoyOpensTheAchievements()
	{
		NewPlayer("unlock");
		TestGame.Tap("select_pc_button");
		TestGame.Tap("free_robot_selection_panel/next_button");
		// This robot's button reads UNLOCK and leads to the achievements panel instead of a coin
		// purchase.
		Assert.Contains("Newnoisyboy/buy_button_text: UNLOCK", TestGame.Shown());

		TestGame.Tap("Newnoisyboy_buy_button");
		Assert.Contains("panel achievement_panel", TestGame.Shown());
	}

	[Fact]
	public void AnUpgradeFromARobotRowBuysAPackWhenOutAndRaisesTheStat()
	{
		string device = NewPlayer("upgrade");
		TestGame.Tap("select_pc_button");
		TestGame.Tap("free_robot_selection_panel/next_button");
		TestGame.Tap("Ambush_upgrade_button");
		TestGame.Tap("upgradePopUp/power_button");
		TestGame.Tap("power/selection/upgrade_button");
		// The player has no power packs, so the upgrade offers a refill of 5 for 100 coins.
		Assert.Contains("Instant refill will give you 5 Power Pack for 100 coins.", TestGame.Shown());

		TestGame.Tap("purchase_popup/button_2");
		Assert.Contains("upgradePopUp/power_button/power_count: [x5]", TestGame.Shown());
		TestGame.Tap("power/selection/upgrade_button");
		// Power rises from 8 to 9; the first number is the bar's fill.
		Assert.Contains("upgradePopUp/power: 0.3 9", TestGame.Shown());

		TestGame.Tap("upgradePopUp/popup_bg/back_button");
		string shown = TestGame.Shown();
		Assert.DoesNotContain("upgradePopUp", shown);
		Assert.Contains("home_panel/power: 0.3 9", shown);
		// Closing the popup refreshes the home panel and the robot row, where capacity went from
		// 30 to 29.
		Assert.Contains("Ambush/capacity_left: Capacity Left 29", shown);

		TestGame.Start(device);
		// 1000 less the 100 for the refill.
		Assert.Equal(900, PlayblazerManager.GetWalletSteelCoins());
	}

	[Fact]
	public void AnUpgradeFromTheVsScreenRefreshesThePlayersBars()
	{
		// The first player gives the quick match an opponent; the second start is the player
		// checked.
		NewPlayer("opponent");
		TestGame.Start("vs-" + Guid.NewGuid());
		TestGame.Tap("quick_match_button");
		Assert.Contains("vsloading_panel/player1/armor: 0.27 8", TestGame.Shown());

		TestGame.Tap("upgradeBtn");
		TestGame.Tap("armor/selection/upgrade_button");
		TestGame.Tap("upgradePopUp/popup_bg/back_button");
		string shown = TestGame.Shown();
		// Armor rises from 8 to 9 using the armor pack NewPlayer set, and the versus bars and
		// capacity text update without leaving the screen.
		Assert.Contains("vsloading_panel/player1/armor: 0.3 9", shown);
		Assert.Contains("vsloading_panel/player1/capacity_left_text: Capacity Left 29", shown);
	}

	[Fact]
	public void ThePowerCorePanelRefusedRefillLoginAndVideoPromptsAndTheRegenTimer()
	{
		string device = NewPlayer("cores");
		string failed = null;
		Action<string> onFailed = id => failed = id;
		TestGame.Tap("core_add_more");
		string shown = TestGame.Shown();
		// A new player has all 5 cores, shown with three digits.
		Assert.Contains("powercore_panel/required_coins_text: Clicking Add Cores will give you 6 Power Cores for $0.99!", shown);
		Assert.Contains("powercore_panel/power_cores_cnt: 005", shown);

		InAppEventListener.purchaseFailed += onFailed;
		// The handler is attached only around the tap and removed in finally, since the event is
		// static.
		try { TestGame.Tap("instant_refill_button"); }
		finally { InAppEventListener.purchaseFailed -= onFailed; }
		// The 6-core pack the panel offers is the purchase that failed.
		Assert.Equal("powercore_pack_6", failed);

		TestGame.Tap("ask_friends_button");
		// Ask friends needs Facebook, so a guest gets a login prompt.
		Assert.Contains("purchase_popup/message_text: Login with Facebook to use this feature.", TestGame.Shown());
		TestGame.Tap("purchase_popup/button_1");
		TestGame.Tap("free_powercores_button");
		Assert.Contains("purchase_popup/message_text: Video is not available", TestGame.Shown());
		TestGame.Tap("purchase_popup/button_1");
		TestGame.Tap("powercore_panel/back_button");
		Assert.DoesNotContain("panel powercore_panel", TestGame.Shown());

		// Spends one core on the server, so the restart reads 4.
		PlayblazerManager.GetInstance().SetUserEnergy(-1);
		Program.Settle(1);
		TestGame.Start(device);
		Assert.Equal(4f, PlayblazerManager.userProfile.hp);
		TestGame.Tap("refresh_powercores");
		// With a core missing, the refresh shows the regen countdown.
		Assert.Matches(@"home_panel/power_cores_regen_timer: \d\d:\d\d", TestGame.Shown());
		UnityEngine.Object.FindObjectOfType<PlayerHomeScreen>().GetRegenTimer(null);	// a refresh that no button asked for
		Program.Settle(1);
		// The unrequested refresh must leave the core count unchanged.
		Assert.Equal(4f, PlayblazerManager.userProfile.hp);
	}

	[Fact]
	public void TheStoreIsAskedForWithTheRobotTabFromTheMenuAndTheBankTabFromTheCoins()
	{
		string device = NewPlayer("store");
		// The menu's store entry asks for Loading with the store next and the robot tab selected.
		TestGame.Tap("store");
		Assert.Equal("Loading", LastScene());
		Assert.Equal("store", Globals.nextLevelToLoad);
		Assert.Equal(eStoreTab.ROBOT, Globals.gStoreTabSelected);

		TestGame.Start(device);
		// The coins' add_more button goes through a GO TO STORE prompt to the bank tab.
		TestGame.Tap("add_more");
		Assert.Contains("popup_header_text: GO TO STORE", TestGame.Shown());
		TestGame.Tap("yes_button");
		Assert.Equal("Loading", LastScene());
		Assert.Equal("store", Globals.nextLevelToLoad);
		Assert.Equal(eStoreTab.BANK, Globals.gStoreTabSelected);
	}

	[Fact]
	public void BYORTooDearOffersTheStoreThenBoughtWithCoinsItOpens()
	{
		string device = NewPlayer("byor");
		TestGame.Tap("byor_button");
		Assert.Contains("byor_gallery_purchase/money_text: 2000", TestGame.Shown());
		TestGame.Tap("purchase_byor_image");
		// BYOR costs 2000 coins, and the new player has 1000.
		Assert.Contains("You need 2000 coins to unlock BYOR", TestGame.Shown());
		TestGame.Tap("purchase_popup/button_1");
		Assert.Equal("Loading", LastScene());
		Assert.Equal("store", Globals.nextLevelToLoad);
		Assert.Equal("bank.pack.31", AsyncGlobals.ProductToScroll);

		GiveCoins(device, 1000);
		TestGame.Tap("byor_button");
		// With 2000 coins the image buys BYOR; the button then asks for customizeRobot through
		// LD_Loading.
		TestGame.Tap("purchase_byor_image");
		Assert.True(InAppEventListener.IsFeatureUnlocked(InAppFeatures.BYOR));
		TestGame.Tap("byor_button");
		Assert.Equal("LD_Loading", LastScene());
		Assert.Equal("customizeRobot", Globals.nextLevelToLoad);

		TestGame.Start(device);
		// All 2000 coins were spent.
		Assert.Equal(0, PlayblazerManager.GetWalletSteelCoins());
	}

	[Fact]
	public void TheGalleryUnlockIsBoughtWithCoinsThenTheGalleryOpens()
	{
		string device = NewPlayer("gallery");
		// Debits 600 of the starting 1000, leaving 400, which is below the gallery's price of 500.
		TestGame.Request(PlayblazerRequest.PB_DEBIT_WALLET_CURRENCY, new System.Collections.Hashtable { { "amount", 600 } });
		TestGame.Start(device);
		TestGame.Tap("gallery");
		string shown = TestGame.Shown();
		// The gallery button shows the gallery purchase image, not the BYOR one.
		Assert.Contains("byor_gallery_purchase/purchase_gallery_image", shown);
		Assert.DoesNotContain("purchase_byor_image", shown);
		TestGame.Tap("purchase_gallery_image");
		Assert.Contains("purchase_popup/message_text: You need 500 coins", TestGame.Shown());
		TestGame.Tap("purchase_popup/button_1");
		Assert.Equal("Loading", LastScene());
		Assert.Equal(eStoreTab.BANK, Globals.gStoreTabSelected);

		// 400 plus 600 makes 1000; the unlock spends 500, leaving the 500 checked after the
		// restart.
		GiveCoins(device, 600);
		TestGame.Tap("gallery");
		TestGame.Tap("purchase_gallery_image");
		TestGame.Tap("gallery");
		Assert.Equal("LD_Loading", LastScene());
		Assert.Equal("Gallery", Globals.nextLevelToLoad);

		TestGame.Start(device);
		Assert.Equal(500, PlayblazerManager.GetWalletSteelCoins());
	}

	[Fact]
	public void SparringLoadsTheArenaWithAnAIOpponentAndSpendsNoPowerCore()
	{
		NewPlayer("sparring");
		TestGame.Tap("practice_button");
		Assert.Contains("difficulty_selection_panel/hard_btn", TestGame.Shown());

		TestGame.Tap("hard_btn");
		Assert.Equal("Loading", LastScene());
		// Hard sparring asks for the arena through Loading and sets the mode, the difficulty and
		// an opponent robot.
		Assert.Equal("panaromic_center", Globals.nextLevelToLoad);
		Assert.Equal(eGameMode.FreeSparring, Globals.gGameMode);
		Assert.Equal("hard", Globals.difficultyLevel);
		Assert.False(string.IsNullOrEmpty(Globals.opponentRobot));
		// Sparring spends no power core, so the count is still 5.
		Assert.Equal(5f, PlayblazerManager.userProfile.hp);
	}

	[Fact]
	public void InACommaDecimalLocaleSparringReadsTheRobotsDecimalFactors()
	{
		NewPlayer("sparring");
		// Writes factors with a decimal point into the cached stats.
		AsyncGlobals.robotAPSData["ambush"] = "Ambush,8,8,8,30,1.5,0.75";
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The thread's culture is switched only around the taps and restored in finally, since the
		// other tests run under it.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			TestGame.Tap("practice_button");
			TestGame.Tap("hard_btn");
		}
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal("Loading", LastScene());
		// The factors parse as 1.5 and 0.75 even though de-DE writes decimals with a comma.
		Assert.Equal(1.5f, Globals.userAttackFactor);
		Assert.Equal(0.75f, Globals.userDefendFactor);
	}
}
