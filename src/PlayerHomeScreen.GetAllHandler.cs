/*
 * Looks up every panel, button, scroll list and text label of the player home screen and stores
 * them in fields, then attaches this screen's handler methods to them. It runs as one pass. First
 * it resolves the shared controllers and the screen's top-level child panels. Then it searches
 * inside those panels for their controls, so each later lookup depends on a panel field set
 * earlier in the pass. It also sets a few starting texts and toggle states from global settings
 * and the user profile. It ends with the store-sale check and the missions badge count, which can
 * rely on all the fields set before them.
 */
using System.Collections;
using UnityEngine;


/// <summary>
/// Finds and wires all panels, buttons, scroll lists and labels of the player home screen.
/// </summary>
public partial class PlayerHomeScreen : BaseScreen, IScreen
{
	#region REGION - GET STARTED
	
	/// <summary>
	/// Builds the whole control map in one call. The order inside is significant: the child loop
	/// must fill the panel fields before any scoped FindTransform call uses them as a search root.
	/// Several buttons share one handler, so those handlers have to tell which control fired.
	/// </summary>
	public void GetAllHandler()
	{
        // Caches the profile's robot in sPlayerRobot before any control is wired, so handlers that
        // run later already have it.
        sPlayerRobot = PlayblazerManager.userProfile.robot;
        // Creates the shared profile image table only when it is absent. Calling this method again
        // keeps any entries already cached by other code.
        if (AsyncGlobals.ProfileImagesHash == null)
            AsyncGlobals.ProfileImagesHash = new Hashtable();

		// get asycn main controller
		if (m_objMainControllerHandle == null) 
			m_objMainControllerHandle = GameObject.Find ("MenuUIController").GetComponent<AsyncMainController>();

        // Like the main controller lookup above, the null guard means the scene-wide
        // GameObject.Find search runs only the first time. Later calls reuse the stored component.
        if (m_objPopupController == null)
            m_objPopupController = GameObject.Find("popup_message_screen").GetComponent<PopupMessageScreen>();

        // The variable is declared outside the loop and reused for each child, so no new local is
        // declared per pass.
        Transform child;
        // Walks only the direct children of this screen, with the count read once at the start.
        // Names are matched exactly, and children whose names are not listed are ignored. If two
        // children share a listed name, the later child in the order overwrites the field.
        for (int i = 0, count = transform.GetChildCount(); i < count; i++)
        {
            child = transform.GetChild(i);
            // The case labels fall into groups of right-side panels, left-side panels, popups and
            // full-screen panels, and each group's names map onto the matching m_trans_R_,
            // m_trans_L_ or plain m_trans_ field.
            switch (child.name)
            {
                // transform.GetChild(i) returns the same Transform already held in child, so each
                // field gets the matched child itself.
                case "current_status_right_panel": m_trans_R_status_panel = transform.GetChild(i); break;
                case "character_selection_right_panel": m_trans_R_char_sel_panel = transform.GetChild(i); break;
                case "create_challenge_right_panel": m_trans_R_create_challenge_panel = transform.GetChild(i); break;
                case "send_gifts_right_panel": m_trans_R_gifts_panel = transform.GetChild(i); break;
                case "leaderboard_right_panel": m_trans_R_leaderboard_panel = transform.GetChild(i); break;
                case "weekly_result_right_panel": m_trans_R_weekly_result_panel = transform.GetChild(i); break;
                case "profile_stats_right_panel": m_trans_R_profile_stats_panel = transform.GetChild(i); break;
                case "fb_login_right_panel": m_trans_R_fb_login_panel = transform.GetChild(i); break;
                case "missions_right_panel": m_trans_R_missions_panel = transform.GetChild(i); break;

                case "home_panel": m_trans_L_Home_panel = transform.GetChild(i); break;
                case "create_challenge_left_panel": m_trans_L_create_challenge_panel = transform.GetChild(i); break;
                case "player_character_panel": m_trans_L_PC_panel = transform.GetChild(i); break;
                case "leaderboard_left_panel": m_trans_L_leaderboard_panel = transform.GetChild(i); break;
                case "weekly_result_left_panel": m_trans_L_weekly_result_panel = transform.GetChild(i); break;
                case "send_gifts_left_panel": m_trans_L_gifts_panel = transform.GetChild(i); break;

                // The power core popup found here is also the search root for the back, free
                // coins, free power cores, instant refill and ask friends buttons, and for the
                // core and coin count labels.
                case "powercore_panel": m_trans_power_core_popup_panel = transform.GetChild(i); break;
                case "settings_panel": m_trans_settings_panel = transform.GetChild(i); break;
                // InitInfoScrollList runs in the middle of the loop, right after the info panel is
                // stored. It can rely on m_trans_info_panel, but any panel that comes later in
                // child order is not yet assigned when it runs.
                case "info_panel": m_trans_info_panel = transform.GetChild(i); InitInfoScrollList(); break;
                case "help_panel": m_trans_help_panel = transform.GetChild(i); break;
                case "overview_panel": m_trans_overview_panel = transform.GetChild(i); break;
                case "command_list_panel": m_trans_command_list_panel = transform.GetChild(i); break;

                // The difficulty panel becomes the search root for the practice, easy, medium and
                // hard buttons and its back button. The free robot panel below holds the three
                // robot radio buttons and their stat labels.
                case "difficulty_selection_panel": m_trans_difficulty_selection_panel = transform.GetChild(i); break;
                case "free_robot_selection_panel": m_trans_free_robot_selection_panel = transform.GetChild(i); break;

                case "level_up_panel": m_trans_level_up_panel = transform.GetChild(i); break;
                case "daily_login_reward_panel": m_trans_daily_login_reward_panel = transform.GetChild(i); break;

                // The versus loading panel is switched off together with all its children as soon
                // as it is found. The screen therefore starts with it hidden, while its fight,
                // buff and upgrade buttons are still looked up and wired further down.
                case "vsloading_panel": m_trans_vsloading_panel = transform.GetChild(i); m_trans_vsloading_panel.gameObject.SetActiveRecursively(false); break;
                case "achievement_panel": m_trans_achievement_panel = transform.GetChild(i); break;
                case "fight_panel": m_trans_fight_panel = transform.GetChild(i); break;
                case "fight_result_panel": m_trans_L_fightresult_panel = transform.GetChild(i); break; // For new Fight End Screen

            }
        }

        // These controls are searched from the screen root rather than from a panel, so their
        // names have to resolve to the intended object anywhere in the screen's hierarchy.
        m_obj_pc_button = AsyncUtility.FindTransform(this.transform, "select_pc_button").GetComponent<UIRadioBtn>();
        m_obj_byor_button = AsyncUtility.FindTransform(this.transform, "byor_button").GetComponent<UIRadioBtn>();
        m_obj_practice_button = AsyncUtility.FindTransform(this.transform, "practice_button").GetComponent<UIRadioBtn>();
        m_obj_create_challenge_button = AsyncUtility.FindTransform(this.transform, "create_challenge_button").GetComponent<UIButton>();
        m_obj_quick_fight_button = AsyncUtility.FindTransform(this.transform, "quick_match_button").GetComponent<UIButton>();

		m_obj_create_challenge_bg = AsyncUtility.FindTransform(this.transform, "new_challenge_bg").GetComponent<UIButton>();
        m_obj_core_add_button = AsyncUtility.FindTransform(this.transform, "core_add_more").GetComponent<UIButton>();
        m_obj_currency_add_button = AsyncUtility.FindTransform(this.transform, "add_more").GetComponent<UIButton>();
		m_obj_fb_invite_friends_Button = AsyncUtility.FindTransform(this.transform, "fb_invite_friends_button").GetComponent<UIButton>();

        // Repurposes the coin button as a plain label. Its text gets the free coin amount, for
        // example "get 100 coins" when FB_FREE_COINS is 100, and both invoke targets are cleared
        // so a press runs no inspector-assigned method.
        UIButton objCoinBtn = AsyncUtility.FindTransform(this.transform, "coin").GetComponent<UIButton>();
        if (objCoinBtn != null)
        {
            objCoinBtn.Text = string.Format("get {0} coins", PlayblazerManager.FB_FREE_COINS);
            objCoinBtn.scriptWithMethodToInvoke = null;
            objCoinBtn.methodToInvoke = null;
        }
		
        m_obj_PlayingFriend_challenge_button = AsyncUtility.FindTransform(this.transform, "playing_friends_button").GetComponent<UIButton>();
		m_obj_RandomPlayers_challenge_button = AsyncUtility.FindTransform(this.transform, "random_button").GetComponent<UIButton>();
        m_obj_add_button = AsyncUtility.FindTransform(this.transform, "add").GetComponent<UIButton>();
        
		// Lookups from here on are scoped to one panel. This is why several panels can each
		// contain a child called "back_button" or "next_button" and still resolve to their own
		// control. These scoped calls need the matching panel field from the loop above.
		m_obj_Leaderboard_friends_button = AsyncUtility.FindTransform(this.m_trans_L_leaderboard_panel, "friends_button").GetComponent<UIRadioBtn>();
		m_obj_Leaderboard_global_button = AsyncUtility.FindTransform(this.m_trans_L_leaderboard_panel, "global_button").GetComponent<UIRadioBtn>();
		m_obj_Leaderboard_level_button = AsyncUtility.FindTransform(this.m_trans_L_leaderboard_panel, "level_button").GetComponent<UIRadioBtn>();
		m_obj_Leaderboard_trophy_button = AsyncUtility.FindTransform(this.m_trans_L_leaderboard_panel, "trophy_button").GetComponent<UIRadioBtn>();

		m_obj_wr_lost_button = AsyncUtility.FindTransform(this.m_trans_L_weekly_result_panel, "wr_lost_button").GetComponent<UIRadioBtn>();
		m_obj_wr_win_button = AsyncUtility.FindTransform(this.m_trans_L_weekly_result_panel, "wr_win_button").GetComponent<UIRadioBtn>();

		m_obj_send_gifts_button = AsyncUtility.FindTransform(this.m_trans_L_gifts_panel, "send_gifts_button").GetComponent<UIRadioBtn>();
		m_obj_receive_gifts_button = AsyncUtility.FindTransform(this.m_trans_L_gifts_panel, "receive_gifts_button").GetComponent<UIRadioBtn>();

        // Each settings entry comes as a pair: a UIButton that takes the press and a UIRadioBtn
        // status control named with "_status_btn" that shows the on or off state.
        m_obj_notifications_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "notifications_button").GetComponent<UIButton>();
        m_obj_notifications_status_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "notifications_status_btn").GetComponent<UIRadioBtn>();
        m_obj_sound_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "sound_button").GetComponent<UIButton>();
        m_obj_sound_status_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "sound_status_btn").GetComponent<UIRadioBtn>();
        m_obj_sfx_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "sfx_button").GetComponent<UIButton>();
        m_obj_sfx_status_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "sfx_status_btn").GetComponent<UIRadioBtn>();
		m_obj_fb_like_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "fb_like_button").GetComponent<UIButton>();
        m_obj_youtube_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "youtube_button").GetComponent<UIButton>();
        m_obj_twitter_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "twitter_button").GetComponent<UIButton>();
        m_obj_help_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "help_button").GetComponent<UIButton>();
        m_obj_moregames_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "more_games_button").GetComponent<UIButton>();
        m_obj_info_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "info_button").GetComponent<UIButton>();
        m_obj_rate_us_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "rate_us_button").GetComponent<UIButton>();

        // The music status toggle is on only when the global music volume is above 0.001. For
        // example, 0.5 shows on, while 0.0005 or 0 shows off. The notifications and SFX status
        // toggles are not given a value in this method.
        if (Globals.gMusicVol>0.001f)
            m_obj_sound_status_button.Value = true;
        else
            m_obj_sound_status_button.Value = false;

        // "back_button" is resolved separately under the settings panel and under the power core
        // panel, giving two different buttons that get different handlers.
        m_obj_settings_back_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "back_button").GetComponent<UIButton>();
        m_obj_powercore_back_button = AsyncUtility.FindTransform(this.m_trans_power_core_popup_panel, "back_button").GetComponent<UIButton>();
        m_obj_fight_end_button = AsyncUtility.FindTransform(this.m_trans_fight_panel, "fight_button").GetComponent<UIButton>();
		m_obj_fb_logout_button = AsyncUtility.FindTransform(this.m_trans_settings_panel, "fb_logout_button").GetComponent<UIButton>();

		// The logout label text depends on the login type. A guest login shows "Sign In" and any
		// other login shows "Log out". The same button is wired to facebookLogout further down.
		Transform trans = AsyncUtility.FindTransform(this.m_trans_settings_panel, "fb_logout_text");
		if (trans != null) {
			trans.GetComponent<SpriteText>().Text = (PlayblazerManager.GetUserLogin () == PlayblazerLogin.GUEST_LOGIN) ? "Sign In" : "Log out";
		}

        // The help panel's overview and command list buttons both go to HandleEventsInHelpScreen.
        // The matching panels each have their own back button, found just below.
        m_obj_overview_button = AsyncUtility.FindTransform(this.m_trans_help_panel, "overview_button").GetComponent<UIButton>();
        m_obj_command_list_button = AsyncUtility.FindTransform(this.m_trans_help_panel, "command_list_button").GetComponent<UIButton>();

        m_obj_info_back_button = AsyncUtility.FindTransform(this.m_trans_info_panel, "back_button").GetComponent<UIButton>();
        m_obj_help_back_button = AsyncUtility.FindTransform(this.m_trans_help_panel, "back_button").GetComponent<UIButton>();        
        m_obj_overview_back_button = AsyncUtility.FindTransform(this.m_trans_overview_panel, "back_button").GetComponent<UIButton>();
        m_obj_command_list_back_button = AsyncUtility.FindTransform(this.m_trans_command_list_panel, "back_button").GetComponent<UIButton>();

        m_obj_free_robot_next_button = AsyncUtility.FindTransform(this.m_trans_free_robot_selection_panel, "next_button").GetComponent<UIButton>();

        // The three free robot choices are radio buttons, so they all share the SelectFreeRobot
        // handler wired below.
        m_obj_aquabot_button = AsyncUtility.FindTransform(this.m_trans_free_robot_selection_panel, "select_aquabot").GetComponent<UIRadioBtn>();
        m_obj_blacktop_button = AsyncUtility.FindTransform(this.m_trans_free_robot_selection_panel, "select_blacktop").GetComponent<UIRadioBtn>();
        m_obj_bluebot_button = AsyncUtility.FindTransform(this.m_trans_free_robot_selection_panel, "select_bluebot").GetComponent<UIRadioBtn>();

        // Each choice shows "Select" when not chosen and no text when chosen. Example: if only the
        // blacktop button has Value true, it shows an empty label and the other two show "Select".
        // The label is set once here from the current values.
        m_obj_aquabot_button.GetComponentInChildren<SpriteText>().Text = (m_obj_aquabot_button.Value) ? string.Empty : "Select";
        m_obj_blacktop_button.GetComponentInChildren<SpriteText>().Text = (m_obj_blacktop_button.Value) ? string.Empty : "Select";
        m_obj_bluebot_button.GetComponentInChildren<SpriteText>().Text = (m_obj_bluebot_button.Value) ? string.Empty : "Select";

        Transform trans_aps_bg;
        int nRobotIndex;

        // For each robot, the "aps_bg" stat display is found under the parent of that robot's
        // radio button. The robot's index is taken from its name string, and SetApsData fills the
        // display for that index. The same two locals are reused for all three robots.
        trans_aps_bg = AsyncUtility.FindTransform(m_obj_aquabot_button.transform.parent, "aps_bg");
        nRobotIndex = OpponentAvtarController.GetRobotIndex("aquabot");
        SetApsData(trans_aps_bg, nRobotIndex);

        trans_aps_bg = AsyncUtility.FindTransform(m_obj_blacktop_button.transform.parent, "aps_bg");
        nRobotIndex = OpponentAvtarController.GetRobotIndex("blacktop");
        SetApsData(trans_aps_bg, nRobotIndex);

        trans_aps_bg = AsyncUtility.FindTransform(m_obj_bluebot_button.transform.parent, "aps_bg");
        nRobotIndex = OpponentAvtarController.GetRobotIndex("bluebot");
        SetApsData(trans_aps_bg, nRobotIndex);

        // The legend below the stat displays explains the letters used in the A, P and S stats.
        SpriteText objSpriteText = AsyncUtility.FindTransform(m_trans_free_robot_selection_panel, "aps_description").GetComponent<SpriteText>();
        if (objSpriteText != null)
        {
            objSpriteText.Text = "A - Armor\nP - Power\nS - Speed";
        }


        // All four difficulty buttons are wired to HandleDifficultySelectionEvents, and only the
        // back button gets a handler of its own.
        m_obj_practice_btn = AsyncUtility.FindTransform(this.m_trans_difficulty_selection_panel, "practice_btn").GetComponent<UIButton>();
        m_obj_easy_btn = AsyncUtility.FindTransform(this.m_trans_difficulty_selection_panel, "easy_btn").GetComponent<UIButton>();
        m_obj_medium_btn = AsyncUtility.FindTransform(this.m_trans_difficulty_selection_panel, "medium_btn").GetComponent<UIButton>();
        m_obj_hard_btn = AsyncUtility.FindTransform(this.m_trans_difficulty_selection_panel, "hard_btn").GetComponent<UIButton>();

        m_obj_difficulty_selection_back_button = AsyncUtility.FindTransform(this.m_trans_difficulty_selection_panel, "back_button").GetComponent<UIButton>();

        // These four power core popup buttons all go to HandleInstantRefillPopup.
        m_obj_free_coins_button = AsyncUtility.FindTransform(this.m_trans_power_core_popup_panel, "free_coins_button").GetComponent<UIButton>();
        m_obj_free_powercores_button = AsyncUtility.FindTransform(this.m_trans_power_core_popup_panel, "free_powercores_button").GetComponent<UIButton>();
        m_obj_instant_refill_button = AsyncUtility.FindTransform(this.m_trans_power_core_popup_panel, "instant_refill_button").GetComponent<UIButton>();
        m_obj_ask_friends_button = AsyncUtility.FindTransform(this.m_trans_power_core_popup_panel, "ask_friends_button").GetComponent<UIButton>();

        // The login button sits inside the right-side login panel, and further down it is wired to
        // facebookLogin.
        m_obj_fb_login_button = AsyncUtility.FindTransform(this.m_trans_R_fb_login_panel, "fb_login").GetComponent<UIButton>();

        //BYOR, Gallery Panel popup purchase confirmation panels
        m_trans_byor_gallery_purchase_panel = AsyncUtility.FindTransform(this.transform, "byor_gallery_purchase");
        //Contents for BYOR/Gallery image
        m_obj_byor_purchase_button = AsyncUtility.FindTransform(m_trans_byor_gallery_purchase_panel, "purchase_byor_image").GetComponent<UIButton>();
        // The image purchase panel holds the purchase and cancel buttons for both image types, and
        // all three buttons are resolved inside that panel.
        m_obj_gallery_purchase_button = AsyncUtility.FindTransform(m_trans_byor_gallery_purchase_panel, "purchase_gallery_image").GetComponent<UIButton>();
        //Cancel Button contents for both BYOR/Gallery Popups
        m_obj_cancel_purchase_button = AsyncUtility.FindTransform(m_trans_byor_gallery_purchase_panel, "cancel_icon").GetComponent<UIButton>();

        // The refresh button runs RefreshChallenges and is explicitly set as enabled, so it starts
        // out usable whatever state it was in before.
        refresh_challenges_button = AsyncUtility.FindTransform(m_trans_R_status_panel, "refresh_challenges").GetComponent<UIButton> ();
		refresh_challenges_button.SetValueChangedDelegate(RefreshChallenges);
        refresh_challenges_button.controlIsEnabled = true;

        // The power core refresh button on the home panel runs GetRegenTimer and is likewise
        // explicitly enabled.
        refresh_powerCores_button = AsyncUtility.FindTransform(m_trans_L_Home_panel, "refresh_powercores").GetComponent<UIButton> ();
		refresh_powerCores_button.SetValueChangedDelegate(GetRegenTimer);
        refresh_powerCores_button.controlIsEnabled = true;

        // The fight, buff and upgrade buttons live inside the versus loading panel that was
        // deactivated during the loop. They are reachable here because the panel field was already
        // stored.
        m_obj_fight_button = AsyncUtility.FindTransform(m_trans_vsloading_panel, "fightBtn").GetComponent<UIButton>();
        m_obj_fight_button.SetValueChangedDelegate(Fight);

        m_obj_equip_buff_button = AsyncUtility.FindTransform(m_trans_vsloading_panel, "equipBuffBtn").GetComponent<UIButton>();
        m_obj_upgrade_robot_button = AsyncUtility.FindTransform(m_trans_vsloading_panel, "upgradeBtn").GetComponent<UIButton>();

        m_obj_upgrade_robot_button.SetValueChangedDelegate(VS_UpgradeRobotPressed);
        m_obj_equip_buff_button.SetValueChangedDelegate(VS_EquipBuffPressed);



        // The purchase buttons found above get their handlers here, after every one of them has
        // been resolved.
        m_obj_byor_purchase_button.SetValueChangedDelegate(buy_byor_update);
        m_obj_gallery_purchase_button.SetValueChangedDelegate(buy_gallery_update);
        m_obj_cancel_purchase_button.SetValueChangedDelegate(cancel_byor_gallery_purchase);

        // Update Event Methods
        m_obj_pc_button.SetValueChangedDelegate(CharacterselectionButtonPressed);
        // These handlers are attached only after all the controls above have been looked up, so
        // every field used here has already been assigned in this pass.
        m_obj_byor_button.SetValueChangedDelegate(BYORButtonPressed);
        m_obj_practice_button.SetValueChangedDelegate(PracticeButtonPressed);
        m_obj_create_challenge_button.SetValueChangedDelegate(CreateChallengeButtonPressed);
        m_obj_core_add_button.SetValueChangedDelegate(AddpowerCoreButtonPressed);
        m_obj_currency_add_button.SetValueChangedDelegate(AddCurrencyButtonPressed);
        m_obj_quick_fight_button.SetValueChangedDelegate(QuickFightButtonPressed);

        // Only the press buttons of the settings pairs get delegates; the status radio buttons are
        // not wired here.
        m_obj_notifications_button.SetValueChangedDelegate(NotificationsButtonPressed);
        m_obj_sound_button.SetValueChangedDelegate(SoundButtonPressed);
        m_obj_sfx_button.SetValueChangedDelegate(SFXButtonPressed);
        m_obj_settings_back_button.SetValueChangedDelegate(SettingsBackButtonPressed);

        m_obj_info_back_button.SetValueChangedDelegate(InfoBackButtonPressed);
        m_obj_help_back_button.SetValueChangedDelegate(HelpBackButtonPressed);
        m_obj_overview_back_button.SetValueChangedDelegate(OverviewBackButtonPressed);
        m_obj_command_list_back_button.SetValueChangedDelegate(CommandListBackButtonPressed);

        // The next button on the free robot panel moves on from the robot choice, while each of
        // the three robot buttons reports its own selection.
        m_obj_free_robot_next_button.SetValueChangedDelegate(FreeRobotSelectionNextPressed);
        m_obj_aquabot_button.SetValueChangedDelegate(SelectFreeRobot);
        m_obj_blacktop_button.SetValueChangedDelegate(SelectFreeRobot);
        m_obj_bluebot_button.SetValueChangedDelegate(SelectFreeRobot);

        // Four buttons share one handler, which has to tell practice, easy, medium and hard apart
        // by the control that fired.
        m_obj_practice_btn.SetValueChangedDelegate(HandleDifficultySelectionEvents);
        m_obj_easy_btn.SetValueChangedDelegate(HandleDifficultySelectionEvents);
        m_obj_medium_btn.SetValueChangedDelegate(HandleDifficultySelectionEvents);
        m_obj_hard_btn.SetValueChangedDelegate(HandleDifficultySelectionEvents);
        m_obj_difficulty_selection_back_button.SetValueChangedDelegate(DifficultySelectionBackBtnPressed);

        m_obj_powercore_back_button.SetValueChangedDelegate(HidePowercorePopup);
        m_obj_fight_end_button.SetValueChangedDelegate(HideFightEndPanel);
		m_obj_fb_logout_button.SetValueChangedDelegate(facebookLogout);
        // Seven settings entries (like, video, social, help, more games, info and rate us) share
        // HandleEventsInSettingsScreen and are told apart by the control that fired.
        m_obj_fb_like_button.SetValueChangedDelegate(HandleEventsInSettingsScreen);
        m_obj_youtube_button.SetValueChangedDelegate(HandleEventsInSettingsScreen);
        m_obj_twitter_button.SetValueChangedDelegate(HandleEventsInSettingsScreen);
        m_obj_help_button.SetValueChangedDelegate(HandleEventsInSettingsScreen);
        m_obj_moregames_button.SetValueChangedDelegate(HandleEventsInSettingsScreen);        
        m_obj_info_button.SetValueChangedDelegate(HandleEventsInSettingsScreen);
        m_obj_rate_us_button.SetValueChangedDelegate(HandleEventsInSettingsScreen);

        m_obj_overview_button.SetValueChangedDelegate(HandleEventsInHelpScreen);
        m_obj_command_list_button.SetValueChangedDelegate(HandleEventsInHelpScreen);

        // The four power core popup actions all go to one handler, so that handler decides which
        // refill or request path to take.
        m_obj_free_coins_button.SetValueChangedDelegate(HandleInstantRefillPopup);
        m_obj_free_powercores_button.SetValueChangedDelegate(HandleInstantRefillPopup);
        m_obj_instant_refill_button.SetValueChangedDelegate(HandleInstantRefillPopup);
        m_obj_ask_friends_button.SetValueChangedDelegate(HandleInstantRefillPopup);

        m_obj_fb_login_button.SetValueChangedDelegate(facebookLogin);

        m_obj_fb_invite_friends_Button.SetValueChangedDelegate(FBInviteFriendsButtonPressed);
        m_obj_PlayingFriend_challenge_button.SetValueChangedDelegate(CreateChallengePlayingFriendButtonPressed);
		m_obj_RandomPlayers_challenge_button.SetValueChangedDelegate(CreateChallengeRandomPlayersButtonPressed);
        
		// The four leaderboard filters share LeaderBoardButtonPressed, and the weekly result win
		// and loss tabs share WR_WinLossButtonPressed below.
		m_obj_Leaderboard_friends_button.SetValueChangedDelegate(LeaderBoardButtonPressed);
		m_obj_Leaderboard_global_button.SetValueChangedDelegate(LeaderBoardButtonPressed);
		m_obj_Leaderboard_level_button.SetValueChangedDelegate(LeaderBoardButtonPressed);
		m_obj_Leaderboard_trophy_button.SetValueChangedDelegate(LeaderBoardButtonPressed);

		m_obj_wr_lost_button.SetValueChangedDelegate(WR_WinLossButtonPressed);
		m_obj_wr_win_button.SetValueChangedDelegate(WR_WinLossButtonPressed);

        // The send and receive gift tabs go straight to the methods that fill the matching gift
        // list, so choosing a tab rebuilds that list.
        m_obj_send_gifts_button.SetValueChangedDelegate(InitSendGiftScrollList);
        m_obj_receive_gifts_button.SetValueChangedDelegate(InitReceivedGiftScrollList);

        // All nine scroll lists are searched from the screen root by their names, so each name has
        // to resolve to one list in the whole screen.
        m_obj_scroll_CharacterSelection = AsyncUtility.FindTransform(this.transform, "character_selection_scroll_list").GetComponent<UIScrollList>();
        m_obj_scroll_SendGifts = AsyncUtility.FindTransform(this.transform, "send_gifts_scroll_list").GetComponent<UIScrollList>();
        m_obj_scroll_leaderboard = AsyncUtility.FindTransform(this.transform, "leaderboard_scroll_list").GetComponent<UIScrollList>();
        m_obj_scroll_CreateGame = AsyncUtility.FindTransform(this.transform, "create_challenge_scroll_list").GetComponent<UIScrollList>();
        m_obj_scroll_WeeklyResult = AsyncUtility.FindTransform(this.transform, "weekly_result_scroll_list").GetComponent<UIScrollList>();
        m_obj_scroll_CurrentStatus = AsyncUtility.FindTransform(this.transform, "current_status_scroll_list").GetComponent<UIScrollList>();
        m_obj_scroll_menu = AsyncUtility.FindTransform(this.transform, "menu_scroll_list").GetComponent<UIScrollList>();
        m_obj_scroll_profileStats = AsyncUtility.FindTransform(this.transform, "profile_stats_scroll_list").GetComponent<UIScrollList>();
        m_obj_scroll_missions = AsyncUtility.FindTransform(this.transform, "missions_scroll_list").GetComponent<UIScrollList>();

        // Only three lists get a snap callback: the create challenge list, the menu list and the
        // current status list. Each list has its own handler, so a snap reports which list moved.
        m_obj_scroll_CreateGame.AddItemSnappedDelegate(CS_ScrollListDidScroll);
        m_obj_scroll_menu.AddItemSnappedDelegate(BS_ScrollListDidScroll);
        m_obj_scroll_CurrentStatus.AddItemSnappedDelegate(HS_ScrollListDidScroll);

        if (m_obj_scroll_menu != null)
        {
            // Works on the items already placed in the menu list in the scene. Each item's first
            // UIRadioBtn in its children is wired to OnMenuOptionPressed, and items without one
            // are skipped.
            GameObject[] scrollListItemObjects = m_obj_scroll_menu.sceneItems;

            foreach (GameObject prefab in scrollListItemObjects)
            {
                UIRadioBtn obj = prefab.GetComponentInChildren<UIRadioBtn>();
                if (obj != null)
                {
                    obj.SetValueChangedDelegate(OnMenuOptionPressed);
                }
            }
        }

        // The fight result panel's next button closes the result screen, and its share button
        // posts the result. Both are found inside the panel stored by the "fight_result_panel"
        // case.
        m_obj_next_button = AsyncUtility.FindTransform(this.m_trans_L_fightresult_panel, "next_button").GetComponent<UIButton>();
        m_obj_next_button.SetValueChangedDelegate(HideResultScreen);

        m_obj_fb_share_button = AsyncUtility.FindTransform(this.m_trans_L_fightresult_panel, "fb_share_button").GetComponent<UIButton>();
        m_obj_fb_share_button.SetValueChangedDelegate(ShareResultOnFB);

        // Two controls on the character selection panel: next saves the robot choice through
        // UpdateUserRobot, and home returns through GotoHomeScreen.
        m_obj_char_sel_next_button = AsyncUtility.FindTransform(this.m_trans_R_char_sel_panel, "next_button").GetComponent<UIButton>();
        m_obj_char_sel_next_button.SetValueChangedDelegate(UpdateUserRobot);

        m_obj_char_sel_home_button = AsyncUtility.FindTransform(this.m_trans_R_char_sel_panel, "home_button").GetComponent<UIButton>();
        m_obj_char_sel_home_button.SetValueChangedDelegate(GotoHomeScreen);

        // The countdown labels are looked up only when the status panel contains a "weekly_timer"
        // child. If it does not, the five timer fields are left as they were before this call.
        Transform trans1 = AsyncUtility.FindTransform(this.m_trans_R_status_panel, "weekly_timer");
        if (trans1 != null)
        {
            weekly_timer_days_text = AsyncUtility.FindTransform(trans1, "days_label").GetComponent<SpriteText>();
            weekly_timer_days = AsyncUtility.FindTransform(trans1, "days_text").GetComponent<SpriteText>();
            weekly_timer_hrs = AsyncUtility.FindTransform(trans1, "hrs_text").GetComponent<SpriteText>();
            weekly_timer_mins = AsyncUtility.FindTransform(trans1, "mins_text").GetComponent<SpriteText>();
            weekly_timer_secs = AsyncUtility.FindTransform(trans1, "secs_text").GetComponent<SpriteText>();
        }
        
        // The gift and missions badge labels sit inside the menu scroll list, so this needs
        // m_obj_scroll_menu from above. SetMissionsBadgeCount at the end can then use
        // mission_badge_text.
        gift_badge_text = AsyncUtility.FindTransform(m_obj_scroll_menu.transform, "gift_badge_text").GetComponent<SpriteText>();
        mission_badge_text = AsyncUtility.FindTransform(m_obj_scroll_menu.transform, "missions_badge_text").GetComponent<SpriteText>();

        auto_refilling_text = AsyncUtility.FindTransform(this.m_trans_power_core_popup_panel, "auto_refilling_text").GetComponent<SpriteText>();
        get_more_power_cores_text = AsyncUtility.FindTransform(this.m_trans_power_core_popup_panel, "get_more_power_cores_text").GetComponent<SpriteText>();
        required_coins_text = AsyncUtility.FindTransform(this.m_trans_power_core_popup_panel, "required_coins_text").GetComponent<SpriteText>();

        // The auto refill label starts empty, so no refill text appears until other code fills it
        // in.
        auto_refilling_text.Text = string.Empty;
        power_cores_cnt = AsyncUtility.FindTransform(this.m_trans_power_core_popup_panel, "power_cores_cnt").GetComponent<SpriteText>();
        power_cores_regen_timer = AsyncUtility.FindTransform(this.m_trans_L_Home_panel, "power_cores_regen_timer").GetComponent<SpriteText>();
        current_coins_cnt = AsyncUtility.FindTransform(this.m_trans_power_core_popup_panel, "current_coins_cnt").GetComponent<SpriteText>();
        // This label is searched inside the instant refill button's own transform, so it needs
        // m_obj_instant_refill_button from the power core lookups above.
        instand_refill_text = AsyncUtility.FindTransform(this.m_obj_instant_refill_button.transform, "instand_refill_text").GetComponent<SpriteText>();

        // These two calls come last, after every control field above is assigned, so they can read
        // any of them. Moving them earlier could have them use fields that are not yet set.
        CheckIfSaleIsAvailableInStore();
        SetMissionsBadgeCount();
    } // end of GetAllHandler

  
    #endregion 

}
