/*
 * Checks products paid in steel coins from the server wallet, a cash product refused by the
 * billing store, and mission progress and rewards. The constructor resets the engine, gives each
 * test a fresh PlayerPrefs folder, makes billing refuse, and hooks the purchase events into bought
 * and failed, which Dispose unhooks. LogIn creates a guest on a new server holding 1000 coins:
 * gallery_unlock takes 500 of them, while aquabot costs more and leaves the wallet untouched.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The store (steel-coin purchases through the server wallet, cash purchases through the billing stand-in) and the missions.
[Collection("Game")]
public class StoreAndMissionsTests : IDisposable
{
	/// <summary>
	/// Hold the last product id reported by each purchase event; null means no event yet.
	/// </summary>
	string bought, failed;

	public StoreAndMissionsTests()
	{
		EngineLoop.Reset();
		PlayerPrefs.UseFolder(Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid()));
		BillingStore.AnswerPaidForTest = false;
		InAppEventListener.purchaseSuccessfull += OnBought;
		InAppEventListener.purchaseFailed += OnFailed;
	}

	public void Dispose()
	{
		// The events are static, so unhooking stops this instance's handlers from running in later
		// tests.
		InAppEventListener.purchaseSuccessfull -= OnBought;
		InAppEventListener.purchaseFailed -= OnFailed;
	}

	void OnBought(string id) { bought = id; }
	void OnFailed(string id) { failed = id; }

	// a new guest on a fresh server: 1000 coins
	static void LogIn()
	{
		bool loggedIn = false;
		PlayblazerManager.BASE_URL = new PlayblazerServer.Server().Start();
		// Login is asynchronous, and its success callback sets the flag that RunUntil waits on.
		PlayblazerManager.GetInstance().GuestLogin("store-" + Guid.NewGuid(), "ambush", () => loggedIn = true, null);
		Assert.True(EngineLoop.RunUntil(() => loggedIn));
		Assert.Equal(1000, PlayblazerManager.GetWalletSteelCoins());
	}

	[Fact]
	public void ASteelCoinProductIsPaidFromTheServerWalletAndOwnedAfterwards()
	{
		LogIn();
		Assert.True(InAppEventListener.IsRobotUnlocked(InAppRobots.AMBUSH));
		Assert.False(InAppEventListener.IsFeatureUnlocked(InAppFeatures.GALLERY));

		InAppEventListener.GetInstance().BuyInAppProduct("gallery_unlock");
		Assert.True(EngineLoop.RunUntil(() => bought != null));
		Assert.Equal("gallery_unlock", bought);
		Assert.Equal(500, PlayblazerManager.GetWalletSteelCoins());
		Assert.True(InAppEventListener.IsFeatureUnlocked(InAppFeatures.GALLERY));
	}

	[Fact]
	public void AProductDearerThanTheWalletIsNotBought()
	{
		LogIn();
		InAppEventListener.GetInstance().BuyInAppProduct("aquabot");

		// Failure is checked without running the engine loop, so it is reported inside
		// BuyInAppProduct.
		Assert.Equal("aquabot", failed);
		Assert.Null(bought);
		Assert.False(InAppEventListener.IsRobotUnlocked(InAppRobots.AQUABOT));
		Assert.Equal(1000, PlayblazerManager.GetWalletSteelCoins());
	}

	[Fact]
	public void ACashProductIsRefusedByTheBillingStore()
	{
		// No LogIn is needed, because a cash product goes to the billing store rather than the
		// wallet.
		InAppEventListener.GetInstance().BuyInAppProduct("bank.pack.31");

		Assert.Equal("bank.pack.31", failed);
		Assert.Null(bought);
	}

	[Fact]
	public void AMissionLevelReachedIsAnnouncedAndItsRewardCreditedOnce()
	{
		LogIn();
		MissionsController.ResetAllMissions();
		MISSION? announced = null;
		Action<MISSION> onAccomplished = m => announced = m;
		Mission.missionAccomplished += onAccomplished;

		// RAISER progress adds up: 9 stays short of its level, and 1 more reaches it and fires
		// missionAccomplished.
		MissionsController.SetMissionProgress(MISSION.RAISER, 9);
		Assert.Null(announced);
		MissionsController.SetMissionProgress(MISSION.RAISER, 1);
		Mission.missionAccomplished -= onAccomplished;
		Assert.Equal(MISSION.RAISER, announced);
		Assert.Equal(1, MissionsController.GetRecentMissionsAccomplished());

		// Claiming twice credits 100 coins only once, taking 1000 to 1100; the extra Run(1) gives
		// a second credit time to show before the check.
		MissionsController.ClaimReward(MISSION.RAISER);
		MissionsController.ClaimReward(MISSION.RAISER);
		Assert.True(EngineLoop.RunUntil(() => PlayblazerManager.GetWalletSteelCoins() != 1000));
		EngineLoop.Run(1);
		Assert.Equal(1100, PlayblazerManager.GetWalletSteelCoins());
		Assert.Equal(-1, MissionsController.GetMissionInfo(MISSION.RAISER).pendingReward);
	}

	[Fact]
	public void ALevelMissionKeepsTheLatestValueRatherThanAddingIt()
	{
		MissionsController.ResetAllMissions();
		// VIGOR keeps the latest value, so two calls with 4 leave 4 rather than 8, still below its
		// first level.
		MissionsController.SetMissionProgress(MISSION.VIGOR, 4);
		MissionsController.SetMissionProgress(MISSION.VIGOR, 4);

		Assert.Equal(4, MissionsController.GetMissionInfo(MISSION.VIGOR).curProgress);
		Assert.Equal(LEVEL.NONE, MissionsController.GetMissionInfo(MISSION.VIGOR).curlevel);
	}
}
