/*
 * Fills the home and character panels from the player's encoded robot string and profile, and
 * handles the challenge list's delete, create, invite and resume actions. A challenge starts in
 * CreateAndSendChallenge, or in AfterUserRobotUpdateCreateAndSendChallenge after a robot change.
 * It copies the selected list item into AsyncGlobals.currentItemData, checks energy and asks
 * CheckChallengePossibility. CanChallengeSuccess then requests the opponent profile.
 * OnOpponentProfileLoadSuccess either opens the VS loading screen or refreshes both profile scores
 * when a result is pending. Deletion runs from DeleteChallenge through the confirm popup to
 * OnDeleteChallenge, with SessionIdToDelete shared between them and cleared in
 * SessionDeleteSuccess.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class PlayerHomeScreen : BaseScreen,IScreen
{
		//HOME PANEL
	void UpdateHomePanel()
	{
		// Skips all work while the home panel is inactive; UserRobotUpdateSuccess also calls this
		// method, so it can run while the panel is hidden.
		if(!m_trans_L_Home_panel.gameObject.active)
		{
			return;
		}

		// With no stored robot string, falls back to the encoded string for "ambush", so the
		// decode below has fields to index.
		if(sPlayerRobot == null || sPlayerRobot.Length <= 0)
		{
			sPlayerRobot = OpponentAvtarController.GetStringEncodedRobotCustomization("ambush");
		}
  	

		// In the decoded fields, index 2 holds the APS text, index 3 the robot name and index 4
		// the custom flag, where "1" means custom.
		string[] userRobotDataTemp = OpponentAvtarController.GetStringDecodedRobotCustomization(sPlayerRobot);
		bool  isCustom =false;
		// A short string has no custom flag. It is re-encoded: custom robots keep their four
		// fields and get the default colour data, and stock robots are rebuilt from the name
		// alone.
		if(userRobotDataTemp.Length <=4)
		{
			//APS is not stored
			string tempHdStr = userRobotDataTemp[3];
			string tempColorString = OpponentAvtarController.DefaultColorData;
			isCustom = OpponentAvtarController.IsCustomRobot(tempHdStr);
			if(isCustom)
			{
				sPlayerRobot = OpponentAvtarController.GetStringEncodedRobotCustomization(userRobotDataTemp[0],userRobotDataTemp[1],userRobotDataTemp[2],userRobotDataTemp[3],tempColorString);
			}
			else
			{
				sPlayerRobot = OpponentAvtarController.GetStringEncodedRobotCustomization(tempHdStr);
			}
		}
		else
		{
			// A string with a fifth field already carries the flag, so it is read directly.
			isCustom = userRobotDataTemp[4] == "1" ?true:false; 
		}
	
		// Stock robots always get their APS refreshed. The comma list from GetRobotAPS is split
		// and items 1 to 3 are rejoined, so "x,10,20,30" becomes "10,20,30" and item 0 is dropped.
		if(!isCustom)
		{
			string robotAPS = AsyncGlobals.GetRobotAPS(userRobotDataTemp[3],false);
			string[] apsArray = robotAPS.Split(",".ToCharArray());
			sPlayerRobot = OpponentAvtarController.UpdateAPSInRobotData(sPlayerRobot,apsArray[1]+","+apsArray[2]+","+apsArray[3]);
		}
		else
		{
			// For custom robots, a nonzero PlayerPrefs int under "robot_<index>" means a newer
			// profile may be saved under "BYORrobot<index>". That profile replaces sPlayerRobot
			// only when it differs.
			string playerRobotNumber = "robot_"+Globals.userRobotIndex;
			bool robotUpdated = Convert.ToBoolean (PlayerPrefs.GetInt(playerRobotNumber));
			if(robotUpdated)
			{
				string lastCustomRobotProfileFromResult = PlayerPrefs.GetString("BYORrobot"+Globals.userRobotIndex);
				if(lastCustomRobotProfileFromResult != null && lastCustomRobotProfileFromResult != sPlayerRobot)
				{
					sPlayerRobot = ""+lastCustomRobotProfileFromResult;
				}
			}	
		}
		// Decodes again because sPlayerRobot may have changed above; the name, flag and APS shown
		// on the panel all come from this second decode.
		string [] userRobotDataLocalTemp = OpponentAvtarController.GetStringDecodedRobotCustomization(sPlayerRobot);
		if(Debug.isDebugBuild)Debug.Log("PHS userRobotDataTemp ::: "+userRobotDataLocalTemp);
		string userRobotname = userRobotDataLocalTemp[3].ToUpper();
		bool  isCustomValue=userRobotDataLocalTemp[4] == "1" ?true:false; 
		
		if(Debug.isDebugBuild)Debug.Log("PHS PC NAME FOR HOME SCREEN ::: "+ userRobotname);

			//GET PLAYER ROBOT
		Transform l_trans_L_robot_player=AsyncUtility.FindTransform(m_trans_L_Home_panel, "player_image");
		Texture2D tempbmp = null;
		// Stock robots use the image named after the upper-cased robot name and fall back to the
		// generic robot_image.png when it is missing. Custom robots always use the generic image.
		// Instantiate makes a new texture object from the loaded asset.
		if(!isCustomValue)
		{
			Texture2D robotTexture = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/robot_images/"+userRobotname+"_image.png", AssetBundles.abMenuPrefabs);
			if(robotTexture != null)
				tempbmp = (Texture2D)UnityEngine.Object.Instantiate(robotTexture);
			else
				tempbmp = (Texture2D)UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/robot_images/robot_image.png", AssetBundles.abMenuPrefabs));
		}
		else
			tempbmp = (Texture2D)UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/robot_images/robot_image.png", AssetBundles.abMenuPrefabs));
		
		l_trans_L_robot_player.renderer.material.mainTextureScale = new Vector2(2.44f,1.729f);
		l_trans_L_robot_player.renderer.material.SetTexture("_MainTex",tempbmp);	
		// homeRobotImage is passed by ref so KeepRobotImage can replace the stored reference with
		// the new texture.
		KeepRobotImage(ref homeRobotImage, tempbmp);
	
			//GET NAME name
		string name = (""+userRobotname);
		// The stored name NEWNOISYBOY is swapped for its display name before ToTitleCase formats
		// it.
		if(name == "NEWNOISYBOY")
		{
			name = "NOISYBOY GOLD";
		}
		AsyncUtility.FindTransform(m_trans_L_Home_panel, "robot_name").GetComponent<SpriteText>().Text = ""+AsyncUtility.ToTitleCase(name);
		if(Debug.isDebugBuild) Debug.Log("PHS PLAYER ROBOT NAME : "+userRobotname);
		
		APS s_player_aps=null;
		// APS is parsed from field 2 after trimming. Each bar fills to its stat divided by
		// APS.MAX_APS_INDIVIDUAL and shows the raw number as text.
		s_player_aps = new APS(userRobotDataLocalTemp[2].Trim());
		
		UIProgressBar bar=AsyncUtility.FindTransform(m_trans_L_Home_panel, "armor").GetComponent<UIProgressBar>();
		bar.Value = (float)s_player_aps.armor/(float)APS.MAX_APS_INDIVIDUAL;
		bar.Text = ""+s_player_aps.armor;
		
		bar=AsyncUtility.FindTransform(m_trans_L_Home_panel, "power").GetComponent<UIProgressBar>();
		bar.Value = (float)s_player_aps.power/(float)APS.MAX_APS_INDIVIDUAL;
		bar.Text = ""+s_player_aps.power;
		
		bar=AsyncUtility.FindTransform(m_trans_L_Home_panel, "speed").GetComponent<UIProgressBar>();
		bar.Value = (float)s_player_aps.speed/(float)APS.MAX_APS_INDIVIDUAL;
		bar.Text = ""+s_player_aps.speed;
		
			//POWER CORES COUNT
		float fpc_count = (PlayblazerManager.userProfile.hp>AsyncGlobals.max_Powercores)?AsyncGlobals.max_Powercores:PlayblazerManager.userProfile.hp;
		AsyncUtility.FindTransform(m_trans_L_Home_panel, "power_cores_progressbar").GetComponent<UIProgressBar>().Value = fpc_count/AsyncGlobals.max_Powercores;
		
		fpc_count = 0;
		if(PlayblazerManager.userProfile.hp>AsyncGlobals.max_Powercores)
		{
			fpc_count = (int)PlayblazerManager.userProfile.hp-AsyncGlobals.max_Powercores;
		}
		AsyncUtility.FindTransform(m_trans_L_Home_panel, "power_cores_text").GetComponent<SpriteText>().Text = "+"+fpc_count;
		
		//Power capped to 998 to avoid look clash
		if(PlayblazerManager.userProfile.hp > 998)
		{
			m_obj_core_add_button.controlIsEnabled =false;
		}
		
		// In restricted selection mode the add, currency, PC, create-challenge and gift controls
		// are hidden, and the main controller hides settings and the banner. Otherwise the
		// controls are shown again and the create-challenge button is enabled.
		if(char_Selection_Type == EChar_scection_screen_type.RESRTICT_TO_SEL_ONLY)
		{
			m_obj_core_add_button.gameObject.SetActiveRecursively(false);
			m_obj_currency_add_button.gameObject.SetActiveRecursively(false);
			m_obj_pc_button.gameObject.SetActiveRecursively(false);
			m_obj_create_challenge_bg.gameObject.SetActiveRecursively(false);
			gift_badge_text.transform.parent.gameObject.SetActiveRecursively(false);
			m_objMainControllerHandle.HideSettingsAndNBGBanner();
		}
		else
		{
			m_obj_core_add_button.gameObject.SetActiveRecursively(true);
			m_obj_currency_add_button.gameObject.SetActiveRecursively(true);
			m_obj_pc_button.gameObject.SetActiveRecursively(true);
			m_obj_create_challenge_bg.gameObject.SetActiveRecursively(true);
			m_obj_create_challenge_button.controlIsEnabled = true;
		}
		
	}
	
	//CHARACTER
	void updateCharacterPanel()
	{
		// The unlocked-part count for the current rp is compared with the stored count. Storing
		// the new count afterwards means the unlock message shows once per increase. The last part
		// gets its own icon and sets the PlayerPrefs flag. Any other part loads icon_<index>.png,
		// so index 3 gives ".../ddaRes/icon_3.png".
		int bodyparts = AchievementsController.CheckIsNewBodyPartUnlocked(PlayblazerManager.userProfile.rp);
		if(bodyparts > AchievementsController.BodyPartsUnlocked)
		{
			int index = AchievementsController.GetLatestBodyPartUnlocked(PlayblazerManager.userProfile.rp);
			SendDataToRalletecAnalytics(index);
			AchievementsController.BodyPartsUnlocked = bodyparts;
			if(AchievementsController.CheckAllPartsUnlocked())
			{
				Texture2D texture = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/ddaRes/icon_noisyboy_gold.png", AssetBundles.abMenuPrefabs, typeof(Texture2D));
				DropDownAnimation.ShowAnim(texture, "Noisy Boy Gold now unlocked!", 2);
				PlayerPrefs.SetInt("IsNewnoisyboyUnlocked", 1);
			}
			else
			{
				string icon = "AsyncMultiplayer/ddaRes/icon_"+index+".png";
				if(Debug.isDebugBuild)Debug.Log("################### "+ icon);
				Texture2D texture = (Texture2D)AssetBundles.LoadResource(icon, AssetBundles.abMenuPrefabs, typeof(Texture2D));
				DropDownAnimation.ShowAnim(texture, "You have unlocked a New Part of Noisy Boy Gold!", 2);
			}
	
		}
		
		AsyncUtility.FindTransform(m_trans_L_PC_panel, "currency_text").GetComponent<SpriteText>().Text = ""+PlayblazerManager.GetWalletSteelCoins();
		AsyncUtility.FindTransform(m_trans_L_PC_panel, "trophy_text").GetComponent<SpriteText>().Text = ""+PlayblazerManager.userProfile.rp;
		AsyncUtility.FindTransform(m_trans_L_PC_panel, "level_text").GetComponent<SpriteText>().Text = ""+PlayblazerManager.userProfile.level;
		AsyncUtility.FindTransform(m_trans_L_PC_panel, "player_name_text").GetComponent<SpriteText>().Text = AsyncUtility.FormatName(PlayblazerManager.userProfile.first_name+" "+PlayblazerManager.userProfile.last_name);
		string levelc = "0";
		// level_completion is a percent. Zero or below shows "0%"; otherwise "0.00" formatting
		// applies, so 45.5 shows "45.50%" and the bar gets 0.455.
		if(PlayblazerManager.userProfile.level_completion > 0)
		{
			levelc = PlayblazerManager.userProfile.level_completion.ToString("0.00");
		}
		AsyncUtility.FindTransform(m_trans_L_PC_panel, "level_bar_text").GetComponent<SpriteText>().Text = ""+levelc+"%";
		AsyncUtility.FindTransform(m_trans_L_PC_panel, "level_pbar").GetComponent<UIProgressBar>().Value = PlayblazerManager.userProfile.level_completion/100f;
	
	}
	
		//CHALLENGES PANEL
	
	void DoNothing(IUIObject obj)
	{
		
	}
	
	/// <summary>
	/// The item's ItemData sits on a sibling "data" under the button's parent and is copied into
	/// the shared currentItemData, which is created on first use. Only challenge items set
	/// SessionIdToDelete. The popup sends each of its button clicks to OnDeleteChallenge.
	/// </summary>
	void DeleteChallenge( IUIObject obj )
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		ItemData selItemData =AsyncUtility.FindTransform(obj.transform.parent, "data").GetComponent<ItemData>(); 
		if(AsyncGlobals.currentItemData == null)
		{
			AsyncGlobals.currentItemData = new CItemData();
			
		}
		AsyncGlobals.currentItemData.copyFrom(selItemData);
		#region Editable_Code
		if(selItemData.type == EScrollItemDataType.CHALLENGE)
		{
			if(Debug.isDebugBuild)Debug.Log("TEST_CHALLENGE Item Data "+selItemData.type+ " "+selItemData.ChallengeIndex);
			PB_Challenge challenge = PlayblazerManager.GetChallenge(selItemData.ChallengeIndex);
			SessionIdToDelete = challenge.sessId;
		}
		
		AdMobManager.hideAds();
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		#endregion
		m_objPopupController.ShowPopUpMessage(NotifyPopUp.NOTIFY_YES_NO_CHECKBOX, "DELETE CHALLENGE", "Do you want to delete this challenge?", OnDeleteChallenge);
	}
	
	/// <summary>
	/// Called for every popup click. The checkbox click only toggles its value and leaves the popup
	/// open; any other click closes the popup. ChangeAddMobStatus runs after each click.
	/// </summary>
	void OnDeleteChallenge(IUIObject obj)
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		if(Debug.isDebugBuild)Debug.LogWarning("Delete Challenge : "+obj.name);
		if(obj.name == "checkbox_button")
		{
			UIRadioBtn chkBxBtn =obj.transform.GetComponentInChildren<UIRadioBtn>();
			chkBxBtn.Value = !chkBxBtn.Value;
		}
		else
		{
			// An empty SessionIdToDelete means the selected item was not a challenge. The yes
			// click then deletes nothing but still closes the popup.
			if(obj.name == "yes_button" && m_currentScrollList != null && SessionIdToDelete.Length>0)
			{
				bool deleteAll = false;
				UIButton yesButton = (UIButton)obj;
				Transform checkbox_button_un = Utility.FindTransform(yesButton.transform.parent, "checkbox_button"); // Delete all
				
				UIRadioBtn checkbox_button = null;
				if(checkbox_button_un != null)
				{
					checkbox_button = checkbox_button_un.GetComponentInChildren<UIRadioBtn>();
				}
				// When the "delete all" box is ticked, the game-over challenges are deleted in one
				// DeleteSessions call. The selected challenge is added to that list unless it is
				// already marked deleted or removed. If the list is null, deleteAll stays false
				// and the single delete below runs instead.
				if(checkbox_button != null && checkbox_button.Value)
				{
					List<string> deleteList = PlayblazerManager.GetGameOverChallenges ();
					if(deleteList != null)
					{
						PB_Challenge c = PlayblazerManager.FindChallenge(SessionIdToDelete);
						if(c != null && !c.bDeleted && !c.bRemoved)
						{
								deleteList.Add(c.sessId);
						}
						deleteAll = true;
						Common_Loading.GetInstance().ShowLoadingScreen(true, "Deleting Challenges...", 0);
						PlayblazerManager.GetInstance().DeleteSessions(deleteList);
					}
				}
				if(!deleteAll)
				{
					Common_Loading.GetInstance().ShowLoadingScreen(true, "Deleting Challenge...", 0);
					PlayblazerManager.GetInstance().DeleteSession(SessionIdToDelete);
				}
			}
			
			m_objPopupController.ClosePopUpMessage();
		}
		ChangeAddMobStatus();
	}
		
	/// <summary>
	/// Clearing the id keeps a later yes click from deleting the same session again. The challenge
	/// index is recorded as deleted before the status and the no-challenges text are refreshed.
	/// </summary>
	void SessionDeleteSuccess(int a_ChallengeIndex)
	{
		SessionIdToDelete ="";
		AsyncGlobals.DeletedChallengeIndexList.Add(a_ChallengeIndex);
		InitCurrentStatus();
		SetTextForNoChallenges();
		Common_Loading.GetInstance().ForceClose();
		RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Delete_Challenge","Delete_1");
	}
	
	/// <summary>
	/// For non-challenge items, ChallengeIndex is looked up from any existing non-deleted challenge
	/// with the same user and mode. The opponent's id and mode are read from the list that matches
	/// the item type, at selItemData.index. An unmatched type leaves both empty.
	/// </summary>
	void CreateAndSendChallenge( IUIObject obj )
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		
		ItemData selItemData =AsyncUtility.FindTransform(obj.transform.parent, "data").GetComponent<ItemData>(); 
		if(AsyncGlobals.currentItemData == null)
		{
			AsyncGlobals.currentItemData = new CItemData();
			
		}
		AsyncGlobals.currentItemData.copyFrom(selItemData);
		if(AsyncGlobals.currentItemData.type != EScrollItemDataType.CHALLENGE)
		{
			AsyncGlobals.currentItemData.ChallengeIndex = GetNonDeletedChallengeIndexForUser(AsyncGlobals.currentItemData.GetUserID(), AsyncGlobals.currentItemData.GetUserMode());
		}
		
		string userID = "";
		string userMode = "";
		
		int energy_cost = 1;
		if(selItemData.type == EScrollItemDataType.WEEKLY_RESULT_WIN)
		{
			PB_User user = PlayblazerManager.weeklyResults.win_list[selItemData.index];
			userID = user.userId;
			userMode = user.mode;
			energy_cost = 1;
		}
		else if(selItemData.type == EScrollItemDataType.WEEKLY_RESULT_LOSS)
		{
			PB_User user = PlayblazerManager.weeklyResults.loss_list[selItemData.index];
			userID = user.userId;
			userMode = user.mode;
			energy_cost = 1;
		}
		else if(selItemData.type == EScrollItemDataType.RANDOM_PLAYER)
		{
			PB_Profile user = PlayblazerManager.randomUsers.random[selItemData.index];
			userID = user.userId;
			userMode = user.mode;
			energy_cost = 1;
			RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Newch","Random_Play");
		}
		else if(selItemData.type == EScrollItemDataType.FRIEND)
		{
			PB_Friend friend = PlayblazerManager.GetFriend(selItemData.index);
			userID = friend.userId;
			userMode = friend.mode;
			energy_cost = 1;
			RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Newch","Friends_Play");
		}
		else if(selItemData.type == EScrollItemDataType.CHALLENGE)
		{
			int challengeIndex = selItemData.ChallengeIndex;
			PB_Challenge c = PlayblazerManager.GetChallenge(challengeIndex);
			userID = c.userId;
			userMode = c.mode;
			energy_cost = 2;
		}
		energy_cost = 1;
		// With enough energy, an existing non-deleted challenge with this opponent supplies its
		// session id (otherwise null) for CheckChallengePossibility. Without enough energy, the
		// type is set to NONE so that CanChallengeSuccess ignores any later result, and the power
		// core panel opens.
		if( CheckForEnergyAvailable(energy_cost) )
		{
			Common_Loading.GetInstance().ShowLoadingScreen(true, string.Format("Loading..."), 0);

			string sessionId = null;
			int cIndex = GetNonDeletedChallengeIndexForUser(userID,userMode);
			if(cIndex != -1)
			{
				sessionId = PlayblazerManager.GetChallenge(cIndex).sessId;
			}

			PlayblazerManager.GetInstance().CheckChallengePossibility(userID, userMode, sessionId);
		}
		else
		{
			AsyncGlobals.currentItemData.type = EScrollItemDataType.NONE;
			if(Debug.isDebugBuild)Debug.Log("PHS out of energy");
			//CHALLENGE FAILED POWERFACTORS
			ShowPanelWithouthide("powercore_panel");
		}
	}
	
	/// <summary>
	/// Same energy check and possibility request as CreateAndSendChallenge, but the opponent comes
	/// from currentItemData, which was set before the robot update.
	/// </summary>
	void AfterUserRobotUpdateCreateAndSendChallenge()
	{
		if(AsyncGlobals.currentItemData.type != EScrollItemDataType.CHALLENGE)
		{
			AsyncGlobals.currentItemData.ChallengeIndex = GetNonDeletedChallengeIndexForUser(AsyncGlobals.currentItemData.GetUserID(), AsyncGlobals.currentItemData.GetUserMode());
		}
		
		string userID =  AsyncGlobals.currentItemData.GetUserID();
		string userMode = AsyncGlobals.currentItemData.GetUserMode();
		
		int energy_cost = 1;
		
		if( CheckForEnergyAvailable(energy_cost) )
		{
			Common_Loading.GetInstance().ShowLoadingScreen(true, string.Format("Loading..."), 0);

			string sessionId = null;
			int cIndex = GetNonDeletedChallengeIndexForUser(userID,userMode);
			if(cIndex != -1)
			{
				sessionId = PlayblazerManager.GetChallenge(cIndex).sessId;
			}

			PlayblazerManager.GetInstance().CheckChallengePossibility(userID, userMode, sessionId);
		}
		else
		{
			if(Debug.isDebugBuild)Debug.Log("PHS out of energy");
			//CHALLENGE FAILED POWERFACTORS
			ShowPanelWithouthide("powercore_panel");
		}
	}
	/// <summary>
	/// After a quick-fight robot update, the flag is cleared and a random opponent is requested.
	/// Otherwise sPlayerRobot is committed to the profile and re-decoded into userRobotData. In
	/// restricted mode the pending challenge continues; otherwise the home panel refreshes. The
	/// analytics event names "Custom" or the robot name from field 3.
	/// </summary>
	void UserRobotUpdateSuccess()
	{
		if(Debug.isDebugBuild) Debug.Log(" User robot updated From: "+PlayblazerManager.userProfile.robot);
		if(Debug.isDebugBuild) Debug.Log(" User robot updated TO  : "+sPlayerRobot);
		if(bQuickFightRobotUpdate)
		{	
			bQuickFightRobotUpdate =false;
			PlayblazerManager.GetInstance().GetRandomUser("level", 3);
		}
		else
		{	
			PlayblazerManager.userProfile.robot = sPlayerRobot;
			userRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization(PlayblazerManager.userProfile.robot);

			if(Debug.isDebugBuild)Debug.Log("MP_ch_robotselection................>>"+userRobotData[3]);
			if(char_Selection_Type == EChar_scection_screen_type.RESRTICT_TO_SEL_ONLY)
			{
				AfterUserRobotUpdateCreateAndSendChallenge();
			}
			else
			{
				UpdateHomePanel();
			}
			
			bool isCustomValue=userRobotData[4] == "1" ?true:false; 
			string BYOR_Status = isCustomValue? "Custom": userRobotData[3];
			RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Home","Change_Robot_"+BYOR_Status);
		}
		
	}
	
	void UserRobotUpdateFail(Hashtable data)
	{
		
	}
	
	/// <summary>
	/// Refreshes the character panel only while it is visible.
	/// </summary>
	void SendRPUpdateSuccess(Hashtable data)
	{
		if((m_trans_L_PC_panel.gameObject.active))
		{
			updateCharacterPanel();
		}
	}
	
	void SendRPUpdateFail(Hashtable data)
	{
		
	}
	
	//GIFT A FRIEND
	void InviteFriend( IUIObject obj )
	{
		// Does nothing under the random-players filter. Otherwise it invites the friend at the
		// item's index and records that index. It then relabels the button "Invited" and disables
		// it so the same friend is not invited twice from this row.
		if(Debug.isDebugBuild)Debug.Log("Invite Friend");
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		if(playerFilter == EPlayerFilter.RANDOM_PLAYERS)
		{
			
		}
		else
		{
			ItemData selItemData =AsyncUtility.FindTransform(obj.transform.parent, "data").GetComponent<ItemData>(); 
			PB_Friend friend = PlayblazerManager.GetFriend(selItemData.index);
			LastInvitedFriendIndex = selItemData.index;
			if(Debug.isDebugBuild)Debug.Log("Invite Friend"+friend.userId);
			PlayblazerManager.GetInstance().InviteFriend(friend);
			AsyncGlobals.InvitedFriendIndexList.Add(LastInvitedFriendIndex);
			AsyncUtility.FindTransform(obj.transform, "action_button_text").GetComponent<SpriteText>().Text = "Invited";
			obj.transform.GetComponent<UIButton>().controlIsEnabled = false;
		}
	}
	
	void InviteFriendSuccess()
	{
		if(Debug.isDebugBuild)Debug.Log("Invite Friend Success");
		if(LastInvitedFriendIndex != -1)
		{

		}
	}
	
	void InviteFriendFail(Hashtable data)
	{
		if(Debug.isDebugBuild)Debug.Log("Invite Friend Fail");
	}
	
	/// <summary>
	/// Acts only on a live selection, because a NONE type means the energy check failed.
	/// ChallengeIndex is reset to -1 and then set from the challenge matching the returned session
	/// id, if one is found, before the opponent profile is requested.
	/// </summary>
	void CanChallengeSuccess(string _SessionID)
	{
		if(AsyncGlobals.currentItemData != null && AsyncGlobals.currentItemData.type != EScrollItemDataType.NONE)
		{
			AsyncGlobals.currentItemData.ChallengeIndex = -1;
			if(_SessionID != null && _SessionID.Length>0)
			{
				PB_Challenge challenge = PlayblazerManager.FindChallenge(_SessionID);
				if(challenge != null)
				{
					AsyncGlobals.currentItemData.ChallengeIndex = challenge.index;
				}
			}
			PlayblazerManager.GetInstance().SelectOpponentProfile(AsyncGlobals.currentItemData.userID, AsyncGlobals.currentItemData.userMode);
		}
	}
	
	void CanChallengeFail(Hashtable a_data)
	{
	}
	
	/// <summary>
	/// challengeIndex stays -1 when there is no non-deleted challenge or it is flagged deleted. A
	/// new fight sets the opponent score to -1 with no buffs and opens the VS screen. An existing
	/// challenge copies the opponent score and buffs. If it holds a result, both profile scores are
	/// refreshed instead, and the loading screen stays up on that path.
	/// </summary>
	void OnOpponentProfileLoadSuccess()
	{
		if(!AsyncGlobals.bBackFromFight && AsyncGlobals.currentItemData != null)
		{
			int challengeIndex=-1;
			PB_Challenge challenge = PlayblazerManager.GetNonDeletedChallenge(AsyncGlobals.currentItemData.userID, AsyncGlobals.currentItemData.userMode);
			if(challenge != null)
			{
				if(challenge.bDeleted)
				{
					challengeIndex = -1;
				}
				else
				{
					challengeIndex = challenge.index;
				}
			}
			
			if(AsyncGlobals.currentItemData.type == EScrollItemDataType.RANDOM_FIGHT)
			{
				RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Quick_Fight","Challenge_Start");
			}
			if(challengeIndex == -1)
			{
				Common_Loading.GetInstance().ShowLoadingScreen(false, null, 0);
				AsyncGlobals.fAsyncOpponentScore = -1;
				AsyncGlobals.buffs_used_by_opponent =null;
				ShowVSLoadingScreen();
				
			}
			else
			{
				AsyncGlobals.fAsyncOpponentScore = challenge.oppnScore;
				if(challenge.buff_used != null)
				{
					AsyncGlobals.buffs_used_by_opponent = ""+challenge.buff_used;
				}
				else
				{
					AsyncGlobals.buffs_used_by_opponent = null;
				}
				if(challenge.bIsResultPresent)
				{
					bRemoveResultFromChallenge = true;
					UpdateUserAndOpponentProfile();
				}
				else
				{
					Common_Loading.GetInstance().ShowLoadingScreen(false, null, 0);
					challengeIndex = challenge.index;
					ShowVSLoadingScreen();
				}
			}
		}
		else if(AsyncGlobals.currentItemData == null)
		{
			if(Debug.isDebugBuild)Debug.Log("BLANKSCREEN Current Data null");
		}
		else if(AsyncGlobals.bBackFromFight)
		{
			if(Debug.isDebugBuild)Debug.Log("BLANKSCREEN AsyncGlobals.bBackFromFight is true");
		}
		
		
	}
	/// <summary>
	/// Sends both score requests and marks each as pending with its own flag.
	/// </summary>
	void UpdateUserAndOpponentProfile()
	{
		PlayblazerManager.GetInstance().GetUserProfileScore();
		bUserProfileUpdateRequestpending = true;
			
		PlayblazerManager.GetInstance().GetOpponentProfileScore();
		bOppoProfileUpdateRequestpending = true;
		
		
	}
	/// <summary>
	/// Hides the loading screen so a failed load does not leave it blocking the home screen.
	/// </summary>
	void OnOpponentProfileLoadFailure(Hashtable data)
	{
		if(Debug.isDebugBuild)Debug.Log("HomeScreen OnOpponentProfileLoadFailure");
		Common_Loading.GetInstance().ShowLoadingScreen(false, null, 0);
	}
	
	/// <summary>
	/// The picture is applied only when the list holds a container for this friend and the picture
	/// is not a silhouette. The cache keeps the first picture stored for a user.
	/// UpdateTheProfileImageForUser runs in every case.
	/// </summary>
	public void OnPictureReceived(int a_index)
	{
		PB_Friend friend = PlayblazerManager.GetFriend(a_index);
	
		
		
		if(ProfileContainerHash != null && ProfileContainerHash.ContainsKey(friend.userId) && friend.picture != null && friend.is_silhouette == false)
		{
			if(!AsyncGlobals.ProfileImagesHash.ContainsKey(friend.userId))
			{
				AsyncGlobals.ProfileImagesHash[friend.userId] = friend.picture;
			}
			UIListItemContainer container = (UIListItemContainer)ProfileContainerHash[friend.userId];
			Transform trans = container.transform;
			AsyncUtility.FindTransform(trans, "profile_icon").renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
			AsyncUtility.FindTransform(trans, "profile_icon").renderer.material.SetTexture("_MainTex",friend.picture);

		}
		UpdateTheProfileImageForUser(friend.userId);
		
		
	}
	
	/// <summary>
	/// The badge button is enabled only when the count is above zero, and the text is blank at
	/// zero, so a count of 3 shows "3" and enables it.
	/// </summary>
	public void SetMissionsBadgeCount()
	{
		if(mission_badge_text != null)
		{
			int count = MissionsController.GetRecentMissionsAccomplished();
			mission_badge_text.transform.parent.GetComponent<UIButton>().controlIsEnabled = count>0;
			mission_badge_text.Text = (count > 0)?(count+""): "";
		}
	}
	
	public void SetGiftingBadgeCount()
	{
		// Same rule as the missions badge: the gift button is enabled and numbered only when the
		// gift count is above zero.
		int gift_count = PlayblazerManager.GetEnergyGiftsBadge();
		if(Debug.isDebugBuild)Debug.Log("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ SetGitingBadgeCount count : "+gift_count);
		gift_badge_text.transform.parent.GetComponent<UIButton>().controlIsEnabled = (gift_count>0);
		gift_badge_text.Text = (gift_count > 0)? (gift_count+""): "";
	}
}
