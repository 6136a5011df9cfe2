/*
 * Drives the whole game through its screen text and taps, while other players and their
 * challenges, gifts and replies are seeded with direct HTTP calls to the test server. Each test
 * starts a server, creates players with NewPlayer and has them act through Server. It then calls
 * TestGame.Start for a device id and checks the lines of TestGame.Shown, and where it matters the
 * server's own state. Setup done before TestGame.Start is loaded at start, while a challenge sent
 * later appears only after a refresh. Stopping the server mid-test exercises the error popups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Deleting challenges, refresh, leaderboard, gifts, profile statistics, weekly league results.
// The other players are made with raw requests to the server stand-in.
[Collection("Game")]
public class SocialTests
{
	/// <summary>
	/// One client, held in a static field, serves every call that Server makes in every test.
	/// </summary>
	static readonly HttpClient http = new HttpClient();

	// a raw POST (or GET when fields is null) to the server stand-in
	static JObject Server(string path, params string[] fields)
	{
		// The path is joined to the same base URL and app id the game uses, so it reaches
		// whichever server the last NewServer or Start pointed the game at.
		string url = PlayblazerManager.BASE_URL + PlayblazerManager.APP_ID + "/" + path;
		// With no fields a GET is sent, carrying the secret key as its only query parameter;
		// .Result blocks the test until the reply arrives, and the body is parsed as a JSON
		// object.
		if (fields.Length == 0) return JObject.Parse(http.GetStringAsync(url + "?secret_key=" + PlayblazerManager.SECRET_KEY).Result);
		Dictionary<string, string> form = new Dictionary<string, string> { ["secret_key"] = PlayblazerManager.SECRET_KEY };
		// Fields come in name, value pairs, so fields[0] is a name and fields[1] its value; a
		// repeated name overwrites the earlier value in the form.
		for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
		return JObject.Parse(http.PostAsync(url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
	}

	/// <summary>
	/// Returns the id it was given, so a call can be written inline as an argument.
	/// </summary>
	static string NewPlayer(string mode, string id, params string[] attribs)
	{
		// Every new player gets the same robot attribute, and any extra attribute pairs are
		// appended after it; since fields are sent, this is a POST.
		Server("profile/" + mode + "/" + id + "/new", new[] { "attrib:robot", "0_0_0_0_0_0|0|8,8,8|ambush|0|0_0_0_0_0_0" }.Concat(attribs).ToArray());
		return id;
	}

	static void Challenge(string from, string to, string score)
	{
		// The opponent is always a guest, and score is the sender's first score.
		Server("session/challenge/guest/" + from + "/new", "oppn:mode", "guest", "oppn:id", to, "score", score);
	}

	/// <summary>
	/// Reads the server's own count of active sessions, independent of what the game shows.
	/// </summary>
	static int Sessions(string id) { return Server("profile/guest/" + id)["active_sessions"].Count(); }

	[Fact]
	public void DeletingOneChallengeAndDeletingWithTheCheckboxRemoveTheRowsHereAndOnTheServer()
	{
		// Me gets three challenges: b's stays open, while c and d delete theirs, so the list
		// should show one row with an accept button and two rows marked game over.
		TestGame.NewServer();
		string me = NewPlayer("guest", "me-" + Guid.NewGuid());
		Challenge(NewPlayer("guest", "b-" + Guid.NewGuid()), me, "30");
		string[] quitters = { NewPlayer("guest", "c-" + Guid.NewGuid()), NewPlayer("guest", "d-" + Guid.NewGuid()) };
		foreach (string quitter in quitters) Challenge(quitter, me, "40");
		// The game is started once while all three challenges are open and again after the
		// quitters delete theirs, so the second start loads them as finished.
		TestGame.Start(me);
		foreach (string quitter in quitters)
			Server("session/" + Server("profile/guest/" + quitter)["active_sessions"][0]["sess_id"] + "/guest/" + quitter + "/delete", "x", "");
		TestGame.Start(me);
		Assert.Equal(1, TestGame.Shown().Split('\n').Count(l => l.Contains("current_status_scroll_list/profile_scroll_item(Clone)/accept_button")));
		Assert.Equal(2, TestGame.Shown().Split('\n').Count(l => l.EndsWith("profile_scroll_item(Clone)/gameover_button_text: GAME OVER")));

		// The first delete_button belongs to a finished row, so after yes one game-over row is
		// left and the server still holds me's open session plus one finished one, giving 2.
		TestGame.Tap("delete_button");
		Assert.Contains("popup_header_text: DELETE CHALLENGE", TestGame.Shown());
		TestGame.Tap("yes_button");
		Assert.Equal(1, TestGame.Shown().Split('\n').Count(l => l.EndsWith("profile_scroll_item(Clone)/gameover_button_text: GAME OVER")));
		Assert.Equal(2, Sessions(me));

		// the checkbox on the open challenge's row deletes it with every finished one
		EngineLoop.Objects().Single(g => g.name == "accept_button" && g.transform.localPosition.z > -10f).transform.parent.Find("delete_button").GetComponent<UIButton>().Tap();
		Program.Settle(1);
		// Ticking the checkbox before yes extends the delete to every finished challenge as well,
		// leaving no rows and no sessions on the server.
		TestGame.Tap("checkbox_button");
		TestGame.Tap("yes_button");
		Assert.DoesNotContain("current_status_scroll_list/profile_scroll_item", TestGame.Shown());
		Assert.Contains("no_challenges_exists: NO ACTIVE CHALLENGES", TestGame.Shown());
		Assert.Equal(0, Sessions(me));
	}

	[Fact]
	public void RefreshShowsAChallengeThatCameAfterTheStartAndRestsTheButton()
	{
		// The game starts before the challenge exists, so the screen at start has no accept
		// button.
		TestGame.NewServer();
		string me = "me-" + Guid.NewGuid();
		TestGame.Start(me);
		// Notification polling is off, so the new challenge can appear only through the refresh
		// button.
		PlayblazerManager.setNotificationRequest(false);
		Challenge(NewPlayer("guest", "b-" + Guid.NewGuid()), me, "30");
		Assert.DoesNotContain("accept_button", TestGame.Shown());

		TestGame.Tap("refresh_challenges");
		Assert.Contains("current_status_scroll_list/profile_scroll_item(Clone)/accept_button", TestGame.Shown());
		Assert.False(GameObject.Find("refresh_challenges").GetComponent<UIButton>().controlIsEnabled);
	}

	[Fact]
	public void TheLeaderboardShowsAGuestOnlyItselfAmongFriendsAndEveryoneGlobally()
	{
		// A second guest, b, exists so that the global board has two entries while the friends
		// board shows only me.
		PlayblazerServer.Server server = TestGame.NewServer();
		NewPlayer("guest", "b-" + Guid.NewGuid());
		TestGame.Start("me-" + Guid.NewGuid());

		TestGame.Tap("leaderboards");
		string shown = TestGame.Shown();
		Assert.Contains("panel leaderboard_right_panel", shown);
		Assert.Contains("panel fb_login_right_panel", shown);
		// On the default friends view a guest gets the login panel and a single row ranked 1.
		Assert.Single(shown.Split('\n'), l => l.EndsWith("leaderboard_scroll_item(Clone)/rank_text: 1"));

		TestGame.Tap("global_button");
		TestGame.Tap("level_button");
		shown = TestGame.Shown();
		Assert.DoesNotContain("panel fb_login_right_panel", shown);
		// Both guests are at level 1, so the global level board shows two rows with value 1, and
		// the player's own item also reads 1.
		Assert.Equal(2, shown.Split('\n').Count(l => l.EndsWith("leaderboard_scroll_item(Clone)/value_text: 1")));
		Assert.Contains("leaderboard_you_item/value_text: 1", shown);

		PlayblazerManager.setNotificationRequest(false);	// a failed notification poll would put its NETWORK ERROR popup over this one
		server.Stop();
		// Program.Tap is used without settling, because the error popup appears only once the
		// failed fetch returns, hence RunUntil.
		Assert.StartsWith("tapped", Program.Tap("trophy_button"));
		Assert.True(EngineLoop.RunUntil(() => TestGame.Shown().Contains("popup_header_text: LEADERBOARD FETCHING ERROR")));
	}

	[Fact]
	public void AGuestHasNoOneToGiftAndRedeemsAGiftFromAFacebookPlayer()
	{
		TestGame.NewServer();
		string me = NewPlayer("guest", "me-" + Guid.NewGuid());
		// Carol is an fb-mode player with first and last names, so her gift is listed under the
		// name Carol Fb.
		string carol = NewPlayer("fb", "carol-" + Guid.NewGuid(), "attrib:first_name", "Carol", "attrib:last_name", "Fb");
		Server("energy/fb/" + carol + "/gift", "to:mode", "guest", "to:id", me);
		TestGame.Start(me);

		TestGame.Tap("gifts");
		string shown = TestGame.Shown();
		Assert.Contains("gift_powercores_header: Redeem Power Cores:", shown);
		Assert.Contains("send_gifts_scroll_list/profile_scroll_item(Clone)/profile_name: Carol Fb", shown);
		// Redeeming the single gift sets hp to 6 both in the game and on the server, and empties
		// the server's request list.
		TestGame.Tap("action_button");
		shown = TestGame.Shown();
		Assert.Contains("You have received 1 Power Core!", shown);
		Assert.Contains("list_is_empty: NO GIFTS TO REDEEM", shown);
		Assert.Equal(6, PlayblazerManager.userProfile.hp);
		Assert.Equal(6, (float)Server("profile/guest/" + me)["profile_scores"]["hp"]);
		Assert.Empty(Server("energy/guest/" + me + "/list")["requests"]);

		// A guest has no friends to send gifts to, so the send list is empty and the login panel
		// is offered instead.
		TestGame.Tap("send_gifts_button");
		shown = TestGame.Shown();
		Assert.Contains("list_is_empty: NO USERS FOUND", shown);
		Assert.Contains("panel fb_login_right_panel", shown);
	}

	[Fact]
	public void AGiftThatIsGoneWhenRedeemedShowsGiftExpired()
	{
		TestGame.NewServer();
		string me = NewPlayer("guest", "me-" + Guid.NewGuid());
		string carol = NewPlayer("fb", "carol-" + Guid.NewGuid());
		// The gift is redeemed on the server after the gifts screen has loaded it, so the game's
		// own redeem tap finds the gift already gone.
		Server("energy/fb/" + carol + "/gift", "to:mode", "guest", "to:id", me);
		TestGame.Start(me);
		TestGame.Tap("gifts");
		string gift = (string)Server("energy/guest/" + me + "/list")["requests"][0]["req_id"];
		// The requests field is a JSON array of request ids written as a string.
		Server("energy/guest/" + me + "/redeem", "requests", "[\"" + gift + "\"]");

		TestGame.Tap("action_button");
		string shown = TestGame.Shown();
		Assert.Contains("popup_header_text: Gift Redeem Failed", shown);
		Assert.Contains("This gift is no longer available.", shown);
		Assert.Contains("list_is_empty: NO GIFTS TO REDEEM", shown);
	}

	[Fact]
	public void ProfileStatisticsCountTheRobotsOfTheMask()
	{
		TestGame.NewServer();
		string me = NewPlayer("guest", "me-" + Guid.NewGuid(), "attrib:robotsUnlocked", "7");
		string b = NewPlayer("guest", "b-" + Guid.NewGuid()), c = NewPlayer("guest", "c-" + Guid.NewGuid());
		// Each new challenge's sess_id goes straight into the reply path: me sends 30 and b
		// replies 40; then me sends 35 and c replies 20.
		Server("session/challenge/" + Server("session/challenge/guest/" + me + "/new", "oppn:mode", "guest", "oppn:id", b, "score", "30")["sess_id"] + "/guest/" + b + "/reply", "score", "40");
		Server("session/challenge/" + Server("session/challenge/guest/" + me + "/new", "oppn:mode", "guest", "oppn:id", c, "score", "35")["sess_id"] + "/guest/" + c + "/reply", "score", "20");
		TestGame.Start(me);
		// The robotsUnlocked value does not count as unlocked body parts, so no new-part notice
		// appears.
		Assert.Equal(0, PlayblazerManager.userProfile.bodyPartsUnlocked);
		Assert.DoesNotContain("New Part of Noisy Boy", TestGame.Shown());

		TestGame.Tap("profile");
		string[] shown = TestGame.Shown().Split('\n');
		Assert.Contains("panel profile_stats_right_panel", shown);
		// Each statistic's value is on the line after its label, and the text after ": " is taken.
		Func<string, string> value = name => shown[Array.FindIndex(shown, l => l.EndsWith("profile_stats_item: " + name)) + 1].Split(": ")[1];
		Assert.Equal("3", value("Robots Owned: "));
		// A lower time wins, so me's 30 beats b's 40 and 35 loses to c's 20, giving 50.00%; the
		// best time is the lower of me's 30 and 35.
		Assert.Equal("50.00%", value("Win Percentage: "));
		Assert.Equal("2", value("Fights Played: "));
		Assert.Equal("30.00s", value("Best Challenge Time: "));
	}

	[Fact]
	public void ProfileStatisticsWithTheServerDownShowNetworkError()
	{
		PlayblazerServer.Server server = TestGame.NewServer();
		TestGame.Start("me-" + Guid.NewGuid());
		// The server stops after start, so the profile fetch fails and shows NETWORK ERROR.
		server.Stop();
		TestGame.Tap("profile");
		Assert.Contains("popup_header_text: NETWORK ERROR", TestGame.Shown());
	}

	[Fact]
	public void WhenALeagueEndsItsResultsShowAndTheBackKeyLeavesThem()
	{
		// This test builds its own server with a 4-second league, so the weekly results arrive
		// within the limit of 10 given to RunUntil below.
		PlayblazerServer.Server server = new PlayblazerServer.Server(leagueSeconds: 4);
		PlayblazerManager.BASE_URL = server.Start();
		string me = NewPlayer("guest", "me-" + Guid.NewGuid()), b = NewPlayer("guest", "b-" + Guid.NewGuid());
		Challenge(b, me, "30");
		// Me replies 20 to b's 30, a lower time, so me has one win and the results show 100.00%.
		Server("session/challenge/" + Server("profile/guest/" + me)["active_sessions"][0]["sess_id"] + "/guest/" + me + "/reply", "score", "20");
		TestGame.Start(me);

		Assert.True(EngineLoop.RunUntil(() => PlayblazerManager.weeklyResults != null, 10));
		Program.Settle(1);
		TestGame.Tap("wr_win_button");
		string shown = TestGame.Shown();
		Assert.Contains("win_percent_text: 100.00% Wins", shown);
		Assert.Contains("total_fight_win_val_text: 1", shown);
		Assert.Contains("weekly_result_header: Won Against:", shown);
		Assert.Contains("weekly_result_scroll_list/profile_scroll_item(Clone)/action_button_text: PLAY GAME", shown);

		if (shown.Contains("FTUE_NARRATOR_WELCOME")) TestGame.Tap("FTUE_NARRATOR_WELCOME"); // a narrator bubble holds the back key
		EngineLoop.PressKey(KeyCode.Escape);
		Program.Settle(1);
		// Escape returns to the current status panel and clears weeklyResults.
		Assert.Contains("panel current_status_right_panel", TestGame.Shown());
		Assert.Null(PlayblazerManager.weeklyResults);
	}
}
