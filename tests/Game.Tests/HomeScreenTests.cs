/*
 * Starts the game for a new guest against a fresh server and reads the home dashboard, then checks
 * that a wrong secret key keeps the player on the welcome screen.
 */
using System;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class HomeScreenTests
{
	[Fact]
	public void TheStartLogsInAGuestCreatesTheProfileOnceAndShowsTheDashboard()
	{
		TestGame.NewServer();
		string device = "home-" + Guid.NewGuid();
		TestGame.Start(device);
		string shown = TestGame.Shown();
		Assert.Contains("panel home_panel", shown);
		Assert.Contains("NO ACTIVE CHALLENGES", shown.ToUpper());
		// a new guest on the server: level 1, 1000 coins, all 5 power cores, the default robot; the league's time left
		Assert.Contains("player_character_panel/level_text: 1\n", shown);
		Assert.Contains("player_character_panel/currency_text: 1000\n", shown);
		Assert.Contains("home_panel/power_cores_progressbar: 1 \n", shown);
		Assert.Contains("home_panel/robot_name: Ambush\n", shown);
		Assert.Matches("(?m)weekly_timer/days_text: 0[0-6]$", shown);
		Assert.Equal("guest", PlayblazerManager.USER_LOGIN_MODE);
		// This is true only on the first start; the second start from the same device below finds
		// an existing profile.
		Assert.True(PlayblazerManager.GetInstance().IsNewUser());

		TestGame.Start(device);
		Assert.False(PlayblazerManager.GetInstance().IsNewUser());
	}

	[Fact]
	public void AStartWithAWrongSecretKeyIsRefusedAndStaysOnTheWelcomeScreen()
	{
		TestGame.NewServer();
		string key = PlayblazerManager.SECRET_KEY;
		// The key is static, so it is restored in finally even when an assertion fails; otherwise
		// the rest of the collection could not log in.
		PlayblazerManager.SECRET_KEY = "not-the-key";
		try
		{
			EngineLoop.Reset();
			Scenes.Register();
			Application.LoadLevel("WelcomeScreen");
			Program.Settle(2);
			Assert.Equal("WelcomeScreen", Application.loadedLevelName);
			// ScenesAsked records the requested scenes, so the refused login must not have asked
			// for HomeScreen even briefly.
			Assert.DoesNotContain("HomeScreen", EngineLoop.ScenesAsked);
		}
		finally
		{
			PlayblazerManager.SECRET_KEY = key;
		}
	}
}
