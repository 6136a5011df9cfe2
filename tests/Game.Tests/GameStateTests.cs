/*
 * Checks the game rules under the screens without opening any screen. These are the robot stat
 * strings in AsyncGlobals with their upgrade and reset, boost state kept between Buff instances,
 * the daily reward calendar and its server credit, and how CItemData takes the user from a list
 * row. The constructor resets the engine loop, points PlayerPrefs at a new temporary folder and
 * clears the cached globals, so each test reads its saved state from scratch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The rules the screens rest on: robot stats, boosts, daily rewards and the selected list row.
[Collection("Game")]
public class GameStateTests
{
	public GameStateTests()
	{
		EngineLoop.Reset();
		PlayerPrefs.UseFolder(Path.Combine(Path.GetTempPath(), "gamestate-" + Guid.NewGuid()));
		AsyncGlobals.robotAPSData = null;
		// One armor pack to start, so the upgrade test can see it spent and then returned.
		AsyncGlobals.ARMOR_BUFF_COUNT = 1;
		AsyncGlobals.POWER_BUFF_COUNT = 0;
		AsyncGlobals.SPEED_BUFF_COUNT = 0;
		DailyRewards.dailyRewards = null;
	}

	[Fact]
	public void RobotStatsLoadFromTheDataAnUpgradeUsesAPackAndTheResetReturnsIt()
	{
		// The fields are name, armor, power, speed, capacity left and two decimal factors; the
		// sparring test in the robot suite reads the last two as the attack and defend factors.
		Assert.Equal("Zeus,17,17,15,30,1,1", AsyncGlobals.GetRobotAPS("Zeus"));

		APS aps = new APS("17,17,15,30");
		aps.Upgrade(APS.PARAMS.ARMOR, 1);
		// Raising armor from 17 to 18 takes one point of capacity, 30 to 29, and spends the single
		// armor pack, 1 to 0.
		AsyncGlobals.UpdateAPS("zeus", aps);
		Assert.Equal(0, PlayerPrefs.GetInt("ARMOR_BUFF_COUNT"));
		// Clearing the cache makes the next read come from PlayerPrefs, which proves the upgrade
		// was saved; the lowercase key still finds the entry named Zeus.
		AsyncGlobals.robotAPSData = null;
		Assert.Equal("Zeus,18,17,15,29,1,1", AsyncGlobals.GetRobotAPS("zeus"));

		// The reset restores the default stats and gives back the spent pack.
		AsyncGlobals.ResetAPSToDefault();
		Assert.Equal("Zeus,17,17,15,30,1,1", AsyncGlobals.GetRobotAPS("zeus"));
		Assert.Equal(1, PlayerPrefs.GetInt("ARMOR_BUFF_COUNT"));
	}

	[Fact]
	public void AnOlderSaveIsUpdatedAndResetRobotByRobot()
	{
		// saved before potential was kept and before the other robots were in the data
		PlayerPrefs.SetString("ASYNC_ROBOT_APS_DATA", "{\"zeus\":\"Zeus,17,17,15\"}");
		// The saved entry has four fields and no capacity; the update writes the name and the four
		// given stats, without factors.
		AsyncGlobals.UpdateAPS("zeus", new APS(18, 17, 15, 29));
		Assert.Equal("Zeus,18,17,15,29", AsyncGlobals.GetRobotAPS("zeus"));

		// The reset rebuilds zeus in full and also adds ambush, which the old save lacked.
		AsyncGlobals.ResetAPSToDefault();
		Assert.Equal("Zeus,17,17,15,30,1,1", AsyncGlobals.GetRobotAPS("zeus"));
		Assert.Equal("Ambush,8,8,8,30,1,1", AsyncGlobals.GetRobotAPS("ambush"));
	}

	[Fact]
	public void ABoostKeepsItsStateAndAUsedBoostIsToBeBoughtAgain()
	{
		// The state is set on one instance and read from a fresh one, which shows it is kept per
		// boost type rather than per object.
		new Buff(Buff.BuffType.SHIELD).SetState(Buff.BuffState.EQUIPPED);
		Buff shield = new Buff(Buff.BuffType.SHIELD);
		Assert.Equal(Buff.BuffState.EQUIPPED, shield.state);
		Assert.Equal("Blocks the opponent's punches for a while", shield.description);

		// A used boost reads back as BUY, ready to be bought again.
		shield.SetState(Buff.BuffState.USED);
		Assert.Equal(Buff.BuffState.BUY, new Buff(Buff.BuffType.SHIELD).state);
	}

	[Fact]
	public void ADailyRewardIsFoundOnItsDayClaimedOnceAndCreditedOnTheServer()
	{
		PlayblazerManager.BASE_URL = new PlayblazerServer.Server().Start();
		bool loggedIn = false;
		// Logs in to a new local server so the claims below have a profile to credit.
		PlayblazerManager.GetInstance().GuestLogin("daily-" + Guid.NewGuid(), OpponentAvtarController.GetStringEncodedRobotCustomization("ambush"), () => loggedIn = true, null);
		Assert.True(EngineLoop.RunUntil(() => loggedIn));
		// Read before any claim, so the credited amounts can be checked as differences.
		PB_Profile before = (PB_Profile)TestGame.Request(PlayblazerRequest.PB_GET_PROFILE, new Hashtable());

		DateTime today = DateTime.Now;
		Assert.Equal(DailyRewards.Days.DAY_1, DailyRewards.CheckRewardAvailable(today));
		DailyRewards.ClaimReward(DailyRewards.Days.DAY_1);
		Assert.Equal(DailyRewards.Days.NONE, DailyRewards.CheckRewardAvailable(today));
		Assert.Equal(DailyRewards.Days.DAY_2, DailyRewards.CheckRewardAvailable(today.AddDays(1)));
		DailyRewards.ClaimReward(DailyRewards.Days.DAY_2);
		// Claiming day 2 twice must credit it only once; the exact totals below check this.
		DailyRewards.ClaimReward(DailyRewards.Days.DAY_2);

		// day 1: 500 coins; day 2: 1000 coins and a power core
		PB_Profile after = null;
		// Credits arrive asynchronously, so the profile is polled until both sums are reached. The
		// equality checks that follow then catch any surplus from the double claim.
		Assert.True(EngineLoop.RunUntil(() => {
			after = (PB_Profile)TestGame.Request(PlayblazerRequest.PB_GET_PROFILE, new Hashtable());
			return after.currency >= before.currency + 1500 && after.hp >= before.hp + 1;
		}));
		Assert.Equal(before.currency + 1500, after.currency);
		Assert.Equal(before.hp + 1, after.hp);
	}

	[Fact]
	public void TheDailyRewardsStartAgainWhenThePlayerReturnsAfterTheirLastDay()
	{
		DateTime today = DateTime.Now;
		// A reset ten days ago lies past the end of the reward run, so day 1 comes back, dated
		// today.
		DailyRewards.ResetRewards(today.AddDays(-10));
		Assert.Equal(DailyRewards.Days.DAY_1, DailyRewards.CheckRewardAvailable(today));
		Assert.Equal(today.ToShortDateString(), DailyRewards.GetReward(DailyRewards.Days.DAY_1).reward_date);
	}

	[Fact]
	public void TheSelectedRowTakesTheUserOfAFriendAChallengeAndARandomPlayer()
	{
		PB_Friend friend = new PB_Friend();
		friend.userId = "friend";
		friend.mode = "fb";
		PB_Challenge challenge = new PB_Challenge();
		challenge.userId = "rival";
		challenge.mode = "guest";
		PB_Profile random = new PB_Profile();
		random.userId = "stranger";
		random.mode = "guest";
		PlayblazerManager.randomUsers = new PB_RandomUsers();
		PlayblazerManager.randomUsers.random = new List<PB_Profile> { random };

		// AddFriend and AddChallenge return the index the row stores; the random player row uses
		// index 0 of randomUsers.random.
		Assert.Equal("friend fb", Selected(EScrollItemDataType.FRIEND, PlayblazerManager.AddFriend(friend)));
		Assert.Equal("rival guest", Selected(EScrollItemDataType.CHALLENGE, PlayblazerManager.AddChallenge(challenge)));
		Assert.Equal("stranger guest", Selected(EScrollItemDataType.RANDOM_PLAYER, 0));
	}

	static string Selected(EScrollItemDataType type, int index)
	{
		ItemData row = new GameObject("data").AddComponent<ItemData>();
		row.type = type;
		// A challenge row keeps its position in ChallengeIndex; the other row types use index.
		if (type == EScrollItemDataType.CHALLENGE)
			row.ChallengeIndex = index;
		else
			row.index = index;
		CItemData selected = new CItemData();
		selected.copyFrom(row);
		return selected.GetUserID() + " " + selected.GetUserMode();
	}
}
