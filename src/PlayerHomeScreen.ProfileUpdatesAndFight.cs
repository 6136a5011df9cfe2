/*
 * Handles the home screen's reactions to server callbacks and the path from the versus popup into
 * a fight. Profile, league-time, challenge-reload, push-token and video-ad callbacks refresh
 * visible panels, cached profile textures, mission progress and PlayerPrefs flags. The fight path
 * starts in Fight, which sets bFightPressed, shows a wait screen and spends energy.
 * OnUserProfileUpdateSuccess then calls StartFight, or OnUserProfileUpdateFail closes the wait
 * screen and clears the flag. StartFight calls LoadIngame, which fills Globals and AsyncGlobals
 * through InitIngameParam when robot data is missing and switches the state to INGAME. The two
 * profile-completion handlers share pending flags so that only the second one to finish can open
 * the result screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public partial class PlayerHomeScreen : BaseScreen, IScreen
{
	// group of panel string component
	
	public class PanelNames
	{
		public const string NONE						= "NONE";
		public const string RIGHT_STATUS_PANEL           = "current_status_right_panel";
		public const string RIGHT_CHAR_SEL_PANEL         = "character_selection_right_panel";
		public const string RIGHT_GIFTS_PANEL            = "send_gifts_right_panel";
		public const string RIGHT_LEADERBOARD_PANEL      = "leaderboard_right_panel";
		public const string RIGHT_CREATE_CHALLENGE_PANEL = "create_challenge_right_panel";
		public const string RIGHT_WEEKLY_RESULT_PANEL    = "weekly_result_right_panel";
		
		/// <summary>
		/// Holds the same string as RIGHT_CHAR_SEL_PANEL, so both constants name one panel.
		/// </summary>
		public const string RIGHT_INT_CHAR_SEL_PANEL     = "character_selection_right_panel";
		public const string RIGHT_PROFILE_STATS_PANEL    = "profile_stats_right_panel";
		public const string RIGHT_FB_LOGIN_PANEL         = "fb_login_right_panel";
		public const string RIGHT_MISSION_PANEL			= "missions_right_panel";
		
		public const string LEFT_PC_PANEL                = "player_character_panel";
		public const string LEFT_HOME_PANEL              = "home_panel";
		public const string LEFT_CREATE_CHALLENGE_PANEL  = "create_challenge_left_panel";
		public const string LEFT_LEADERBOARD_PANEL       = "leaderboard_left_panel";
		public const string LEFT_WEEKLY_RESULT_PANEL     = "weekly_result_left_panel";
		public const string LEFT_GIFTS_PANEL             = "send_gifts_left_panel";
		
		/// <summary>
		/// Holds the same string as LEFT_HOME_PANEL, so both constants name one panel.
		/// </summary>
		public const string LEFT_INT_HOME_PANEL          = "home_panel";
		
		public const string POWERCORE_PANEL				 = "powercore_panel";
		public const string SETTINGS_PANEL				 = "settings_panel";
		public const string ACHIEVEMENT_PANEL			 = "achievement_panel";
		public const string FIGHT_PANEL					 = "fight_panel";
		public const string VSLOADING_PANEL				 = "vsloading_panel";
		public const string FIGHT_RESULT_PANEL			 = "fight_result_panel";
		
		public const string INFO_PANEL					 = "info_panel";
		
		public const string HELP_PANEL					 = "help_panel";
		public const string OVERVIEW_PANEL				 = "overview_panel";
		public const string COMMAND_LIST_PANEL			 = "command_list_panel";
		public const string DIFFICULTY_SELECTION_PANEL	 = "difficulty_selection_panel";
		public const string FREE_ROBOT_SELECTION_PANEL	 = "free_robot_selection_panel";
		public const string LEVEL_UP_PANEL				 = "level_up_panel";
		public const string DAILY_LOGIN_REWARD_PANEL 		= "daily_login_reward_panel";
	}

	/// <summary>
	/// Each group is a comma-separated list of PanelNames values. This is the same form
	/// GotoHomeScreen builds for ShowPanel, and HOME_PANELGROUP spells out exactly the three names
	/// it joins.
	/// </summary>
	public class PanelGroupNames
	{
		public const string NONE                         = "NONE";
		public const string HOME_PANELGROUP              = "player_character_panel,home_panel,current_status_right_panel";
		public const string CHAR_SELECTION_PANELGROUP    = "player_character_panel,home_panel,character_selection_right_panel";
		public const string SEND_GIFTS_PANELGROUP        = "player_character_panel,send_gifts_left_panel,send_gifts_right_panel,fb_login_right_panel";
		public const string LEADERBOARD_PANELGROUP       = "player_character_panel,leaderboard_left_panel,leaderboard_right_panel,fb_login_right_panel";
		public const string CREATE_CHALLENGE_PANELGROUP  = "player_character_panel,create_challenge_left_panel,create_challenge_right_panel,fb_login_right_panel";
		public const string WEEKLY_RESULT_PANELGROUP     = "player_character_panel,weekly_result_left_panel,weekly_result_right_panel";
		public const string FIGHT_RESULT_PANELGROUP	     = "fight_result_panel";
		public const string VSLOADING_PANELGROUP		 = "vsloading_panel";
		public const string PROFILE_STATS_PANELGROUP	 = "player_character_panel,home_panel,profile_stats_right_panel";
		public const string MISSIONS_PANELGROUP			 = "player_character_panel,home_panel,missions_right_panel";
	}

	/// <summary>
	/// Values for m_curr_loading_type. The code below compares against and assigns the literals
	/// "SendChallenge" and "NONE" rather than these constants, so changing a value here must be
	/// matched there.
	/// </summary>
	public class LoadingTypes
	{
		public const string NONE             = "NONE";
		public const string VS_LOADING       = "Loading";
		public const string RESULT           = "Result";
		public const string SENDING_CHALLENGE = "SendChallenge";
	}
	
	/// <summary>
	/// One queued profile-picture request, stored in ProfileUserIdHash by AddProfileImageRequest
	/// under an increasing index.
	/// </summary>
	class ProfileImageRequestData
	{
		public string UserId = string.Empty;
		public string PicPath = string.Empty;
		public ProfileImageRequestData(string a_UserId, string a_PicPath)
		{
			UserId = a_UserId;
			PicPath = a_PicPath;
		}
	}
	
	/// <summary>
	/// Applies a cached profile texture to the rows showing that user. Random-profile and
	/// leaderboard rows are keyed by user id, and challenge rows by challenge index. It returns at
	/// once when no texture is cached yet, so calling it before the download finishes changes
	/// nothing.
	/// </summary>
	void UpdateTheProfileImageForUser(string _userId)
	{
		if(!AsyncGlobals.ProfileImagesHash.ContainsKey(_userId)
			|| (Texture2D) AsyncGlobals.ProfileImagesHash[_userId] == null)
			return;
		
		Transform val = null;
		if(RandomProfileContainerHash != null && RandomProfileContainerHash.ContainsKey(_userId))
		{
			val = ((UIListItemContainer)RandomProfileContainerHash[_userId]).transform;
			if(val != null)
			{
				ItemData data = AsyncUtility.FindTransform(val, "data").GetComponent<ItemData>();
				// Scales the icon's texture by 1.7 on both axes before assigning it; all three row
				// kinds use the same scale.
				AsyncUtility.FindTransform(val, "profile_icon").renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
				AsyncUtility.FindTransform(val, "profile_icon").renderer.material.SetTexture("_MainTex",(Texture2D)AsyncGlobals.ProfileImagesHash[_userId]); 
			
				// Random-profile and challenge rows record on their ItemData that the image is
				// set; leaderboard rows only receive the texture.
				data.IsImageUpdated = true;
			}
		}
		if(LeaderboardContainerHash != null && LeaderboardContainerHash.ContainsKey(_userId))
		{
			val = ((UIListItemContainer)LeaderboardContainerHash[_userId]).transform;
			if(val != null)
			{
				AsyncUtility.FindTransform(val, "profile_icon").renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
				AsyncUtility.FindTransform(val, "profile_icon").renderer.material.SetTexture("_MainTex",(Texture2D)AsyncGlobals.ProfileImagesHash[_userId]);
			}
		}
		
		// Challenge rows are keyed by index, so the user's rows are found by scanning the
		// manager's challenge list. Indices already listed in DeletedChallengeIndexList are
		// skipped.
		if(ChallengeContainerHash != null)
		{
			List<PB_Challenge> challengeList  = PlayblazerManager.GetChallengeList();
			if(challengeList != null)
			{
				foreach(PB_Challenge challenge in challengeList)
				{
					if((challenge.userId == _userId) && (!AsyncGlobals.DeletedChallengeIndexList.Contains(challenge.index)))
					{
						if(ChallengeContainerHash.ContainsKey(challenge.index))
						{
							if((UIListItemContainer)ChallengeContainerHash[challenge.index]!= null)
							{
								val = ((UIListItemContainer)ChallengeContainerHash[challenge.index]).transform;	
							}
							if(val != null)
							{
								ItemData data = AsyncUtility.FindTransform(val, "data").GetComponent<ItemData>();
								AsyncUtility.FindTransform(val, "profile_icon").renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
								AsyncUtility.FindTransform(val, "profile_icon").renderer.material.SetTexture("_MainTex",(Texture2D)AsyncGlobals.ProfileImagesHash[_userId]); 
								
								data.IsImageUpdated = true;
							}
						}
					}
				}
			}
		}
	}
	
	void OnOpponentProfileUpdateSuccess()
	{
		PlayblazerManager.GetInstance().GetOpponentProfileScore();
	}
	
	/// <summary>
	/// First refreshes whichever left panels are active. It then clears the return-from-scene flags
	/// and updates two missions, and goes on into the fight if the fight button started this
	/// update.
	/// </summary>
	void OnUserProfileUpdateSuccess()
	{
		if(m_trans_L_PC_panel.gameObject.active)
			updateCharacterPanel();
					
		if(m_trans_L_Home_panel.gameObject.active)
			UpdateHomePanel();
		
		if(Globals.isBackFromStoreScene)
		{
			if(Debug.isDebugBuild)
				Debug.Log("############## Globals.isBackFromStoreScene " + Globals.isBackFromStoreScene);
			
			Globals.isBackFromStoreScene = false;
		}
		
		if(Globals.isBackFromByorScene)
		{
			if(Debug.isDebugBuild)
				Debug.Log("############### Globals.isBackFromByorScene " + Globals.isBackFromByorScene);
			
			Globals.isBackFromByorScene = false;
		}
		
		MissionsController.SetMissionProgress(MISSION.VIGOR,PlayblazerManager.userProfile.level);
		// rp is cast to int, so a fractional value is truncated; for example, 12.9 becomes 12.
		MissionsController.SetMissionProgress(MISSION.DEALER,(int)PlayblazerManager.userProfile.rp);
		
		// bFightPressed is cleared only after StartFight, so while the request is running, further
		// presses hit Fight's early return.
		if(bFightPressed)
		{
			StartFight();
			bFightPressed = false;
		}
	}
	
	/// <summary>
	/// Completes one half of the two-part profile refresh. The result screen opens only from
	/// whichever completion handler runs second.
	/// </summary>
	void OnCompleteOppoProfileUpdateSuccess()
	{
		if(Debug.isDebugBuild)
			Debug.Log("OnCompleteOppoProfileUpdateSuccess");
		
		float powercore = PlayerPrefs.GetFloat("CURRENT_POWERCORES", PlayblazerManager.userProfile.hp);
		// A completion is ignored when returning from a fight or when this request was not
		// pending. This stops a repeated or unrequested completion from showing a result.
		if(!AsyncGlobals.bBackFromFight && bOppoProfileUpdateRequestpending)
		{		
			bOppoProfileUpdateRequestpending = false;
			
			// If the user request is still pending, this handler only clears its own flag.
			// Example: the opponent completes first, so bOppo becomes false while bUser is still
			// true, and nothing is shown. When the user request completes, it sees bOppo false and
			// shows the result.
			if(!bUserProfileUpdateRequestpending && AsyncGlobals.currentItemData != null 	&& AsyncGlobals.currentItemData.type != EScrollItemDataType.NONE)
			{
				PB_Challenge challenge = PlayblazerManager.GetNonDeletedChallenge(AsyncGlobals.currentItemData.userID,AsyncGlobals.currentItemData.userMode);
				if(challenge != null && challenge.bIsResultPresent)
				{
					ShowResultScreen();
					
					if(Debug.isDebugBuild)			
						Debug.Log("REMOVING RESULT");
					
					challenge.removeResult();
				}
			}
		}
	}
	
	void OnCompleteOppoProfileUpdateFail(Hashtable a_data)
	{
		
	}
	
	void OnCompleteUserProfileUpdateSuccess()
	{
		if(Debug.isDebugBuild)
			Debug.Log("OnCompleteUserProfileUpdateSuccess");
		
		// Mirrors the opponent handler with the flags swapped. Unlike that handler, the panel
		// refresh and mission updates below run on every call, whether a request was pending or
		// not.
		if(!AsyncGlobals.bBackFromFight && bUserProfileUpdateRequestpending)
		{		
			bUserProfileUpdateRequestpending = false;
			if(!bOppoProfileUpdateRequestpending && AsyncGlobals.currentItemData != null 	&& AsyncGlobals.currentItemData.type != EScrollItemDataType.NONE)
			{
				PB_Challenge challenge = PlayblazerManager.GetNonDeletedChallenge(AsyncGlobals.currentItemData.userID,AsyncGlobals.currentItemData.userMode);
				if(challenge != null && challenge.bIsResultPresent)
				{
					ShowResultScreen();
					
					if(Debug.isDebugBuild)			
						Debug.Log("REMOVING RESULT");
					challenge.removeResult();
				}
			}
		}
		
		if(m_trans_L_PC_panel.gameObject.active)
			updateCharacterPanel();
					
		if(m_trans_L_Home_panel.gameObject.active)
			UpdateHomePanel();
		
		MissionsController.SetMissionProgress(MISSION.VIGOR,PlayblazerManager.userProfile.level);
		MissionsController.SetMissionProgress(MISSION.DEALER,(int)PlayblazerManager.userProfile.rp);
	}
	
	
	/// <summary>
	/// When a profile update fails while a fight is pending, it closes the wait screen and clears
	/// bFightPressed, so the fight button works again.
	/// </summary>
	void OnUserProfileUpdateFail(Hashtable a_data)
	{
		if(bFightPressed)
		{
			Common_Loading.GetInstance().ForceClose();
			bFightPressed = false;
		}
	}
	
	void OnOpponentProfileUpdateFail(Hashtable a_data)
	{
		
	}
	
	void OnCompleteUserProfileUpdateFail(Hashtable a_data)
	{
		
	}
	
	
	/// <summary>
	/// Refreshes the friend's row only while the create-challenge panel is shown with any filter
	/// other than RANDOM_PLAYERS. itemData starts null and is passed by reference to
	/// UpdateProfileContainerCreateGame.
	/// </summary>
	void OnfriendProfileUpdateSuccess(int a_index)
	{
		GameObject itemData = null;			
		if(m_trans_R_create_challenge_panel.gameObject.active  && playerFilter != EPlayerFilter.RANDOM_PLAYERS)
		{
			UpdateProfileContainerCreateGame(ref itemData, PlayblazerManager.GetFriend(a_index));
		}
	}
	
	/// <summary>
	/// Stores the server's total seconds together with the real time of receipt, so the time
	/// elapsed since this call can be measured with Time.realtimeSinceStartup, which is unaffected
	/// by timeScale. TimeUpdate then refreshes the display at once.
	/// </summary>
	void LeagueTimerReceived(PB_LeagueTime _leagueTimer)
	{				
		fLeagueTimeRetrieved = _leagueTimer.total_seconds;
		LeagueTimeStartRetrieved = Time.realtimeSinceStartup;
		TimeUpdate();
	}
	
	/// <summary>
	/// Unity passes true when the app goes to the background and false when it resumes. Only on
	/// resume is the league time requested again and the text redrawn, because the stored countdown
	/// can be stale after a pause.
	/// </summary>
	void OnApplicationPause(bool bPause)
	{
		if(Debug.isDebugBuild)
			Debug.Log("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~" + bPause);
		
		if(!bPause)
		{
			RequestLeagueTime();
			UpdateLeagueText();
		}
		
	}
	
	void OnApplicationQuit()
	{
		AdMobManager.destroyAdMob();
	}
	
	/// <summary>
	/// Falls back to a default icon from the menu asset bundle when the profile picture has not
	/// been loaded.
	/// </summary>
	void ShowUserWelcomeAnimation()
	{
		Texture2D img = PlayblazerManager.userProfile.picture;
		if(img == null)
			img = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/ddaRes/icon_profile.png",AssetBundles.abMenuPrefabs, typeof(Texture2D));
		
		DropDownAnimation.ShowAnim(img,"Welcome "+PlayblazerManager.userProfile.first_name + "!",2);
	}
	
	void WeeklyResultLoadSuccess ()
	{
		AsyncGlobals.bWeeklyResultDisplayed = false;
		
		Texture2D img = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/ddaRes/icon_weekly_result.png",AssetBundles.abMenuPrefabs, typeof(Texture2D));
		DropDownAnimation.ShowAnim(img,"New weekly league started!",2);
		AsyncGlobals.bWeeklyResultDisplayed = false;
	}
	
	/// <summary>
	/// After challenges reload, it clears each cached link from challenge index to row: the
	/// container hash, the status scroll list, the index list and the deleted-index list. Rows
	/// built for the old indices are then not matched against the reloaded challenges.
	/// </summary>
	void challengesReLoadedSuccess()
	{
		PlayblazerManager.GetReLoadedChallenges();
		if(ChallengeContainerHash != null)
            ChallengeContainerHash.Clear();
		
		if(m_obj_scroll_CurrentStatus != null)
		{
			m_obj_scroll_CurrentStatus.ClearList(false);
			if(ChallengeScroll_CIndexList != null)
				ChallengeScroll_CIndexList.Clear();
		}
		
		AsyncGlobals.DeletedChallengeIndexList.Clear();
	}

	#region IngameParam
	
	/// <summary>
	/// Fills the fight settings in Globals and AsyncGlobals from the selected scroll item. These
	/// are the arena, both robots' encoded data and names, armour, power and speed, attack and
	/// defend factors, battle counters and difficulty. It only logs when no item is selected or the
	/// item's type is NONE.
	/// </summary>
	void InitIngameParam()
	{
		if(AsyncGlobals.currentItemData != null && AsyncGlobals.currentItemData.type != EScrollItemDataType.NONE)
		{
			bool bIsChallengeAlreadyPresent = false;
			// A value of -1 means no non-deleted challenge exists with this user in this mode.
			int challengeIndex = GetNonDeletedChallengeIndexForUser(AsyncGlobals.currentItemData.userID, AsyncGlobals.currentItemData.userMode);
			if(challengeIndex >= 0)
				bIsChallengeAlreadyPresent = true;
			
			string userrobotInfo = null;
			string oppnrobotInfo = null;
			
			if(bIsChallengeAlreadyPresent)
			{
				// For an existing challenge, both scores at -1 means the robots come from the
				// current profiles. Otherwise the robots stored on the challenge are preferred,
				// and each falls back to its profile robot when null.
				PB_Challenge challenge = PlayblazerManager.GetChallenge(challengeIndex);
				
				/************************ ARENA SELECTION *******************/
				if(challenge.playState == PB_Challenge.ChallengeState.SEND_CHALLENGE)
				{
					Globals.arena = "panaromic_center";
				}
				else if(challenge.playState == PB_Challenge.ChallengeState.REPLY_CHALLENGE)
				{
					if(challenge.arena != null)
					{
						Globals.arena = "panaromic_center";
						
					}
					else
					{
						Globals.arena = "panaromic_center";
					}
				}
				/************************ ARENA SELECTION END *******************/
				
				if(challenge.oppnScore == -1 && challenge.yourScore == -1)
				{
					userrobotInfo = PlayblazerManager.userProfile.robot;
					oppnrobotInfo = PlayblazerManager.oppnProfile.robot;
				}
				else
				{
					if(challenge.yourRobot != null)
					{
						userrobotInfo = challenge.yourRobot;
					}
					else
					{
						userrobotInfo = PlayblazerManager.userProfile.robot;
					}
					
					if(challenge.robot != null)
					{
						oppnrobotInfo = challenge.robot;
					}
					else
					{
						oppnrobotInfo = PlayblazerManager.oppnProfile.robot;
					}
				}
			}
			else
			{
				userrobotInfo = PlayblazerManager.userProfile.robot;
				oppnrobotInfo = PlayblazerManager.oppnProfile.robot;
				Globals.arena = "panaromic_center";	
			}
			
			if(Debug.isDebugBuild)
				Debug.Log("++++++++++++++++++++ Before CheckForEncoding " + oppnrobotInfo);
			
			userrobotInfo = CheckForEncoding(userrobotInfo);
			oppnrobotInfo = CheckForEncoding(oppnrobotInfo);
			
			if(Debug.isDebugBuild)
				Debug.Log("++++++++++++++++++++ After CheckForEncoding " + oppnrobotInfo);
			
			
			// The decoded arrays are read by position: [4] equal to "1" marks a custom robot, [3]
			// holds the robot name and [2] holds the armour, power and speed data.
			userRobotData =  OpponentAvtarController.GetStringDecodedRobotCustomization(userrobotInfo);
			oppnRobotData =  OpponentAvtarController.GetStringDecodedRobotCustomization(oppnrobotInfo);
			
			// Equivalent to userRobotData[4] == "1". A custom robot gets the generic name "robot"
			// instead of its name from position 3.
			bool bIscustomUserRobot = (userRobotData[4] == "1" ?"true" : "false") == "true" ? true : false;
			bool bIscustomOppnRobot = (oppnRobotData[4] == "1" ?"true" : "false") == "true" ? true : false;
			
			Globals.userRobot = bIscustomUserRobot ? "robot" : userRobotData[3].ToLower();
			Globals.opponentRobot = bIscustomOppnRobot ? "robot" : oppnRobotData[3].ToLower();	
			
			if(Globals.userRobot == null)
				Globals.userRobot = "ambush";
						
			if(Globals.opponentRobot == null)
				Globals.opponentRobot = "ambush";
			
			// Concatenating with string.Empty turns null into an empty string, so these fields are
			// not null afterwards. As a result, LoadIngame's null check does not call
			// InitIngameParam again.
			AsyncGlobals.userRobotData = string.Empty + userrobotInfo;
			AsyncGlobals.opponentRobotData = string.Empty + oppnrobotInfo;
			
			// When sending a challenge, the existing score and arena are kept; for any other
			// loading type they are reset.
			if(m_curr_loading_type != "SendChallenge")
			{
				AsyncGlobals.challengeScore = 0;
				AsyncGlobals.challengeArena = null;
			}
			
			AsyncGlobals.userPowercoresLeft = PlayblazerManager.userProfile.hp;
			Globals.nextBattleNumber = 1;
			Globals.currentBattleNumber = 1;
			
			PlayerPrefs.SetInt("NextBattleNumber",1);
			Globals.difficultyLevel = "easy";
			PlayerPrefs.SetString("BlockAssist",Globals.gBlockAssist);
			
			if(Debug.isDebugBuild)
				Debug.Log("FORMAT EXCEPTION : step before user APS");
			
			
			// The decoded APS array holds armour, power and speed at positions 0, 1 and 2.
			int[] decodedAPS = OpponentAvtarController.GetDecodedAPSData(userRobotData[2]);
			Globals.userArmour = Convert.ToSingle(decodedAPS[0]);
			Globals.userPower = Convert.ToSingle(decodedAPS[1]);
			Globals.userSpeed = Convert.ToSingle(decodedAPS[2]);
			
			if(Debug.isDebugBuild)
				Debug.Log("FORMAT EXCEPTION : step before oppo APS");
			
			
			decodedAPS = OpponentAvtarController.GetDecodedAPSData(oppnRobotData[2]);
			Globals.opponentArmour = Convert.ToSingle(decodedAPS[0]);
			Globals.opponentPower = Convert.ToSingle(decodedAPS[1]);
			Globals.opponentSpeed = Convert.ToSingle(decodedAPS[2]);
			
			// Custom robots, named "robot", take the attack and defend factors of "ambush".
			string Temp_userRobot = Globals.userRobot;
			
			if(Temp_userRobot == "robot")
				Temp_userRobot = "ambush";
			
			string ADFactor = GetRobotADFactorData(Temp_userRobot);
			
			// When no factors are found, the previous attack and defend values in Globals stay
			// unchanged.
			if(ADFactor != null)
			{
				string[] data = ADFactor.Split(new char[]{','});
				// InvariantCulture makes a value such as "1.5" parse with a dot as the decimal
				// separator on any device locale. A locale that uses commas would otherwise
				// misread or reject it.
				Globals.userAttackFactor = Convert.ToSingle(data[0], CultureInfo.InvariantCulture);
				Globals.userDefendFactor = Convert.ToSingle(data[1], CultureInfo.InvariantCulture);
			}
			
			string Temp_oppnRobot = Globals.opponentRobot;
			
			if(Temp_oppnRobot == "robot")
				Temp_oppnRobot = "ambush";
			
			ADFactor = GetRobotADFactorData(Temp_oppnRobot);
			if(ADFactor != null)
			{
				string[] data = ADFactor.Split(new char[]{','});
				Globals.opponentAttackFactor = Convert.ToSingle(data[0], CultureInfo.InvariantCulture);
				Globals.opponentDefendFactor = Convert.ToSingle(data[1], CultureInfo.InvariantCulture);
			}
			
			if(Debug.isDebugBuild)
				Debug.Log("#####################  Globals.userRobot : " + Globals.userRobot);
			
			if(Debug.isDebugBuild)
				Debug.Log("#####################  Globals.opponentRobot : " + Globals.opponentRobot);
			
		}
		else
		{	
			if(Debug.isDebugBuild)
				Debug.Log("~~~~~~~~~~~~~~~~~~~~~ AsyncGlobals.currentItemData Invalid ");
		}
	}
	
	
	/// <summary>
	/// Returns fields 5 and 6 of the robot's APS string joined by a comma, or null when GetRobotAPS
	/// finds nothing. Example: "x,a,p,s,r,1.2,0.8" gives "1.2,0.8". The name is lower-cased first,
	/// so a null name throws.
	/// </summary>
	public static string GetRobotADFactorData(string robot)
	{
		robot = robot.ToLower();
		string apsData = null;
		
		string val = AsyncGlobals.GetRobotAPS(robot, false);
		if(val != null)
		{
			string[] arrAPS = val.Split(new char[]{','});
			apsData = arrAPS[5] + "," + arrAPS[6];
		}
		return apsData;
		
	}
	#endregion
	
	/// <summary>
	/// Looks up a line in UpdatedDefaultProfile.txt, loaded from the menu asset bundle on first use
	/// and cached in UpdatedProfileText. It returns the text after the line's first comma. Lines
	/// starting with # and empty lines are skipped, the first matching line wins, and string.Empty
	/// is returned when nothing matches.
	/// </summary>
	public string GetDefaultProfileItemLine(string item)
	{
		if(UpdatedProfileText == null)
		{
			UpdatedProfileText = AssetBundles.LoadResource("ConfigData/UpdatedDefaultProfile.txt",AssetBundles.abMenuPrefabs, typeof(TextAsset)) as TextAsset;
		}
		
		string[] skuAndPrices = UpdatedProfileText.text.Split(new char[]{'\n'});		
		
		string lowerString = string.Empty;
		
		foreach(string sku in skuAndPrices)
		{
			if(!sku.StartsWith("#") && sku != string.Empty)
			{
				// StartsWith is a prefix test, so item "robot" also matches a line beginning
				// "robots,". The order of lines in the file decides which one wins.
				if(sku.StartsWith(item))
				{
					// With no comma, IndexOf gives -1, so Substring(0) returns the whole line.
					return sku.Substring(sku.IndexOf(",") + 1);
				}
				else	//GIVE INSENSITIVE CHECK A SECOND CHANCE
				{     	//AFTER THE NORMAL CHECK
					// Only the line is lower-cased, not item, so this second check helps only when
					// item is already lower case. For example, "robot" matches "Robot,ambush" and
					// returns "ambush".
					lowerString = sku.ToLower();
					if(lowerString.StartsWith(item))
					{
						return sku.Substring(sku.IndexOf(",") + 1);
					}
				}
			}
		}
		
		if(Debug.isDebugBuild)
			Debug.Log("PROFILE entry not found : " + item);
		
		return string.Empty;
	}
	
	#region VS POPUP

    /// <summary>
    /// Switches the tutorial popup from the versus group to the upgrade group. It opens the upgrade
    /// view only for a stock robot; for a custom robot (position 4 equal to "1"), nothing opens.
    /// </summary>
    private void VS_UpgradeRobotPressed(IUIObject obj)
	{
		FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_VS, false);
		FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_US, true);
		
		if(userRobotData != null)
		{
			bool bIscustomUserRobot = (userRobotData[4] == "1" ?"true" : "false") == "true" ? true : false;
			if(!bIscustomUserRobot)
			{
				string userRobot = userRobotData[3].ToLower();
				
				string robotData = AsyncGlobals.GetRobotAPS(userRobot, false);
				string[] arrrobotData = robotData.Split(new char[]{','});
				
				// APS is built from fields 1 to 4 of the robot's APS string. Fields 5 and 6 are
				// the attack and defend factors read by GetRobotADFactorData.
				APS aps =  new APS(arrrobotData[1] + "," + arrrobotData[2] + "," + arrrobotData[3] + "," + arrrobotData[4]);
				
				UpgradeRobotController.Show(aps,userRobot,userRobot,false);
			}
		}
	}
	
	private void VS_EquipBuffPressed(IUIObject obj)
	{
		FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_VS, false);
		FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_ES, true);
		EquipBuffController.Show(null);
	}
	
	/// <summary>
	/// Redraws the versus panel's buff group through AsyncGlobals.DisplayBuffsSelected once a buff
	/// is equipped.
	/// </summary>
	void OnBuffEquipped(int[] buffs)
	{
		if(m_trans_vsloading_panel != null)
		{
			Transform buffsGrp = Utility.FindTransform(m_trans_vsloading_panel,"buffs");
			
			Debug.Log("---------------- buffsGrp " + buffsGrp.active);
			
			AsyncGlobals.DisplayBuffsSelected(buffsGrp);
		}
	}
	
	/// <summary>
	/// Undoes the tutorial switch made by VS_EquipBuffPressed, showing the versus group again.
	/// </summary>
	void OnEquipBuffClosed()
	{
		FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_VS, true);
		FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_ES, false);
	}
	
	/// <summary>
	/// Begins a fight by showing the wait screen and spending one energy with SetUserEnergy(-1).
	/// Repeat presses are ignored while bFightPressed is set. The fight itself starts when
	/// OnUserProfileUpdateSuccess runs with the flag set; OnUserProfileUpdateFail closes the wait
	/// screen instead.
	/// </summary>
	private void Fight(IUIObject obj)
    {
		if(bFightPressed)
			return;
		
		FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_VS_FIGHT, false);
		
		bFightPressed = true;
		
		Common_Loading.GetInstance().ShowLoadingScreen(true, Globals.GetLocalizedText("please_wait_text")+"...", 0.0f);
		
		PlayblazerManager.GetInstance().SetUserEnergy(-1);
	}
	
	/// <summary>
	/// Closes the wait screen, swaps the versus image for the loading indicator and hides the three
	/// popup buttons. Nothing on the popup can then be pressed again before the state changes.
	/// </summary>
	void StartFight()
	{
		Common_Loading.GetInstance().ForceClose();
		
		Transform grt_trans = AsyncUtility.FindTransform(m_trans_vsloading_panel,"grtf_image");
		Transform loading_trans = AsyncUtility.FindTransform(m_trans_vsloading_panel ,"loading");
		
		grt_trans.gameObject.SetActiveRecursively(false);
		loading_trans.gameObject.SetActiveRecursively(true);
		
		m_obj_fight_button.gameObject.SetActiveRecursively(false);
		m_obj_equip_buff_button.gameObject.SetActiveRecursively(false);
		m_obj_upgrade_robot_button.gameObject.SetActiveRecursively(false);
		
		// Same value as LoadingTypes.NONE. Once it is cleared, a later InitIngameParam resets the
		// challenge score and arena.
		m_curr_loading_type = "NONE";

		FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_VS, false);
		
		LoadIngame();
    }
	
	/// <summary>
	/// ResetResult runs first. InitIngameParam is called only when a robot name or robot data is
	/// still null, so values prepared earlier are kept. The chosen arena is copied to
	/// AsyncGlobals.challengeArena before the state moves from ASYNC_VS_LOADING to INGAME.
	/// </summary>
	void LoadIngame()
	{
		ResetResult();
		
		if(Globals.userRobot == null || Globals.opponentRobot == null 
			|| AsyncGlobals.userRobotData == null || AsyncGlobals.opponentRobotData == null)
			InitIngameParam();
		
		Globals.gGameMode	= eGameMode.AsyncMultiplayer;
		AsyncGlobals.fightStatus = FIGHT_STATUS.INVALID;
		AsyncGlobals.challengeScore = 0;
		AsyncGlobals.challengeArena = Globals.arena;
		AsyncGlobals.buffs_used_during_challenge = null;
		
		AsyncGlobals.NavigateFromTo(AsyncStates.ASYNC_VS_LOADING, AsyncStates.INGAME);
	}
	
	#endregion
	
	/// <summary>
	/// Returns the index of the user's non-deleted challenge in that mode, or -1 when there is
	/// none.
	/// </summary>
	public int GetNonDeletedChallengeIndexForUser(string a_userID, string a_mode)
	{
		int index = -1;
		
		PB_Challenge challenge = PlayblazerManager.GetNonDeletedChallenge(a_userID,a_mode);
		if(challenge != null)
		{
			index = challenge.index;
		}
		
		return index;
	}
	
	/// <summary>
	/// Queues a picture request only while the screen is active and the path is non-empty; while
	/// the screen is inactive, the request is dropped. RequestProfileImage is scheduled through
	/// Invoke with zero delay rather than called directly.
	/// </summary>
	void AddProfileImageRequest(string a_userID, string a_picPath)
	{
		if(a_picPath != null && a_picPath.Length > 0)
		{
			if(bIsActive)
			{
				if(ProfileUserIdHash != null)
					ProfileUserIdHash[lastProfileImageRequestIndex++] = new ProfileImageRequestData(a_userID,a_picPath);
				
				Invoke("RequestProfileImage",0);
			}
		}
		else if(Debug.isDebugBuild)
			Debug.LogError("PHS Empty Image path for Userid :" + a_userID);
	}

	void OnDeviceTokenRegistrationFailed(Hashtable a_data)
	{
	}
	
	void OnDeviceTokenUnregistrationFailed(Hashtable a_data)
	{
	}
	
	/// <summary>
	/// Stores the push-notification setting as 1 on registration and 0 on unregistration. The
	/// failure handlers leave it unchanged.
	/// </summary>
	void OnDeviceTokenRegistrationSuccess()
	{
        PlayerPrefs.SetInt("PushNotification" , 1);
	}
	
	void OnDeviceTokenUnregistrationSuccess()
	{
        PlayerPrefs.SetInt("PushNotification" , 0);
	}
	
	/// <summary>
	/// The log prints the previous regenTimer before it is replaced. The receipt time is stored
	/// with the new value so the countdown can be measured from realtimeSinceStartup, and then the
	/// user score is requested.
	/// </summary>
	void OnRegenTimerStartSuccess(float regenTimeFromServer)
    {
		if(Debug.isDebugBuild)
			Debug.Log("################ " + regenTimer);
		
		regenTimer = regenTimeFromServer;
		
		prevRegenTimeStamp = Time.realtimeSinceStartup;
		
		PlayblazerManager.GetInstance().GetUserProfileScore();
	}
	
	
	/// <summary>
	/// Setting the selected item's type to NONE makes InitIngameParam and both profile-completion
	/// handlers skip their challenge work until a new item is chosen. An analytics event records
	/// the challenge as incomplete.
	/// </summary>
	private void GotoHomeScreen(IUIObject obj)
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		
		char_Selection_Type = EChar_scection_screen_type.DEFAULT;
		
		AsyncGlobals.currentItemData.type = EScrollItemDataType.NONE;
		AsyncGlobals.bBackFromFight = false;
		ShowPanel(PanelNames.LEFT_PC_PANEL+","+ PanelNames.LEFT_HOME_PANEL+","+ PanelNames.RIGHT_STATUS_PANEL);
		HideMenuOptions(false);
		
		RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Challenge", "Ch_Incomplete", null, null, null);
	}

    /// <summary>
    /// Shows a rewarded video for the zone if one is available. Otherwise it explains in a popup
    /// and resets the menu options directly.
    /// </summary>
    void CheckAndShowAdColonyAd(string zoneId)
    {
        if (Debug.isDebugBuild)
            Debug.Log("#### Adcolony CheckAndShowAdColonyAd - IsAvailable :" + AdColony.IsV4VCAvailable(zoneId) + " Zone ID : " + zoneId);

        if (AdColony.IsV4VCAvailable(zoneId))
            AdColony.ShowV4VC(true, zoneId);
        else
        {
            PurchasePopUpController.Show(PurchasePopUpController.DisplayMode.WITH_OK_BUTTON, "Video is not available at current time. Please try after some time.", null, null);
            ResetMenuOptions();
        }
    }
    /// <summary>
    /// The currency name is lower-cased and matched by substring. "PowerCores" contains "powercore"
    /// and adds energy, and "Coins" adds wallet currency. Any other name, or a failed view, grants
    /// nothing, and ResetMenuOptions runs in every case.
    /// </summary>
    void OnAdColonyV4VCResult(bool success, string currencyName, int amount) 
    {
        if (Debug.isDebugBuild)
            Debug.Log("#### Adcolony video ad result : name:" + currencyName +" , amount:" + amount);

        if (success)
        {
            string currency = currencyName.ToLower();

            if (currency.Contains("powercore"))            
                PlayblazerManager.GetInstance().SetUserEnergy(amount);
            else if (currency.Contains("coins"))
                PlayblazerManager.GetInstance().CreditWalletCurrency(amount);
        }

        ResetMenuOptions();
    }
    void OnAdColonyVideoStarted()
    {
        if (Debug.isDebugBuild)
            Debug.Log("#### Adcolony video ad started");
    }
    /// <summary>
    /// Menu options are reset both here and in the result callback.
    /// </summary>
    void OnAdColonyVideoFinished()
    {
        if (Debug.isDebugBuild)
            Debug.Log("#### Adcolony video ad finished");

        ResetMenuOptions();
    }
    
}
