/*
 * Drives the game's home screen. Start finds the screen's handlers, restores or sends a pending
 * fight result, and schedules delayed follow-ups through Invoke: ad area sizing, clearing the
 * back-from-scene flags, the tutorial popup, and the daily reward and level-up checks. Update runs
 * each frame once a user profile exists. It ticks the league and regen timers, turns Escape into
 * back navigation only when no popup or overlay panel is open, and shows the weekly results panel
 * once. addCallbacks subscribes the screen's handlers to server, purchase, popup, mission and
 * video events, guarded by a static flag that OnDestroy clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayerHomeScreen : BaseScreen, IScreen {
    public PlayerHomeScreen() {
    }
    private static bool bIsActive = false;
    private float fLeagueTime = -1;
    private float fLeagueTimeRetrieved = -1;
    private float LeagueTimeStartRetrieved = -1;
    private float fLeagueTimeRequested = -1;
    
    protected static char[] commaDelimiter = { ',' };
    /// <summary>
    /// Comma-separated panel names. The default is the same three-panel home layout that Start
    /// shows when it discards an invalid fight result. It is static, so it keeps its value across
    /// screen instances.
    /// </summary>
    public static string m_strCurrentPanel = "player_character_panel,home_panel,current_status_right_panel";
    /// <summary>
    /// Static loading state. ReloadFTUE compares it with "SendChallenge" and "Loading" and skips
    /// the tutorial while either is set.
    /// </summary>
    public static string m_curr_loading_type = "NONE";
    private Texture2D defaultProfileIcon;
    // the copies of the robot images last shown; each is destroyed when a new copy replaces it (KeepRobotImage)
    private Texture2D homeRobotImage, vsUserRobotImage, vsOppnRobotImage, resultUserRobotImage, resultOppnRobotImage, weeklyRobotImage;
    EChar_scection_screen_type char_Selection_Type;
    EPlayerFilter playerFilter;

    Hashtable EnergyGiftContainerHash = new Hashtable();
    Hashtable CharacterSelectionHash, ProfileContainerHash, RandomProfileContainerHash;
    Hashtable LeaderboardContainerHash;
    Hashtable ProfileUserIdHash;
    Hashtable ChallengeContainerHash = new Hashtable();
    int LastInvitedFriendIndex = -1;
    string SessionIdToDelete = string.Empty;
    int lastProfileImageRequestIndex;
    bool bProfileImageRequestPending;
    PB_PicRequest pic_request;
    Hashtable WeeklyResultContainerHash;
    List<int> FriendIndexList, RandomPlayersIndexList; List<string> FriendUserIDList;
    int LastIndexOfCreateGameList, FriendIndexGiftSent = -1;
    string GiftIdToRedeem = string.Empty;
    int current_challenge_index = -1; List<int> ChallengeScroll_CIndexList;
    bool bQuickFightRobotUpdate, bSendGift = true, bProfileUpdatecalled, bRemoveResultFromChallenge, bShowIntermediatedRobotSelection;
    bool bUserProfileUpdateRequestpending, bOppoProfileUpdateRequestpending;
    bool isAnyMissionAccomplished;
    string sLeaderboard_val = string.Empty, sPlayerRobot = string.Empty;
    string regenTimeText = "00:00";
    /// <summary>
    /// instantRefillPrice stays null and instantRefillQuantity stays -1 until
    /// UpdateInstantRefillPriceQuantity finds the product. A failed lookup keeps whatever values
    /// were stored last.
    /// </summary>
    static bool bWelcomeUser = false;
    static string instantRefillPrice = null;
    static int instantRefillQuantity = -1;

    /// <summary>
    /// Static regen countdown. Any value at or below zero counts as expired. GetRegenTimer stores
    /// -1 once it reaches zero, and UpdateInstantRefillPriceQuantity refreshes the timer text only
    /// while the value is below zero.
    /// </summary>
    static float regenTimer = -1;
    static float prevRegenTimeStamp = 0f;
    static int tempClaimRewardCnt = 0;

    // Public Properties
    public TextAsset UpdatedProfileText, StoreRobotPackOrderDataFile, InfoScrollList;

    #region InspectorProperties
    // Package Panel Object
    Transform m_trans_R_status_panel, m_trans_R_char_sel_panel, m_trans_R_gifts_panel, m_trans_R_leaderboard_panel;
    Transform m_trans_R_weekly_result_panel, m_trans_R_create_challenge_panel, m_trans_R_profile_stats_panel, m_trans_R_fb_login_panel;
    Transform m_trans_R_missions_panel, m_trans_L_Home_panel, m_trans_L_PC_panel;
    Transform m_trans_L_leaderboard_panel, m_trans_L_weekly_result_panel, m_trans_L_create_challenge_panel, m_trans_L_gifts_panel, m_trans_L_fightresult_panel;

    Transform m_trans_byor_gallery_purchase_panel, m_trans_power_core_popup_panel, m_trans_settings_panel, m_trans_info_panel;
    Transform m_trans_help_panel, m_trans_overview_panel, m_trans_command_list_panel, m_trans_difficulty_selection_panel;
    Transform m_trans_free_robot_selection_panel, m_trans_level_up_panel;
    Transform m_trans_daily_login_reward_panel;
    Transform m_trans_achievement_panel;
    Transform m_trans_fight_panel;
    Transform m_trans_vsloading_panel;
    /// <summary>
    /// Screen-space area of the ad button, filled in by InitializeAndCalculateAddMobArea. If the
    /// button's camera is not found, the default 50 by 50 size is kept.
    /// </summary>
    Rect addMobArea = new Rect(0, 0, 50, 50);

    SpriteText weekly_timer_days_text, weekly_timer_days, weekly_timer_hrs;
    SpriteText weekly_timer_mins, weekly_timer_secs, gift_badge_text, mission_badge_text;

    SpriteText power_cores_cnt, current_coins_cnt, power_cores_regen_timer;
    SpriteText auto_refilling_text, get_more_power_cores_text, required_coins_text, instand_refill_text;
    // Package Panel Object - END

    #region UIButtons
    UIRadioBtn m_obj_pc_button, m_obj_byor_button, m_obj_practice_button;

    UIButton m_obj_create_challenge_button, m_obj_quick_fight_button, m_obj_create_challenge_bg, m_obj_core_add_button, m_obj_currency_add_button;


    UIButton m_obj_notifications_button;
    UIRadioBtn m_obj_notifications_status_button;
    UIButton m_obj_sound_button;
    UIRadioBtn m_obj_sound_status_button;
    UIButton m_obj_sfx_button;
    UIRadioBtn m_obj_sfx_status_button;

    UIButton m_obj_fb_like_button, m_obj_youtube_button, m_obj_twitter_button, m_obj_info_button;
    UIButton m_obj_help_button, m_obj_moregames_button, m_obj_rate_us_button, m_obj_overview_button, m_obj_command_list_button;

    UIButton m_obj_settings_back_button, m_obj_powercore_back_button, m_obj_info_back_button, m_obj_help_back_button, m_obj_overview_back_button, m_obj_command_list_back_button;
    UIButton m_obj_free_robot_next_button;

    UIButton m_obj_practice_btn, m_obj_easy_btn, m_obj_medium_btn, m_obj_hard_btn;
    UIButton m_obj_difficulty_selection_back_button;

    UIButton m_obj_fight_end_button, m_obj_fb_logout_button, m_obj_free_coins_button, m_obj_free_powercores_button, m_obj_instant_refill_button;
    UIButton m_obj_ask_friends_button, m_obj_next_button, m_obj_char_sel_next_button, m_obj_char_sel_home_button, m_obj_fb_share_button;

    UIButton m_obj_fb_login_button, m_obj_fight_button, m_obj_equip_buff_button, m_obj_upgrade_robot_button, m_obj_fb_invite_friends_Button;

    UIButton m_obj_PlayingFriend_challenge_button, m_obj_RandomPlayers_challenge_button;

    UIButton m_obj_add_button;
    UIButton m_obj_byor_purchase_button;
    UIButton m_obj_gallery_purchase_button;
    UIButton m_obj_cancel_purchase_button;
    UIButton refresh_challenges_button, refresh_powerCores_button;
    #endregion

    #region LEADERBOARD_RADIO_BUTTONS
    UIRadioBtn m_obj_Leaderboard_trophy_button, m_obj_Leaderboard_level_button, m_obj_Leaderboard_global_button;
    UIRadioBtn m_obj_Leaderboard_friends_button;
    #endregion

    #region WEEKLY_RESULT_RADIO_BUTTONS
    UIRadioBtn m_obj_wr_lost_button, m_obj_wr_win_button;
    #endregion

    #region CHALLENGES_RADIO_BUTTONS
    UIRadioBtn m_obj_send_gifts_button, m_obj_receive_gifts_button;
    #endregion

    #region BYOR_RADIO_BUTTONS
    UIRadioBtn m_obj_aquabot_button, m_obj_blacktop_button, m_obj_bluebot_button;
    List<GameObject> robotList;
    #endregion

    // Scroll Lists
    UIScrollList m_obj_scroll_CharacterSelection, m_obj_scroll_SendGifts, m_obj_scroll_leaderboard, m_obj_scroll_CreateGame;
    UIScrollList m_obj_scroll_WeeklyResult, m_obj_scroll_CurrentStatus, m_obj_scroll_Info, m_obj_scroll_menu, m_obj_scroll_profileStats, m_obj_scroll_missions;

    List<IUIObject> FriendObjectList;

    Transform transGetReadyToFight;
    UIScrollList m_currentScrollList;

    string[] userRobotData, oppnRobotData;
    #endregion

    // Manager objects
    AsyncMainController m_objMainControllerHandle;
    PopupMessageScreen m_objPopupController;

    // Class related attributes
    Color LeaderboardSelectedColor, LeaderboardDeselectedColor;

    #region PRIVATE_FIELDS
    /// <summary>
    /// Set by Start when the scene is entered straight from a fight, and cleared again if that
    /// fight's status is invalid.
    /// </summary>
    bool bSendingChallengePending, bIsRadioGrpBusy;
    UIRadioBtn RadioBtnActive;
    #endregion

    string freeRobotSelected;
    static DailyRewards.Days reward_day = DailyRewards.Days.NONE;

    bool bFightPressed = false;
    void Start() {
        Globals.ChangeSpriteTextObject(this.transform.parent.gameObject);
        
        if (Debug.isDebugBuild) {
            Debug.Log("MYLOG PB ---- SetUserEnergy Availe on entering scene : " + PlayblazerManager.userProfile.hp);
        }
        RequestLeagueTime();
        // As 8-bit channels these are 231, 187, 28 for the selected tab colour and 79, 101, 112
        // for the deselected one.
        LeaderboardSelectedColor = new Color(0.90588236f, 0.73333335f, 0.10980392f);
        LeaderboardDeselectedColor = new Color(0.30980393f, 0.39607844f, 0.4392157f);
        bQuickFightRobotUpdate = false;

        // Ad content is requested only on a fresh entry, not when returning from a fight, the
        // store scene or the Byor scene. resetBackFromScene clears the last two flags a second
        // later, after this check has already read them.
        if (!AsyncGlobals.bBackFromFight && !Globals.isBackFromStoreScene && !Globals.isBackFromByorScene) {
            PlayHaven.PlayHavenManager.instance.ContentRequest("mp_home");
            AsyncGlobals.ShowChartboostAdd("mp_home");
        }

        // Returning from a fight marks the result as waiting to be sent. Otherwise the current
        // item type is reset to NONE, which Update requires before it shows the weekly results.
        if (AsyncGlobals.bBackFromFight) {
            bSendingChallengePending = true;
        }
        else {
            AsyncGlobals.currentItemData.type = EScrollItemDataType.NONE;
        }
        if (Debug.isDebugBuild) {
            Debug.Log("bBackFromFight " + AsyncGlobals.bBackFromFight);
        }

        GetAllHandler();
        InitScreen();
        // Deferred through Invoke instead of being called directly. It credits any energy still
        // pending from earlier consumption.
        Invoke("CheckAndUpdateUserPowercores", 0f);

        // A missing PushNotification preference defaults to 1, meaning enabled. On a fresh entry
        // the device token is then registered or unregistered to match the setting.
        AsyncGlobals.bSendDeviceToken = PlayerPrefs.GetInt("PushNotification", 1) == 1 ? true : false;
        if (!AsyncGlobals.bBackFromFight) {
            if (AsyncGlobals.bSendDeviceToken) {
                m_objMainControllerHandle.SendRegistrationTokenToPlayBlazer();
            }
            else {
                PlayblazerManager.GetInstance().UnRegisterDeviceToken();
            }
        }
        userRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization(PlayblazerManager.userProfile.robot);
        if (bSendingChallengePending) {
            // The challenge score and arena are written to PlayerPrefs before the sending screen
            // appears and the delayed send starts.
            PlayerPrefs.SetFloat(AsyncGlobals.kAsyncChallengeScore, AsyncGlobals.challengeScore);
            PlayerPrefs.SetString("AsyncChallengeArena", AsyncGlobals.challengeArena);

            // An invalid fight clears every pending-result flag, hides the result and loading
            // screens, restores the home layout and returns early. That skips the ad area setup,
            // the tutorial, the daily reward and level-up checks, and the mission updates below.
            if (AsyncGlobals.fightStatus == FIGHT_STATUS.INVALID) {
                AsyncGlobals.bBackFromFight = false;
                AsyncGlobals.bResultSendPending = false;
                bSendingChallengePending = false;
                AsyncGlobals.currentItemData.type = EScrollItemDataType.NONE;

                HideResultScreen(null);
                HideLoadingScreen(null);
                ShowPanel("player_character_panel,home_panel,current_status_right_panel");
                return;
            }
            else {
                ShowSendingChallengeScreen();
                // The challenge is sent or answered 3 seconds after the sending screen appears.
                Invoke("SendOrReplyToChallenge", 3f);
            }
        }
        Invoke("InitializeAndCalculateAddMobArea", 2f);
        UIManager.instance.SetOneTouchOnly(true);
        Invoke("resetBackFromScene", 1.0f);
        MissionsController.SetMissionProgress(MISSION.VIGOR, PlayblazerManager.userProfile.level);
        // rp is cast to int, so any fractional part is truncated before it is used as mission
        // progress. For example, 12.9 becomes 12.
        MissionsController.SetMissionProgress(MISSION.DEALER, (int)PlayblazerManager.userProfile.rp);
        isAnyMissionAccomplished = false;
        // The daily reward and level-up checks run at 0.5 seconds, before the tutorial reload at 1
        // second.
        Invoke("ReloadFTUE", 1.0f);
        Invoke("CheckForDailyReward", 0.5f);
        Invoke("CheckForLevelUp", 0.5f);
    }

    public void ReloadFTUE() {
        // The welcome tutorial is not shown while a challenge send or loading state is active,
        // while the loading screen is visible, or while the purchase panel is open. In any of
        // those cases it is not retried here.
        if (m_curr_loading_type == "SendChallenge" ||
            m_curr_loading_type == "Loading" ||
            Common_Loading.GetInstance().isLoadingScreenVisible()) {
            return;
        }

        if (m_trans_byor_gallery_purchase_panel != null && m_trans_byor_gallery_purchase_panel.active) {
            return;
        }

        FTUE_POPUP.SetupFTUE();
        FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_WELCOME);
    }

    public void resetBackFromScene() {
        if (Debug.isDebugBuild) {
            Debug.Log("~~~~~~~~~~~~~~~~~~~~~~~ resetBackFromScene");
        }
        Globals.isBackFromByorScene = false;
        Globals.isBackFromStoreScene = false;
    }

    /// <summary>
    /// Converts the ad button's RT and LB child markers into a screen rectangle and hands its size
    /// to the ad initializer. The placeholder button is then hidden and ChangeAddMobStatus is
    /// scheduled.
    /// </summary>
    public void InitializeAndCalculateAddMobArea() {
        Transform trans = m_obj_add_button.transform;
        if (trans != null) {
            Camera guiCam = GameObject.Find("GUICamera").GetComponent<Camera>();
            if (guiCam != null && trans != null) {
                var rt = Utility.FindTransform(trans, "RT");
                var lb = Utility.FindTransform(trans, "LB");
                // WorldToScreenPoint has its origin at the bottom left. The rectangle's y is
                // therefore flipped with Screen.height - pos1.y to a top-left origin.
                var pos1 = guiCam.WorldToScreenPoint(rt.position);
                var pos2 = guiCam.WorldToScreenPoint(lb.position);

                addMobArea.x = pos1.x;
                addMobArea.y = Screen.height - pos1.y;
                // Width and height come from the differences between the two markers, so their
                // sign depends on where the markers sit. Example: RT at (300, 200) and LB at (100,
                // 150) give width -200 and height 50. Math.Abs below turns these into 200 by 50.
                addMobArea.width = (pos2.x - pos1.x);
                addMobArea.height = (pos1.y - pos2.y);
            }
        }

        if (Debug.isDebugBuild) {
            Debug.Log("#### width:" + Math.Abs((int)addMobArea.width) + ",height:" + Math.Abs((int)addMobArea.height));
        }
        // Half the screen width minus the area's absolute width. Example: 1024 / 2 - 200 = 312.
        // This is passed to the initializer with the absolute width and height.
        int xw = Screen.width / 2 - Math.Abs((int)addMobArea.width);
        AdMobManager.initializeAdMob("YOUR_ADMOB_ID", Math.Abs((int)addMobArea.width), Math.Abs((int)addMobArea.height), xw);
        if (m_obj_add_button != null) {
            m_obj_add_button.gameObject.SetActiveRecursively(false);
        }

        float time = 5.0f;
        // After a fight the status change waits 8 seconds instead of 5.
        if (AsyncGlobals.bBackFromFight) {
            time = 8.0f;
        }
        Invoke("ChangeAddMobStatus", time);
    }

    public void ShowAdMobAd() {
        AdMobManager.showAds();
        // Two seconds after the ads are shown, ChangeAddMobStatus runs.
        Invoke("ChangeAddMobStatus", 2.0f);
    }
    
    /// <summary>
    /// obj is the pressed refresh control, or null when called from code. A press closes the two
    /// power core tutorial popups. When the user is below max power cores, the control is also
    /// disabled for 60 seconds until EnablePowerCoresButton runs.
    /// </summary>
    public void GetRegenTimer(IUIObject obj) {
        if (obj != null) {
            FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_REFRESH_POWERCORES, false);
            FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_POWERCORES, false);
        }
        // Expired timer: the text shows zero, the timer is marked -1, and a fresh regen time is
        // requested from the server if power cores are below the maximum.
        if (regenTimer <= 0.0f) {
            UpdateTextForRegenTimer(0f, 0f);
            regenTimer = -1;
            if (PlayblazerManager.userProfile.hp < AsyncGlobals.max_Powercores) {
                Common_Loading.GetInstance().ShowLoadingScreen(true, "Refreshing...", 0f);                
                if (obj != null) {
                    obj.controlIsEnabled = false;
                }
                Invoke("EnablePowerCoresButton", 60f);
                Common_Loading.GetInstance().ShowLoadingScreen(false, null, 0f);
                PlayblazerManager.GetInstance().GetEnergyRegenTime();
            }
        }
        else {
            // Running timer: only the profile score is re-requested, and only below the maximum.
            // At full power cores neither branch sends a request or disables the control.
            if (PlayblazerManager.userProfile.hp < AsyncGlobals.max_Powercores) {
                if (obj != null) {
                    obj.controlIsEnabled = false;
                }
                Invoke("EnablePowerCoresButton", 60f);
                PlayblazerManager.GetInstance().GetUserProfileScore();
            }
        }
    }

    public void EnablePowerCoresButton() {
        if (refresh_powerCores_button != null) {
            refresh_powerCores_button.controlIsEnabled = true;
        }
    }

    void CheckAndUpdateUserPowercores() {
        // Only a positive pending count is credited. Zero or a negative value sends nothing.
        int recentlyConsumedPowercores = PlayblazerManager.GetPendingEnergyCredit();
        if (recentlyConsumedPowercores > 0) {
            PlayblazerManager.GetInstance().CreditUserEnergy(recentlyConsumedPowercores, null);
        }
    }

    void UpdatePowercores() {
        // Refreshes the profile score only when the regen timer has expired and power cores are
        // below the maximum.
        if (regenTimer <= 0.0f) {
            if (PlayblazerManager.userProfile.hp < AsyncGlobals.max_Powercores) {
                PlayblazerManager.GetInstance().GetUserProfileScore();
            }
        }
    }

    void UpdateInstantRefillPriceQuantity() {
        // Looks up the refill pack's price and quantity. The quantity goes through Convert.ToInt32
        // before it is stored.
        InAppProduct product = InAppEventListener.GetProductInfo("powercore_pack_6");
        if (product != null) {
            instantRefillPrice = product.cost;
            instantRefillQuantity = System.Convert.ToInt32(product.quantity);
        }

        if (regenTimer < 0f) {
            UpdateTextForRegenTimer(-1, -1);
        }

        if (Debug.isDebugBuild) {
            Debug.LogWarning("############### instantRefillPrice : " + instantRefillPrice);
        }
        if (Debug.isDebugBuild) {
            Debug.LogWarning("############### instantRefillQuantity : " + instantRefillQuantity);
        }
    }

    void Update() {
        // Nothing runs, including the timers and back-key handling, until a user profile exists.
        if (PlayblazerManager.userProfile == null)
            return;

        TimeUpdate();

        RegenTimeUpdate();

        if (Input.GetKeyUp(KeyCode.Escape)) {
            if (PurchasePopUpController.isOnScreen() || UpgradeRobotController.isOnScreen() || FTUE_POPUP.IsFTUENarratorOn()) {
                return;
            }
            // Back navigation needs the vs-loading panel and popup controller to exist, and
            // neither may be active. The loading screen and each of the listed overlay panels must
            // also be hidden. If any of them is showing, Escape does nothing here.
            if (m_trans_vsloading_panel != null && !m_trans_vsloading_panel.gameObject.active &&
                m_objPopupController != null && !m_objPopupController.gameObject.active &&
                !Common_Loading.GetInstance().isLoadingScreenVisible() &&
                !m_trans_difficulty_selection_panel.gameObject.active &&
                !m_trans_power_core_popup_panel.gameObject.active &&
                !m_trans_settings_panel.gameObject.active &&
                !m_trans_info_panel.gameObject.active &&
                !m_trans_help_panel.gameObject.active &&
                !m_trans_overview_panel.gameObject.active &&
                !m_trans_command_list_panel.gameObject.active) {

                HandleBackKeyPress();
            }
        }

        if (PlayblazerManager.weeklyResults != null) {
            // && binds tighter than ||, so this reads as: no current item, or an item whose type
            // is NONE.
            if (AsyncGlobals.currentItemData == null || AsyncGlobals.currentItemData != null && AsyncGlobals.currentItemData.type == EScrollItemDataType.NONE) {
                if (!AsyncGlobals.bWeeklyResultDisplayed) {
                    // The global flag is set before the panel is shown, so later frames skip this
                    // block until something clears it. Endurance progress is recorded only if at
                    // least one game was played that week.
                    AsyncGlobals.bWeeklyResultDisplayed = true;
                    FTUE_POPUP.SetAllEventsVisible(false);
                    ShowPanel("player_character_panel,weekly_result_left_panel,weekly_result_right_panel");
                    if (PlayblazerManager.weeklyResults.total_played > 0) {
                        MissionsController.SetMissionProgress(MISSION.ENDURANCE, 1);
                    }
                }
            }
        }
    }

    void OnGUI() {
    }

    void OnDestroy() {
        // Unsubscribing and clearing the static flag lets the next instance's addCallbacks
        // subscribe again.
        removeCallbacks();
        PlayerHomeScreen.bCallBackAdded = false;
    }

    /// <summary>
    /// Static, so it is shared by every instance of the screen. It is true while the handlers below
    /// are subscribed.
    /// </summary>
    static bool bCallBackAdded = false;
    private void addCallbacks() {
        removeCallbacks();
        if (Debug.isDebugBuild) {
            Debug.Log("PHS ---------------------------------------------addCallbacks()");
        }
        // Each += adds one more delegate. Without this guard, a second call would deliver every
        // event to the handlers twice.
        if (PlayerHomeScreen.bCallBackAdded == false) {
            PlayerHomeScreen.bCallBackAdded = true;

            PlayblazerManager.pictureReceived += OnPictureReceived;

            PlayblazerManager.oppnProfileLoadedSuccessfully += OnOpponentProfileLoadSuccess;
            PlayblazerManager.oppnProfileLoadingFailed += OnOpponentProfileLoadFailure;
            PlayblazerManager.notificationUpdate += OnNotificationReceived;

            PlayblazerManager.randomUsersLoadedSuccessfully += OnRandomUsersLoadSuccess;
            PlayblazerManager.randomUsersRequestFailed += OnRandomUsersLoadFail;

            PlayblazerManager.usersLeaderboardLoadedSuccessfully += OnleaderBoardLoadSuccess;
            PlayblazerManager.usersLeaderboardRequestFailed += OnleaderBoardLoadFail;

            PlayblazerManager.canChallenge += CanChallengeSuccess;

            PlayblazerManager.cannotChallenge += CanChallengeFail;

            PlayblazerManager.inviteSentSuccessfully += InviteFriendSuccess;
            PlayblazerManager.inviteRequestFailed += InviteFriendFail;

            PlayblazerManager.userRobotUpdatedSuccessfully += UserRobotUpdateSuccess;
            PlayblazerManager.userRobotRequestFailed += UserRobotUpdateFail;

            PlayblazerManager.networkErrorGenerated += OnNetworkError;
            PlayblazerManager.serverRequestFailed += OnRequestFailed;

            PlayblazerManager.userScoreUpdatedSuccessfully += OnUserProfileUpdateSuccess;
            PlayblazerManager.userScoreRequestFailed += OnUserProfileUpdateFail;
            PlayblazerManager.oppnScoreUpdatedSuccessfully += OnOpponentProfileUpdateSuccess;
            PlayblazerManager.oppnScoreRequestFailed += OnOpponentProfileUpdateFail;

            PlayblazerManager.userProfileScoreUpdatedSuccessfully += OnCompleteUserProfileUpdateSuccess;
            PlayblazerManager.userProfileScoreRequestFailed += OnCompleteUserProfileUpdateFail;
            PlayblazerManager.opponentProfileScoreUpdatedSuccessfully += OnCompleteOppoProfileUpdateSuccess;
            PlayblazerManager.opponentProfileScoreRequestFailed += OnCompleteOppoProfileUpdateFail;
            PlayblazerManager.friendProfileUpdated += OnfriendProfileUpdateSuccess;

            PlayblazerManager.serverLeagueTime += LeagueTimerReceived;

            PlayblazerManager.sessionDeleted += SessionDeleteSuccess;

            PlayblazerManager.giftedSuccessfully += GiftSendingSuccess;
            PlayblazerManager.giftSendingFailed += GiftSendingFailed;
            PlayblazerManager.weeklyResultsLoadedSuccessfully += WeeklyResultLoadSuccess;

            PlayblazerManager.challengesReLoaded += challengesReLoadedSuccess;
            PlayblazerManager.facebookUserLogout += FBLoggedOut;

            PlayblazerManager.deviceTokenRegisteredSuccessfully += OnDeviceTokenRegistrationSuccess;
            PlayblazerManager.deviceTokenRegistrationFailed += OnDeviceTokenRegistrationFailed;

            PlayblazerManager.deviceTokenUnRegisteredSuccessfully += OnDeviceTokenUnregistrationSuccess;
            PlayblazerManager.deviceTokenUnRegistrationFailed += OnDeviceTokenUnregistrationFailed;

            PlayblazerManager.energyRegenTime += OnRegenTimerStartSuccess;

            PlayblazerManager.randomUserLoadedSuccessfully += RandomUserLoadSuccess;
            PlayblazerManager.randomUserRequestFailed += RandomUserLoadFail;

            PlayblazerManager.shareSentSuccessfully += FBShareSuccess;

            PlayblazerManager.userStatsLoadedSuccessfully += UserStatsLoadedSuccessfully;

            PlayblazerManager.freeCurrencyUpdated += FreeCurrencyUpdated;
            PlayblazerManager.walletCurrencyUpdated += WalletCurrencyUpdated;
            PlayblazerManager.serverCurrentTime += ServerCurrentTime;

            InAppEventListener.purchaseSuccessfull += PurchaseSuccessfull;
            InAppEventListener.purchaseFailed += PurchaseFailed;

            PurchasePopUpController.PurchasePopUpOnScreen += PurchasePopUpOnScreen;
            PurchasePopUpController.PurchasePopUpDismiss += PurchasePopUpDismiss;
            PurchasePopUpController.PurchasePopUpButtonPressed += PurchasePopUpButtonPressed;

            DropDownAnimation.dropDownAnimationIdle += DropDownAnimationIdle;

            Mission.missionAccomplished += MissionAccomplished;

            UpgradeRobotController.UpgradedAPS += RobotAPSUpgraded;
            UpgradeRobotController.UpgradePopUpDismiss += RobotUpgradeClosed;
            UpgradeRobotController.UpgradePopUpOnScreen += RobotUpgradeOpen;

            EquipBuffController.EquippedBuffsUpdated += OnBuffEquipped;
            EquipBuffController.EquipBuffPopUpDismiss += OnEquipBuffClosed;

            FTUE_POPUP.ftueEventCompleted += FtuePopupEventCompleted;

            AdColony.OnV4VCResult += OnAdColonyV4VCResult; 
            AdColony.OnVideoStarted += OnAdColonyVideoStarted;
            AdColony.OnVideoFinished += OnAdColonyVideoFinished;
        }
    }

    // keeps the copy of a robot image now shown in one place, destroying the copy it replaces
    void KeepRobotImage(ref Texture2D shown, Texture2D copy) {
        // Passing the field by ref lets one method manage any of the six image fields. When
        // nothing has been shown yet (null), the destroy is skipped.
        if (shown != null)
            UnityEngine.Object.Destroy(shown);
        shown = copy;
    }
}
