using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using UnityEngine;
using Xunit;

// Challenges between two players: quick fight, create, accept and reply, the VS screen, the fight and its result.
[Collection("Game")]
public class ChallengeTests
{
	/// <summary>
	/// Unique ids for each test instance keep these players apart from any others on the server.
	/// </summary>
	readonly string alice = "alice-" + Guid.NewGuid(), bob = "bob-" + Guid.NewGuid();

	public ChallengeTests() { TestGame.NewServer(); }

	// the arena hands the fight time back; the score goes out 3 s later
	static void Fight(float seconds)
	{
		Program.Fight(seconds);
		// Five settled seconds cover the 3 s delay before the score is sent.
		Program.Settle(5);
	}

	// a request of another device, straight to the server
	static void Post(string path, string form)
	{
		using (HttpClient http = new HttpClient())
			http.PostAsync(PlayblazerManager.BASE_URL + PlayblazerManager.APP_ID + "/" + path, new StringContent(form + "&secret_key=" + PlayblazerManager.SECRET_KEY,
				Encoding.UTF8, "application/x-www-form-urlencoded")).Result.EnsureSuccessStatusCode();
	}

	static bool Active(string name)
	{
		return Utility.FindTransform(GameObject.Find("PlayerHomeScreen").transform, name).gameObject.activeSelf;
	}

	[Fact]
	public void AQuickFightSpendsAPowerCoreAsksForTheArenaAndSendsTheTimeAsANewChallenge()
	{
		TestGame.Start(bob);
		TestGame.Start(alice);
		TestGame.Tap("quick_match_button");
		Assert.Contains("Starting New Challenge!", TestGame.Shown());
		TestGame.Tap("fightBtn");
		Assert.Equal("panaromic_center", EngineLoop.ScenesAsked.Last());
		// Starting the fight spent one of the new profile's 5 power cores.
		Assert.Equal(4f, PlayblazerManager.userProfile.hp);

		Fight(40);
		Assert.Contains("waiting_button_text: WAITING", TestGame.Shown());
		TestGame.Start(bob);
		PB_Challenge challenge = PlayblazerManager.GetChallengeList().Single();
		Assert.Equal(40f, challenge.oppnScore);
		Assert.Equal("play", challenge.yourState);
	}

	[Fact]
	public void InACommaDecimalLocaleTheFightTimeIsSentAsTheTimeFought()
	{
		TestGame.Start(bob);
		TestGame.Start(alice);
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes 40.5 as "40,5", yet the opponent must still see 40.5. The finally puts the
		// culture back so later tests keep theirs.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			TestGame.Tap("quick_match_button");
			TestGame.Tap("fightBtn");
			Fight(40.5f);
		}
		finally { CultureInfo.CurrentCulture = culture; }
		TestGame.Start(bob);
		Assert.Equal(40.5f, PlayblazerManager.GetChallengeList().Single().oppnScore);
	}

	[Fact]
	public void BobAcceptsARandomChallengeWinsItAndTheSessionStaysOpenForHisNextRound()
	{
		TestGame.Start(bob);
		TestGame.Start(alice);
		TestGame.Tap("create_challenge_button");
		TestGame.Tap("random_button");
		TestGame.Tap("create_challenge_scroll_list/profile_scroll_item(Clone)/action_button");
		TestGame.Tap("fightBtn");
		Fight(40);
		TestGame.Tap("create_challenge_button");
		TestGame.Tap("random_button");
		Assert.Contains("create_challenge_scroll_list/profile_scroll_item(Clone)/waiting_button_text: WAITING", TestGame.Shown());

		TestGame.Start(bob);
		TestGame.Tap("accept_button");
		Assert.Contains("Beat your opponent's time of 40.00s", TestGame.Shown());
		TestGame.Tap("fightBtn");
		Fight(30);
		string shown = TestGame.Shown();
		Assert.Contains("panel fight_result_panel", shown);
		Assert.Contains("user_score_value: 30.00s", shown);
		Assert.Contains("oppo_score_value: 40.00s", shown);
		// The lower time wins: bob's 30 s beats alice's 40 s. He gains 50 trophies and she loses
		// 25, which end as their rp of 50 and -25.
		Assert.True(Active("win_image"));
		Assert.Contains("user_trophy_value: +50\n", shown);
		Assert.Equal(1, PlayblazerManager.userProfile.wins);
		string sessId = PlayblazerManager.GetChallengeList().Single().sessId;

		TestGame.Tap("fight_result_panel/next_button");
		Assert.Contains("It's your turn to send a new challenge!", TestGame.Shown());
		TestGame.Tap("character_selection_right_panel/next_button");
		TestGame.Tap("fightBtn");
		Fight(35);
		shown = TestGame.Shown();
		Assert.DoesNotContain("Challenge Failed", shown);
		Assert.DoesNotContain("panel vsloading_panel", shown);
		// After winning, bob's new challenge goes into the same session, and he now waits.
		Assert.Equal(sessId, PlayblazerManager.GetChallengeList().Single().sessId);
		Assert.Equal("waiting", PlayblazerManager.GetChallengeList().Single().yourState);

		TestGame.Start(alice);
		TestGame.Tap("action_button");
		Assert.True(Active("lost_image"));
		Assert.Contains("user_score_value: 40.00s", TestGame.Shown());
		Assert.Contains("user_trophy_value: -25\n", TestGame.Shown());
		TestGame.Tap("fight_result_panel/next_button");
		Assert.Contains("Beat your opponent's time of 35.00s", TestGame.Shown());
		TestGame.Start(alice);
		Assert.Equal(-25f, PlayblazerManager.userProfile.rp);
		TestGame.Start(bob);
		Assert.Equal(50f, PlayblazerManager.userProfile.rp);
	}

	[Fact]
	public void AReplyToAChallengeItsSenderHasQuitIsRefusedWithItsCode()
	{
		TestGame.Start(bob);
		TestGame.Start(alice);
		TestGame.Tap("quick_match_button");
		TestGame.Tap("fightBtn");
		Fight(40);
		TestGame.Start(bob);
		TestGame.Tap("accept_button");
		TestGame.Tap("fightBtn");
		// alice's device deletes the session on the server while bob is on the fight screen, so
		// his reply fails with the server's message.
		Post("session/" + PlayblazerManager.GetChallengeList().Single().sessId + "/guest/" + alice + "/delete", "");
		Post("notifications/guest/" + bob, "");	// bob's game does not hear of it before it replies
		Fight(30);
		string shown = TestGame.Shown();
		Assert.Contains("Challenge Failed", shown);
		Assert.Contains("Your opponent has quit the challenge. Start a new challenge!", shown);
	}

	[Fact]
	public void WithNoPowerCoreLeftAQuickFightOpensThePowerCorePanelInstead()
	{
		TestGame.Start(bob);
		TestGame.Start(alice);
		// The power cores are zeroed on the server, and alice restarts so her game loads the
		// change.
		Post("scores/profile/guest/" + alice + "/set", "hp=0");
		TestGame.Start(alice);
		TestGame.Tap("quick_match_button");
		string shown = TestGame.Shown();
		Assert.Contains("panel powercore_panel", shown);
		Assert.DoesNotContain("panel vsloading_panel", shown);
	}
}
