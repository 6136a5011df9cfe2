/*
 * Turns server callbacks and menu button presses on the player home screen into screen changes.
 * Notifications about friends, challenges, energy gifts, level changes and deleted sessions
 * refresh the panels and play drop-down animations. Failed requests and network errors become
 * popups. It also drives the settings, help, info, free-robot and sparring-difficulty panels.
 * Panels are switched by hiding one named panel and showing another, and each back button reverses
 * its pair. State is shared through AsyncGlobals and Globals: bSendDeviceToken is flipped by the
 * notifications toggle but only acted on when the settings panel closes, and the difficulty
 * handler fills Globals before it loads the Loading scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System;
using System.Linq;
using	PlayHaven;

public partial class PlayerHomeScreen : BaseScreen, IScreen
{

#region PLAYBLAZER_ERROR_EVENTS
	/// <summary>
	/// Each notification type is tested on its own with isDataPresent, so one object that carries
	/// several types runs several blocks in this order: friend, challenge, gift, level change,
	/// sessions deleted. The error flag starts true and is cleared by the friend, challenge, gift
	/// and sessions-deleted blocks; if none of them ran, only a debug message is logged.
	/// </summary>
	public void OnNotificationReceived(object obj)
	{
		if (Debug.isDebugBuild) Debug.Log("TEST_CHALLENGE OnNotificationUpdate");

		// The exact type is compared, so an instance of a subclass of PB_Notifications would not
		// enter this block.
		if(obj.GetType() == typeof(PB_Notifications))
		{
			PB_Notifications notification_data = (PB_Notifications)obj;
			List<int> data = null;
			bool error = true;
			if(Debug.isDebugBuild) Debug.Log("Notification Type: "+notification_data.notificationType);
			
			if(notification_data.isDataPresent(PB_Notifications.PB_NotificationsType.FRIEND))
			{
				error = false;
				if(Debug.isDebugBuild) Debug.Log("PHS Friend Data Received");
				data = notification_data.getData(PB_Notifications.PB_NotificationsType.FRIEND);
				AddToFriendList(data);
			}
			if(notification_data.isDataPresent(PB_Notifications.PB_NotificationsType.CHALLENGE))
			{
				error = false;
				if(Debug.isDebugBuild) Debug.Log("PHS  Challenge Data Received");
				data = notification_data.getData(PB_Notifications.PB_NotificationsType.CHALLENGE);

				// The profile score is requested on every challenge update. The status list and
				// the weekly results are rebuilt only when their panels are currently active.
				PlayblazerManager.GetInstance().GetUserProfileScore();

				if(m_trans_R_status_panel != null && m_trans_R_status_panel.gameObject.active == true)
				{
					UpdateCurrentStatus(data);
				}
				if(m_trans_R_weekly_result_panel != null && m_trans_R_weekly_result_panel.gameObject.active == true)
				{
					InitWeeklyResultScrollList();
				}
			}
			if(notification_data.isDataPresent(PB_Notifications.PB_NotificationsType.ENERGY_GIFT))
			{
				if(Debug.isDebugBuild) Debug.Log("PHS  Gift Data Received");

				// The panel key is an exact comma-joined list of panel names, so the badge is
				// touched only when the screen shows one of these two layouts in this exact order.
				if(m_strCurrentPanel == "player_character_panel,home_panel,current_status_right_panel" ||
				   m_strCurrentPanel == "player_character_panel,home_panel,character_selection_right_panel")
				{
					// In restricted selection mode the whole badge (the text's parent object) is
					// hidden instead of showing a count.
					if(char_Selection_Type == EChar_scection_screen_type.RESRTICT_TO_SEL_ONLY)
					{
						if(Debug.isDebugBuild) Debug.Log("PHS  gift_badge_text false");

						gift_badge_text.transform.parent.gameObject.SetActiveRecursively(false);
					}
					else
					{
						if(Debug.isDebugBuild) Debug.Log("PHS  SetGiftingBadgeCount()");

						SetGiftingBadgeCount();
					}
				}

				error = false;
				if(Debug.isDebugBuild) Debug.Log("PHS  Challenge Data Received");
				data = notification_data.getData(PB_Notifications.PB_NotificationsType.ENERGY_GIFT);

				// The received-gift list is rebuilt only while the gifts panel is visible and the
				// receive toggle is on.
				if(m_trans_L_gifts_panel != null && m_trans_L_gifts_panel.gameObject.active == true)
				{
					if(m_obj_receive_gifts_button.Value == true)
					{
						InitReceivedGiftScrollList(m_obj_receive_gifts_button);
					}
				}

				if(data != null)
				{
					// Only the first id in the gift data is looked up. For data [17, 22] only gift
					// 17 is checked, and the animation, home refresh, analytics and mission
					// progress run only if that gift reports it is redeemed.
					PB_EnergyGift energy_gift = PlayblazerManager.GetEnergyGift(data[0]);
					if(energy_gift != null)
					{
						if(energy_gift.IsRedeemed() == true)
						{
							if(Debug.isDebugBuild) Debug.Log("PHS  PlayblazerManager Notification ENERGY "+PlayblazerManager.userProfile.hp);

							Texture2D regular_hp =  (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/ddaRes/icon_hp.png", AssetBundles.abMenuPrefabs, typeof(Texture2D));
							DropDownAnimation.ShowAnim( regular_hp, string.Format("You have received {0} Power Core!", energy_gift.amount), 2 );

							UpdateHomePanel();

							RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Gifting", "Redeem_Gift");
							// Collector progress goes up by one for each redeemed-gift
							// notification, whatever the gift amount is.
							MissionsController.SetMissionProgress(MISSION.COLLECTOR, 1);
						}
					}
				}
			}
			if(notification_data.isDataPresent(PB_Notifications.PB_NotificationsType.LEVEL_CHANGED))
			{
				// Level and hp differences are summed over every entry. For example, two entries
				// of +1 level and +5 hp give level_difference 2 and hp_difference 10.
				List<PB_LevelChanged> level_data = notification_data.getLevelChangedData();
				if(level_data != null)
				{
					int hp_difference = 0;
					int level_difference = 0;
					// Despite its name, this loads the level icon used by both level-up messages
					// below.
					Texture2D regular_hp =  (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/ddaRes/icon_level.png", AssetBundles.abMenuPrefabs, typeof(Texture2D));
					foreach(PB_LevelChanged lvl_data in level_data)
					{
						hp_difference += (int)lvl_data.hp_difference;
						level_difference += lvl_data.level_difference;
						// One analytics event is sent per entry, labelled with the level stored in
						// that entry.
						RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Level_Up",  "Level_Up_"+lvl_data.profileScore.level);

					}

					// A total change of zero shows nothing and leaves the level-up flag untouched.
					if( level_difference != 0)
					{
						// A single level passes the difference (1) to SetLevelUpScreen. A
						// multi-level jump shows the profile's current level instead and passes
						// that level as the second argument.
						if(level_difference == 1)
						{
							DropDownAnimation.ShowAnim( regular_hp, string.Format("Congratulations! You have gained a level!\nReward: +{0} Power Core.", hp_difference), 2 );
							SetLevelUpScreen(hp_difference, level_difference);
						}
						else
						{
							DropDownAnimation.ShowAnim( regular_hp, string.Format("Congratulations! You have reached {0} level!\nReward: +{1} Power Cores.", PlayblazerManager.userProfile.level, hp_difference), 2 );
							SetLevelUpScreen(hp_difference, PlayblazerManager.userProfile.level);
						}
						// Level-up state is recorded in a global before CheckForLevelUp is called.
						AsyncGlobals.bIsUserLeveledUp = true;
						CheckForLevelUp();
					}
				}
			}
		
			if(notification_data.isDataPresent(PB_Notifications.PB_NotificationsType.SESSIONS_DELETED))
			{
				error = false;
				if(Debug.isDebugBuild) Debug.Log("PHS  SESSIONS_DELETED Data Received");
				data = notification_data.getData(PB_Notifications.PB_NotificationsType.SESSIONS_DELETED);
				
				// Deleted sessions are processed only while the status panel is active; otherwise
				// the notification has no effect here. The order is: clear the pending id, record
				// the indices, rebuild the list, update the empty-list text, then close the
				// loading overlay.
				if(m_trans_R_status_panel != null && m_trans_R_status_panel.gameObject.active == true)
				{
					SessionIdToDelete = string.Empty;
					
					foreach(int index in data)
					{
						AsyncGlobals.DeletedChallengeIndexList.Add(index);
					}
					
					InitCurrentStatus();
					SetTextForNoChallenges();
					Common_Loading.GetInstance().ForceClose();;
					RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Delete_Challenge", "Delete_All");
				}
			}
			
			if(error == true)
			{
				if(Debug.isDebugBuild) Debug.Log("PHS OnNotificationReceived  EMPTY *************************************");
			}
		}
	}
	
	/// <summary>
	/// Shows a timeout popup with relabelled buttons whose callback only closes it. If the versus
	/// loading panel is up, the current item's type is reset, and the panel is hidden unless the
	/// loading type is "Loading". The shared loading screen is hidden at the end in every case.
	/// </summary>
	public void OnNetworkError(Hashtable response)
	{
		m_objPopupController.GetInstance().SetLabelsForYesNoButtons("Retry", "Main Menu");
		m_objPopupController.GetInstance().ShowPopUpMessage(NotifyPopUp.NOTIFY_OK, "NETWORK ERROR", "Connection timed out. Please check your internet connection.", new EZValueChangedDelegate(HandleNetworkError));

		if(m_trans_vsloading_panel != null && m_trans_vsloading_panel.gameObject.active == true)
		{
			if(AsyncGlobals.currentItemData != null)
			{
				AsyncGlobals.currentItemData.type = EScrollItemDataType.NONE;
			}
			if(m_curr_loading_type != "Loading")
			{
				HideLoadingScreen(null);
			}
		}
		Common_Loading.GetInstance().ShowLoadingScreen(false);
	}

	/// <summary>
	/// Shared callback for network-error popups: it plays the click sound and closes the popup, and
	/// performs no retry itself.
	/// </summary>
	public void HandleNetworkError(IUIObject obj)
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		m_objPopupController.ClosePopUpMessage();
	}

	/// <summary>
	/// Only Hashtable responses are handled; they must carry "request", "type", "code" and "msg".
	/// The first two are parsed as enum member names, so Enum.Parse throws if a value names no
	/// member, and Convert.ToInt32 throws on a non-numeric code. Other object types only hide the
	/// loading screen at the end.
	/// </summary>
	public void OnRequestFailed(object obj)
	{
		Hashtable response = obj as Hashtable;

		if(obj.GetType() == typeof(Hashtable) )
		{
			PlayblazerRequest request = (PlayblazerRequest)Enum.Parse(typeof(PlayblazerRequest), response ["request"].ToString());
			PlayblazerRequestError request_error = (PlayblazerRequestError)Enum.Parse(typeof(PlayblazerRequestError), response ["type"].ToString());
			int code = Convert.ToInt32 (response ["code"].ToString ());
			string msg  = response ["msg"].ToString ();

			// The flag suppresses the generic error popup at the end. It starts true only for
			// no-data errors and league-time requests, and each case below that shows its own
			// popup, or wants silence, sets it too.
			bool show_graceful_error_msg = false;
			if (request_error == PlayblazerRequestError.PB_NO_DATA_ERROR)
			{
				show_graceful_error_msg = true;
			}

			if (request == PlayblazerRequest.PB_GET_LEAGUE_TIME)
			{
				show_graceful_error_msg = true;
			}
			
			// A network error resets the fight state left over from a returning fight, clears the
			// fight button flag, closes the loading overlay and returns early. It therefore shows
			// no popup, sends no analytics event and skips the final ShowLoadingScreen call.
			if (request_error == PlayblazerRequestError.PB_NETWORK_ERROR) 
			{
				if (AsyncGlobals.bBackFromFight == true) {
					AsyncGlobals.fightStatus = FIGHT_STATUS.INVALID;
					AsyncGlobals.bBackFromFight = false;
					AsyncGlobals.bResultSendPending = false;
					bSendingChallengePending = false;
					AsyncGlobals.currentItemData.type = EScrollItemDataType.NONE;
				}
				bFightPressed = false;

				Common_Loading.GetInstance().ForceClose();
				return;
			}

			string err_msg;
			switch (request) 
			{
				case PlayblazerRequest.PB_SEND_NEW_CHALLENGE:
				case PlayblazerRequest.PB_SEND_CHALLENGE_REPLY:
				case PlayblazerRequest.PB_CHECK_CHALLENGE_POSSIBLITY:
				{
					// Same fight-state reset as in the network-error branch, so a failed challenge
					// send does not leave a pending result.
					if (AsyncGlobals.bBackFromFight == true) 
					{
						AsyncGlobals.fightStatus = FIGHT_STATUS.INVALID;
						AsyncGlobals.bBackFromFight = false;
						AsyncGlobals.bResultSendPending = false;
						bSendingChallengePending = false;
						AsyncGlobals.currentItemData.type = EScrollItemDataType.NONE;
					}
					
					err_msg = string.Empty;
					// Each server code is mapped to a user message, and unknown codes fall back to
					// "Request Failed." with a debug log. Guests and logged-in users get different
					// texts for the challenge limit.
					switch(code)
					{
						case -40005: // challenge limit reached
						{
							if(PlayblazerManager.GetLoginState() == PlayblazerLogin.GUEST_LOGIN)
							{
								err_msg = "Challenge Limit Reached! Login with Facebook or delete existing challenges to create new challenge.";
							}
							else
							{
								err_msg = "You have reached max challenge limit. Please delete inactive challenges to continue.";
							}
							break;
						}
						case -40006: // opponent has reached max challenge limit
						{
							err_msg = "Failed to send the challenge as your opponent has reached their max challenge limit.";
							break;
						}
						case -40007: // opponent quit the challenge
						{
							err_msg = "Your opponent has quit the challenge. Start a new challenge!";
							break;
						}
						// Besides setting the message, this code reloads challenges from the
						// server, empties the cached challenge containers and rebuilds the status
						// list before the popup appears.
						case 1111: // new days found relaod the challenge data
						{
							err_msg = "Weekly results are announced user needs to reload all the challenges.";
							PlayblazerManager.GetReLoadedChallenges();
							ChallengeContainerHash.Clear();
							
							InitCurrentStatus();
							break;
						}
						default:
						{
							err_msg = "Request Failed.";
							if (Debug.isDebugBuild) 
							{
								Debug.Log ("Request : " + request.ToString () + ", Error : " + code + ", Message : " + msg);
							}
							break;
						}
					}
					
					show_graceful_error_msg = true;
					
					// Same loading-panel cleanup as in OnNetworkError.
					if(m_trans_vsloading_panel != null && m_trans_vsloading_panel.gameObject.active == true)
					{
						if(AsyncGlobals.currentItemData != null)
						{
							AsyncGlobals.currentItemData.type = EScrollItemDataType.NONE;
						}
						if(m_curr_loading_type != "Loading")
						{
							HideLoadingScreen(null);
						}
					}
					// The popup's OK runs GoToPlayerHomeScreen, which closes both the loading
					// overlay and the popup.
					m_objPopupController.GetInstance().ShowPopUpMessage(NotifyPopUp.NOTIFY_OK, "Challenge Failed", err_msg, new EZValueChangedDelegate(GoToPlayerHomeScreen));

					break;
				}
				
				case PlayblazerRequest.PB_GIFT_ENERGY_TO_FRIEND:
				case PlayblazerRequest.PB_REDEEM_GIFTS:
				{	
					err_msg = string.Empty;
					switch(code)
					{
						case -70004:
						{
							err_msg = "Failed to send the gift! You can send a gift to a friend only once in every 24hrs. Try again later or send to another friend.";
							break;
						}
						case -70005:
						{
							err_msg = "Invalid request ID.";
							break;
						}
						case -70006:
						{
							err_msg = "Failed to send gift! Your friend's giftbox is full!";
							break;
						}
						case -70007:
						{
							err_msg = "Daily redeem capacity reached. Please try again tomorrow.";
							break;
						}
						case -70008:
						{
							err_msg = "This gift is no longer available.";
							// The receive toggle is forced on and the received list is rebuilt
							// from current data before the message is shown.
							m_obj_receive_gifts_button.Value = true;
							InitReceivedGiftScrollList(m_obj_receive_gifts_button);
							break;
						}
						case -70009:
						{
							err_msg = "Receiver not found.";
							break;
						}
						case -70010:
						{
							err_msg = "You have sent all your gifts today. Please try again tomorrow.";
							break;
						}
						default:
						{
							err_msg = "Request Failed.";
							if (Debug.isDebugBuild) 
							{
								Debug.Log ("Request : " + request.ToString () + ", Error : " + code + ", Message : " + msg);
							}
							break;
						}
					}

					show_graceful_error_msg = true;

					// The header defaults to the redeem wording and switches to the send wording
					// only for gifting requests.
					string gift_request_header = "Gift Redeem Failed";
					if (request == PlayblazerRequest.PB_GIFT_ENERGY_TO_FRIEND)
					{
						gift_request_header = "Gift Send Failed";
					}
					m_objPopupController.GetInstance().ShowPopUpMessage(NotifyPopUp.NOTIFY_OK, gift_request_header, err_msg, new EZValueChangedDelegate(GoToPlayerHomeScreen));
					break;
				}
				
				// A failed regen-time request silently asks for the profile score again and resets
				// the regen timer fields to -1 and 0.
				case PlayblazerRequest.PB_GET_ENERGY_REGEN_TIME :
				{
					PlayblazerManager.GetInstance().GetUserProfileScore();
										
					regenTimer = -1;
					prevRegenTimeStamp = 0;
					show_graceful_error_msg = true;
					break;
				}
				
				case PlayblazerRequest.PB_SHARE_SCORE :
				{
					Common_Loading.GetInstance().ForceClose();;
					m_objPopupController.GetInstance().ShowPopUpMessage(NotifyPopUp.NOTIFY_OK, "FACEBOOK", "Facebook post unsuccessful.", new EZValueChangedDelegate(GoToPlayerHomeScreen));
					show_graceful_error_msg = true;
					break;
				}

				// This case does nothing, so the flag stays false and the generic popup below
				// appears unless the error type was no-data.
				case PlayblazerRequest.PB_GET_GIFTS_RECEIVED_LIST :
				{

					break;
				}
			}
			
			// For example, a failed share request has already shown its own popup and set the
			// flag, so nothing more appears here. A failed request of a type not listed above,
			// with an error other than no-data, gets this generic popup.
			if(!show_graceful_error_msg)
			{
				m_objPopupController.GetInstance().ShowPopUpMessage(NotifyPopUp.NOTIFY_OK, "ERROR", "Request Failed.\nPress OK to go to Home Screen.", new EZValueChangedDelegate(GoToPlayerHomeScreen));
			}
			
			// The label combines the enum name and the code, for example "request
			// PB_REDEEM_GIFTS\ncode -70007".
			string sEventlabel = string.Format("request {0}\ncode {1}",request.ToString(),code.ToString());
			RalletecMobileAnalyticsManager.getInstance().SendEvent("Server_Errors",sEventlabel);
		}

		// This is reached for non-Hashtable objects as well, but not after the network-error early
		// return.
		Common_Loading.GetInstance().ShowLoadingScreen(false);
	}

	/// <summary>
	/// OK callback for the request-failure popups: it plays the click sound, closes the loading
	/// overlay and closes the popup.
	/// </summary>
	public void GoToPlayerHomeScreen(IUIObject obj)
	{	
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		if(Debug.isDebugBuild) Debug.Log("~~~~~~~~~~~~~~~~~~~~~~ GoToPlayerHomeScreen ");
		Common_Loading.GetInstance().ForceClose();
		m_objPopupController.GetInstance().ClosePopUpMessage();
	}
#endregion

	/// <summary>
	/// Closes the power core popup, updates the ad status and makes the home-screen FTUE group
	/// visible again.
	/// </summary>
	public void HidePowercorePopup(IUIObject obj)
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		HidePanel("powercore_panel");
		ChangeAddMobStatus();

		FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, true);
	}
	
#region SETTINGS_EVENTS
	/// <summary>
	/// All FTUE events are hidden while settings are open, and the panel opens over the current
	/// layout without hiding it. The notifications toggle is synced from bSendDeviceToken, and ads
	/// are hidden.
	/// </summary>
	public void SettingsButtonsPressed() 
	{
		FTUE_POPUP.SetAllEventsVisible(false);

		ShowPanelWithouthide("settings_panel");

		m_obj_notifications_status_button.Value = AsyncGlobals.bSendDeviceToken;

		AdMobManager.hideAds ();
	}
		
	/// <summary>
	/// Dispatches on the pressed object's name. The click sound plays even when obj is null.
	/// </summary>
	public void HandleEventsInSettingsScreen(IUIObject obj)
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		if(obj != null)
		{
			if(Debug.isDebugBuild) Debug.Log("Object Name : "+obj.name);
			
			if(obj.name == "fb_like_button")
			{
				// The like button is available only to non-guest logins; guests get an OK-only
				// popup instead.
				if(PlayblazerManager.GetUserLogin() != PlayblazerLogin.GUEST_LOGIN)
				{
					// External links open only after a connectivity check. Without a connection,
					// the same timeout popup as OnNetworkError is shown.
					if(Utility.CheckInternetConnection())
					{
						RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Settings",  "FB_Like");
						Application.OpenURL("https://www.facebook.com/examplestudio");
					}
					else
					{
						m_objPopupController.GetInstance().SetLabelsForYesNoButtons("Retry", "Main Menu");
						m_objPopupController.GetInstance().ShowPopUpMessage(NotifyPopUp.NOTIFY_OK, "NETWORK ERROR", "Connection timed out. Please check your internet connection.", new EZValueChangedDelegate(HandleNetworkError));
					}
				}
				else
				{
					PurchasePopUpController.Show(PurchasePopUpController.DisplayMode.WITH_OK_BUTTON, "Login with Facebook to use this feature.", null, null);
				}
			}
			else if(obj.name == "youtube_button")
			{
				if(Utility.CheckInternetConnection())
				{	RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Settings",  "Youtube");
					Application.OpenURL("http://www.youtube.com/user/examplestudio");
				}
				else
				{
					m_objPopupController.GetInstance().SetLabelsForYesNoButtons("Retry", "Main Menu");
					m_objPopupController.GetInstance().ShowPopUpMessage(NotifyPopUp.NOTIFY_OK, "NETWORK ERROR", "Connection timed out. Please check your internet connection.", new EZValueChangedDelegate(HandleNetworkError));
				}
			}
			else if(obj.name == "twitter_button")
			{
				if(Utility.CheckInternetConnection())
				{
					RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Settings",  "Twitter");
					Application.OpenURL("https://twitter.com/ExampleStudio");
				}
				else
				{
					m_objPopupController.GetInstance().ShowPopUpMessage(NotifyPopUp.NOTIFY_OK, "NETWORK ERROR", "Connection timed out. Please check your internet connection.", new EZValueChangedDelegate(HandleNetworkError));
				}
			}
			else if(obj.name == "help_button")
			{
				RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Settings",  "Help");

				// Help replaces the settings panel; HelpBackButtonPressed restores settings.
				HidePanel("settings_panel");
				ShowPanelWithouthide("help_panel");
			}
			else if(obj.name == "more_games_button")
			{
				if(Utility.CheckInternetConnection())
				{
					RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Settings",  "More_Games");
					PlayHavenManager.instance.ShowCrossPromotionWidget();
				}
				else
				{
					m_objPopupController.GetInstance().ShowPopUpMessage(NotifyPopUp.NOTIFY_OK, "NETWORK ERROR", "Connection timed out. Please check your internet connection.", new EZValueChangedDelegate(HandleNetworkError));
				}
			}
			else if(obj.name == "info_button")
			{
				HidePanel("settings_panel");
				ShowPanelWithouthide("info_panel");

				 	// The credit scroller is given its list before scrolling starts.
				 	m_obj_scroll_Info.GetComponent<CreditScroller>().SetScrollList(m_obj_scroll_Info);
					m_obj_scroll_Info.GetComponent<CreditScroller>().SetStartScroll();
			}
			else if(obj.name == "rate_us_button")
			{
				// The rate page opens first. The button is disabled only if the rated check then
				// reports true, so it stays enabled until that happens.
				RateUs.GetInstance().OpenRateUsUrl();
				if(RateUs.GetInstance().IsAlreadyRated() == true)
				{
					m_obj_rate_us_button.controlIsEnabled = false;
				}
			}
		}
	}
	#endregion


#region HELP_EVENTS

			/// <summary>
			/// Switches from the help menu to the overview or command list panel, chosen by button
			/// name. Other names do nothing.
			/// </summary>
			public void HandleEventsInHelpScreen(IUIObject obj)
			{
				if(obj != null)
				{
					if(Debug.isDebugBuild) Debug.Log("Object Name : "+obj.name);
					
					if(obj.name == "overview_button")
					{
						HidePanel("help_panel");
						ShowPanelWithouthide("overview_panel");
					}
					else if(obj.name == "command_list_button")
					{
						HidePanel("help_panel");
						ShowPanelWithouthide("command_list_panel");
					}
				}
			}
		
			/// <summary>
			/// The notification preference is applied each time settings close, even if it did not
			/// change: on sends the registration token, off unregisters it. Afterwards the FTUE
			/// group that matches the exact current panel key is shown again; other layouts show
			/// none.
			/// </summary>
			public void SettingsBackButtonPressed(IUIObject obj) 
			{
				m_objMainControllerHandle.PlaySound(eSound.Button_Click);
				if(AsyncGlobals.bSendDeviceToken == true)
				{
					m_objMainControllerHandle.SendRegistrationTokenToPlayBlazer();
					RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Settings",  "Notification_On");
				}
				else
				{
					PlayblazerManager.GetInstance().UnRegisterDeviceToken();
					RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Settings",  "Notification_Off");
				}
				HidePanel("settings_panel");

				ChangeAddMobStatus();

				if(m_strCurrentPanel == "player_character_panel,home_panel,current_status_right_panel")
				{
					FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, true);
				}
				else if(m_strCurrentPanel == "player_character_panel,create_challenge_left_panel,create_challenge_right_panel,fb_login_right_panel")
				{
					FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_CS, true);	
				}
			}
			
			/// <summary>
			/// Returns from info to settings.
			/// </summary>
			public void InfoBackButtonPressed(IUIObject obj) 
			{
				m_objMainControllerHandle.PlaySound(eSound.Button_Click);
				HidePanel("info_panel");
				ShowPanelWithouthide("settings_panel");
			}
			
			/// <summary>
			/// Returns from help to settings.
			/// </summary>
			public void HelpBackButtonPressed(IUIObject obj) 
			{
				m_objMainControllerHandle.PlaySound(eSound.Button_Click);
				HidePanel("help_panel");
				ShowPanelWithouthide("settings_panel");
			}
			
			/// <summary>
			/// Returns from the overview to the help menu.
			/// </summary>
			public void OverviewBackButtonPressed(IUIObject obj) 
			{
				m_objMainControllerHandle.PlaySound(eSound.Button_Click);
				HidePanel("overview_panel");
				ShowPanelWithouthide("help_panel");
			}
			
			/// <summary>
			/// Returns from the command list to the help menu.
			/// </summary>
			public void CommandListBackButtonPressed(IUIObject obj) 
			{
				m_objMainControllerHandle.PlaySound(eSound.Button_Click);
				HidePanel("command_list_panel");
				ShowPanelWithouthide("help_panel");
			}
			#endregion
			
			#region CHARACTER_SELCTION_EVENTS
			
			/// <summary>
			/// The chosen free robot is unlocked only if a selection exists and a product is found
			/// for it.
			/// </summary>
			public void FreeRobotSelectionNextPressed (IUIObject obj)
			{
				if(freeRobotSelected != null)
				{
    				if(Debug.isDebugBuild) Debug.Log("############# freeRobotSelected "+freeRobotSelected);

					InAppProduct product_info = InAppEventListener.GetProductInfo(freeRobotSelected);
					if(product_info != null)
					{
						InAppEventListener.UnlockPurchase(product_info);
					}
				}

				// The unlocked-robot list is sent to the server even when nothing was selected.
				// The robot is then marked purchased locally, the character selection layout is
				// shown and the narrator FTUE step fires.
				PlayblazerManager.GetInstance().SetUserRobotsUnlocked(InAppEventListener.GetRobotsUnlocked());

				AsyncRobotInfo robot_info = AsyncMainController.GetRobotInfo(freeRobotSelected);
				if(robot_info != null)
				{
					robot_info.bPurchased = true;
				}
				m_objMainControllerHandle.PlaySound(eSound.Button_Click);
				HidePanel("free_robot_selection_panel");
				ShowPanel("player_character_panel,home_panel,character_selection_right_panel");
				
				FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_ROBOT_SELECTED);
			}

			#endregion
			#region DIFFICULTY SELECTION
	/// <summary>
	/// Maps the pressed button to a game mode, a difficulty string and an analytics label. For
	/// example, easy gives FreeSparring, "easy" and "Beginner", and an opponent is picked at random
	/// for "easy". The handler then decodes both robots into Globals and loads the Loading scene.
	/// </summary>
	public void HandleDifficultySelectionEvents(IUIObject obj)
	{
		string userRobotEncodedData = null;
		string opponentRobotEncodedData = null;
		
		// Buttons are matched by name, not by reference, so they need distinct names. If none
		// matches, the previous Globals values are used.
		if(obj.name == m_obj_practice_btn.name)
		{
			Globals.gGameMode = eGameMode.Practice;
			Globals.difficultyLevel = "practice";
			
			AsyncGlobals.SparringDifficulty = "Practice";
		}
		else if(obj.name == m_obj_easy_btn.name)
		{
			Globals.gGameMode = eGameMode.FreeSparring;
			Globals.difficultyLevel = "easy";
			
			AsyncGlobals.SparringDifficulty = "Beginner";
		}
		else if(obj.name == m_obj_medium_btn.name)
		{
			Globals.gGameMode = eGameMode.FreeSparring;
			Globals.difficultyLevel = "medium";
			
			AsyncGlobals.SparringDifficulty = "Intermediate";
		}
		else if(obj.name == m_obj_hard_btn.name)
		{
			Globals.gGameMode = eGameMode.FreeSparring;
			Globals.difficultyLevel = "hard";
			
			AsyncGlobals.SparringDifficulty = "Expert";
		}

		RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Sparring", AsyncGlobals.SparringDifficulty);
		
		Globals.arena = "panaromic_center";
		PlayerPrefs.SetString ("BlockAssist", Globals.gBlockAssist);
		
		userRobotEncodedData = sPlayerRobot;

			opponentRobotEncodedData = AsyncGlobals.GetRandomRobot(Globals.difficultyLevel);
		RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Sparring_Opponent_Robot", "OP_"+opponentRobotEncodedData);

		// The user string goes through CheckForEncoding and the opponent through the default
		// encoding. Both decoded arrays are read as: [2] encoded APS, [3] robot name, [4] a
		// mystery flag equal to "1".
		userRobotEncodedData = CheckForEncoding (userRobotEncodedData);
		opponentRobotEncodedData = OpponentAvtarController.GetDefaultStringEncodedRobotCustomization(opponentRobotEncodedData);
		
		userRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization (userRobotEncodedData);
		oppnRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization (opponentRobotEncodedData);
		
		RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Sparring", "PL_Robot_"+userRobotData[3]);
		bool isUserMysteryRobot = userRobotData [4] == "1"?true:false;
		bool isOpponentMysteryRobot = oppnRobotData [4] == "1"?true:false;
		
		// A mystery robot loads under the generic name "robot" instead of its own name.
		Globals.userRobot = (isUserMysteryRobot==true?"robot":userRobotData [3]).ToLower ();
		Globals.opponentRobot = (isOpponentMysteryRobot==true?"robot":oppnRobotData [3]).ToLower ();
		
		if (Globals.userRobot == null) 
		{
			Globals.userRobot = "ambush";
		}
		if (Globals.opponentRobot == null) 
		{
			Globals.opponentRobot = "ambush";
		}
		
		// Concatenating with string.Empty turns a null encoded string into "" before it is stored.
		AsyncGlobals.userRobotData =  ( string.Empty + userRobotEncodedData);
		AsyncGlobals.opponentRobotData = (  string.Empty + opponentRobotEncodedData);
		
		// A sparring match always starts at battle 1, and the next battle number is persisted.
		Globals.nextBattleNumber = 1;
		Globals.currentBattleNumber = 1;
		PlayerPrefs.SetInt ("NextBattleNumber", Globals.nextBattleNumber);
		
		// The APS array is read as armour, power, speed, the same order SetApsData uses for its
		// bars.
		int[] iArr = OpponentAvtarController.GetDecodedAPSData(userRobotData[2]);
		Globals.userArmour = Convert.ToSingle(iArr [0]);
		Globals.userPower = Convert.ToSingle(iArr [1]);
		Globals.userSpeed = Convert.ToSingle(iArr [2]);
		
		if(Debug.isDebugBuild) Debug.Log("FORMAT EXCEPTION : step before oppo APS");
		
		int[] opponent_aps = OpponentAvtarController.GetDecodedAPSData(oppnRobotData[2]);
		Globals.opponentArmour = Convert.ToSingle(opponent_aps [0]);
		Globals.opponentPower = Convert.ToSingle(opponent_aps [1]);
		Globals.opponentSpeed = Convert.ToSingle(opponent_aps [2]);
		
		// The generic "robot" name has no factor entry of its own, so "ambush" data is used for
		// it. The data is "attack,defend"; for example "1.2,0.8" gives 1.2 and 0.8. It is parsed
		// with the invariant culture so that the dot works on any device locale. When the lookup
		// returns null, the previous factors are kept.
		string robotOwnerName = Globals.userRobot;
		if(robotOwnerName == "robot")
		{
			robotOwnerName = "ambush";
		}


		string userAD_FactorData = GetRobotADFactorData(robotOwnerName);
		if(userAD_FactorData != null)
		{
			string[] user_ad_factor = userAD_FactorData.Split(new char[]{',' });
			Globals.userAttackFactor = Convert.ToSingle(user_ad_factor[0], CultureInfo.InvariantCulture);
			Globals.userDefendFactor = Convert.ToSingle(user_ad_factor[1], CultureInfo.InvariantCulture);
		}
		
		robotOwnerName = Globals.opponentRobot;
		if(robotOwnerName == "robot")
		{
			robotOwnerName = "ambush";
		}
		
		userAD_FactorData = GetRobotADFactorData(robotOwnerName);
		if(userAD_FactorData != null)
		{
			string[] user_ad_factor = userAD_FactorData.Split(new char[]{',' });
			Globals.opponentAttackFactor = Convert.ToSingle(user_ad_factor[0], CultureInfo.InvariantCulture);
			Globals.opponentDefendFactor = Convert.ToSingle(user_ad_factor[1], CultureInfo.InvariantCulture);
		}
		// Fight status and score are reset and the arena is recorded as the next and previous
		// level before the Loading scene starts.
		AsyncGlobals.fightStatus = FIGHT_STATUS.INVALID;
		AsyncGlobals.challengeScore = 0;
		AsyncGlobals.challengeArena = Globals.arena;
		Globals.nextLevelToLoad = Globals.arena;
		Globals.prevLevelLoaded = Globals.arena;

		Application.LoadLevel("Loading");
	}

	#endregion

	#region BACK_BUTTON_PRESSED
	/// <summary>
	/// Leaves difficulty selection, resets the menu options, shows the home status layout, updates
	/// the ad status and makes the home FTUE group visible.
	/// </summary>
	public void DifficultySelectionBackBtnPressed(IUIObject obj)
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		HidePanel("difficulty_selection_panel");
		ResetMenuOptions();
		ShowPanel("player_character_panel,home_panel,current_status_right_panel");
		ChangeAddMobStatus();

		FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_HS, true);
	}
	#endregion
			
			
			/// <summary>
			/// Nothing happens for a null transform or a negative index. Each bar's value is its
			/// stat divided by APS.MAX_APS_INDIVIDUAL as floats, so a stat at half the maximum
			/// fills half the bar; integer division would give 0. The label shows the raw stat.
			/// </summary>
			public void SetApsData(Transform robot_aps, int robotIndex)
			{
				if(robot_aps != null && robotIndex >= 0)
				{
					string sEncodedAPSData = OpponentAvtarController.GetEncodedAPSData(robotIndex);
					int[] iArr = OpponentAvtarController.GetDecodedAPSData(sEncodedAPSData);
					
					// The bars are found as children named armor, power and speed; the first three
					// decoded values go to them in that order.
					UIProgressBar armor_progress_bar = AsyncUtility.FindTransform(robot_aps, "armor").GetComponent<UIProgressBar>();
					armor_progress_bar.Value = ((float)iArr[0] / (float)APS.MAX_APS_INDIVIDUAL);
					armor_progress_bar.Text = iArr[0].ToString();
					
					UIProgressBar Power_progress_bar = AsyncUtility.FindTransform(robot_aps, "power").GetComponent<UIProgressBar>();
					Power_progress_bar.Value = ((float)iArr[1] / (float)APS.MAX_APS_INDIVIDUAL);
					Power_progress_bar.Text = iArr[1].ToString();
					
					UIProgressBar speed_progress_bar = AsyncUtility.FindTransform(robot_aps, "speed").GetComponent<UIProgressBar>();
					speed_progress_bar.Value = ((float)iArr[2] / (float)APS.MAX_APS_INDIVIDUAL);
					speed_progress_bar.Text = iArr[2].ToString();
				}
			}
			
			/// <summary>
			/// The pressed button's label is cleared and the other two are reset to "Select". Names
			/// are matched by substring in the order aquabot, blacktop, bluebot, so the first key
			/// found wins. An unknown name leaves freeRobotSelected unchanged but still clears the
			/// label.
			/// </summary>
			public void SelectFreeRobot(IUIObject obj)
			{
				UIRadioBtn robot_button = (UIRadioBtn)obj;
				string robot_name = obj.name;
				
				robot_button.GetComponentInChildren<SpriteText>().Text = string.Empty;
				
				if(robot_name.Contains("aquabot"))
				{
					freeRobotSelected = "aquabot";
					
					m_obj_blacktop_button.GetComponentInChildren<SpriteText>().Text = "Select";
					m_obj_bluebot_button.GetComponentInChildren<SpriteText>().Text = "Select";
				}
				else if(robot_name.Contains("blacktop"))
				{
					freeRobotSelected = "blacktop";
					
					m_obj_aquabot_button.GetComponentInChildren<SpriteText>().Text = "Select";
					m_obj_bluebot_button.GetComponentInChildren<SpriteText>().Text = "Select";
				}
				else if(robot_name.Contains("bluebot"))
				{
					freeRobotSelected = "bluebot";
					
					m_obj_aquabot_button.GetComponentInChildren<SpriteText>().Text = "Select";
					m_obj_blacktop_button.GetComponentInChildren<SpriteText>().Text = "Select";
				}
			}
			
			/// <summary>
			/// Flips the toggle and mirrors it into bSendDeviceToken. Nothing is sent to the server
			/// until SettingsBackButtonPressed runs.
			/// </summary>
			public void NotificationsButtonPressed(IUIObject obj)
			{
				m_objMainControllerHandle.PlaySound(eSound.Button_Click);
				m_obj_notifications_status_button.Value = !m_obj_notifications_status_button.Value;
				if(m_obj_notifications_status_button.Value == true)
				{
					AsyncGlobals.bSendDeviceToken = true;
				}
				else
				{
					AsyncGlobals.bSendDeviceToken = false;
				}
			}
}
