/*
 * Works the home screen menu through TestGame taps and the Escape key. It checks what is shown,
 * the PlayerPrefs written, and the scenes and URLs the engine loop was asked for. Each test starts
 * a new server, and Device gives each start a new id, so no profile carries over between tests.
 * Back presses Escape and lets one frame run, so the key is handled before the next check.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The home screen's menu: settings and its panels, sign-out, quit, missions, free Noisy Boy Gold, and the
// daily login and level-up rewards.
[Collection("Game")]
public class MenuTests
{
	public MenuTests() { TestGame.NewServer(); }

	static string Device() { return "menu-" + Guid.NewGuid(); }

	static void Back()
	{
		EngineLoop.PressKey(KeyCode.Escape);
		Program.Settle(1);
	}

	[Fact]
	public void TheMenuControllersSettingsButtonOpensSettingsAndItsBackButtonClosesItAndUnregistersTheDevice()
	{
		TestGame.Start(Device());
		TestGame.Tap("MenuUIController/settings_button");
		Assert.Contains("panel settings_panel", TestGame.Shown());
		Assert.Contains("settings_panel/fb_logout_text: Sign In", TestGame.Shown());

		// The notifications toggle is applied when the back button closes settings.
		TestGame.Tap("settings_panel/notifications_button");
		TestGame.Tap("settings_panel/back_button");
		Assert.DoesNotContain("panel settings_panel", TestGame.Shown());
		Assert.Equal(0, PlayerPrefs.GetInt("PushNotification", 1));	// set when the server has unregistered the device

		TestGame.Tap("MenuUIController/settings_button");
		TestGame.Tap("settings_panel/notifications_button");
		TestGame.Tap("settings_panel/back_button");
		// The fallback is 0 here and 1 above, so each read proves a value was written rather than
		// defaulted; this second toggle registers the device again.
		Assert.Equal(1, PlayerPrefs.GetInt("PushNotification", 0));
	}

	[Fact]
	public void SettingsLeadsToHelpInfoSoundTheLinksAndRateUs()
	{
		string device = Device();
		TestGame.Start(device);
		TestGame.Tap("MenuUIController/settings_button");
		TestGame.Tap("settings_panel/help_button");
		TestGame.Tap("help_panel/overview_button");
		Assert.Contains("panel overview_panel", TestGame.Shown());
		TestGame.Tap("overview_panel/back_button");
		TestGame.Tap("help_panel/command_list_button");
		Assert.Contains("panel command_list_panel", TestGame.Shown());
		TestGame.Tap("command_list_panel/back_button");
		TestGame.Tap("help_panel/back_button");
		TestGame.Tap("settings_panel/info_button");
		Assert.Contains("credits_title: Credits", TestGame.Shown());
		TestGame.Tap("info_panel/back_button");
		Assert.Contains("panel settings_panel", TestGame.Shown());

		float music = Globals.gMusicVol;
		TestGame.Tap("settings_panel/sound_button");
		// The sound button flips music between 0.75 and the 0.001 used for off, so the expected
		// value depends on where it started.
		Assert.Equal(music > 0.001f ? 0.001f : 0.75f, PlayerPrefs.GetFloat("MusicVolume"));
		TestGame.Tap("settings_panel/sfx_button");
		Assert.Equal(0.001f, PlayerPrefs.GetFloat("SFXVolume"));
		Globals.gMusicVol = Globals.gSFXVol = 0.75f;	// as a new run starts
		// The restart must read the volumes back from PlayerPrefs, since the globals were just
		// reset.
		TestGame.Start(device);
		TestGame.Tap("MenuUIController/settings_button");
		Assert.Equal(music > 0.001f ? 0.001f : 0.75f, Globals.gMusicVol);
		Assert.Contains("settings_panel/sfx_status_btn: [] off", TestGame.Shown());

		TestGame.Tap("settings_panel/youtube_button");
		TestGame.Tap("settings_panel/rate_us_button");
		// One URL is counted for each of the two link buttons tapped.
		Assert.Equal(2, EngineLoop.OpenedUrls.Count);
		Assert.StartsWith("no visible enabled control", Program.Tap("settings_panel/rate_us_button"));	// rated: the button is off

		TestGame.Tap("settings_panel/fb_like_button");
		Assert.Contains("Login with Facebook to use this feature.", TestGame.Shown());
		// As a guest, the like button only prompts to log in, so no further URL is opened.
		Assert.Equal(2, EngineLoop.OpenedUrls.Count);
	}

	[Fact]
	public void AGuestsSignInButtonLogsOutAndTheWelcomeScreenLogsInAgain()
	{
		string device = Device();
		TestGame.Start(device);
		int asked = EngineLoop.ScenesAsked.Count;
		TestGame.Tap("MenuUIController/settings_button");
		TestGame.Tap("settings_panel/fb_logout_button");
		// With no Facebook account set, Sign In logs the guest out, which asks for WelcomeScreen;
		// the welcome screen then logs in again, which asks for HomeScreen.
		Assert.True(EngineLoop.RunUntil(() => EngineLoop.ScenesAsked.Count == asked + 2));
		Program.Settle(2);

		Assert.Equal(new[] { "WelcomeScreen", "HomeScreen" }, EngineLoop.ScenesAsked.Skip(asked));
		// The new login uses the same device id, so the guest gets its own profile back.
		Assert.Equal(device, PlayblazerManager.USER_LOGIN_ID);
		Assert.Contains("panel home_panel", TestGame.Shown());
	}

	[Fact]
	public void TheBackKeyOnTheHomePanelsAsksBeforeQuitting()
	{
		TestGame.Start(Device());
		Back();
		Assert.DoesNotContain("Quit Game", TestGame.Shown());	// not while the narrator speaks

		// Dismissing the narrator's welcome bubble lets the back key reach the quit prompt.
		TestGame.Tap("FTUE_NARRATOR_WELCOME");
		Back();
		Assert.Contains("popup_header_text: Quit Game", TestGame.Shown());
		TestGame.Tap("no_button");
		Assert.DoesNotContain("Quit Game", TestGame.Shown());
		// Choosing no must leave the quit flag unset; the quit button and yes below set it.
		Assert.False(EngineLoop.QuitRequested);

		TestGame.Tap("MenuUIController/quit_button");
		TestGame.Tap("yes_button");
		Assert.True(EngineLoop.QuitRequested);
	}

	[Fact]
	public void AMissionsRewardIsClaimedOnceAndCreditedOnTheServer()
	{
		TestGame.Start(Device());
		// Clears mission progress left in PlayerPrefs before setting Raiser to 10.
		MissionsController.ResetAllMissions();
		MissionsController.SetMissionProgress(MISSION.RAISER, 10);
		TestGame.Tap("missions");
		Assert.Contains("panel missions_right_panel", TestGame.Shown());
		// Finds the Raiser row by its shown name and takes the claim button from the same parent.
		UIButton claim = EngineLoop.Objects().Single(g => g.name == "mission_name" && g.GetComponent<SpriteText>().Text == "Raiser")
			.transform.parent.Find("reward_claim").GetComponent<UIButton>();
		Assert.Equal("Claim Reward", claim.Text);

		claim.Tap();
		Program.Settle(1);
		// The button is disabled after one claim, so the reward cannot be taken twice.
		Assert.False(claim.controlIsEnabled);
		// The 1000 starting coins plus the Raiser reward of 100 give 1100.
		Assert.Equal(1100, PlayblazerManager.GetWalletSteelCoins());
		Assert.Contains("currency_text: 1100", TestGame.Shown());
		Assert.Contains("level_completion: 10/50", TestGame.Shown());
	}

	[Fact]
	public void FreeNoisyBoyGoldShowsTheAchievementPanelUntilTheBackKey()
	{
		TestGame.Start(Device());
		TestGame.Tap("FTUE_NARRATOR_WELCOME");
		// The achievement panel replaces the home panel and hides the menu until it is closed.
		TestGame.Tap("free_nbg");
		string shown = TestGame.Shown();
		Assert.Contains("panel achievement_panel", shown);
		Assert.DoesNotContain("panel home_panel", shown);
		Assert.DoesNotContain("settings_button", shown);
		Assert.DoesNotContain("menu_scroll_list", shown);

		Back();
		shown = TestGame.Shown();
		Assert.DoesNotContain("panel achievement_panel", shown);
		Assert.Contains("panel home_panel", shown);
		Assert.Contains("settings_button", shown);

		// The banner opens the same panel, and the menu's back button closes it just as the Escape
		// key did.
		TestGame.Tap("MenuUIController/nbg_banner");
		Assert.Contains("panel achievement_panel", TestGame.Shown());
		TestGame.Tap("MenuUIController/menu_back_button");
		Assert.Contains("panel home_panel", TestGame.Shown());
	}

	[Fact]
	public void TheDailyRewardIsClaimedFirstThenTheLevelUpThatCameMeanwhileGivesABoostPack()
	{
		string device = Device();
		TestGame.Start(device);
		foreach (string bubble in new[] { "FTUE_NARRATOR_WELCOME", "FTUE_HS_QUICK_FIGHT", "FTUE_HS_POWERCORES" })
			TestGame.Tap(bubble);
		DailyRewards.dailyRewards = null;	// this player's rewards, read from the PlayerPrefs of the next start
		AsyncGlobals.dailyRewardTime = 0;	// a fresh start of the program
		TestGame.Start(device);
		Assert.Contains("panel daily_login_reward_panel", TestGame.Shown());
		Assert.Contains("day_1_reward/today_text: TODAY", TestGame.Shown());

		bool set = false;
		// Raises xp on the server directly, so the level change reaches the client only through
		// its notification poll.
		new PB_Request(PlayblazerRequest.PB_SET_PROFILE_SCORES, new Hashtable { { "xp", 100 } }, r => set = true, r => { });
		Assert.True(EngineLoop.RunUntil(() => set));
		Program.Settle(6);	// the next notification poll brings the level change
		Assert.Contains("level_up_panel/level_up_text: Congratulations, You've leveled up!!", TestGame.Shown());
		Assert.DoesNotContain("level_up_panel/close_button", TestGame.Shown());	// shown last

		Func<int> packs = () => AsyncGlobals.ARMOR_BUFF_COUNT + AsyncGlobals.POWER_BUFF_COUNT + AsyncGlobals.SPEED_BUFF_COUNT;
		// Sums the three pack counters, so the reward's pack is counted whichever stat it belongs
		// to.
		int before = packs();
		TestGame.Tap("daily_login_reward_panel/claim_button");
		// The 1000 starting coins plus the day 1 reward of 500 give 1500.
		Assert.Equal(1500, PlayblazerManager.GetWalletSteelCoins());
		Assert.DoesNotContain("panel daily_login_reward_panel", TestGame.Shown());
		Assert.Equal(before + 1, packs());
		// The aps_buff toggle's state index plus one is read as an APS.PARAMS value, whose name
		// begins the pack's PlayerPrefs key.
		int pack = EngineLoop.Objects().Single(g => g.name == "aps_buff").GetComponent<UIStateToggleBtn>().StateNum + 1;
		Assert.True(PlayerPrefs.HasKey((APS.PARAMS)pack + "_BUFF_COUNT"));	// the pack shown is the one added

		TestGame.Tap("level_up_panel/close_button");
		Assert.DoesNotContain("panel level_up_panel", TestGame.Shown());
		// The level-up panel waited behind the daily reward and is closable once that is claimed;
		// level 2 comes from the 100 xp.
		Assert.Equal(2, PlayblazerManager.userProfile.level);
	}
}
