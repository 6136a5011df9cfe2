/*
 * Handles the home screen's input: the back key, menu and radio-button presses, purchase prompts
 * for locked features, the level-up and daily-reward panels, leaderboards, challenges and quick
 * fights. Screen state is one comma-joined panel string, m_strCurrentPanel, which the handlers
 * compare against and ShowPanel replaces. Most back-key paths return to the home layout of
 * player_character_panel, home_panel and current_status_right_panel. The radio buttons share a
 * busy flag and an active-button field: SetRadioGrpBusy sets both and schedules ResetRadioGrpBusy
 * one second later, and while the flag is set, presses on other buttons are reverted so the fold
 * animation can finish. Button callbacks receive the pressed IUIObject and branch on its name or
 * its parent's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayerHomeScreen : BaseScreen, IScreen
{
    /// <summary>
    /// Runs on the back key, with checks in priority order. An open weekly result panel is closed
    /// first, even when character selection is restricted. Next, restricted selection mode, versus
    /// loading and fight result all swallow the key. Otherwise the exact panel string picks the
    /// branch: sub-screens return to the home layout, and the home layout asks whether to quit.
    /// Matching uses exact string equality, so a layout string with other panels or another order
    /// falls through to the not-handled log.
    /// </summary>
    public void HandleBackKeyPress()
    {

        // The null check comes before reading active, so a screen without a weekly result panel
        // skips this branch instead of dereferencing null.
        if (m_trans_L_weekly_result_panel != null && m_trans_L_weekly_result_panel.gameObject.active == true)
        {
            // Result state is reset and menu options restored before the home layout is shown. The
            // return keeps the branches below from also acting on the same press.
            ResetResult();
            HideMenuOptions(false);
            ShowPanel("player_character_panel,home_panel,current_status_right_panel");
            return;
        }

        // In restricted-to-select mode the key does nothing. This check sits after the weekly
        // result case, so that panel can still be closed.
        if (char_Selection_Type == EChar_scection_screen_type.RESRTICT_TO_SEL_ONLY)
        {
            return;
        }
        if (Debug.isDebugBuild)
            Debug.Log("PHS Back key Handle Current Screen" + m_strCurrentPanel);

        // Versus loading and fight result both ignore the key entirely; in debug builds the only
        // effect is a log line.
        if (m_strCurrentPanel == "vsloading_panel")
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Back key Not Allowed  " + m_strCurrentPanel);
            }
            return;
        }

        if (m_strCurrentPanel == "fight_result_panel")
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Back key Not Allowed  " + m_strCurrentPanel);
            }
            return;
        }
        if (m_strCurrentPanel == "player_character_panel,leaderboard_left_panel,leaderboard_right_panel,fb_login_right_panel")
        {
            ShowPanel("player_character_panel,home_panel,current_status_right_panel");
        }
        else if (m_strCurrentPanel == "player_character_panel,send_gifts_left_panel,send_gifts_right_panel,fb_login_right_panel")
        {
            ShowPanel("player_character_panel,home_panel,current_status_right_panel");
        }

        else if (m_strCurrentPanel == "player_character_panel,home_panel,character_selection_right_panel")
        {
            // Leaving character selection also closes the go-back tutorial step, passing false as
            // the second argument, before the home layout is shown.
            FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_GO_BACK, false);
            ShowPanel("player_character_panel,home_panel,current_status_right_panel");
        }
        else if (m_strCurrentPanel == "player_character_panel,create_challenge_left_panel,create_challenge_right_panel,fb_login_right_panel")
        {
            // Returning from create-challenge swaps the visible tutorial group from the challenge
            // group back to the home group and closes the send-challenge step. This undoes what
            // CreateChallengeButtonPressed turned on.
            FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, true);
            FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_CS, false);
            FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_CS_SEND_CHALLENGE, false);
            ShowPanel("player_character_panel,home_panel,current_status_right_panel");
        }
        else if (m_strCurrentPanel == "player_character_panel,home_panel,profile_stats_right_panel")
        {
            ShowPanel("player_character_panel,home_panel,current_status_right_panel");
        }
        else if (m_strCurrentPanel == "player_character_panel,home_panel,missions_right_panel")
        {
            ShowPanel("player_character_panel,home_panel,current_status_right_panel");
        }
        else if (m_strCurrentPanel == "achievement_panel")
        {
            // The achievement view is hidden first, then the home layout is shown, then the ad
            // state is re-evaluated through ChangeAddMobStatus.
            HideAchievementScreen();
            ShowPanel("player_character_panel,home_panel,current_status_right_panel");
			ChangeAddMobStatus();
        }
        else if (m_strCurrentPanel == "player_character_panel,home_panel,current_status_right_panel")
        {

            // At the home layout the back key means quit. Ads are hidden before the yes/no popup
            // opens, and the popup's buttons are routed to QuitGame, whose no path calls
            // ChangeAddMobStatus.
            AdMobManager.hideAds();
            m_objPopupController.GetInstance().ShowPopUpMessage(NotifyPopUp.NOTIFY_YES_NO, "Quit Game", "Do you want to stop playing with your friends and quit the game?",
                                               QuitGame);

            // Two ad content requests are made with the same placement name, mp_quit, while the
            // popup is showing.
            PlayHaven.PlayHavenManager.instance.ContentRequest("mp_quit");
            AsyncGlobals.ShowChartboostAdd("mp_quit");
			
			// The finish-screen plugin is shown only when the connection check passes. It is
			// configured without a listener and without waiting.
			if (Utility.CheckInternetConnection())
            {
                (new DirectTapPluginAndroid.FinishScreen()).SetUseListener(false).SetNoWait(true).Show();
            }
        }
		
        else
        {
            // Any other panel string only logs in debug builds and leaves the screen unchanged.
            if (Debug.isDebugBuild)
                Debug.Log("Back key Not handled  " + m_strCurrentPanel);
        }

    }

    /// <summary>
    /// Callback for the quit popup; it branches on the pressed object's name. Only yes_button and
    /// no_button have an effect, and any other name does nothing. Yes ends the application; no
    /// closes the popup and calls ChangeAddMobStatus, since the ads were hidden in
    /// HandleBackKeyPress.
    /// </summary>
    public void QuitGame(IUIObject obj)
    {
        if (obj.name == "yes_button")
        {
            Application.Quit();
        }
        if (obj.name == "no_button")
        {
            m_objPopupController.ClosePopUpMessage();
			ChangeAddMobStatus();
        }
    }

    /// <summary>
    /// Handles the scrolling menu's radio buttons. The item is cast to UIRadioBtn without a check,
    /// so it must be one. The action is chosen by the name of the button's parent, which is also
    /// the list item scrolled into view. A press that leaves Value false, or that arrives while the
    /// group is busy, starts no action.
    /// </summary>
    public void OnMenuOptionPressed(IUIObject item)
    {
        UIRadioBtn button = (UIRadioBtn)item;

        if (Debug.isDebugBuild)
            Debug.Log("OnMenuOptionPressed " + button.transform.parent.name);

        if (Debug.isDebugBuild)
            Debug.Log("value " + button.Value);

        //bIsRadioGrpBusy prevents this radio button's cross fold to happen until completed
        if (bIsRadioGrpBusy)
        {
            // While the group is busy, a press on a different button is undone by turning it off
            // and turning the active button back on. A press on the active button itself only
            // schedules one more ResetRadioGrpBusy a second later.
            if (button.Value == true)
            {
                if (RadioBtnActive != null && RadioBtnActive != button)
                {
                    //Dont let cross fold animate, retain old values
                    button.Value = false;
                    RadioBtnActive.Value = true;
                }
                else
                    Invoke("ResetRadioGrpBusy", 1.0f);

            }

            return;   //return if someone clicks radio buttons when animation in progress
        }

        if (button.Value == true)
        {
            // The group is marked busy before the scroll and scene changes below, so presses
            // during the next second are held off.
            SetRadioGrpBusy(item);

            // Only buttons whose parent carries a UIListItemContainer act. A button elsewhere in
            // the hierarchy only sets the busy state.
            UIListItemContainer container = item.transform.parent.gameObject.GetComponent<UIListItemContainer>();

            if (container != null)
            {
                if (Debug.isDebugBuild)
                    Debug.Log("selected item " + button.transform.parent.name);
                // Scrolls the chosen item into view over 0.5 seconds before acting on it.
                m_obj_scroll_menu.ScrollToItem(container, 0.5f);

                // Store sets Globals.nextLevelToLoad to store and preselects the robot tab, then
                // loads the Loading scene.
                if (button.transform.parent.name == "store")
                {
                    Globals.gStoreTabSelected = eStoreTab.ROBOT;
                    Globals.nextLevelToLoad = "store";
                    Application.LoadLevel("Loading");
                }
                else if (button.transform.parent.name == "profile")
                {
                    // Profile requests user stats and shows a loading overlay with progress 0.
                    // This branch makes no panel change.
                    PlayblazerManager.GetInstance().GetUserStats();
                    Common_Loading.GetInstance().ShowLoadingScreen(true, "Fetching Data...", 0);
                }
                else if (button.transform.parent.name == "leaderboards")
                {
                    RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Home", "Leaderboards", null, null, null);
                    // LeaderBoardButtonPressed fetches data unless the passed object is named
                    // friends_button or global_button.
                    LeaderBoardButtonPressed(item);
                }
                else if (button.transform.parent.name == "missions")
                {
                    RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Home", "Missions", null, null, null);
                    // Missions rebuilds the list first, then clears the recently accomplished set,
                    // then recomputes the badge, so the badge reflects the cleared state.
                    InitMissionsScrollList();
                    MissionsController.ClearRecentMissionsAccomplished();
                    SetMissionsBadgeCount();
                }
                else if (button.transform.parent.name == "gifts")
                {
                    RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Home", "Gifts", null, null, null);
                    // SendGiftsButtonPressed reads this same radio button's Value, which is true
                    // here. Guests keep the login panel; other login states have it hidden.
                    SendGiftsButtonPressed(item);

                    if (PlayblazerManager.GetLoginState() != PlayblazerLogin.GUEST_LOGIN)
                    {
                        HidePanel("fb_login_right_panel");
                    }
                }
                else if (button.transform.parent.name == "free_nbg")
                {
                    DisplayAchievementScreen();
                }
                else if (button.transform.parent.name == "gallery")
                {
                    // Gallery is gated by an unlock check. When unlocked, it loads through the
                    // Loading scene. When locked, the shared purchase panel opens with the
                    // tutorial groups hidden and the BYOR buy button turned off, so only the
                    // gallery purchase shows.
                    if (InAppEventListener.IsFeatureUnlocked(InAppFeatures.GALLERY))
                    {
                        RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Home", "Gallery", null, null, null);

                        Globals.nextLevelToLoad = "Gallery";
                        string loadLevel = "Loading";
                        // On a non-HD device the scene loaded is LD_Loading; otherwise it is
                        // Loading.
                        if (!Globals.isHDDevice)
                            loadLevel = "LD_" + loadLevel;
                        Application.LoadLevel(loadLevel);
                    }
                    else
                    {
                        AdMobManager.hideAds();
                        FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, false);
                        FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_BS, false);
                        FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_CS, false);
                        m_trans_byor_gallery_purchase_panel.gameObject.SetActiveRecursively(true);
                        m_obj_byor_purchase_button.gameObject.SetActiveRecursively(false);
                    }
                }
                else if (button.transform.parent.name == "free_coins")
                {
                    RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Home", "Free_Coins", null, null, null);
                    // Free coins requests an ad for the coins zone id.
                    CheckAndShowAdColonyAd(AsyncGlobals.COINS_ZONE_ID);
                }
            }
        }
    }

    /// <summary>
    /// Popup callback that plays the click sound for either answer. Yes sets async multiplayer
    /// mode, sets both the next and the previous level to WelcomeScreen, and loads the Loading
    /// scene, using the LD_ variant on non-HD devices. No closes the popup.
    /// </summary>
    public void GoToMainMenu(IUIObject obj)
    {
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        if (obj.name == "yes_button")
        {
            Globals.gGameMode = eGameMode.AsyncMultiplayer;
            Globals.nextLevelToLoad = "WelcomeScreen";
            Globals.prevLevelLoaded = "WelcomeScreen";
            string loadLevel = "Loading";
            if (!Globals.isHDDevice)
                loadLevel = "LD_" + loadLevel;
            Application.LoadLevel(loadLevel);
        }
        if (obj.name == "no_button")
        {
            m_objPopupController.GetInstance().ClosePopUpMessage();
        }
    }

    #region LEVEL UP METHODS
    /// <summary>
    /// Fills in the level-up panel's power core count and message. For example, powercores 3 and
    /// level 5 give X 3 and the reached 5 level text, while a level of 1 or lower gets the generic
    /// message. Nothing happens when the panel field is null.
    /// </summary>
    void SetLevelUpScreen(int powercores, int level)
    {
        if (m_trans_level_up_panel != null)
        {
            UIButton power_core = Utility.FindTransform(m_trans_level_up_panel, "power_core").GetComponent<UIButton>();
            power_core.Text = "X " + powercores;

            SpriteText text = Utility.FindTransform(m_trans_level_up_panel, "level_up_text").GetComponent<SpriteText>();
            text.Text = level > 1 ? "Congratulations! You have reached " + level + " level!!" : "Congratulations, You've leveled up!!";
        }
    }

    /// <summary>
    /// Acts once per level-up: it grants a random buff, shows it, wires the close button, then
    /// clears bIsUserLeveledUp so a second call does nothing. Home tutorial popups are hidden here
    /// and restored by CloseLevelUpScreen.
    /// </summary>
    void DisplayLevelUpScreen()
    {
        if (AsyncGlobals.bIsUserLeveledUp)
        {
            FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, false);
            UIStateToggleBtn aps_buff = Utility.FindTransform(m_trans_level_up_panel, 
                "aps_buff").GetComponent<UIStateToggleBtn>();

            APS.PARAMS res = AsyncGlobals.GetRandomBuff();
            AsyncGlobals.AddBuff(res, 1);
            // The buff value is shifted down by one to index the toggle states, so buff value 1
            // shows state 0.
            aps_buff.SetToggleState((int)res-1);

            UIButton close_button = Utility.FindTransform(m_trans_level_up_panel, "close_button").GetComponent<UIButton>();
            // Closing goes through CloseLevelUpScreen, which checks for the daily reward
            // afterwards, so the level-up panel comes before the daily reward.
            close_button.SetValueChangedDelegate(CloseLevelUpScreen);

            AsyncGlobals.bIsUserLeveledUp = false;
        }
    }
    /// <summary>
    /// Hides the level-up panel, checks for a daily reward, then shows the home tutorial group
    /// again.
    /// </summary>
    void CloseLevelUpScreen(IUIObject obj)
    {
        HidePanel("level_up_panel");
        CheckForDailyReward();
        FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, true);
    }
    #endregion

    #region DAILY REWARDS METHODS
    /// <summary>
    /// Builds the five-day login reward panel. Indexes 0 to 4 map to DailyRewards.Days values and
    /// to the child buttons day_1_reward to day_5_reward. Only the unclaimed entry whose day equals
    /// reward_day is enabled and labelled TODAY. The other days are disabled and get a tick if the
    /// user logged in that day. Reward amounts are fixed labels per day and are set even when
    /// GetReward returns null.
    /// </summary>
    void DisplayDailyLoginRewardScreen()
    {
        FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, false);
        Transform reward_panel = Utility.FindTransform(m_trans_daily_login_reward_panel, "daily_rewards");

        UIButton claim_button = Utility.FindTransform(m_trans_daily_login_reward_panel, "claim_button").GetComponent<UIButton>();
        // Claiming is handled by ClaimDailyReward.
        claim_button.SetValueChangedDelegate(ClaimDailyReward);

        // The bound of 5 must match the Days values used in the switch and the day_N_reward
        // children present under daily_rewards.
        for (int index = 0; index < 5; ++index)
        {
            DailyRewards reward = DailyRewards.GetReward((DailyRewards.Days)index);

            UIButton day_button = Utility.FindTransform(reward_panel, "day_" + (index + 1) + "_reward").GetComponent<UIButton>();
            if (reward != null)
            {
                UIButton tick = Utility.FindTransform(day_button.transform,"tick").GetComponent<UIButton>();
                SpriteText based_on_day = Utility.FindTransform(day_button.transform,"today_text").GetComponent<SpriteText>();
                // The tick starts off and is enabled below only for days that are not today and on
                // which the user logged in.
                tick.controlIsEnabled = false;

                // Example: with reward_day on the third day and that reward unclaimed, index 2 is
                // enabled and shows TODAY, while the other days the user logged in on show a tick.
                if (!reward.bIsClaimed && reward.day == reward_day)
                {
                    day_button.controlIsEnabled = true;
                    tick.controlIsEnabled = false;
                    based_on_day.Text = "TODAY";
                }
                else
                {
                    day_button.controlIsEnabled = false;
                    if (reward.bIsUserLoggedIn)
                    {
                        tick.controlIsEnabled = true;
                    }
                    based_on_day.Text = string.Empty;
                }
            }

            // The displayed quantities are hard-coded here and do not depend on the reward object.
            // Each day button must contain the children its case looks up, such as steel_coins,
            // powercores, aps_packs or respect_points.
            switch((DailyRewards.Days)index)
            {
                case DailyRewards.Days.DAY_1:
                    {
                        UIButton steel_coins = Utility.FindTransform(day_button.transform, "steel_coins").GetComponent<UIButton>();
                        steel_coins.Text = "X 500";
                    }
                    break;

                case DailyRewards.Days.DAY_2:
                    {
                        UIButton steel_coins = Utility.FindTransform(day_button.transform, "steel_coins").GetComponent<UIButton>();
                        steel_coins.Text = "X 1000";
                        UIButton power_cores = Utility.FindTransform(day_button.transform, "powercores").GetComponent<UIButton>();
                        power_cores.Text = "X 1";
                    }
                    break;

                case DailyRewards.Days.DAY_3:
                    {
                        UIButton power_cores = Utility.FindTransform(day_button.transform, "powercores").GetComponent<UIButton>();
                        power_cores.Text = "X 1";
                        UIButton aps_buff = Utility.FindTransform(day_button.transform, "aps_packs").GetComponent<UIButton>();
                        aps_buff.Text = "X 1";
                    }
                    break;

                case DailyRewards.Days.DAY_4:
                    {
                        UIButton power_cores = Utility.FindTransform(day_button.transform, "powercores").GetComponent<UIButton>();
                        power_cores.Text = "X 2";
                        UIButton respect_points = Utility.FindTransform(day_button.transform, "respect_points").GetComponent<UIButton>();
                        respect_points.Text = "X 100";
                        UIButton steel_coins = Utility.FindTransform(day_button.transform, "steel_coins").GetComponent<UIButton>();
                        steel_coins.Text = "X 2000";
                    }
                    break;

                case DailyRewards.Days.DAY_5:
                    {
                        UIButton respect_points = Utility.FindTransform(day_button.transform, "respect_points").GetComponent<UIButton>();
                        respect_points.Text = "X 200";
                        UIButton power_cores = Utility.FindTransform(day_button.transform, "powercores").GetComponent<UIButton>();
                        power_cores.Text = "X 2";
                        UIButton steel_coins = Utility.FindTransform(day_button.transform, "steel_coins").GetComponent<UIButton>();
                        steel_coins.Text = "X 3000";
                        UIButton aps_buff = Utility.FindTransform(day_button.transform, "aps_packs").GetComponent<UIButton>();
                        aps_buff.Text = "X 2";
                    }
                    break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Uses the same busy guard as the other radio buttons. When the character button is on, it
    /// marks the group busy, opens character selection, closes the select-robot tutorial step and
    /// checks for a free robot. Unlike BYOR and practice, this handler sets the busy state only
    /// when the button ends up on.
    /// </summary>
    void CharacterselectionButtonPressed(IUIObject obj)
    {
        if (bIsRadioGrpBusy)
        {
            UIRadioBtn button = (UIRadioBtn)obj;

            if (RadioBtnActive != null && RadioBtnActive != button)
            {
                //Dont let cross fold animate, retain old values
                button.Value = false;
                RadioBtnActive.Value = true;
            }
            else
                Invoke("ResetRadioGrpBusy", 1.0f);
            return;   //return if someone clicks radio buttons when animation in progress
        }

        if (Debug.isDebugBuild)
            Debug.Log("HomeScreen CharacterselectionButtonPressed");
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        if (m_obj_pc_button.Value == true)
        {
            SetRadioGrpBusy(obj);
            ShowPanel("player_character_panel,home_panel,character_selection_right_panel");
            FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_SELECT_ROBOT, false);
            CheckForUserFreeRobot();
        }
    }
    /// <summary>
    /// Records obj as the active button and starts a one-second busy window; obj must be a
    /// UIRadioBtn. Invoke looks the method up by its name string, so renaming ResetRadioGrpBusy
    /// breaks the timer.
    /// </summary>
    public void SetRadioGrpBusy(IUIObject obj)
    {
        bIsRadioGrpBusy = true;
        RadioBtnActive = (UIRadioBtn)obj;
        Invoke("ResetRadioGrpBusy", 1.0f);
    }
    /// <summary>
    /// The first queued call to fire clears both fields. When repeated presses have queued several
    /// resets, that first call ends the busy window.
    /// </summary>
    public void ResetRadioGrpBusy()
    {
        bIsRadioGrpBusy = false;
        RadioBtnActive = null;
    }

    /// <summary>
    /// After the busy guard, the group is marked busy on every press that is not blocked, even one
    /// that turns the button off. With BYOR unlocked and the button on, customizeRobot loads
    /// through the Loading scene. When BYOR is locked, ads are hidden and, if the button is on, the
    /// purchase panel opens with the gallery buy button hidden.
    /// </summary>
    void BYORButtonPressed(IUIObject obj)
    {
        if (Debug.isDebugBuild)
            Debug.Log("HomeScreen BYORButtonPressed");

        if (bIsRadioGrpBusy)
        {
            UIRadioBtn button = (UIRadioBtn)obj;

            if (RadioBtnActive != null && RadioBtnActive != button)
            {
                //Dont let cross fold animate, retain old values
                button.Value = false;
                RadioBtnActive.Value = true;
            }
            else
                Invoke("ResetRadioGrpBusy", 1.0f);
            return;   //return if someone clicks radio buttons when animation in progress
        }
        SetRadioGrpBusy(obj);
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);

        if (InAppEventListener.IsFeatureUnlocked(InAppFeatures.BYOR))
        {
            if (m_obj_byor_button.Value == true)
            {
                RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Home", "BYOR", null, null, null);
                Globals.nextLevelToLoad = "customizeRobot";
                string loadLevel = "Loading";
                if (!Globals.isHDDevice)
                    loadLevel = "LD_" + loadLevel;
                Application.LoadLevel(loadLevel);
            }
        }
        else
        {
            AdMobManager.hideAds();
            if (m_obj_byor_button.Value == true)
            {
                FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, false);
                FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_BS, false);
                FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_CS, false);
                m_trans_byor_gallery_purchase_panel.gameObject.SetActiveRecursively(true);
                // The price label is filled with the cost string InAppEventListener returns for
                // the byor product.
                Utility.FindTransform(m_trans_byor_gallery_purchase_panel, "money_text").GetComponent<SpriteText>().Text = InAppEventListener.GetCostOfProduct("byor");
                m_obj_gallery_purchase_button.gameObject.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// Shared cancel for the BYOR and gallery purchase panel. The analytics event depends on
    /// whether the button name contains gallery or byor, checked in that order, so a name with both
    /// counts as gallery. Afterwards the tutorial groups are restored to match the current layout:
    /// the home group or the challenge group, and the BS group in every case.
    /// </summary>
    void cancel_byor_gallery_purchase(IUIObject obj)
    {
        if (obj.name.Contains("gallery"))
        {
            RalletecMobileAnalyticsManager.getInstance().SendEvent("Buy_Gallery", "No", null, null, null);
        }
        else if (obj.name.Contains("byor"))
        {
            RalletecMobileAnalyticsManager.getInstance().SendEvent("Buy_BYOR", "No", null, null, null);
        }
        if (Debug.isDebugBuild)
            Debug.Log("~~~~~~~~~~~~~~~ cancel_byor_gallery_purchase Pressed");
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        m_trans_byor_gallery_purchase_panel.gameObject.SetActiveRecursively(false);
        // Menu options are reset once the panel is hidden, the same order both buy handlers use.
        ResetMenuOptions();

		ChangeAddMobStatus();

        if (m_strCurrentPanel == "player_character_panel,home_panel,current_status_right_panel")
        {
            FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, true);
        }

        else if (m_strCurrentPanel == "player_character_panel,create_challenge_left_panel,create_challenge_right_panel,fb_login_right_panel")
        {
            FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_CS, true);
        }

        FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_BS, true);
    }

    /// <summary>
    /// Hides the purchase panel and resets the menu before starting the BYOR purchase through
    /// BuyByor. The gallery handler below calls the store directly with gallery_unlock instead.
    /// </summary>
    void buy_byor_update(IUIObject obj)
    {
        if (Debug.isDebugBuild)
            Debug.Log("BuyBYORUpdate Pressed");
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        m_trans_byor_gallery_purchase_panel.gameObject.SetActiveRecursively(false);
        ResetMenuOptions();
        BuyByor();
    }

    void buy_gallery_update(IUIObject obj)
    {
        if (Debug.isDebugBuild)
            Debug.Log("BuyGalleryUpdate Pressed");
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        m_trans_byor_gallery_purchase_panel.gameObject.SetActiveRecursively(false);
        ResetMenuOptions();
        InAppEventListener.GetInstance().BuyInAppProduct("gallery_unlock");
    }

    /// <summary>
    /// Requests a challenge refresh and disables the pressed button for 60 seconds. The loading
    /// overlay is shown and hidden within this call. EnableRefreshButton re-enables the
    /// refresh_challenges_button field, not obj.
    /// </summary>
    public void RefreshChallenges(IUIObject obj)
    {
        Common_Loading.GetInstance().ShowLoadingScreen(true, "Refreshing...", 0);
        PlayblazerManager.GetInstance().RefreshChallenges();
        obj.controlIsEnabled = false;
        Invoke("EnableRefreshButton", 60);
        Common_Loading.GetInstance().ShowLoadingScreen(false);
    }

    /// <summary>
    /// Does nothing when refresh_challenges_button is null.
    /// </summary>
    public void EnableRefreshButton()
    {
        if (refresh_challenges_button != null)
        {
            refresh_challenges_button.controlIsEnabled = true;
        }
    }

    /// <summary>
    /// After the busy guard, the selected robot is sent through SetUserRobot on every press that is
    /// not blocked. Only when the button is on does the difficulty panel open on top of the current
    /// layout, with home tutorials hidden and the sparring narrator shown.
    /// </summary>
    void PracticeButtonPressed(IUIObject obj)
    {
        if (Debug.isDebugBuild)
            Debug.Log("HomeScreen PracticeButtonPressed");
        if (bIsRadioGrpBusy)
        {
            UIRadioBtn button = (UIRadioBtn)obj;

            if (RadioBtnActive != null && RadioBtnActive != button)
            {
                //Dont let cross fold animate, retain old values
                button.Value = false;
                RadioBtnActive.Value = true;
            }
            else
                Invoke("ResetRadioGrpBusy", 1.0f);
            return;   //return if someone clicks radio buttons when animation in progress
        }
        SetRadioGrpBusy(obj);
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Home", "Sparring", null, null, null);
        PlayblazerManager.GetInstance().SetUserRobot(sPlayerRobot);
        if (m_obj_practice_button.Value == true)
        {
            ShowPanelWithouthide("difficulty_selection_panel");
            FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, false);
            FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_FREE_SPARRING);
        }
    }

    /// <summary>
    /// Opens the gift layout and picks its tab: received gifts when the energy gift badge is above
    /// zero, send gifts otherwise. For example, a badge of 2 opens received gifts and a badge of 0
    /// opens send gifts. obj must carry a UIRadioBtn component.
    /// </summary>
    void SendGiftsButtonPressed(IUIObject obj)
    {
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        if (Debug.isDebugBuild)
            Debug.Log("HomeScreen SendGiftsButtonPressed");
        if (obj.gameObject.GetComponent<UIRadioBtn>().Value == true)
        {
            //Open Send Gift Panel here.
            ShowPanel("player_character_panel,send_gifts_left_panel,send_gifts_right_panel,fb_login_right_panel");
            if (PlayblazerManager.GetEnergyGiftsBadge() > 0)
            {
                m_obj_receive_gifts_button.Value = true;
                InitReceivedGiftScrollList(m_obj_receive_gifts_button);
            }
            else
            {
                m_obj_send_gifts_button.Value = true;
                InitSendGiftScrollList(m_obj_send_gifts_button);
            }
        }
    }

    /// <summary>
    /// Plays two roles depending on the button name. The friends and global toggles only call
    /// InitLeaderboardScrollList. Any other caller shows a loading overlay and requests 20 entries
    /// for the level board or the rp board, chosen by the level toggle.
    /// </summary>
    void LeaderBoardButtonPressed(IUIObject obj)
    {
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        if (obj.name != "friends_button" && obj.name != "global_button")
        {
            Common_Loading.GetInstance().ShowLoadingScreen(true, "Fetching Data...", 0);
            if (Debug.isDebugBuild)
                Debug.Log("HomeScreen LeaderBoardButtonPressed ~~~~~~~~~~~~ " + obj.name);
            sLeaderboard_val = string.Empty;

            if (m_obj_Leaderboard_level_button.Value == true)
            {
                sLeaderboard_val = "level";
            }
            else
            {
                sLeaderboard_val = "rp";
            }
            if (Debug.isDebugBuild)
                Debug.Log("Loading Leaderboard : " + sLeaderboard_val);

            PlayblazerManager.GetInstance().GetUserLeaderboard(sLeaderboard_val, 20);
        }
        else
        {
            InitLeaderboardScrollList();
        }
    }

    /// <summary>
    /// Colours the four tab labels from the current state. An sLeaderboard_val of level highlights
    /// the level label and dims trophy, and any other value does the reverse. The global toggle
    /// likewise picks global over friend.
    /// </summary>
    void UpdateColorForLeaderboardPanel()
    {
        if (sLeaderboard_val == "level")
        {
            AsyncUtility.FindTransform(m_trans_L_leaderboard_panel, "level_button_text").GetComponent<SpriteText>().Color = LeaderboardSelectedColor;
            AsyncUtility.FindTransform(m_trans_L_leaderboard_panel, "trophy_button_text").GetComponent<SpriteText>().Color = LeaderboardDeselectedColor;
        }
        else
        {
            AsyncUtility.FindTransform(m_trans_L_leaderboard_panel, "level_button_text").GetComponent<SpriteText>().Color = LeaderboardDeselectedColor;
            AsyncUtility.FindTransform(m_trans_L_leaderboard_panel, "trophy_button_text").GetComponent<SpriteText>().Color = LeaderboardSelectedColor;
        }

        if (m_obj_Leaderboard_global_button.Value == true)
        {
            AsyncUtility.FindTransform(m_trans_L_leaderboard_panel, "friend_button_text").GetComponent<SpriteText>().Color = LeaderboardDeselectedColor;
            AsyncUtility.FindTransform(m_trans_L_leaderboard_panel, "global_button_text").GetComponent<SpriteText>().Color = LeaderboardSelectedColor;
        }
        else
        {
            AsyncUtility.FindTransform(m_trans_L_leaderboard_panel, "friend_button_text").GetComponent<SpriteText>().Color = LeaderboardSelectedColor;
            AsyncUtility.FindTransform(m_trans_L_leaderboard_panel, "global_button_text").GetComponent<SpriteText>().Color = LeaderboardDeselectedColor;
        }
    }

    /// <summary>
    /// Resets the friend filter to all friends and opens the create-challenge layout, hiding the
    /// login panel for non-guests. It moves the tutorials from the home group to the challenge
    /// group; HandleBackKeyPress reverses this. The send-challenge step is made visible only when
    /// the friend list is non-null and non-empty.
    /// </summary>
    void CreateChallengeButtonPressed(IUIObject obj)
    {
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        if (Debug.isDebugBuild)
            Debug.Log("HomeScreen CreateChallengeButtonPressed");
        RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Home", "Create_New_Ch", null, null, null);

        playerFilter = EPlayerFilter.ALL_FRIENDS;

        ShowPanel("player_character_panel,create_challenge_left_panel,create_challenge_right_panel,fb_login_right_panel");
        if (PlayblazerManager.GetLoginState() != PlayblazerLogin.GUEST_LOGIN)
        {
            HidePanel("fb_login_right_panel");
        }
        FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, false);
        FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_CS, true);
        FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_CREATE_CHALLENGE);

        List<PB_Friend> friendList = PlayblazerManager.GetFriendList();
        if (friendList != null && friendList.Count > 0)
        {
            FTUE_POPUP.SetEventVisible(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_CS_SEND_CHALLENGE, true);
        }
        else
        {
            FTUE_POPUP.SetEventVisible(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_CS_SEND_CHALLENGE, false);
        }
        // The home create-challenge step is closed with true, unlike the back-key closes, which
        // pass false.
        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_CREATE_CHALLENGE,true);

        InitCreateGameScrollList();
    }

    /// <summary>
    /// Needs one unit of energy. If the chosen robot differs from the profile's robot, the robot is
    /// saved and bQuickFightRobotUpdate is set, and this branch makes no random-user request.
    /// Otherwise a random user is requested straight away with level and 3. Without enough energy,
    /// the power core panel opens on top.
    /// </summary>
    void QuickFightButtonPressed(IUIObject obj)
    {
        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_QUICK_FIGHT,true);
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        if (Debug.isDebugBuild)
            Debug.Log("HomeScreen QuickFightButtonPressed");

        if (CheckForEnergyAvailable(1))
        {
            Common_Loading.GetInstance().ShowLoadingScreen(true, string.Format("Creating Challenge..."), 0);

            if (sPlayerRobot != PlayblazerManager.userProfile.robot)
            {
                bQuickFightRobotUpdate = true;
                // The robot string is decoded into userRobotData before the save call.
                userRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization(sPlayerRobot);

                PlayblazerManager.GetInstance().SetUserRobot(sPlayerRobot);
            }
            else
            {
                PlayblazerManager.GetInstance().GetRandomUser("level", 3);
            }
            RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Home", "Quick_Fight", null, null, null);
        }
        else
        {
            if (Debug.isDebugBuild)
                Debug.Log("PHS out of energy");
            ShowPanelWithouthide("powercore_panel");
        }
    }

    /// <summary>
    /// Random-opponent result. It fills the shared AsyncGlobals.currentItemData as a random fight,
    /// with -1 for both the challenge and list indexes and the opponent's id and mode. It then asks
    /// whether a challenge is possible with those same fields and a null third argument.
    /// </summary>
    void RandomUserLoadSuccess(PB_Profile aProfile)
    {
        if (Debug.isDebugBuild)
            Debug.Log("PHS RandomUserLoadSuccess");
        AsyncGlobals.currentItemData.type = EScrollItemDataType.RANDOM_FIGHT;
        AsyncGlobals.currentItemData.ChallengeIndex = -1;
        AsyncGlobals.currentItemData.userID = aProfile.userId;
        AsyncGlobals.currentItemData.userMode = aProfile.mode;
        AsyncGlobals.currentItemData.index = -1;
        PlayblazerManager.GetInstance().CheckChallengePossibility(AsyncGlobals.currentItemData.userID, AsyncGlobals.currentItemData.userMode, null);
    }
}
