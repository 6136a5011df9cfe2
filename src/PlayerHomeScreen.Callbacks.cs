/*
 * Manages when the home screen is subscribed to game, store, pop-up, tutorial and AdColony events,
 * and builds its info scroll list. OnEnable marks the screen active and attaches handlers through
 * addCallbacks. OnDisable reverses this: it closes and hides tutorial popups, marks the screen
 * inactive, detaches every handler, cancels pending Invoke calls, resets the league timer and
 * hides ads. removeCallbacks is guarded by bCallBackAdded, so repeated disables detach only once.
 * InitInfoScrollList turns the lines of a text asset into sized, localized list items.
 */
using System;
using System.Globalization;
using UnityEngine;
using P31RestKit;

public partial class PlayerHomeScreen : BaseScreen, IScreen
{
    
    /// <summary>
    /// Detaches each handler this screen hooks on the manager, purchase, pop-up, tutorial and ad
    /// events. When bCallBackAdded is already false the whole call does nothing, so calling it
    /// twice is harmless.
    /// </summary>
    void removeCallbacks()
    {
          if(Debug.isDebugBuild)
            Debug.Log("PHS ---------------------------------------removeCallbacks()");
          
          if (bCallBackAdded)
            {
                // The flag is cleared first so it reflects the detached state even while the
                // removals below run.
                bCallBackAdded = false;       
                
                // These events are reached through their type names, so they are static and hold a
                // reference to this screen while a handler stays attached. Each -= must name the
                // same method that was attached, or a disabled screen would keep receiving server
                // callbacks.
                PlayblazerManager.pictureReceived                  		-= OnPictureReceived;
                PlayblazerManager.oppnProfileLoadedSuccessfully    		-= OnOpponentProfileLoadSuccess;
                PlayblazerManager.oppnProfileLoadingFailed    			-= OnOpponentProfileLoadFailure;
                PlayblazerManager.notificationUpdate               		-= OnNotificationReceived;
                PlayblazerManager.randomUsersLoadedSuccessfully    		-= OnRandomUsersLoadSuccess;
                PlayblazerManager.randomUsersRequestFailed        	 	-= OnRandomUsersLoadFail;
                PlayblazerManager.usersLeaderboardLoadedSuccessfully    -= OnleaderBoardLoadSuccess;
                PlayblazerManager.usersLeaderboardRequestFailed        	-= OnleaderBoardLoadFail;
                PlayblazerManager.canChallenge                     		-= CanChallengeSuccess;
                PlayblazerManager.cannotChallenge                  		-= CanChallengeFail;
                PlayblazerManager.inviteSentSuccessfully       			-= InviteFriendSuccess;
                PlayblazerManager.inviteRequestFailed              		-= InviteFriendFail;
                PlayblazerManager.userRobotUpdatedSuccessfully     		-= UserRobotUpdateSuccess;
                PlayblazerManager.userRobotRequestFailed           		-= UserRobotUpdateFail;
                PlayblazerManager.networkErrorGenerated            		-= OnNetworkError;
                PlayblazerManager.serverRequestFailed              		-= OnRequestFailed;
                PlayblazerManager.userScoreUpdatedSuccessfully     		-= OnUserProfileUpdateSuccess;
                PlayblazerManager.userScoreRequestFailed           		-= OnUserProfileUpdateFail;
                PlayblazerManager.oppnScoreUpdatedSuccessfully     		-= OnOpponentProfileUpdateSuccess;
                PlayblazerManager.oppnScoreRequestFailed           		-= OnOpponentProfileUpdateFail;
                PlayblazerManager.userProfileScoreUpdatedSuccessfully   -= OnCompleteUserProfileUpdateSuccess;
                PlayblazerManager.userProfileScoreRequestFailed         -= OnCompleteUserProfileUpdateFail;
                PlayblazerManager.opponentProfileScoreUpdatedSuccessfully -= OnCompleteOppoProfileUpdateSuccess;
                PlayblazerManager.opponentProfileScoreRequestFailed     -= OnCompleteOppoProfileUpdateFail;
                PlayblazerManager.friendProfileUpdated             		-= OnfriendProfileUpdateSuccess;
                PlayblazerManager.serverLeagueTime                 		-= LeagueTimerReceived;
                PlayblazerManager.sessionDeleted                   		-= SessionDeleteSuccess;
                PlayblazerManager.giftedSuccessfully              		-= GiftSendingSuccess;
                PlayblazerManager.giftSendingFailed                		-= GiftSendingFailed;
                PlayblazerManager.weeklyResultsLoadedSuccessfully  		-= WeeklyResultLoadSuccess;
                PlayblazerManager.challengesReLoaded               		-= challengesReLoadedSuccess;
                PlayblazerManager.facebookUserLogout               		-= FBLoggedOut;
                PlayblazerManager.deviceTokenRegisteredSuccessfully    	-= OnDeviceTokenRegistrationSuccess;
                PlayblazerManager.deviceTokenRegistrationFailed    		-= OnDeviceTokenRegistrationFailed;
                PlayblazerManager.deviceTokenUnRegisteredSuccessfully    -= OnDeviceTokenUnregistrationSuccess;
                PlayblazerManager.deviceTokenUnRegistrationFailed    	-= OnDeviceTokenUnregistrationFailed;
                PlayblazerManager.energyRegenTime                  		-= OnRegenTimerStartSuccess;
                PlayblazerManager.randomUserLoadedSuccessfully    		-= RandomUserLoadSuccess;
                PlayblazerManager.randomUserRequestFailed   			-= RandomUserLoadFail;
                PlayblazerManager.shareSentSuccessfully    				-= FBShareSuccess;
                PlayblazerManager.userStatsLoadedSuccessfully    		-= UserStatsLoadedSuccessfully;
                PlayblazerManager.freeCurrencyUpdated                   -= FreeCurrencyUpdated;
                PlayblazerManager.walletCurrencyUpdated                 -= WalletCurrencyUpdated;
                PlayblazerManager.serverCurrentTime              		-= ServerCurrentTime;
                                                                            
                // Store purchase results and purchase pop-up visibility events, separate from the
                // server manager events above.
                InAppEventListener.purchaseSuccessfull          		-= PurchaseSuccessfull;
                InAppEventListener.purchaseFailed               		-= PurchaseFailed;
                PurchasePopUpController.PurchasePopUpOnScreen   		-= PurchasePopUpOnScreen;
                PurchasePopUpController.PurchasePopUpDismiss    		-= PurchasePopUpDismiss;
                PurchasePopUpController.PurchasePopUpButtonPressed   	-= PurchasePopUpButtonPressed;
                DropDownAnimation.dropDownAnimationIdle         		-= DropDownAnimationIdle;
                Mission.missionAccomplished                     		-= MissionAccomplished;
                
                // Robot upgrade and buff equip pop-up events.
                UpgradeRobotController.UpgradedAPS           			-= RobotAPSUpgraded;
                UpgradeRobotController.UpgradePopUpDismiss      		-= RobotUpgradeClosed;
                UpgradeRobotController.UpgradePopUpOnScreen     		-= RobotUpgradeOpen;
                EquipBuffController.EquippedBuffsUpdated        		-= OnBuffEquipped;
                EquipBuffController.EquipBuffPopUpDismiss       		-= OnEquipBuffClosed;
				
				FTUE_POPUP.ftueEventCompleted 							-= FtuePopupEventCompleted;
														  
				// AdColony video start, finish and reward result callbacks.
				AdColony.OnV4VCResult               -= OnAdColonyV4VCResult;
		        AdColony.OnVideoStarted             -= OnAdColonyVideoStarted;
		        AdColony.OnVideoFinished            -= OnAdColonyVideoFinished;
                
            }
    }
   
    
    /// <summary>
    /// Unity calls this when the component becomes enabled. It is the mirror of OnDisable, which
    /// clears bIsActive and calls removeCallbacks.
    /// </summary>
    void OnEnable()
    {
        if(Debug.isDebugBuild)
            Debug.Log("PHS OnEnable()");
      
        bIsActive = true;
        addCallbacks();
        
       
    }

    void OnDisable()
    {
        if (Debug.isDebugBuild)
            Debug.Log("PHS OnDisable()");

		// Closes the home-screen go-back tutorial step and hides all tutorial events, so no
		// tutorial popup stays visible while this screen is disabled.
		FTUE_POPUP.CloseFTUE (FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_GO_BACK, false);
		
		FTUE_POPUP.SetAllEventsVisible(false);
		                                 
        
        bIsActive = false;
        removeCallbacks();
        
        
        // CancelInvoke by name stops only calls scheduled with Invoke or InvokeRepeating on this
        // component under these exact strings. Renaming one of those methods without updating its
        // string here would leave its scheduled call running after disable.
        CancelInvoke("RequestProfileImage");
		CancelInvoke("EnableRefreshButton");
		CancelInvoke("EnablePowerCoresButton");
		
        // The league time is set back to -1 instead of keeping its last value, so it does not
        // carry over into the next enable.
        fLeagueTime = -1f;
		
		AdMobManager.hideAds();
        
    }
	
	/// <summary>
	/// Each usable line of InfoScrollList has the form name,size. For example, "first_line,20"
	/// gives a list item named first_line that shows a newline at character size 20.
	/// </summary>
	void InitInfoScrollList()
	{
		m_obj_scroll_Info = Utility.FindTransform(m_trans_info_panel, "info_scroll_list").GetComponent<UIScrollList>();
		
		// Splits on '\n' only, so each entry is one line of the text asset.
		string[] sTextLines = InfoScrollList.text.Split('\n');
		
		foreach(string sLine in sTextLines)
		{
			// Lines starting with # and empty lines are skipped.
			if(!sLine.StartsWith("#") && sLine != string.Empty)
			{
				// The first field names both the container and the prefab instance and also serves
				// as the localization key. The second field is the character size.
				string[] sItems = sLine.Split(',');
				// Each item gets its own container GameObject carrying UIListItemContainer, and
				// that container is what AddItem receives.
				GameObject objContainer = new GameObject(sItems[0]);
				objContainer.transform.position = Vector3.zero;
				UIListItemContainer uilist = objContainer.AddComponent<UIListItemContainer>();
				
				GameObject objItem = (GameObject)Instantiate(AssetBundles.LoadResource("MenuPrefabs/credit_item.prefab", AssetBundles.abMenuPrefabs));
				objItem.name = sItems[0];
				objItem.transform.parent = objContainer.transform;
				
				if(objItem.name != null)
				{
					// The names blank_line and first_line are spacers that show a newline instead
					// of localized text.
					if(objItem.name == "blank_line" || objItem.name == "first_line")
					{
						objItem.GetComponent<SpriteText>().Text = "\n";
					}
					else
					{
						// Any other name is looked up as a localization key. If the lookup returns
						// null, the prefab keeps its existing text.
						string sCategory = Globals.GetLocalizedText(objItem.name);
						
						if(sCategory!=null)
							objItem.GetComponent<SpriteText>().Text = sCategory;
					}
				}
				
				// InvariantCulture makes "12.5" parse as 12.5f on any device locale, including
				// those that use a comma as the decimal separator.
				objItem.GetComponent<SpriteText>().SetCharacterSize(Convert.ToSingle(sItems[1], CultureInfo.InvariantCulture));
				
				m_obj_scroll_Info.AddItem(objContainer);
			}
		}
		
		// Items are laid out once, after all of them have been added.
		m_obj_scroll_Info.PositionItems();
	}
    
}
