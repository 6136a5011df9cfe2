/*
 * Drives a started guest through the settings Sign In button with a Facebook account set on FB. It
 * then checks on the home screen, and again after a restart, that the guest's profile, coins and
 * robot now belong to that account. It also checks that one Facebook player can send a gift that
 * another redeems. The constructor gives each test a new server, and Dispose clears the FB
 * account.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

// Sign in with Facebook: a guest's Sign In signs in through the Facebook stand-in with the account the settings name.
[Collection("Game")]
public class FacebookTests : IDisposable
{
	public FacebookTests() { TestGame.NewServer(); }

	/// <summary>
	/// The FB fields are static and shared by the whole collection, so they are cleared after each
	/// test; later tests then sign in as guests.
	/// </summary>
	public void Dispose() { FB.AccountId = FB.AccountName = null; }

	// the started guest taps Sign In with this Facebook account and comes back to the home screen
	static void SignIn(string fbId, string name)
	{
		FB.AccountId = fbId;
		FB.AccountName = name;
		TestGame.Tap("MenuUIController/settings_button");
		TestGame.Tap("settings_panel/fb_logout_button");
		// For a guest the fb_logout_button acts as Sign In; success is a reload of HomeScreen with
		// the login mode switched to fb.
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "HomeScreen" && PlayblazerManager.USER_LOGIN_MODE == "fb"));
		Program.Settle(2);
	}

	[Fact]
	public void SignInMovesTheGuestsProfileToTheFacebookAccountAndCreditsTheFreeCoinsOnce()
	{
		string device = "guest-" + Guid.NewGuid(), fbId = "fb-" + Guid.NewGuid();
		TestGame.Start(device);
		TestGame.Request(PlayblazerRequest.PB_CREDIT_WALLET_CURRENCY, new Hashtable { { "amount", 234 } });
		SignIn(fbId, "Dana Fb");
		Assert.True(EngineLoop.RunUntil(() => TestGame.Shown().Contains("drop_down_text: Congratulations! You have earned 500 coins")));
		string shown = TestGame.Shown();
		// The 1000 starting coins, plus the 234 credited before sign-in, plus the 500 sign-in
		// reward, give 1734.
		Assert.Contains("player_character_panel/currency_text: 1734", shown);
		Assert.Contains("player_character_panel/player_name_text: Dana Fb", shown);
		Assert.Contains("home_panel/robot_name: Ambush", shown);
		TestGame.Tap("MenuUIController/settings_button");
		Assert.Contains("settings_panel/fb_logout_text: Log out", TestGame.Shown());

		// A restart from the same device logs in as the Facebook account, and the unchanged 1734
		// shows the 500 coins were not credited a second time.
		TestGame.Start(device);
		Assert.Equal(fbId, PlayblazerManager.USER_LOGIN_ID);
		Assert.Contains("player_character_panel/currency_text: 1734", TestGame.Shown());
	}

	[Fact]
	public void AFacebookPlayerSendsAFriendAPowerCoreThatTheFriendRedeems()
	{
		string ann = "ann-" + Guid.NewGuid(), ben = "ben-" + Guid.NewGuid();
		TestGame.Start(ben);
		// The receiver signs in first, so it is already a Facebook player that the sender's gift
		// list can show.
		SignIn("fb-" + ben, "Ben Fb");
		TestGame.Start(ann);
		SignIn("fb-" + ann, "Ann Fb");
		TestGame.Tap("gifts");
		TestGame.Tap("send_gifts_button");
		Assert.Contains("send_gifts_scroll_list/profile_scroll_item(Clone)/profile_name: Ben Fb", TestGame.Shown());
		TestGame.Tap("send_gifts_scroll_list/profile_scroll_item(Clone)/action_button");

		TestGame.Start(ben);
		TestGame.Tap("gifts");
		Assert.Contains("send_gifts_scroll_list/profile_scroll_item(Clone)/profile_name: Ann Fb", TestGame.Shown());
		TestGame.Tap("action_button");
		Assert.Contains("You have received 1 Power Core!", TestGame.Shown());
		// A new player starts with 5 power cores, so redeeming the gift makes 6.
		Assert.Equal(6, PlayblazerManager.userProfile.hp);
	}
}
