/*
 * Handles the home screen's popups, server and purchase callbacks, daily reward and level-up
 * prompts, the BYOR unlock flow, first-run tutorial (FTUE) chaining and ad visibility. Much of the
 * logic keys off m_strCurrentPanel, a comma-joined list of active panel names compared as exact
 * strings, so panel order matters. A daily reward check asks the server for the time,
 * ServerCurrentTime stores the reward day, and ClaimDailyReward spends it and then checks for a
 * level-up. Purchase popups write and read shared globals such as AsyncGlobals.ProductToScroll and
 * Globals.gStoreTabSelected before moving to the store scene or state. ChangeAddMobStatus runs
 * again after popups and drop-down banners close to show or hide ads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public partial class PlayerHomeScreen : BaseScreen, IScreen
{
    /// <summary>
    /// Failure handler for the random-user request started in
    /// CreateChallengeRandomPlayersButtonPressed; it only removes the "Fetching..." loading overlay
    /// that the request put up.
    /// </summary>
    void RandomUserLoadFail( System.Collections.Hashtable aData ) 
    {
        if (Debug.isDebugBuild) Debug.Log("PHS RandomUserLoadFail");
        Common_Loading.GetInstance().ShowLoadingScreen(false);
    }

    /// <summary>
    /// Guests cannot invite friends, so they get the Facebook login panel plus an explanatory popup
    /// instead of the invite dialog. The analytics event is sent in both cases.
    /// </summary>
    void FBInviteFriendsButtonPressed(IUIObject obj)
    {
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        if (PlayblazerManager.GetLoginState() == PlayblazerLogin.GUEST_LOGIN)
        {
            ShowPanelWithouthide("fb_login_right_panel");
            PurchasePopUpController.Show(PurchasePopUpController.DisplayMode.WITH_OK_BUTTON, "Login with Facebook to use this feature.");
        }
        else
        {
            PlayblazerManager.GetInstance().ShowInviteFriendDialog();
        }

        RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Newch","Invite",null,null,null);
    }

    void CreateChallengePlayingFriendButtonPressed(IUIObject obj)
    {
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        if (Debug.isDebugBuild) Debug.Log("HomeScreen CreateChallengeButtonPressed");
        
        // The header of the create-challenge panel is shared, so it is reset to the create wording
        // each time this screen opens.
        SpriteText header =  AsyncUtility.FindTransform(m_trans_R_create_challenge_panel, "challenge_friend_header").GetComponent<SpriteText>();
        header.Text = "Create Challenge:";

        // The filter is set before InitCreateGameScrollList runs, so the list is built from all
        // friends.
        playerFilter = EPlayerFilter.ALL_FRIENDS;

        // The Facebook login panel is part of the shown set so the panel string matches the
        // create-challenge string checked elsewhere, such as in PurchasePopUpDismiss and
        // HandleGoToStorePopupSuccess; it is then hidden again for non-guest users.
        ShowPanel("player_character_panel,create_challenge_left_panel,create_challenge_right_panel,fb_login_right_panel");

        if (PlayblazerManager.GetLoginState() != PlayblazerLogin.GUEST_LOGIN)
        {
            HidePanel("fb_login_right_panel");
        }

        InitCreateGameScrollList();
    }
    void FBShareSuccess()
    {
        // ForceClose is used instead of ShowLoadingScreen(false) so any loading overlay left from
        // the share is removed before the confirmation popup appears.
        Common_Loading.GetInstance().ForceClose();
        m_objPopupController.GetInstance().ShowPopUpMessage(NotifyPopUp.NOTIFY_OK, "FACEBOOK", "Facebook post successful.", new EZValueChangedDelegate(GoToPlayerHomeScreen));
    }
    void UserStatsLoadedSuccessfully(PB_Stats stats)
    {
        // The stats request is expected to have shown a loading overlay; it is closed before the
        // stats list is filled from the received PB_Stats.
        Common_Loading.GetInstance().ForceClose();
        InitProfileStatsScrollList(stats);
        
        RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Home","View_Stats",null,null,null);
    }

    void FreeCurrencyUpdated(float freeCoins)
    {
        // The coin icon is loaded from the menu prefab asset bundle and passed to the drop-down
        // banner together with the amount earned.
        Texture2D tex = ((Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/ddaRes/icon_fb_coins.png",AssetBundles.abMenuPrefabs,typeof(Texture2D)));
        DropDownAnimation.ShowAnim(tex, string.Format("Congratulations! You have earned {0} coins\nfor login through Facebook", freeCoins), 2);
    }

    void WalletCurrencyUpdated(float currency)
    {
        // The label is filled from PlayblazerManager.GetWalletSteelCoins rather than from the
        // currency argument, so it shows the manager's current wallet value.
        AsyncUtility.FindTransform(m_trans_L_PC_panel, "currency_text").GetComponent<SpriteText>().Text = PlayblazerManager.GetWalletSteelCoins().ToString();
    }

    /// <summary>
    /// Receives a server DateTime after CheckForDailyReward requests it. A dailyRewardTime of 0
    /// means no check has run yet this session, and that decides the second argument to
    /// CheckRewardAvailable. The resulting day is kept in reward_day for ClaimDailyReward.
    /// </summary>
    void ServerCurrentTime(DateTime currentDate)
    {
        if (Debug.isDebugBuild) Debug.Log("++++++++++++++++++++++++++++ ServerCurrentTime " + currentDate);
        
        if (AsyncGlobals.dailyRewardTime == 0)
            reward_day = DailyRewards.CheckRewardAvailable(currentDate, false);
        else
        {
            reward_day = DailyRewards.CheckRewardAvailable(currentDate, true);
        }
        
        if (Debug.isDebugBuild) Debug.Log("++++++++++++++++++++++++++++ reward_day" + reward_day);
        // Stamps the check time so CheckForDailyReward throttles later server requests. For
        // example, with a stamp at 100 s and the current time at 150 s, the difference is 50 s,
        // and a new request is sent only once this difference reaches MAX_DAILY_REWARD_TIME_DIFF.
        AsyncGlobals.dailyRewardTime = Time.realtimeSinceStartup;
        
        // The reward panel opens only when a reward day is available; NONE leaves the screen as it
        // is.
        if (reward_day != DailyRewards.Days.NONE)
        {
            ShowPanelWithouthide("daily_login_reward_panel");
        }
    }

    void ClaimDailyReward(IUIObject obj)
    {
        if (Debug.isDebugBuild) Debug.Log("++++++++++++++++++++++++ ClaimReward " + reward_day);
        // reward_day is cleared right after claiming so a second press cannot claim the same
        // stored day again.
        DailyRewards.ClaimReward(reward_day);
        reward_day = DailyRewards.Days.NONE;
        HidePanel("daily_login_reward_panel");

        // Home-screen tutorial popups were held back while the reward panel was up; they are made
        // visible again before the level-up check, so a pending level-up panel follows the reward.
        FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, true);
        CheckForLevelUp();
    }

    public void CheckForDailyReward()
    {
        // Returns early in effect unless the throttle interval has passed or no check has run this
        // session. The server call is also skipped while tutorials or popups are active or the
        // level-up panel is showing, so level-up takes precedence over the daily reward.
        float timeDiff = Time.realtimeSinceStartup - AsyncGlobals.dailyRewardTime;
        if ((timeDiff >= AsyncGlobals.MAX_DAILY_REWARD_TIME_DIFF) || (AsyncGlobals.dailyRewardTime == 0))
        {
            if (Debug.isDebugBuild) Debug.Log("@@@@@@@@@@  CheckForDailyReward 1");
            
            if (AllHomeScreenFTUEsCompleted() &&
                m_trans_level_up_panel != null && !m_trans_level_up_panel.gameObject.active)
            {
                if (Debug.isDebugBuild) Debug.Log("@@@@@@@@@@  CheckForDailyReward 2");
                PlayblazerManager.GetInstance().GetCurrentTime();
            }
        }
    }

    public void CheckForLevelUp()
    {
        if (Debug.isDebugBuild) Debug.Log("@@@@@@@@@@  CheckForLevelUp ");
        
        // The level-up flag is only acted on when the home screen is idle, as
        // AllHomeScreenFTUEsCompleted defines it; otherwise the flag stays set and a later call
        // can show the panel.
        if (AsyncGlobals.bIsUserLeveledUp && AllHomeScreenFTUEsCompleted())
        {
            if (Debug.isDebugBuild) Debug.Log("@@@@@@@@@@  1. CheckForLevelUp ");
            ShowPanelWithouthide("level_up_panel");
        }    
    }

    public bool AllHomeScreenFTUEsCompleted()
    {
        // True only when the exact home panel string is active, nothing is loading
        // (m_curr_loading_type "NONE"), no purchase popup is on screen, and the three home-screen
        // tutorial events are over. A different panel order in the string would fail the
        // comparison.
        if (m_strCurrentPanel == "player_character_panel,home_panel,current_status_right_panel" &&
            m_curr_loading_type == "NONE" && !PurchasePopUpController.isOnScreen() &&
            FTUE_POPUP.IsOver(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_POWERCORES) &&
            FTUE_POPUP.IsOver(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_QUICK_FIGHT) &&
            FTUE_POPUP.IsOver(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_WELCOME))
        {
            if (Debug.isDebugBuild) Debug.Log("@@@@@@@@@@  AllHomeScreenFTUEsCompleted ");
            return true;
        }
        return false;
    }

    public void PurchasePopUpOnScreen(PurchasePopUpController.DisplayMode mode)
    {
        // While a purchase popup is up, the BYOR gallery purchase panel and every tutorial popup
        // are hidden so they do not overlap it.
        m_trans_byor_gallery_purchase_panel.gameObject.SetActiveRecursively(false);
        FTUE_POPUP.SetAllEventsVisible(false);
    }

    public void PurchasePopUpDismiss()
    {
        m_trans_byor_gallery_purchase_panel.gameObject.SetActiveRecursively(false);

        // Tutorial visibility is restored per screen: on the home screen only if the power core
        // popup exists and is not open, on the create-challenge screen unconditionally, and on any
        // other panel string it stays hidden.
        if (m_strCurrentPanel == "player_character_panel,home_panel,current_status_right_panel")
        {
            if (m_trans_power_core_popup_panel != null && !m_trans_power_core_popup_panel.gameObject.active)
                FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, true);
        }
        else if (m_strCurrentPanel == "player_character_panel,create_challenge_left_panel,create_challenge_right_panel,fb_login_right_panel")
        {
            FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_CS, true);
        }
    }

    public void PurchasePopUpButtonPressed(PurchasePopUpController.ButtonType buttonType)
    {
        switch (buttonType)
        {
            case PurchasePopUpController.ButtonType.OK:
                // For OK, the popup tag is expected as "INAPP,<productId>"; for example
                // "INAPP,byor" splits into ["INAPP", "byor"] and productId is "byor".
                string purchaseFlag = PurchasePopUpController.GetTag();
                if (purchaseFlag != null && purchaseFlag.Contains("INAPP,"))
                {
                    if (Debug.isDebugBuild) Debug.Log("popup_tag := " + purchaseFlag);
                    string[] tagData = purchaseFlag.Split(',');
                    if (tagData != null && tagData.Length >= 2)
                    {
                        string productId = tagData[1];

                        // With BYOR still locked, buying any product in the ROBOTS section leads
                        // to the unlock offer; once unlocked, only the "byor" product itself leads
                        // to the use-BYOR popup. Invoke with zero delay defers the popup instead
                        // of opening it inside the current popup's button callback, and it needs
                        // the method name to match exactly.
                        if (!InAppEventListener.IsFeatureUnlocked(InAppFeatures.BYOR))
                        {
                            InAppProduct productInfo = InAppEventListener.GetProductInfo(productId);

                            if (productInfo != null && 
                                productInfo.section == InAppProductSection.ROBOTS)
                            {
                                Invoke("ShowUnlockBYORPopup", 0.0f);
                            }
                        }
                        else
                        {
                            if (productId == "byor")
                            {
                                Invoke("ShowUseBYORPopup", 0.0f);
                            }
                        }
                    }
                }
                break;
            case PurchasePopUpController.ButtonType.YES:
                if (Debug.isDebugBuild) Debug.LogWarning("Product Name : " + AsyncGlobals.ProductToScroll);

                // For YES, AsyncGlobals.ProductToScroll names the product the user tried to buy.
                // The lookup lowercases it, so the stored name may differ in case from the product
                // table key.
                if (AsyncGlobals.ProductToScroll != string.Empty)
                {
                    InAppProduct productInfo = InAppEventListener.GetProductInfo(AsyncGlobals.ProductToScroll.ToLower());

                    if (productInfo != null && productInfo.purchaseType != PurchaseType.CASH &&
                        productInfo.purchaseType == PurchaseType.STEEL_COINS)
                    {
                        int currency = PlayblazerManager.GetWalletSteelCoins();
                        int cost = System.Convert.ToInt32(productInfo.cost);

                        // Worked example: cost 500 and wallet 320 give costCoins 180 and buyItem
                        // "<currency>_180". FindIndexInBankSectionToScroll then picks the first
                        // bank pack in that currency holding at least 180, and the Loading scene
                        // is opened with "store" as the next level.
                        if (currency < cost)
                        {
                            int costCoins = cost - currency;
                            string buyItem = productInfo.currency + "_" + costCoins;

                            Globals.gStoreTabSelected = eStoreTab.BANK;
                            AsyncGlobals.ProductToScroll = FindIndexInBankSectionToScroll(buyItem);

                            Globals.nextLevelToLoad = "store";
                            Application.LoadLevel("Loading");
                        }
                    }
                }
                break;

            case PurchasePopUpController.ButtonType.NO:
                break;
        }

        // This runs after every case of the switch, so ProductToScroll ends up empty whichever
        // button was pressed.
        AsyncGlobals.ProductToScroll = string.Empty;
    }

    public void ShowGetBYORPopup()
    {
        // The BYOR offer never competes with the daily reward or level-up panels; if either is
        // open, nothing happens.
        if ((m_trans_daily_login_reward_panel != null && m_trans_daily_login_reward_panel.gameObject.active) ||
            (m_trans_level_up_panel != null && m_trans_level_up_panel.gameObject.active))
            return;

        // The offer requires BYOR to be locked, no other purchase popup, a free-robot decision
        // already stored (the "user_free_robot" key written by CheckForUserFreeRobot), no pending
        // weekly results and no loading of any kind.
        if (!InAppEventListener.IsFeatureUnlocked(InAppFeatures.BYOR) &&
            !PurchasePopUpController.isOnScreen() && PlayerPrefs.HasKey("user_free_robot") &&
            PlayblazerManager.weeklyResults == null && m_curr_loading_type == "NONE"
            && !Common_Loading.GetInstance().isLoadingScreenVisible())
        {
            InAppProduct productInfo = InAppEventListener.GetProductInfo("byor");

            if (productInfo.purchaseType == PurchaseType.STEEL_COINS)
            {
                int currency = PlayblazerManager.GetWalletSteelCoins();
                int cost = System.Convert.ToInt32(productInfo.cost);

                // The offer appears only when the wallet already covers the steel-coin price, so
                // pressing "Get BYOR" can go straight to purchase. The second button tag shows the
                // current coin balance, and isBYORPopupWatched records that the offer was shown.
                if (currency >= cost)
                {
                    string[] buttonData = new string[2] { "Get BYOR", "Back" };
                    string[] buttonTags = new string[2] { string.Empty, "Coins " + PlayblazerManager.GetWalletSteelCoins() };
                    PurchasePopUpController.ShowCustom(string.Format("Get BYOR for {0} coins and create a stronger robot in BYOR NOW!!", cost), buttonData, buttonTags, UnlockBYORButtonPressed);
                    AsyncGlobals.isBYORPopupWatched = true;
                }
            }
        }
    }

    public void ShowUnlockBYORPopup()
    {
        // Unlike ShowGetBYORPopup, this offer ignores the wallet balance; BuyByor handles the case
        // where coins are short.
        if (!InAppEventListener.IsFeatureUnlocked(InAppFeatures.BYOR))
        {
            string[] buttonData = new string[2] { "Get BYOR", "Back" };
            string[] buttonTags = new string[2] { string.Empty, "Coins " + PlayblazerManager.GetWalletSteelCoins() };
            PurchasePopUpController.ShowCustom("Use the parts of your owned robots and create a stronger robot in BYOR NOW!!", buttonData, buttonTags, UnlockBYORButtonPressed);
        }
    }

    public void ShowUseBYORPopup()
    {
        // Shown after BYOR has been unlocked; a null tag array is passed because neither button
        // needs a tag.
        if (InAppEventListener.IsFeatureUnlocked(InAppFeatures.BYOR))
        {
            string[] buttonData = new string[2] { "BYOR", "Back" };
            PurchasePopUpController.ShowCustom("Congratulation now you can build your own robot in BYOR", buttonData, null, UseBYORButtonPressed);
        }
    }

    public void UnlockBYORButtonPressed(PurchasePopUpController.ButtonType buttonType)
    {
        if (Debug.isDebugBuild) Debug.LogWarning("UnlockBYORButtonPressed : " + buttonType);
        switch (buttonType)
        {
            case PurchasePopUpController.ButtonType.CUSTOM_1:
                // The purchase is deferred with Invoke so BuyByor runs after this popup callback
                // has returned; CUSTOM_2 simply lets the popup close.
                Invoke("BuyByor", 0.0f);
                break;

            case PurchasePopUpController.ButtonType.CUSTOM_2:
                break;
        }
    }

    public void UseBYORButtonPressed(PurchasePopUpController.ButtonType buttonType)
    {
        if (Debug.isDebugBuild) Debug.LogWarning("UseBYORButtonPressed : " + buttonType);
        switch (buttonType)
        {
            case PurchasePopUpController.ButtonType.CUSTOM_1:
                Globals.nextLevelToLoad = "customizeRobot";
                string loadLevel = "Loading";
                // Non-HD devices use the "LD_" variant of the loading scene, so "Loading" becomes
                // "LD_Loading"; the customize-robot level name is set in Globals.nextLevelToLoad
                // before the load.
                if (!Globals.isHDDevice)
                    loadLevel = "LD_" + loadLevel;
                Application.LoadLevel(loadLevel);
                break;

            case PurchasePopUpController.ButtonType.CUSTOM_2:
                break;
        }
    }

    public void BuyByor()
    {
        InAppProduct productInfo = InAppEventListener.GetProductInfo("byor");

        // When BYOR is priced in steel coins and the wallet is short, a store prompt replaces the
        // purchase and the method returns. For example, cost 500 and wallet 300 shows "You need
        // 500 coins". Any other price type, or enough coins, goes straight to BuyInAppProduct.
        if (productInfo.purchaseType == PurchaseType.STEEL_COINS)
        {
            int currency = PlayblazerManager.GetWalletSteelCoins();
            int cost = System.Convert.ToInt32(productInfo.cost);

            if (currency < cost)
            {
                string[] buttonData = new string[2] { "Store", "Back" };
                string[] buttonTags = new string[2] { string.Empty, "Coins " + PlayblazerManager.GetWalletSteelCoins() };
                PurchasePopUpController.ShowCustom("You need " + cost + " coins to unlock BYOR\nGet more coins?", buttonData, buttonTags, BYORLowCurrencyButtonPressed);
                return;
            }
        }

        InAppEventListener.GetInstance().BuyInAppProduct("byor");
    }

    public void BYORLowCurrencyButtonPressed(PurchasePopUpController.ButtonType buttonType)
    {
        if (Debug.isDebugBuild) Debug.LogWarning("BYORLowCurrencyButtonPressed : " + buttonType);
        switch (buttonType)
        {
            case PurchasePopUpController.ButtonType.CUSTOM_1:
                // Opens the store on the bank tab with a fixed bank pack preselected for
                // scrolling, moving from the async home state.
                Globals.gStoreTabSelected = eStoreTab.BANK;
                AsyncGlobals.ProductToScroll = "bank.pack.31";
                AsyncGlobals.NavigateFromTo(AsyncStates.ASYNC_HOME, AsyncStates.STORE);
                break;

            case PurchasePopUpController.ButtonType.CUSTOM_2:
                break;
        }
    }

    public void CheckForUserFreeRobot()
    {
        //if player has not selected any free robot earlier
        if (!PlayerPrefs.HasKey("user_free_robot") ||
            PlayerPrefs.GetInt("user_free_robot") == 0)
        {
            //count paid robots owned by the player
            int paidRobots = 0;
            // Counts how many of the flag values 2, 4, 8 and 16 are set in the robotsUnlocked
            // bitmask; flag value 1 is not counted. For example, robotsUnlocked 6 sets 2 and 4,
            // giving paidRobots 2.
            int[] robots = new int[] { 2, 4, 8, 16 };
            for (int i = 0; i < robots.Length; i++)
            {
                if ((PlayblazerManager.userProfile.robotsUnlocked & robots[i]) != 0)
                {
                    paidRobots++;
                }
            }
            
            //if less than 2 paid robots are owned by the player then offer a free robot
            if (paidRobots >= 2)
            {
                // Owning two or more counted robots records the decision as 1, so the offer is
                // never shown, and moves the tutorial on to its go-back step.
                PlayerPrefs.SetInt("user_free_robot", 1);
                FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_GO_BACK);
            }
            else if (paidRobots < 2 && PlayblazerManager.weeklyResults == null &&
                (!Common_Loading.GetInstance().isLoadingScreenVisible()) && 
                (m_trans_vsloading_panel != null && !m_trans_vsloading_panel.active) &&
                (m_trans_L_fightresult_panel != null && !m_trans_L_fightresult_panel.active) &&
                m_strCurrentPanel != "achievement_panel")
            {
                // The key is written only once the selection panel can really be shown; if any
                // guard fails, the key stays unset and the next call tries again. "bluebot" is the
                // preselected default choice.
                PlayerPrefs.SetInt("user_free_robot", 1);

                freeRobotSelected = "bluebot";
                ShowPanelWithouthide("free_robot_selection_panel");
            }
        }
    }

    public void ChangeAddMobStatus()
    {
        //Check loaing state whether any loading is going on or not
        if (DropDownAnimation.IsBusy() || m_curr_loading_type == "SendChallenge" || m_curr_loading_type == "Loading"
            || (m_trans_byor_gallery_purchase_panel != null && m_trans_byor_gallery_purchase_panel.active))
        {
            // During a drop-down banner, a challenge send, a loading state or an open gallery
            // purchase panel, ads are hidden and the panel list is not examined.
            // DropDownAnimationIdle calls back in here once the banner ends.
            AdMobManager.hideAds();
            return;
        }

        // Each listed panel name issues its own show or hide call in order, so when the list mixes
        // both kinds the last matching panel's call is the final one. Panel names not listed in
        // either group cause no call. For example,
        // "player_character_panel,home_panel,current_status_right_panel" calls showAds three
        // times.
        string[] panels = m_strCurrentPanel.Split(commaDelimiter);

        foreach (string panel in panels)
        {
            switch (panel)
            {
                case "current_status_right_panel":
                case "character_selection_right_panel":
                case "create_challenge_right_panel":
                case "send_gifts_right_panel":
                case "leaderboard_right_panel":
                case "send_gifts_left_panel":
                case "leaderboard_left_panel":
                case "create_challenge_left_panel":
                case "home_panel":
                case "player_character_panel":
                case "fb_login_right_panel":
                case "profile_stats_right_panel":
                case "missions_right_panel":

                    AdMobManager.showAds();
                    break;

                // Rest Screens
                case "powercore_panel":
                case "settings_panel":
                case "info_panel":
                case "help_panel":
                case "overview_panel":
                case "command_list_panel":
                case "difficulty_selection_panel":
                case "free_robot_selection_panel":
                case "level_up_panel":
                case "daily_login_reward_panel":
                case "achievement_panel":
                case "fight_panel":
                case "vsloading_panel":
                case "fight_result_panel":
                case "weekly_result_left_panel":
                case "weekly_result_right_panel":

                    AdMobManager.hideAds();
                    break;
            }
        }
    }

    public void DropDownAnimationIdle()
    {
        if (Debug.isDebugBuild) Debug.Log("#### DropDownAnimationIdle ####");
        ChangeAddMobStatus();
    }

    public void MissionAccomplished(MISSION missionId)
    {
        // The "Mission Accomplished" banner is shown only for the first mission completed while
        // isAnyMissionAccomplished is false, but the badge count is refreshed on every call.
        if (!isAnyMissionAccomplished)
        {
            isAnyMissionAccomplished = true;
            DropDownAnimation.ShowAnim(null, "Mission Accomplished !!" + '\n' + "Claim your Reward !!", 2);
        }
        SetMissionsBadgeCount();
    }

    public void CS_ScrollListDidScroll(IUIListObject ptr)
    {
        if (Debug.isDebugBuild) Debug.Log("#### CS_ScrollListDidScroll ####");
        // Scrolling the create-challenge list dismisses the send-challenge tutorial popup, since
        // the item it points at may have moved.
        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_CS_SEND_CHALLENGE, false);
    }

    public void BS_ScrollListDidScroll(IUIListObject ptr)
    {
        if (Debug.isDebugBuild) Debug.Log("#### BS_ScrollListDidScroll ####");
    }

    public void HS_ScrollListDidScroll(IUIListObject ptr)
    {
        if (Debug.isDebugBuild) Debug.Log("#### HS_ScrollListDidScroll ####");
        // Scrolling the home list likewise dismisses the challenge-sent tutorial popup.
        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_CHALLENGE_SENT, false);
    }

    public void FtuePopupEventCompleted(FTUE_POPUP.FTUE_POPUP_EVENTS ftue_event)
    {
        // Chains tutorial steps: each finished narrator event opens the popups for its screen.
        // Events not listed here start no follow-up.
        switch (ftue_event)
        {
            // Home Screen
            case FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_WELCOME:
                FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_QUICK_FIGHT);
                FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_POWERCORES);
                break;

            case FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_ROBOT_SELECTED:
                FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_GO_BACK);
                break;


            // Create Screen:
            case FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_CREATE_CHALLENGE:
                FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_CS_CREATE_RANDOM_CHALLENGE);
                // The send-challenge tip only makes sense with friends to challenge, so with a
                // null or empty friend list it is hidden instead of shown.
                List<PB_Friend> list = PlayblazerManager.GetFriendList();
                if (list != null && list.Count > 0)
                    FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_CS_SEND_CHALLENGE);
                else
                    FTUE_POPUP.SetEventVisible(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_CS_SEND_CHALLENGE, false);
                break;

            // Loading Screen:
            case FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_FIGHT_TIP:
                FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_VS_FIGHT);
                break;

            // Result:
            case FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_CHALLENGE_LOST:
            case FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_CHALLENGE_WIN:
                FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_RS_COINS_COLLECTED);
                FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_RS_RP_COLLECTED);
                FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_RS_CURRENT_PROGRESS);
                break;
        }
    }

    /// <summary>
    /// Expects "&lt;currency&gt;_&lt;quantity&gt;", as built in PurchasePopUpButtonPressed, and
    /// returns the purchase ID of the first bank pack with the same currency and a quantity of at
    /// least the requested amount. It returns an empty string for null or empty input, no bank
    /// packs, or no pack large enough. Since the result is the first match in table order, a
    /// smaller pack is chosen only if it comes first.
    /// </summary>
    private string FindIndexInBankSectionToScroll(string packname)
    {
        if (packname != null && packname.Length > 0)
        {
            string[] arr = packname.Split('_');
            string currency = arr[0];
            int quantity = System.Convert.ToInt32(arr[1]);

            InAppProduct[] inAppProducts = InAppEventListener.GetProductInfo(InAppProductSection.BANK_PACKS);

            if (inAppProducts != null && inAppProducts.Length > 0)
            {
                for (int i = 0; i < inAppProducts.Length; i++)
                {
                    if (inAppProducts[i].currency == currency && quantity <= System.Convert.ToInt32(inAppProducts[i].quantity))
                    {
                        return inAppProducts[i].productPurchaseID;
                    }
                }
            }
        }

        return string.Empty;
    }

    //********************POWERCORE RELATED EVENTS*******************
    public void PurchaseSuccessfull(string productId)
    {
        Debug.Log("PurchaseSuccessfull productId := " + productId);

        // Analytics for the power core pack depend on char_Selection_Type: the restricted
        // selection mode counts as a failed low-energy reply, and other modes count as an instant
        // refill.
        if (productId == "powercore_pack_6")
        {
            Debug.Log("char_Selection_Type " + char_Selection_Type.ToString());
            if (char_Selection_Type == EChar_scection_screen_type.RESRTICT_TO_SEL_ONLY)
            {
                RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Replych", "Reply_Fail_Lowenergy", null, null, null);
            }
            else
            {
                RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Lowenergy", "Instant_Fill", null, null, null);
            }
        }
        else if (productId == "byor")
        {
            //buying this product via BYOR popup
            RalletecMobileAnalyticsManager.getInstance().SendEvent("Buy_BYOR", "Yes", null, null, null);
        }
        else if (productId == "gallery_unlock")
        {
            RalletecMobileAnalyticsManager.getInstance().SendEvent("Buy_Gallery", "Yes", null, null, null);
        }

        // Only on the character selection screen, when productId names a robot and a list entry
        // was last clicked, is that entry updated in place to show the robot as owned.
        if (m_strCurrentPanel == "player_character_panel,home_panel,character_selection_right_panel")
        {
            AsyncRobotInfo botInfo = AsyncMainController.GetRobotInfo(productId);
            if (botInfo != null)
            {
                if (m_obj_scroll_CharacterSelection.LastClickedControl != null)
                {
                    botInfo.bPurchased = true;
                    GameObject container = m_obj_scroll_CharacterSelection.LastClickedControl.transform.parent.gameObject;
                    if (container != null)
                    {
                        if (Debug.isDebugBuild) Debug.Log("PurchaseSuccessfull Container := " + container.name);
                        // All buttons are repositioned relative to the container's z. The select
                        // and upgrade buttons go 0.5 below it, while the tick and buy buttons go
                        // 50 below; the buy button is found by the container name and the upgrade
                        // button by the title-cased product ID.
                        float zPos = container.transform.position.z;

                        Transform select_button_trans = AsyncUtility.FindTransform(container.transform, "select_button");
                        if (select_button_trans != null)
                        {
                            Transform tick_button_trans = AsyncUtility.FindTransform(container.transform, "tick_button");
                            Transform buy_button_trans = AsyncUtility.FindTransform(container.transform, container.name + "_buy_button");
                            Transform upgrade_button_trans = AsyncUtility.FindTransform(container.transform, AsyncUtility.ToTitleCase(productId) + "_upgrade_button");

                            if (upgrade_button_trans != null)
                            {
                                upgrade_button_trans.GetComponent<UIButton>().controlIsEnabled = true;
                                Transform trans = upgrade_button_trans.transform;
                                AsyncUtility.SetTransformZ(ref trans, zPos - 0.5f);
                            }

                            UIButton button = select_button_trans.GetComponent<UIButton>();
                            SpriteText button_text = AsyncUtility.FindTransform(container.transform, "select_button_text").GetComponent<SpriteText>();
                            button_text.Text = "SELECT";
                            button.name = botInfo.strName + "_select_button";
                            button.controlIsEnabled = true;
                            AsyncUtility.SetTransformZ(ref select_button_trans, zPos - 0.5f);

                            if (tick_button_trans != null)
                                AsyncUtility.SetTransformZ(ref tick_button_trans, zPos - 50.0f);

                            if (buy_button_trans != null)
                                AsyncUtility.SetTransformZ(ref buy_button_trans, zPos - 50.0f);

                            // The select button is rewired to the normal selection handler and
                            // then called directly with the clicked control, so the purchased
                            // robot becomes selected at once without a second tap.
                            button.SetValueChangedDelegate(SelectPlayerRobotButtonClicked);
                            SelectPlayerRobotButtonClicked(m_obj_scroll_CharacterSelection.LastClickedControl);
                        }
                    }
                }
            }
        }
    }

    public void PurchaseFailed(string error)
    {
    }
    //********************POWERCORE RELATED EVENTS*******************

    void CreateChallengeRandomPlayersButtonPressed(IUIObject obj)
    {
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        if (Debug.isDebugBuild) Debug.Log("HomeScreen CreateChallengeRandomPlayersButtonPressed");

        // The loading overlay shown here is closed by RandomUserLoadFail on failure. The request
        // asks for 3 random users by "level", and the random-challenge tutorial popup is closed
        // because its step is done.
        Common_Loading.GetInstance().ShowLoadingScreen(true, "Fetching...", 0);
        PlayblazerManager.GetInstance().GetRandomUsers("level", 3);

        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_CS_CREATE_RANDOM_CHALLENGE, false);
    }

    void AddpowerCoreButtonPressed(IUIObject obj)
    {
        m_objMainControllerHandle.PlaySound(eSound.Popup_Display);
        if (Debug.isDebugBuild) Debug.Log("HomeScreen AddpowerCoreButtonPressed");
        // Power cores are padded to three digits, so 7 shows as "007". Home tutorial popups and
        // ads are hidden while the power core panel is open.
        power_cores_cnt.Text = PlayblazerManager.userProfile.hp.ToString("000");
        current_coins_cnt.Text = PlayblazerManager.GetWalletSteelCoins().ToString();
        ShowPanelWithouthide("powercore_panel");
        FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, false);

        AdMobManager.hideAds();
    }

    public void ClosePowerCorePopup()
    {
        HidePanel("powercore_panel");
    }

    void AddCurrencyButtonPressed(IUIObject obj)
    {
        m_objMainControllerHandle.PlaySound(eSound.Popup_Display);
        if (Debug.isDebugBuild) Debug.Log("HomeScreen AddCurrencyButtonPressed");

        // Ads are hidden for the store question; on "no" they are re-evaluated by
        // ChangeAddMobStatus.
        AdMobManager.hideAds();
        m_objPopupController.ShowPopUpMessage(NotifyPopUp.NOTIFY_YES_NO, "GO TO STORE", "Do you want to go to store?", new EZValueChangedDelegate(HandleGoToStorePopupSuccess));
    }

    void HandleGoToStorePopupSuccess(IUIObject obj)
    {
        if (Debug.isDebugBuild) Debug.Log("Current Panel Name : " + m_strCurrentPanel);
        m_objMainControllerHandle.PlaySound(eSound.Button_Click);
        if (obj.name == "yes_button")
        {
            AsyncGlobals.currentItemData.type = EScrollItemDataType.NONE;
            Globals.gStoreTabSelected = eStoreTab.BANK;
            // The current panel string decides which async state the store is entered from. A
            // panel string not listed here leaves the user on the current screen even after "yes".
            if (m_strCurrentPanel == "player_character_panel,home_panel,current_status_right_panel")
            {
                AsyncGlobals.NavigateFromTo(AsyncStates.ASYNC_HOME, AsyncStates.STORE);
            }
            else if (m_strCurrentPanel == "player_character_panel,home_panel,character_selection_right_panel")
            {
                Globals.gStoreTabSelected = eStoreTab.BANK;
                AsyncGlobals.NavigateFromTo(AsyncStates.ASYNC_CHAR_SELECTION, AsyncStates.STORE);
            }
            else if (m_strCurrentPanel == "player_character_panel,send_gifts_left_panel,send_gifts_right_panel,fb_login_right_panel")
            {
                AsyncGlobals.NavigateFromTo(AsyncStates.ASYNC_GIFTING, AsyncStates.STORE);
            }
            else if (m_strCurrentPanel == "player_character_panel,leaderboard_left_panel,leaderboard_right_panel,fb_login_right_panel")
            {
                AsyncGlobals.NavigateFromTo(AsyncStates.ASYNC_LEADERBOARD, AsyncStates.STORE);
            }
            else if (m_strCurrentPanel == "player_character_panel,create_challenge_left_panel,create_challenge_right_panel,fb_login_right_panel")
            {
                AsyncGlobals.NavigateFromTo(AsyncStates.ASYNC_CREATE_CHALLENGE, AsyncStates.STORE);
            }
            else if (m_strCurrentPanel == "player_character_panel,home_panel,profile_stats_right_panel")
            {
                AsyncGlobals.NavigateFromTo(AsyncStates.ASYNC_PROFILE_STATS, AsyncStates.STORE);
            }
        }

        if (obj.name == "no_button")
        {
            // On "no", any pending scroll target is cleared, the popup closes, menu options are
            // reset and ad visibility is worked out again for the current panels.
            AsyncGlobals.ProductToScroll = string.Empty;
            m_objPopupController.ClosePopUpMessage();
            ResetMenuOptions();
            ChangeAddMobStatus();
        }
    }
}
