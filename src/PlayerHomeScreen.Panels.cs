/*
 * Drives which panels of the player home screen are visible, using one comma-separated group
 * string such as "player_character_panel,home_panel,current_status_right_panel". ShowPanel hides
 * everything and stores the group in m_strCurrentPanel. It then has ShowPanelWithouthide split the
 * group and switch on each panel, running that panel's refresh routine. Last, it fixes the
 * quit/back buttons, FTUE popups, gift badge and home prompts by comparing the new group with the
 * previous one. InitScreen and ShowScreen both rebuild visibility from m_strCurrentPanel, so that
 * field is the state tying the screen's lifecycle to panel navigation.
 */
using UnityEngine;
using System.Collections.Generic;
 
 
public partial class PlayerHomeScreen : BaseScreen, IScreen {

   /// <summary>
   /// Stops at the first product that is both ready for purchase and on discount, then shows the
   /// "sale_tag" object under the scroll menu only if one was found. A discounted product that is
   /// not ready does not count. An empty product list leaves the tag hidden.
   /// </summary>
   public void CheckIfSaleIsAvailableInStore()
   {
       bool bFound = false;
       List<InAppProduct> products = InAppEventListener.GetAllProducts();
       foreach (InAppProduct current_prod in products)
       {
           if (current_prod.bIsReadyForPurchase && current_prod.bIsOnDiscount)
           {
               bFound = true;
               break;
           }
       }

       // The FindTransform result is used straight away, so a "sale_tag" child must exist under
       // m_obj_scroll_menu for this call to succeed.
       UIButton store_button = AsyncUtility.FindTransform(m_obj_scroll_menu.transform, "sale_tag").GetComponent<UIButton>();
       store_button.gameObject.SetActiveRecursively(bFound);
   }
   
   #region BASESCREEN_METHODS
   /// <summary>
   /// Runs in a fixed order: friend list, hide all panels, pick the default home group, reset
   /// challenge caches, show the group, and only then refresh the character and status data and
   /// request gifts and notifications.
   /// </summary>
   public void InitScreen() 
   {
       InitFriendList();
        HideAllPanels();
        
        // ShowPanelWithouthide splits this string on commaDelimiter and matches each piece against
        // exact case labels. Each name here must match its label character for character, or that
        // panel silently stays hidden.
        m_strCurrentPanel ="player_character_panel,home_panel,current_status_right_panel";
        
        // bWelcomeUser makes the unlocked body parts copy from the user profile into
        // AchievementsController only once, on the first InitScreen while the flag is still false.
        if (!bWelcomeUser)
        {
            bWelcomeUser = true;
            AchievementsController.BodyPartsUnlocked = PlayblazerManager.userProfile.bodyPartsUnlocked;
        }

        // The welcome animation and the free-robot drop-down play only on a fresh entry. They are
        // skipped when the screen is re-entered after a fight, the store scene or the BYOR scene.
        if(!AsyncGlobals.bBackFromFight && !Globals.isBackFromStoreScene && !Globals.isBackFromByorScene)
        {
            ShowUserWelcomeAnimation();
            // The free-robot message needs both a new user and no "user_free_robot" key in
            // PlayerPrefs. Nothing in this method writes that key.
            if (PlayblazerManager.GetInstance().IsNewUser() && !PlayerPrefs.HasKey("user_free_robot"))
            {
                Texture2D icon = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/robot_icon/ambush_dd_icon.png", AssetBundles.abMenuPrefabs, typeof(Texture2D));
                 DropDownAnimation.ShowAnim(icon,"Congratulations!! You now own Ambush.\nGet Ready to send Challenges!!", 3f);
            }
        }

        // When weekly results are present, challenges are reloaded and every cached challenge view
        // is emptied, so the current status list is rebuilt from the reloaded data. The scroll
        // list and ChallengeScroll_CIndexList are cleared together so that indexes in one still
        // match entries in the other.
        if(PlayblazerManager.weeklyResults!=null)
        {
            PlayblazerManager.GetReLoadedChallenges();
            if(ChallengeContainerHash!=null)
                ChallengeContainerHash.Clear();
            if(m_obj_scroll_CurrentStatus != null)
            {
				m_obj_scroll_CurrentStatus.ClearList(false);
                if(ChallengeScroll_CIndexList!=null)
                    ChallengeScroll_CIndexList.Clear();
            }
            AsyncGlobals.DeletedChallengeIndexList.Clear();
        }
        
        ShowPanel(m_strCurrentPanel);
        
        this.updateCharacterPanel();
        InitCurrentStatus();
        
        // isGiftDataRequested limits the received-gifts request to one call; this code sets the
        // flag and never clears it.
        if(!AsyncGlobals.isGiftDataRequested)
        {
            AsyncGlobals.isGiftDataRequested = true;
            PlayblazerManager.GetInstance().GetGiftsReceived();
        }
        
        PlayblazerManager.setNotificationRequest(true);
   }

   
   /// <summary>
   /// Activating the root recursively switches on every child panel. HideAllPanels and ShowPanel
   /// below then narrow the screen back to the stored group. HideAllPanels does not touch the vs
   /// loading panel, so the two HidePanel calls above are what turn it off. It stays visible only
   /// when returning from a fight whose status is not INVALID.
   /// </summary>
   public void ShowScreen() 
   {
      transform.gameObject.SetActiveRecursively(true);
        if (!AsyncGlobals.bBackFromFight)
        {
            HidePanel("vsloading_panel");
        }
       if (AsyncGlobals.fightStatus == FIGHT_STATUS.INVALID)
       {
           HidePanel("vsloading_panel");
       }
      HideAllPanels();
      ShowPanel(m_strCurrentPanel);
      ChangeAddMobStatus();
   }
   public void HideScreen() 
   {
      // Deactivates the root and all children; the next ShowScreen rebuilds visibility from
      // m_strCurrentPanel.
      transform.gameObject.SetActiveRecursively(false);   
   }
   public void UpdateScreen() 
   {
   }
   #endregion
   #region PLAYER_HOME_SCREEN_METHODS
   
   /// <summary>
   /// Before anything is drawn, if sPlayerRobot differs from the profile's robot, its customization
   /// is decoded into userRobotData and pushed to the manager. Panels shown afterwards then see the
   /// selected robot.
   /// </summary>
   public void ShowPanel(string strPanelName)
   {
        if (sPlayerRobot != PlayblazerManager.userProfile.robot)
        {
            this.userRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization(sPlayerRobot);
            PlayblazerManager.GetInstance().SetUserRobot(sPlayerRobot);

        }

        // HideAllPanels also empties the create-game, gifts and status scroll lists and resets
        // LastIndexOfCreateGameList. Every panel switch therefore rebuilds those lists from
        // scratch.
        HideAllPanels();
      
        // Only when a quit button exists: the home group shows quit and hides back, and every
        // other group does the reverse.
        if (m_objMainControllerHandle.m_obj_quit_button != null)
        {
            if (strPanelName != PanelGroupNames.HOME_PANELGROUP)
            {
                if (Debug.isDebugBuild) Debug.Log("######### strPanelName != PanelGroupNames.HOME_PANELGROUP");
                m_objMainControllerHandle.m_obj_quit_button.gameObject.SetActiveRecursively(false);
                m_objMainControllerHandle.m_obj_back_button.gameObject.SetActiveRecursively(true);
            }
            else
            {
                if (Debug.isDebugBuild) Debug.Log("######### strPanelName != PanelGroupNames.HOME_PANELGROUP else");
                m_objMainControllerHandle.m_obj_quit_button.gameObject.SetActiveRecursively(true);
                m_objMainControllerHandle.m_obj_back_button.gameObject.SetActiveRecursively(false);
            }
        }


        // The previous group is captured before m_strCurrentPanel is overwritten. Later checks use
        // it to reset the gift badge after leaving the gifts group and to show FTUE tips after the
        // vs loading panel.
        string prev_panel = m_strCurrentPanel;

         m_strCurrentPanel = strPanelName;
        ShowPanelWithouthide(strPanelName);

         //to close the FTUE bubble
		if(m_strCurrentPanel != PanelGroupNames.HOME_PANELGROUP)
		{
			// Leaving the home group closes the power-core tips and hides the whole home-screen
			// FTUE group, so none of its bubbles float over other panels.
			FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_POWERCORES);
		    FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_REFRESH_POWERCORES);
            FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, false);
		}
        else
        {   
            //Do not show these popups if we are not in the home panel or if you are waiting for a challenge result
            bool isWaitingChallenge = false;
            // On the home group, the home-screen FTUE group reappears only if no challenge is
            // pending. A challenge counts as pending when the loading type is "SendChallenge" or
            // "Loading", or when the current item's non-deleted challenge already has a result
            // present.
            if (m_curr_loading_type == "SendChallenge" || m_curr_loading_type == "Loading")
                isWaitingChallenge = true;

            if (!isWaitingChallenge && AsyncGlobals.currentItemData != null)
            {
                PB_Challenge p_challenge = PlayblazerManager.GetNonDeletedChallenge(AsyncGlobals.currentItemData.GetUserID(), AsyncGlobals.currentItemData.GetUserMode());
                if(p_challenge != null && p_challenge.bIsResultPresent)
                    isWaitingChallenge = true;
            }

            
            if(!isWaitingChallenge)
                FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, true);
        }

        // The go-back tip belongs to character selection and is closed on any other group.
        if (m_strCurrentPanel != PanelGroupNames.CHAR_SELECTION_PANELGROUP)
        {
            FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_GO_BACK);
        }

        // These five groups get the settings, ads and back controls from the main controller. The
        // exception is character selection restricted to selection only, where those controls are
        // left unchanged.
        if (strPanelName == PanelGroupNames.CHAR_SELECTION_PANELGROUP ||
            strPanelName == PanelGroupNames.CREATE_CHALLENGE_PANELGROUP ||
             strPanelName == PanelGroupNames.SEND_GIFTS_PANELGROUP ||
             strPanelName == PanelGroupNames.LEADERBOARD_PANELGROUP ||
             strPanelName == PanelGroupNames.WEEKLY_RESULT_PANELGROUP)
        {
            if (char_Selection_Type != EChar_scection_screen_type.RESRTICT_TO_SEL_ONLY)
            {
                m_objMainControllerHandle.DisplaySettingsAdvAndBack();
            }
        }




        // The gift badge appears only on the home or character-selection groups. Arriving there
        // from the send-gifts group first resets the energy gifts badge. In restricted selection
        // mode the home button shows and the badge is hidden; otherwise SetGiftingBadgeCount
        // decides. Any other group hides the badge's parent object.
        if (strPanelName == PanelGroupNames.HOME_PANELGROUP || strPanelName == PanelGroupNames.CHAR_SELECTION_PANELGROUP)
            {
            if(prev_panel == PanelGroupNames.SEND_GIFTS_PANELGROUP)
            {
                if(Debug.isDebugBuild)
                    Debug.Log("~~~~~~~~~~~~~~~~ ResetEnergyGiftsBadge()");
                PlayblazerManager.ResetEnergyGiftsBadge();
            }
			if(char_Selection_Type == EChar_scection_screen_type.RESRTICT_TO_SEL_ONLY)
            {
			   m_obj_char_sel_home_button.gameObject.SetActiveRecursively(true);
               gift_badge_text.transform.parent.gameObject.SetActiveRecursively(false);
            }
			else
			{
            	m_obj_char_sel_home_button.gameObject.SetActiveRecursively(false);
            	SetGiftingBadgeCount();
			}
		}
		else
		{
			gift_badge_text.transform.parent.gameObject.SetActiveRecursively(false);
		}
        

        // Home-screen prompts run only while no weekly results are waiting. prev_panel must equal
        // "vsloading_panel" exactly, so a multi-panel group containing it does not trigger
        // ShowFTUEAfterChallenge. The rate-us check runs only when the loading type is "NONE".
        if (PlayblazerManager.weeklyResults == null)
        {
            if (strPanelName == PanelGroupNames.HOME_PANELGROUP)
            {
                GameObject b = AsyncUtility.FindTransform(m_trans_L_Home_panel, "quick_match_button").gameObject;

				if(prev_panel == "vsloading_panel")
				{
					ShowFTUEAfterChallenge();
				}
                
                if(m_curr_loading_type == "NONE")
                    RateUs.Instance.CheckForRateUs();
                
                // Invoke looks up ShowGetBYORPopup by its string name after one second. Renaming
                // that method makes the popup stop appearing without any compile error.
                if(!AsyncGlobals.isBYORPopupWatched)
                    Invoke("ShowGetBYORPopup", 1f);
            }
            else if (strPanelName == PanelGroupNames.CHAR_SELECTION_PANELGROUP)
            {
                if (char_Selection_Type != EChar_scection_screen_type.RESRTICT_TO_SEL_ONLY && Debug.isDebugBuild)
                    Debug.Log("-------------------- m_obj_scroll_CharacterSelection " + m_obj_scroll_CharacterSelection.name + " " + m_obj_scroll_CharacterSelection.Count);
            }
        }

           // This runs after the panels are shown, so it reflects the new group. Whenever the
           // weekly result panel is active, the banner and menu options are hidden.
           if (m_trans_R_weekly_result_panel != null)
           {
               if (m_trans_R_weekly_result_panel.gameObject.active)
               {
                   m_objMainControllerHandle.HideNBGBanner();
                   HideMenuOptions(true);
               }
           }
   }
   
   

   
   /// <summary>
   /// Unlike ShowPanel, this method hides nothing, so it adds panels to whatever is already
   /// visible. Unknown names fall through to default and are ignored. Panels are processed left to
   /// right, and some cases depend on that order.
   /// </summary>
   public void ShowPanelWithouthide(string strPanelName)
   {
       string[] t_strPanelNames = strPanelName.Split(commaDelimiter);
       for (int i = 0; i < t_strPanelNames.Length; i++)
       {
           string a_strPanelName = t_strPanelNames[i];
           switch (a_strPanelName)
           {
               case "current_status_right_panel":
                   // The status panel pops its button group, sets the no-challenges text and
                   // rebuilds the current status list each time it is shown.
                   m_trans_R_status_panel.gameObject.SetActiveRecursively(true);
                   m_obj_pc_button.PopAllButtonsInGroup();
                   SetTextForNoChallenges();
                   InitCurrentStatus();
                   break;
               case "character_selection_right_panel":
                   m_trans_R_char_sel_panel.gameObject.SetActiveRecursively(true);
                   // In restricted selection mode the prompt text is built from oppnProfile's
                   // first and last name, so an opponent profile must be loaded before this group
                   // is shown. Otherwise both text fields are emptied.
                   if (char_Selection_Type == EChar_scection_screen_type.RESRTICT_TO_SEL_ONLY)
                   {
                       AsyncUtility.FindTransform(m_trans_R_char_sel_panel, "robbot_selection_text1").GetComponent<SpriteText>().Text = "It's your turn to send a new challenge!";
                       AsyncUtility.FindTransform(m_trans_R_char_sel_panel, "robbot_selection_text2").GetComponent<SpriteText>().Text = "To continue the weekly league send " + AsyncUtility.FormatName(PlayblazerManager.oppnProfile.first_name + " " + PlayblazerManager.oppnProfile.last_name) + " a new challenge! You can change your Robot now. ";
                   }
                   else
                   {
                       AsyncUtility.FindTransform(m_trans_R_char_sel_panel, "robbot_selection_text1").GetComponent<SpriteText>().Text =string.Empty;
                       AsyncUtility.FindTransform(m_trans_R_char_sel_panel, "robbot_selection_text2").GetComponent<SpriteText>().Text = string.Empty;
                   }
                   InitCharacterSelectionScrollList();
                   break;
               case "create_challenge_right_panel":
                   m_trans_R_create_challenge_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "send_gifts_right_panel":
                   m_trans_R_gifts_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "leaderboard_right_panel":
                   m_trans_R_leaderboard_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "weekly_result_right_panel":
                   m_trans_R_weekly_result_panel.gameObject.SetActiveRecursively(true);
                   // Showing the weekly result right panel rebuilds its scroll list, and the left
                   // panel case below refreshes its summary.
                   InitWeeklyResultScrollList();
                   break;
               case "profile_stats_right_panel":
                   m_trans_R_profile_stats_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "fb_login_right_panel":
                   m_trans_R_fb_login_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "missions_right_panel":
                   m_trans_R_missions_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "player_character_panel":
                   m_trans_L_PC_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "home_panel":
                   m_trans_L_Home_panel.gameObject.SetActiveRecursively(true);
                   UpdateHomePanel();
                   break;
               case "create_challenge_left_panel":
                   m_trans_L_create_challenge_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "leaderboard_left_panel":
                   m_trans_L_leaderboard_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "weekly_result_left_panel":
                   m_trans_L_weekly_result_panel.gameObject.SetActiveRecursively(true);
                   UpdateWeeklyResultScreen();
                   break;
               case "send_gifts_left_panel":
                   m_trans_L_gifts_panel.gameObject.SetActiveRecursively(true);
                   break;
               // The power-core popup re-enables instant refill and refreshes its price. It also
               // swaps the free-coins button off and the free-powercores button on.
               case "powercore_panel":
                   m_trans_power_core_popup_panel.gameObject.SetActiveRecursively(true);
                   m_obj_instant_refill_button.controlIsEnabled = true;
                   UpdateInstantRefillPriceQuantity();
                   m_obj_free_coins_button.gameObject.SetActiveRecursively(false);
                   m_obj_free_powercores_button.gameObject.SetActiveRecursively(true);
                   break;
               case "settings_panel":
                   m_trans_settings_panel.gameObject.SetActiveRecursively(true);
                   // The rate-us button is disabled once the user has rated; no case here turns it
                   // back on.
                   if (RateUs.GetInstance().IsAlreadyRated())
                   {
                       m_obj_rate_us_button.controlIsEnabled = false;
                   }
                   break;
               case "info_panel":
                   m_trans_info_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "help_panel":
                   m_trans_help_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "overview_panel":
                   m_trans_overview_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "command_list_panel":
                   m_trans_command_list_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "difficulty_selection_panel":
                   m_trans_difficulty_selection_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "free_robot_selection_panel":
                   m_trans_free_robot_selection_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "level_up_panel":
                   m_trans_level_up_panel.gameObject.SetActiveRecursively(true);
                   // The level-up screen is displayed only when the daily login reward panel is
                   // not active. With "daily_login_reward_panel,level_up_panel", the reward panel
                   // activates first and DisplayLevelUpScreen is skipped. With the reverse order,
                   // both screens display.
                   if (m_trans_daily_login_reward_panel != null && !m_trans_daily_login_reward_panel.gameObject.active) // display leve up screen last
                   {
                       DisplayLevelUpScreen();
                   }
                   break;
               case "daily_login_reward_panel":
                   m_trans_daily_login_reward_panel.gameObject.SetActiveRecursively(true);
                   DisplayDailyLoginRewardScreen();
                   break;
               case "achievement_panel":
                   m_trans_achievement_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "fight_panel":
                   m_trans_fight_panel.gameObject.SetActiveRecursively(true);
                   break;
               case "vsloading_panel":
                   {
                       
					   // Any common loading overlay is force-closed before the versus panel
					   // appears. The loading types "Loading" and "SendChallenge" both fill in
					   // user and opponent data, while any other type shows the panel without it.
					   Common_Loading.GetInstance().ForceClose();
                       m_trans_vsloading_panel.gameObject.SetActiveRecursively(true);
                       m_obj_fight_end_button.controlIsEnabled = true;
					   if(Debug.isDebugBuild)
                       Debug.Log("~~~~~~~~~~~~~ m_curr_loading_type ~~~~~~~~~~~~~~" + m_curr_loading_type);
                       if (m_curr_loading_type == "Loading")
					   {
						   DisplayLoadingScreenUserAndOpponentData();
					   }
                       else if (m_curr_loading_type == "SendChallenge")
					   {
						   DisplayLoadingScreenUserAndOpponentData();
                       }

					   // Home, character-selection and other FTUE groups are hidden here so their
					   // bubbles do not overlap the versus screen.
					   FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_QUICK_FIGHT, true);
					   FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_CS_SEND_CHALLENGE);
					   FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_CS, false);
					   FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, false);
                       FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_BS, false);



                       // For "Loading" only, the accept-challenge tip appears once the fight tip
                       // is over, and only for a fresh challenge. A fresh challenge is one where
                       // the player is not "waiting", both session scores are 0, and the opponent
                       // score is not -1. The equip-boost tip follows the VS fight tip, and then
                       // the VS group is shown.
                       if (m_curr_loading_type == "Loading")
                       {
                           if (FTUE_POPUP.IsOver(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_FIGHT_TIP) && AsyncGlobals.currentItemData!=null)
                           {
                               PB_Challenge t_challenge = PlayblazerManager.GetNonDeletedChallenge(AsyncGlobals.currentItemData.GetUserID(), AsyncGlobals.currentItemData.GetUserMode());
                               if (t_challenge != null && t_challenge.yourState != "waiting" && t_challenge.yourSessScore == 0&& t_challenge.oppnSessScore == 0&&t_challenge.oppnScore !=-1f)
                               {
                                   FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_ACCEPT_CHALLENGE);
                               }
                           }

                           if (FTUE_POPUP.IsOver(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_VS_FIGHT))
                           {
                               FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_VS_EQUIP_BOOST);
                           }
                           FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_FIGHT_TIP);
                           FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_VS, true);
                       }
                   }
                   break;
               case "fight_result_panel":
                   {
					   // The result data is filled in only when the loading type is "Result". The
					   // loading screen is hidden in every case.
					   Common_Loading.GetInstance().ForceClose();
                       m_trans_L_fightresult_panel.gameObject.SetActiveRecursively(true);
                       if (m_curr_loading_type == "Result")
					   {
						   this.DisplayResultScreenUserAndOpponentData();

						   Transform score_image = AsyncUtility.FindTransform(m_trans_L_fightresult_panel, "score_image");
                           GameObject score_gameobj = score_image.gameObject;
                           GameObject bottom_part = AsyncUtility.FindTransform(m_trans_L_fightresult_panel, "bottom_part").gameObject;

                       }
                       Common_Loading.GetInstance().ShowLoadingScreen(false);
                   }
                   break;
			   default:
				   break;
           }
       }
	   // Called once after all panels in the group are processed, so the status change sees the
	   // final visibility.
	   ChangeAddMobStatus();
   }


   public void HideVsLoadingScreen()
   {
       // Passes null as the argument to HideLoadingScreen.
       HideLoadingScreen(null);
   }


   /// <summary>
   /// Guest logins get an OK popup asking them to log in with Facebook. Other logins post the
   /// opponent's first name with the stored score, and the share button is disabled so the same
   /// result cannot be posted twice.
   /// </summary>
   public void ShareResultOnFB(IUIObject obj)
   {
      m_objMainControllerHandle.PlaySound(eSound.Button_Click);

       if (PlayblazerManager.GetUserLogin() != PlayblazerLogin.GUEST_LOGIN)
       {
           Common_Loading.GetInstance().ShowLoadingScreen(true, "Posting on Facebook...");
           // The score is read from PlayerPrefs and formatted with two decimals using the current
           // culture: 12.5 becomes "12.50", and a missing key yields 0, which becomes "0.00".
           string strScore = PlayerPrefs.GetFloat(AsyncGlobals.kAsyncChallengeScore).ToString("F2");
           if (Debug.isDebugBuild) UnityEngine.Debug.LogError("FacebookShare := " + strScore);
           PlayblazerManager.GetInstance().FacebookShare(PlayblazerManager.oppnProfile.first_name, strScore);

           m_obj_fb_share_button.controlIsEnabled = false;
       }
       else
       {
           PurchasePopUpController.Show(PurchasePopUpController.DisplayMode.WITH_OK_BUTTON, "Login with Facebook to use this feature.");
       }

   
   }
   
   
   /// <summary>
   /// Every panel field here is dereferenced, so all must be assigned. m_trans_vsloading_panel is
   /// not in this list, so HideAllPanels leaves the versus loading panel as it is.
   /// </summary>
   public void HideAllPanels()
   {
       m_trans_R_status_panel.gameObject.SetActiveRecursively(false);
       m_trans_R_char_sel_panel.gameObject.SetActiveRecursively(false);
       m_trans_R_gifts_panel.gameObject.SetActiveRecursively(false);
       m_trans_R_leaderboard_panel.gameObject.SetActiveRecursively(false);
       m_trans_R_weekly_result_panel.gameObject.SetActiveRecursively(false);
       m_trans_R_create_challenge_panel.gameObject.SetActiveRecursively(false);
       m_trans_R_profile_stats_panel.gameObject.SetActiveRecursively(false);
       m_trans_R_fb_login_panel.gameObject.SetActiveRecursively(false);
       m_trans_R_missions_panel.gameObject.SetActiveRecursively(false);
       
       m_trans_L_Home_panel.gameObject.SetActiveRecursively(false);
       m_trans_L_PC_panel.gameObject.SetActiveRecursively(false);
       m_trans_L_leaderboard_panel.gameObject.SetActiveRecursively(false);
       m_trans_L_weekly_result_panel.gameObject.SetActiveRecursively(false);
       m_trans_L_create_challenge_panel.gameObject.SetActiveRecursively(false);
       m_trans_L_gifts_panel.gameObject.SetActiveRecursively(false);
       m_trans_achievement_panel.gameObject.SetActiveRecursively(false);
       m_trans_fight_panel.gameObject.SetActiveRecursively(false);
       m_trans_power_core_popup_panel.gameObject.SetActiveRecursively(false);
       m_trans_settings_panel.gameObject.SetActiveRecursively(false);
       m_trans_info_panel.gameObject.SetActiveRecursively(false);
       m_trans_help_panel.gameObject.SetActiveRecursively(false);
       m_trans_overview_panel.gameObject.SetActiveRecursively(false);
       m_trans_command_list_panel.gameObject.SetActiveRecursively(false);
       m_trans_difficulty_selection_panel.gameObject.SetActiveRecursively(false);
       m_trans_free_robot_selection_panel.gameObject.SetActiveRecursively(false);
       m_trans_level_up_panel.gameObject.SetActiveRecursively(false);
       m_trans_daily_login_reward_panel.gameObject.SetActiveRecursively(false);
       m_trans_L_fightresult_panel.gameObject.SetActiveRecursively(false);
       m_trans_byor_gallery_purchase_panel.gameObject.SetActiveRecursively(false);

       // The scroll lists are optional and are cleared only when present. The status list and its
       // index list are cleared together to keep them aligned.
       if (m_obj_scroll_CreateGame != null)
           m_obj_scroll_CreateGame.ClearList(false);
       if (m_obj_scroll_SendGifts != null)
           m_obj_scroll_SendGifts.ClearList(false);
       
       if (m_obj_scroll_CurrentStatus != null)
       {
           m_obj_scroll_CurrentStatus.ClearList(false);
           if(ChallengeScroll_CIndexList!=null)
               ChallengeScroll_CIndexList.Clear();
       }
       
       // Resetting LastIndexOfCreateGameList to 0 matches the emptied create-game list, so the
       // next fill starts from the beginning.
       LastIndexOfCreateGameList = 0;
   }
   
   
   /// <summary>
   /// Hides the panels of the current group but leaves m_strCurrentPanel unchanged, so the next
   /// ShowScreen shows them again.
   /// </summary>
   public void HidePanel()
   {
       HidePanel(m_strCurrentPanel);
   }
   
   
   /// <summary>
   /// Mirrors ShowPanelWithouthide for hiding but runs no refresh routines.
   /// "create_challenge_right_panel" has no case here and is ignored; HideAllPanels covers it.
   /// Hiding the gifts left panel also pops the receive-gifts button group.
   /// </summary>
   public void HidePanel(string a_panelName)
   {
       foreach (string a_strPanelName in a_panelName.Split(commaDelimiter))
       {
           switch (a_strPanelName)
           {
               case "current_status_right_panel":
                   m_trans_R_status_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "character_selection_right_panel":
                   m_trans_R_char_sel_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "send_gifts_right_panel":
                   m_trans_R_gifts_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "leaderboard_right_panel":
                   m_trans_R_leaderboard_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "weekly_result_right_panel":
                   m_trans_R_weekly_result_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "profile_stats_right_panel":
                   m_trans_R_profile_stats_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "fb_login_right_panel":
                   m_trans_R_fb_login_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "missions_right_panel":
                   m_trans_R_missions_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "player_character_panel":
                   m_trans_L_PC_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "home_panel":
                   m_trans_L_Home_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "create_challenge_left_panel":
                   m_trans_L_create_challenge_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "leaderboard_left_panel":
                   m_trans_L_leaderboard_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "weekly_result_left_panel":
                   m_trans_L_weekly_result_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "send_gifts_left_panel":
                   m_trans_L_gifts_panel.gameObject.SetActiveRecursively(false);
                   m_obj_receive_gifts_button.PopAllButtonsInGroup();
                   break;
               case "powercore_panel":
                   m_trans_power_core_popup_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "settings_panel":
                   m_trans_settings_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "info_panel":
                   m_trans_info_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "help_panel":
                   m_trans_help_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "overview_panel":
                   m_trans_overview_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "command_list_panel":
                   m_trans_command_list_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "difficulty_selection_panel":
                   m_trans_difficulty_selection_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "free_robot_selection_panel":
                   m_trans_free_robot_selection_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "level_up_panel":
                   m_trans_level_up_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "daily_login_reward_panel":
                   m_trans_daily_login_reward_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "achievement_panel":
                   m_trans_achievement_panel.gameObject.SetActiveRecursively(false);
                   break;
               case "fight_panel":
                   m_trans_fight_panel.gameObject.SetActiveRecursively(false);
                   break;
               // This case and the ShowScreen calls are the only places shown that deactivate the
               // versus loading panel.
               case "vsloading_panel":
                   m_trans_vsloading_panel.gameObject.SetActiveRecursively(false);
                   if(Debug.isDebugBuild)
	                   Debug.LogError("******PHS VSLOADING_PANEL HIDE VSLOADING_PANEL********");
                   break;
               case "fight_result_panel":
                   m_trans_L_fightresult_panel.gameObject.SetActiveRecursively(false);
                   break;
               default:
                   break;
           }
       }
   }

   #region BACK_BUTTON_NAVIGATION
   /// <summary>
   /// Returns "NONE" whether or not the home group is current.
   /// </summary>
   public string GetBackScreenName()
   {
       if(m_strCurrentPanel == PanelGroupNames.HOME_PANELGROUP)
       {
           return "NONE";
       }
       else 
       {
           return "NONE";
       }
   }
   #endregion
   
 /// <summary>
 /// Resets the weekly results only after they have been displayed. Clearing bWeeklyResultDisplayed
 /// means a second call does nothing until the results are displayed again.
 /// </summary>
 private void ResetResult()
 {
   if ( AsyncGlobals.bWeeklyResultDisplayed == true )
   {
       PlayblazerManager.ResetWeeklyResults();
       AsyncGlobals.bWeeklyResultDisplayed = false;
   }
 }
   #endregion
}
