// Does Unity's part for this program's scenes: builds, for each scene, only the objects that a script must find by
// enumerating children or that hold the script the scene starts; everything else comes from placeholders.
using UnityEngine;

/// <summary>
/// A scene this class does not know is left unbuilt: Load returns false for it.
/// </summary>
public static class Scenes
{
	/// <summary>The panels that PlayerHomeScreen finds by enumerating its children.</summary>
	static readonly string[] homePanels = {
		"current_status_right_panel", "character_selection_right_panel", "create_challenge_right_panel",
		"send_gifts_right_panel", "leaderboard_right_panel", "weekly_result_right_panel", "profile_stats_right_panel",
		"fb_login_right_panel", "missions_right_panel", "home_panel", "create_challenge_left_panel",
		"player_character_panel", "leaderboard_left_panel", "weekly_result_left_panel", "send_gifts_left_panel",
		"powercore_panel", "settings_panel", "info_panel", "help_panel", "overview_panel", "command_list_panel",
		"difficulty_selection_panel", "free_robot_selection_panel", "level_up_panel", "daily_login_reward_panel",
		"vsloading_panel", "achievement_panel", "fight_panel", "fight_result_panel", "byor_gallery_purchase" };

	/// <summary>The items of the menu list; the home screen tells them apart by the name of the radio button's parent.</summary>
	static readonly string[] menuItems = { "store", "profile", "leaderboards", "missions", "gifts", "free_nbg", "gallery", "free_coins" };

	/// <summary>Registers the scene loader with the player loop.</summary>
	public static void Register() { EngineLoop.SceneLoader = Load; }

	/// <summary>
	/// Returns whether the named scene was built here.
	/// </summary>
	static bool Load(string name)
	{
		switch (name)
		{
			case "WelcomeScreen":
				// The welcome screen needs only its script.
				new GameObject("WelcomeScreen").AddComponent<WelcomeScreen>();
				return true;
			case "HomeScreen":
				// Hierarchy built below: AsyncMultiplayer, PlayerHomeScreen under it, and each
				// panel and the menu under that.
				GameObject root = GameObject.CreatePlaceholder("AsyncMultiplayer");
				GameObject home = GameObject.CreatePlaceholder("PlayerHomeScreen");
				home.transform.parent = root.transform;
				foreach (string panel in homePanels)
					GameObject.CreatePlaceholder(panel).transform.parent = home.transform;
				GameObject menu = GameObject.CreatePlaceholder("menu");
				menu.transform.parent = home.transform;
				GameObject list = GameObject.CreatePlaceholder("menu_scroll_list");
				list.transform.parent = menu.transform;
				UIScrollList scroll = list.AddComponent<UIScrollList>();
				// sceneItems keeps the order of menuItems.
				scroll.sceneItems = new GameObject[menuItems.Length];
				for (int i = 0; i < menuItems.Length; i++)
				{
					scroll.sceneItems[i] = GameObject.CreatePlaceholder(menuItems[i]);
					scroll.sceneItems[i].transform.parent = list.transform;
					// Each item's option child gets the radio button; the home screen tells the
					// buttons apart by the name of their parent.
					scroll.sceneItems[i].transform.Find("option").gameObject.AddComponent<UIRadioBtn>();
				}
				// level/trophy and friends/global are two radio groups under one parent
				Transform board = home.transform.Find("leaderboard_left_panel");
				// Level and trophy share group 1, so they stay apart from the other pair under the
				// same parent.
				board.Find("level_button").gameObject.AddComponent<UIRadioBtn>().radioGroup = 1;
				board.Find("trophy_button").gameObject.AddComponent<UIRadioBtn>().radioGroup = 1;
				// the settings' notifications, sound and sfx on/off buttons are three radio groups under one parent
				Transform settings = home.transform.Find("settings_panel");
				// Sound is in group 1 and sfx in group 2, so neither switches the other.
				settings.Find("sound_status_btn").gameObject.AddComponent<UIRadioBtn>().radioGroup = 1;
				UIRadioBtn sfx = settings.Find("sfx_status_btn").gameObject.AddComponent<UIRadioBtn>();
				sfx.radioGroup = 2;
				// Any volume above 0.001 reads as on; the default 0.75 gives on.
				sfx.Value = Globals.gSFXVol > 0.001f;	// as loaded at the start (the screen sets only the sound button's state)
				// Added only after the panels and menu exist, since the script finds them by
				// enumerating its children.
				PlayerHomeScreen screen = home.AddComponent<PlayerHomeScreen>();
				screen.InfoScrollList = (TextAsset)AssetBundles.LoadResource("AsyncMultiplayer/data/credits.txt", AssetBundles.abMenuPrefabs);
				GameObject.CreatePlaceholder("MenuUIController").AddComponent<AsyncMainController>();
				GameObject popup = GameObject.CreatePlaceholder("popup_message_screen");
				popup.AddComponent<PopupMessageScreen>();
				// The button labels are set here; the header and message texts start empty.
				popup.transform.Find("CM/ok_button/ok_button_text").gameObject.AddComponent<SpriteText>().Text = "OK";
				popup.transform.Find("CM/yes_button/yes_button_text").gameObject.AddComponent<SpriteText>().Text = "YES";
				popup.transform.Find("CM/no_button/no_button_text").gameObject.AddComponent<SpriteText>().Text = "NO";
				popup.transform.Find("CM/popup_bg/popup_header_text").gameObject.AddComponent<SpriteText>();
				popup.transform.Find("CM/popup_bg/popup_msg_text").gameObject.AddComponent<SpriteText>();
				popup.transform.Find("CM/checkbox_button/checkbox").gameObject.AddComponent<UIRadioBtn>();
				return true;
		}
		return false;
	}
}
