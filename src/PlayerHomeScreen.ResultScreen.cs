/*
 * Fills the fight-result panel and handles several home-screen callbacks. The result display takes
 * the two robots' customisation strings, preferring those stored with the challenge result, and
 * fills each side's name, level, stat bars, robot picture and profile icon. It then shows the
 * outcome, score, respect-point and coin figures for both sides. When the result is new, it
 * credits respect points and the win bonus once. The remaining handlers switch panels after list
 * loads, route login/logout and refill buttons, send unlock analytics, and fetch queued profile
 * images one request at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public partial class PlayerHomeScreen : BaseScreen, IScreen
{
	#region Result_screen-WON-LOST
	private void DisplayResultScreenUserAndOpponentData()
	{
	    // Both player slots and every result label are looked up under
	    // m_trans_L_fightresult_panel, so the panel must already hold children with these exact
	    // names.
	    Transform player_transform = AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"player1");
		InitIngameParam();
		
		// Robot strings from the globals are only a fallback; when the challenge carries a stored
		// result, both arrays are replaced below.
		if(userRobotData == null) {
			userRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization(AsyncGlobals.userRobotData);
		}
		
		if(oppnRobotData == null) {
			oppnRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization(AsyncGlobals.opponentRobotData);
		}
		
		PB_Challenge currentChallenge = PlayblazerManager.GetNonDeletedChallenge(AsyncGlobals.currentItemData.userID,AsyncGlobals.currentItemData.userMode);
	
		// The same null-and-flag test gates the whole outcome section further down; with no stored
		// result, only the player data is filled in.
		if ( (null != currentChallenge) && (true == currentChallenge.bIsResultPresent))
		{
			String userRobot =  CheckForEncoding(currentChallenge.challenge_result.user_robot);
			String opponentRobot  = CheckForEncoding(currentChallenge.challenge_result.oppn_robot);
			userRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization(userRobot);
			oppnRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization(opponentRobot);
		}
		
		
		{
			
			//user data
			bool bIsColossusRobot = userRobotData[4] == "1" ? true : false;
			APS userRobot;
			//Robot Info - hadle colossus
			if(!bIsColossusRobot)
			{
				// Regular robots take their stats from the shared robot table by type; colossus
				// robots parse their own trimmed stat string instead.
				userRobot = AsyncMainController.GetRobotInfo(userRobotData[3]).aps;
			}
			else
			{
				userRobot = new APS(userRobotData[2].Trim());								
			}
			
			// Summed stats serve as the robot's overall strength in the respect-point and coin
			// formulas below.
			int userPower = userRobot.armor + userRobot.power + userRobot.speed;
			
			//name
			AsyncUtility.FindTransform(player_transform,"name").GetComponent<SpriteText>().Text =  AsyncUtility.FormatName((PlayblazerManager.userProfile.first_name + " " + PlayblazerManager.userProfile.last_name));
			//level
			AsyncUtility.FindTransform(player_transform,"level_text").GetComponent<SpriteText>().Text =  PlayblazerManager.userProfile.level.ToString();
			//aps
			UIProgressBar progress_bar = AsyncUtility.FindTransform(player_transform,"armor").GetComponent<UIProgressBar>();
			// Each bar's fill is the stat over the per-stat maximum, so a stat at half of
			// APS.MAX_APS_INDIVIDUAL shows a half-full bar; the raw number goes in the label.
			progress_bar.Value = (float)(userRobot.armor) / (float)(APS.MAX_APS_INDIVIDUAL);
			progress_bar.Text =  userRobot.armor.ToString();
			progress_bar = AsyncUtility.FindTransform(player_transform,"power").GetComponent<UIProgressBar>();
			progress_bar.Value = (float)(userRobot.power) / (float)(APS.MAX_APS_INDIVIDUAL);
			progress_bar.Text =  userRobot.power.ToString();
			progress_bar = AsyncUtility.FindTransform(player_transform,"speed").GetComponent<UIProgressBar>();
			progress_bar.Value = (float)(userRobot.speed) / (float)(APS.MAX_APS_INDIVIDUAL);
			progress_bar.Text =  userRobot.speed.ToString();
			//picture
			Transform player_image_transform = AsyncUtility.FindTransform(player_transform,"player_image");
			Texture2D tex = null;
			// The upper-cased type builds the asset name, e.g. type "abc" looks for ABC_image.png.
			string strRobotType = userRobotData[3].ToUpper();
			if(!bIsColossusRobot)
			{
				// If no image exists for the type, the generic robot_image.png is used; colossus
				// robots always get the generic one.
				var _pixtexture = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/robot_images/"+strRobotType+"_image.png", AssetBundles.abMenuPrefabs);
				// Instantiate copies the loaded texture, so the copy shown here is a separate
				// object from the asset-bundle original.
				if(_pixtexture != null) { tex = (Texture2D)UnityEngine.Object.Instantiate(_pixtexture);}
				else { tex = (Texture2D)UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/robot_images/robot_image.png", AssetBundles.abMenuPrefabs));}
			}
			else
			{
				tex = (Texture2D)UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/robot_images/robot_image.png", AssetBundles.abMenuPrefabs));
			}
			
			player_image_transform.renderer.material.mainTextureScale = new Vector2(2.44f,1.729f);
			player_image_transform.renderer.material.SetTexture("_MainTex",tex);
			// The displayed copy is passed by ref with resultUserRobotImage so KeepRobotImage can
			// work with the field that holds the user's image.
			KeepRobotImage(ref resultUserRobotImage, tex);
	
			Transform profile_image_transform = AsyncUtility.FindTransform(player_transform,"icon");
			// Icon source priority: the profile's own picture, then an image cached by user id,
			// then the shared default icon.
			if(PlayblazerManager.userProfile.picture != null)
			{
				profile_image_transform.renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
				profile_image_transform.renderer.material.SetTexture("_MainTex",PlayblazerManager.userProfile.picture);
			}
			else if(AsyncGlobals.ProfileImagesHash.ContainsKey(PlayblazerManager.userProfile.userId))
			{
				profile_image_transform.renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
				profile_image_transform.renderer.material.SetTexture("_MainTex",(Texture2D)AsyncGlobals.ProfileImagesHash[PlayblazerManager.userProfile.userId]);
			}
			else
			{
				// The default icon is loaded on first need and kept in defaultProfileIcon, so both
				// player slots and later calls reuse one load; if loading fails, the icon is left
				// unchanged.
				if(defaultProfileIcon == null) {
					defaultProfileIcon = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/profile_icon.png", AssetBundles.abMenuPrefabs);
				}
				if(defaultProfileIcon != null) {
					profile_image_transform.renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
					profile_image_transform.renderer.material.SetTexture("_MainTex",defaultProfileIcon);
				}
			}
	
	
			//opponent data
			Transform opponent_transform = AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"player2");

			// The opponent side repeats the user steps, reading oppnRobotData and oppnProfile
			// instead.
			bool bOpponentColossusRobot = oppnRobotData[4] == "1" ? true : false;
			APS opponentRobot;
			//Robot Info - hadle colossus
			if(!bOpponentColossusRobot)
			{
				opponentRobot = AsyncMainController.GetRobotInfo(oppnRobotData[3]).aps;
			}
			else
			{
				opponentRobot = new APS(oppnRobotData[2].Trim());								
			}
			
			int opponentRobotPower = opponentRobot.armor + opponentRobot.power + opponentRobot.speed;
			
			//name
			AsyncUtility.FindTransform(opponent_transform,"name").GetComponent<SpriteText>().Text =  AsyncUtility.FormatName((PlayblazerManager.oppnProfile.first_name + " " + PlayblazerManager.oppnProfile.last_name));
			//level
			AsyncUtility.FindTransform(opponent_transform,"level_text").GetComponent<SpriteText>().Text =  PlayblazerManager.oppnProfile.level.ToString();
			//aps
			progress_bar = AsyncUtility.FindTransform(opponent_transform,"armor").GetComponent<UIProgressBar>();
			progress_bar.Value = (float)(opponentRobot.armor) / (float)(APS.MAX_APS_INDIVIDUAL);
			progress_bar.Text =  opponentRobot.armor.ToString();
			progress_bar = AsyncUtility.FindTransform(opponent_transform,"power").GetComponent<UIProgressBar>();
			progress_bar.Value = (float)(opponentRobot.power) / (float)(APS.MAX_APS_INDIVIDUAL);
			progress_bar.Text =  opponentRobot.power.ToString();
			progress_bar = AsyncUtility.FindTransform(opponent_transform,"speed").GetComponent<UIProgressBar>();	
			progress_bar.Value = (float)(opponentRobot.speed) / (float)(APS.MAX_APS_INDIVIDUAL);
			progress_bar.Text =  opponentRobot.speed.ToString();
			//picture
			player_image_transform = AsyncUtility.FindTransform(opponent_transform,"player_image");
			tex = null;
			 // strRobotType and tex are reused from the user side, so both are reset here before
			 // being filled for the opponent.
			 strRobotType = oppnRobotData[3].ToUpper();
			if(!bOpponentColossusRobot)
			{
				var _pixtexture = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/robot_images/"+strRobotType+"_image.png", AssetBundles.abMenuPrefabs);
				if(_pixtexture != null) { tex = (Texture2D)UnityEngine.Object.Instantiate(_pixtexture);}
				else { tex = (Texture2D)UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/robot_images/robot_image.png", AssetBundles.abMenuPrefabs));}
			}
			else
			{
				tex = (Texture2D)UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/robot_images/robot_image.png", AssetBundles.abMenuPrefabs));
			}
			
			player_image_transform.renderer.material.mainTextureScale = new Vector2(2.44f,1.729f);
			player_image_transform.renderer.material.SetTexture("_MainTex",tex);
			KeepRobotImage(ref resultOppnRobotImage, tex);
			profile_image_transform = AsyncUtility.FindTransform(opponent_transform,"icon");
			if(PlayblazerManager.oppnProfile.picture != null)
			{
				profile_image_transform.renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
				profile_image_transform.renderer.material.SetTexture("_MainTex",PlayblazerManager.oppnProfile.picture);
			}
			else if(AsyncGlobals.ProfileImagesHash.ContainsKey(PlayblazerManager.oppnProfile.userId))
			{
				profile_image_transform.renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
				profile_image_transform.renderer.material.SetTexture("_MainTex",(Texture2D)AsyncGlobals.ProfileImagesHash[PlayblazerManager.oppnProfile.userId]);
			}
			else
			{
				if(defaultProfileIcon == null) {
					defaultProfileIcon = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/profile_icon.png", AssetBundles.abMenuPrefabs);
				}
				if (defaultProfileIcon != null) {
					profile_image_transform.renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
					profile_image_transform.renderer.material.SetTexture("_MainTex",defaultProfileIcon);
				}
			}
			
			SpriteText user_score = AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"user_score_value").GetComponent<SpriteText>();
			SpriteText user_xp = AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"user_xp_value").GetComponent<SpriteText>();
			SpriteText opponent_score = AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"oppo_score_value").GetComponent<SpriteText>();
			SpriteText opponent_xp = AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"oppo_xp_value").GetComponent<SpriteText>();
			
			if(Debug.isDebugBuild)
				Debug.Log("here in LoadingTypes.RESULT.");
			
			// The next button is shown whether or not a stored result exists.
			m_obj_next_button.gameObject.SetActiveRecursively(true);
			
			Transform winImgTransform = AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"win_image");
			Transform lostImgTransform = AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"lost_image");
			// userWon stays false unless the result is "win"; for "tie" or any other string it is
			// still false when respect points are calculated.
			bool userWon = false, show_win_bonus = false, show_lost_bonus = false;
			if ((null != currentChallenge) && (true == currentChallenge.bIsResultPresent))
			{
				
				string strResult=string.Empty;
				// Only "win", "loss" and "tie" are handled; any other string leaves strResult
				// empty, both bonus flags false, and the xp labels, images and share button
				// untouched.
				if(currentChallenge.challenge_result.result == "win")
				{
					strResult = "YOU WON!";
					userWon = true;
					show_win_bonus = true;
					show_lost_bonus = false;
					// XP labels are fixed text (+10 for the winner, +4 for the loser) and are not
					// set at all for a tie.
					user_xp.Text = "+10";
					opponent_xp.Text = "+4";
					m_obj_fb_share_button.gameObject.SetActiveRecursively(true);
					m_obj_fb_share_button.controlIsEnabled = true;
					winImgTransform.gameObject.SetActiveRecursively(true);
					lostImgTransform.gameObject.SetActiveRecursively(false);
					user_score.Color = new Color(0.0f, 1.0f, 0.0f);	
					opponent_score.Color = new Color(1.0f,0.0f,0.0f);	
					FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_CHALLENGE_WIN);
				}
				else if(currentChallenge.challenge_result.result == "loss")
				{
					strResult = "YOU LOST!";
					userWon = false;
					show_win_bonus = false;
					show_lost_bonus = true;
					user_xp.Text = "+4";
					opponent_xp.Text ="+10";
					m_obj_fb_share_button.gameObject.SetActiveRecursively(false);
					winImgTransform.gameObject.SetActiveRecursively(false);
					lostImgTransform.gameObject.SetActiveRecursively(true);
					user_score.Color = new Color(1.0f, 0.0f, 0.0f);	
					opponent_score.Color = new Color(0.0f, 1.0f, 0.0f);	
					FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_CHALLENGE_LOST);
				}
				else if(currentChallenge.challenge_result.result == "tie")
				{
					// A tie sets both bonus flags, so each side gets its own level-based win bonus
					// below.
					show_win_bonus = true;
					show_lost_bonus = true;
					strResult = "MATCH TIED!";
					m_obj_fb_share_button.gameObject.SetActiveRecursively(false);
					winImgTransform.gameObject.SetActiveRecursively(false);
					lostImgTransform.gameObject.SetActiveRecursively(false);	
					user_score.Color = new Color(0.0f, 1.0f, 0.0f);
					opponent_score.Color = new Color(0.0f, 1.0f, 0.0f);				
				}
				
				// A score of zero or less reads as "Fight Lost"; otherwise it shows two decimals
				// and an "s", e.g. 12.3 becomes "12.30s".
				if(currentChallenge.challenge_result.yourScore <= 0)
					user_score.Text = "Fight Lost";
				else
					user_score.Text = currentChallenge.challenge_result.yourScore.ToString("0.00")+"s";
	
				if(currentChallenge.challenge_result.oppnScore <= 0)
					opponent_score.Text = "Fight Lost";
				else 
					opponent_score.Text= currentChallenge.challenge_result.oppnScore.ToString("0.00")+"s";
				
	
				// The respect-point tier comes from the gap between the two players' respect
				// points; both changes use the same tier and base of 50, with the strength order
				// and win flag swapped.
				ETier tierDiff = AsyncUtility.GetTierbyRespectPointDiff(currentChallenge.challenge_result.user_rp,currentChallenge.challenge_result.oppn_rp);
				int user_rp_change = AsyncUtility.CalculateRespectPoint(50, tierDiff, userPower , opponentRobotPower , userWon);
				// In a tie userWon is false, so the user's change is computed as a loss and the
				// opponent's as a win.
				int opp_rp_change = AsyncUtility.CalculateRespectPoint(50, tierDiff, opponentRobotPower, userPower  , !userWon);
	
	
	
				string user_result = user_rp_change.ToString();
				string opp_result = opp_rp_change.ToString();
				// Only positive changes get a "+"; -12 shows as "-12" and 0 as "0".
				if(user_rp_change > 0) user_result = "+" + user_result;
				if(opp_rp_change > 0) opp_result = "+" + opp_result;
				AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"user_trophy_value").GetComponent<SpriteText>().Text = user_result;
				AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"oppo_trophy_value").GetComponent<SpriteText>().Text = opp_result;
		
				// bNewResult is captured once, so the coin credit further down still sees it after
				// both flags are cleared here; the clearing keeps a redisplay from applying the
				// same points again.
				bool bNewResult = AsyncGlobals.bResultSendPending == true || bRemoveResultFromChallenge;
				if(bNewResult)
				{					
					PlayblazerManager.GetInstance().SetUserRespectPoints(user_rp_change);
					PlayblazerManager.GetInstance().SetOpponentRespectPoints(opp_rp_change);
					AsyncGlobals.bResultSendPending = false;
					bRemoveResultFromChallenge = false;
				}
				
				
				// Each side's coins come from its own score against the other side's robot
				// strength; the win bonus is added to these display totals.
				int user_coins = AsyncGlobals.CalculateVirtualCoinsAsyncMode(currentChallenge.challenge_result.yourScore,opponentRobotPower);
				int opp_coins = AsyncGlobals.CalculateVirtualCoinsAsyncMode(currentChallenge.challenge_result.oppnScore, userPower);
				
				
				int userWinBonusCoins = 0;
				
				// The wallet balance is read before any credit, so the analytics total below is
				// that balance plus user_coins.
				int currentCoins = PlayblazerManager.GetWalletSteelCoins();
				if(show_win_bonus)
				{
						userWinBonusCoins = VirtualCoins.GetWinBonus(currentChallenge.challenge_result.user_level);
						user_coins += userWinBonusCoins;
						// Showing the user's bonus hides the opponent's bonus group; the
						// lost-bonus branch hides the user's, so a tie hides both groups.
						AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"oppo_win_bonus").gameObject.SetActiveRecursively(false);
						AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"user_bonus_value").GetComponent<SpriteText>().Text = "+" + userWinBonusCoins.ToString();
				}
		
			
				if(bNewResult)
				{
					// Only the win bonus is credited to the wallet, not user_coins; with
					// show_win_bonus false this credits 0.
					PlayblazerManager.GetInstance().CreditWalletCurrency(userWinBonusCoins);
					MissionsController.SetMissionProgress(MISSION.SHOWBOAT,userWinBonusCoins);
				}
				
				// oppWinBonusCoins keeps the user's bonus unless show_lost_bonus is set, so after
				// a win the log below prints the user's bonus.
				int oppWinBonusCoins = userWinBonusCoins;
				
				if(show_lost_bonus)
				{
						oppWinBonusCoins = VirtualCoins.GetWinBonus(currentChallenge.challenge_result.oppn_level);
						opp_coins += oppWinBonusCoins;
						AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"user_win_bonus").gameObject.SetActiveRecursively(false);
						AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"oppo_bonus_value").GetComponent<SpriteText>().Text = "+" + oppWinBonusCoins.ToString();
				}
				if(Debug.isDebugBuild)Debug.Log("WINBONUS "+ oppWinBonusCoins);
				
				
				AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"user_coin_value").GetComponent<SpriteText>().Text = user_coins.ToString();
				AsyncUtility.FindTransform(m_trans_L_fightresult_panel,"oppo_coin_value").GetComponent<SpriteText>().Text = opp_coins.ToString();
				
	
				
				// Async Mode - Phase 2 Analytics
				if(strResult.ToLower().Contains("won"))
				{
					RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Challenge_Result","Won_"+currentChallenge.challenge_result.yourScore.ToString("0.00"),"1",""+user_coins,""+(user_coins+currentCoins));
				}
				else if(strResult.ToLower().Contains("lost"))
				{
					RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Challenge_Result","Lost_"+currentChallenge.challenge_result.yourScore.ToString("0.00"),"1",""+user_coins,""+(user_coins+currentCoins));
				}
				
				
				
				
				if(currentChallenge.challenge_result.buff_used != null)
				{
					// buff_used is a comma list of integer ids; "2,5" loads buff_2.png, buff_5.png
					// and leaves the third slot as buff_blank.png.
					string[] buffArray = currentChallenge.challenge_result.buff_used.Split(new char[]{','});
					if(buffArray != null)
					{
						string[] assetNames = {"buff_blank.png","buff_blank.png","buff_blank.png"};
						for(int i = 0 ; i < buffArray.Length ; i++)
						{
							// Convert.ToInt32 tolerates surrounding spaces, so " 5" also gives
							// buff_5.png.
							assetNames[i] = string.Format("buff_{0}.png", Convert.ToInt32(buffArray[i]));
						}
						Texture2D[] texturesToShow = new Texture2D[3];
						texturesToShow[ 0 ] = (Texture2D) AssetBundles.LoadResource("AsyncMultiplayer/ddaRes/"+assetNames[0],AssetBundles.abMenuPrefabs,typeof(Texture2D));
						texturesToShow[ 1 ] = (Texture2D) AssetBundles.LoadResource("AsyncMultiplayer/ddaRes/"+assetNames[1],AssetBundles.abMenuPrefabs,typeof(Texture2D));
						texturesToShow[ 2 ] = (Texture2D) AssetBundles.LoadResource("AsyncMultiplayer/ddaRes/"+assetNames[2],AssetBundles.abMenuPrefabs,typeof(Texture2D));
						
						// The three textures, blanks included, appear in a drop-down that stays up
						// for 3 seconds.
						DropDownAnimation.ShowAnim("Boosts used by your opponent!",
													texturesToShow,3.0f);
					}
				}	
			}
		}
	}
	#endregion
	#region random
	/// <summary>
	/// Success callback for the random-user fetch; it switches the screen to the challenge-creation
	/// panels with the random-player filter.
	/// </summary>
	public void OnRandomUsersLoadSuccess()
	{
		if(Debug.isDebugBuild) Debug.Log("Random User list Loaded Successfully");
		playerFilter = EPlayerFilter.RANDOM_PLAYERS;
		// facebookLogin compares m_strCurrentPanel against these same comma-joined strings, so
		// they must stay identical; the login panel is listed and then hidden straight after.
		ShowPanel("player_character_panel,create_challenge_left_panel,create_challenge_right_panel,fb_login_right_panel");
		HidePanel("fb_login_right_panel");
		InitCreateGameRandomScrollList();
		AsyncUtility.FindTransform(m_trans_R_create_challenge_panel,"challenge_friend_header").GetComponent<SpriteText>().Text = "Create Challenge:";
		
		Common_Loading.GetInstance().ShowLoadingScreen(false,null,0.0f);
		
		List<PB_Profile> _randomUsers = PlayblazerManager.randomUsers.random;
		// The send-challenge tutorial shows only when at least one random user came back;
		// otherwise that event is marked not visible.
		if(_randomUsers != null && _randomUsers.Count > 0)
		{
			FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_CS_SEND_CHALLENGE);
		}
		else
		{
			FTUE_POPUP.SetEventVisible(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_CS_SEND_CHALLENGE, false);
		}
	}
	
	/// <summary>
	/// Failure only closes the loading screen, so the current panel stays as it was.
	/// </summary>
	public void OnRandomUsersLoadFail(Hashtable data)
	{
		Common_Loading.GetInstance().ShowLoadingScreen(false,null,0.0f);
		if(Debug.isDebugBuild) Debug.Log("Random User list Load Failed");
	}
	#endregion
	
	#region leaderboard
	/// <summary>
	/// The loading screen closes before the panels switch and the list is built.
	/// </summary>
	public void OnleaderBoardLoadSuccess()
	{
		if(Debug.isDebugBuild) Debug.Log("Leaderboard Loaded Successfully");
		
		Common_Loading.GetInstance().ShowLoadingScreen(false,null,0.0f);
		ShowPanel("player_character_panel,leaderboard_left_panel,leaderboard_right_panel,fb_login_right_panel");
		InitLeaderboardScrollList();
		
		FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_LEADERBOARD);
	}
	
	public void OnleaderBoardLoadFail(Hashtable data)
	{
		if(Debug.isDebugBuild) Debug.Log("Leaderboard Load Failed");
		Common_Loading.GetInstance().ShowLoadingScreen(false,null,0.0f);
		// The popup's OK goes through GoToPlayerHomeScreen, returning the user to the home screen.
		m_objPopupController.GetInstance().ShowPopUpMessage(NotifyPopUp.NOTIFY_OK,
															"LEADERBOARD FETCHING ERROR",
															"Unable to fetch leaderboard data from the server. Try again later.",
															new EZValueChangedDelegate(GoToPlayerHomeScreen));
	}
	#endregion
	
	#region FB_LOGIN/LOGOUT
	/// <summary>
	/// Guest accounts are flagged for migration; logged-in accounts instead have all missions
	/// reset. Both paths then clear async data and log out behind a loading screen.
	/// </summary>
	public void facebookLogout(IUIObject obj)
	{
		if(Debug.isDebugBuild) Debug.Log("PHS facebookLogout");
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		if(PlayblazerManager.GetLoginState() == PlayblazerLogin.GUEST_LOGIN)
		{
			PlayblazerManager.NeedMigration();
		}
		else
		{
			MissionsController.ResetAllMissions();
		}
		AsyncGlobals.ClearAsyncData();
		PlayblazerManager.GetInstance().SetUserLogout();
		Common_Loading.GetInstance().ShowLoadingScreen(true, "Logging Out...", 0.0f);
	}
	
	public void facebookLogin(IUIObject obj)
	{
		if(Debug.isDebugBuild) Debug.Log("PHS facebookLogin");
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		// The login analytics label depends on which panel set is open: leaderboard, gifting or
		// friends; other panels send nothing.
		if(m_strCurrentPanel == "player_character_panel,leaderboard_left_panel,leaderboard_right_panel,fb_login_right_panel")
		{
			RalletecMobileAnalyticsManager.getInstance().SendEvent("Leaderboards_login","Login_Pressed",null,null,null);
		}
		else if(m_strCurrentPanel == "player_character_panel,send_gifts_left_panel,send_gifts_right_panel,fb_login_right_panel")
		{
			RalletecMobileAnalyticsManager.getInstance().SendEvent("Gifting_login","Login_Pressed",null,null,null);
		}
		else if(m_strCurrentPanel == "player_character_panel,create_challenge_left_panel,create_challenge_right_panel,fb_login_right_panel")
		{
			RalletecMobileAnalyticsManager.getInstance().SendEvent("Friends_login","Login_Pressed",null,null,null);
		}
		
		// Login runs the logout sequence and always flags migration, whatever the current login
		// state.
		AsyncGlobals.ClearAsyncData();
		PlayblazerManager.NeedMigration();
		PlayblazerManager.GetInstance().SetUserLogout();
		Common_Loading.GetInstance().ShowLoadingScreen(true, "Logging Out...", 0.0f);
	}

	/// <summary>
	/// Called once logout completes; the welcome scene starts loading before the loading overlay is
	/// force-closed.
	/// </summary>
	void FBLoggedOut()
	{
		RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Settings","FB_Logout",null,null,null);
		if(Debug.isDebugBuild)
			Debug.Log("PHS FBLoggedOut WelcomeScreen");
		Application.LoadLevelAsync("WelcomeScreen");
		Common_Loading.GetInstance().ForceClose();
	}
	
	#endregion
	
	#region INSTANT_REFILL_POPUP_BUTTONS
	
	/// <summary>
	/// Buttons are told apart by GameObject name, so each of the four must have a distinct name; an
	/// unmatched name only plays the click.
	/// </summary>
	public void HandleInstantRefillPopup(IUIObject obj)
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		if(obj.name == m_obj_instant_refill_button.name)
		{
			InAppEventListener.GetInstance().BuyInAppProduct("powercore_pack_6");
		}
		else if(obj.name == m_obj_ask_friends_button.name)
		{
			// Asking friends needs a non-guest login; guests get a message instead of the request
			// dialog.
			if(PlayblazerManager.GetUserLogin() == PlayblazerLogin.GUEST_LOGIN)
			{
				PurchasePopUpController.Show(PurchasePopUpController.DisplayMode.WITH_OK_BUTTON,	"Login with Facebook to use this feature.",null,null);
			}
			else
			{
				PlayblazerManager.GetInstance().ShowGiftRequestDialog();
				RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Lowenergy","Ask_Friend",null,null,null);
			}
		}
		else if(obj.name == m_obj_free_coins_button.name)
		{
			if(Debug.isDebugBuild) Debug.Log("##### CheckAndShowAdColonyAd #####");
			RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Instant_Refill_Popup","Free_Coins",null,null,null);
			// Free coins and free powercores use the same ad call with different zone ids from
			// AsyncGlobals.
			CheckAndShowAdColonyAd(AsyncGlobals.COINS_ZONE_ID);
		}
		else if(obj.name == m_obj_free_powercores_button.name)
		{
			RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Instant_Refill_Popup","Free_Powercores",null,null,null);
			CheckAndShowAdColonyAd(AsyncGlobals.POWERCORES_ZONE_ID);
		}
	}
	#endregion

	#region Achivements
	//////// Static Utility Fucntions for Achivements /////////
	public static void SendDataToRalletecAnalytics(int bodyPart)
	{
		// 64 sends its own fixed label instead of the name GetPartNameForAnalytics would give it.
		if(bodyPart == 64)
		{
			RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Robot_Unlock","NoisyboyGold",null,null,null);
		}
		else
		{
			RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Robot_Unlock",GetPartNameForAnalytics(bodyPart),null,null,null);
		}
	}
	
	/// <summary>
	/// Maps a part value to its analytics label; 2, 4, 8, 16, 32 and 64 are the values handled, and
	/// any other value returns an empty string.
	/// </summary>
	public static string GetPartNameForAnalytics(int bodyPart)
	{
		String strRetRobotName=string.Empty;
		switch(bodyPart)
		{
			case 64:
				strRetRobotName = "Noisyboy_Head_Unlocked";
			break;
			case 16:
				strRetRobotName = "Noisyboy_LeftHand_Unlocked";
			break;
			case 8:
				strRetRobotName = "Noisyboy_RightHand_Unlocked";
			break;
			case 32:
				strRetRobotName = "Noisyboy_Chest_Unlocked";
			break;
			case 4:
				strRetRobotName = "Noisyboy_LeftLeg_Unlocked";
			break;
			case 2:
				strRetRobotName = "Noisyboy_RightLeg_Unlocked";
			break;
		}
		return strRetRobotName;
	}

	
	
	/// <summary>
	/// Routes through the main controller, which passes null, instead of calling this screen's
	/// DisplayAchievementScreen directly.
	/// </summary>
	public void UnlockButtonPressed(IUIObject obj)
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		m_objMainControllerHandle.DisplayAchievementScreen(null);
	}
	
	public void DisplayAchievementScreen()
	{
		if(Debug.isDebugBuild) Debug.Log("~~~~~~~~~~~~~~~ DisplayAchievementScreen()");
		// The scroll menu's parent and the add button are hidden together, only when the scroll
		// menu exists; HideAchievementScreen restores both under the same check.
		if(m_obj_scroll_menu != null) {
			m_obj_scroll_menu.transform.parent.gameObject.SetActiveRecursively(false);
			m_obj_add_button.gameObject.SetActiveRecursively(false);
		}
		//Hide settings for achievement screen
		m_objMainControllerHandle.HideSettings();
		
		ShowPanel("achievement_panel");
		// The 3D robot created here is destroyed in HideAchievementScreen, so every display needs
		// a matching hide.
		AchievementsController.CreateRobot3D();
		RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Home","Free_Robot",null,null,null);
	}
	
	public void HideAchievementScreen()
	{
		AchievementsController.DestroyRobot3D();
		m_objMainControllerHandle.DisplaySettingsAdvAndBack();
		if(m_obj_scroll_menu != null) {
			m_obj_scroll_menu.transform.parent.gameObject.SetActiveRecursively(true);
			m_obj_add_button.gameObject.SetActiveRecursively(true);
		}
	}
	
	#endregion
	
	#region misc
	/// <summary>
	/// True when the user's hp is at least the cost: hp 5 with cost 5 is enough, cost 6 is not.
	/// </summary>
	bool CheckForEnergyAvailable(int _quantity)
	{
		if(PlayblazerManager.userProfile.hp < _quantity)
		{
			return false;
		}
		return true;
	}
	#endregion

	#region profileimage_business_logic_
	/// <summary>
	/// Starts at most one image download at a time; bProfileImageRequestPending blocks new requests
	/// until the success or failure callback clears it.
	/// </summary>
	void RequestProfileImage()
	{
		if(bProfileImageRequestPending)
			return;
		
		if(ProfileUserIdHash != null)
		{
			// Only the first entry is acted on, and each path leaves the loop right after, so the
			// table is not enumerated after it changes.
			foreach(DictionaryEntry kvp in ProfileUserIdHash)
			{
				string userId = ((ProfileImageRequestData)kvp.Value).UserId;
				if(AsyncGlobals.ProfileImagesHash.ContainsKey(userId))
				{
					Texture2D tex = (Texture2D)AsyncGlobals.ProfileImagesHash[userId];
					// A cached non-null image drops the entry and reschedules by method name
					// through Invoke, so renaming this method breaks the chain; a cached null
					// still triggers a download.
					if(tex != null)
					{
						ProfileUserIdHash.Remove(kvp.Key);
						Invoke("RequestProfileImage", 0.0f);
						return;
					}
				}
				ProfileImageRequestData data = (ProfileImageRequestData)ProfileUserIdHash[kvp.Key];
				bProfileImageRequestPending = true;
				// The table key is the list index, passed back in the request so the callbacks can
				// find the entry.
				pic_request = new PB_PicRequest((int)kvp.Key, data.PicPath, ProfileImageRequestSuccess, ProfileImageRequestFail);
				break;
			}
		}
	}
	
	void ProfileImageRequestSuccess(PB_PicRequest _request, Texture2D _tex)
	{
		// Responses whose entry is gone are ignored and leave the pending flag as it is.
		if(ProfileUserIdHash == null || !ProfileUserIdHash.ContainsKey(_request.listIndex)) {
			return;
		}
		
		// Images under 30 pixels in both width and height count as none: 20x20 is cached as null,
		// 20x40 is kept.
		if(_tex.width < 30 && _tex.height < 30)
		{
			_tex = null;
		}
		ProfileImageRequestData  data = (ProfileImageRequestData)ProfileUserIdHash[_request.listIndex];
		string profileKey = data.UserId;
		// The result is cached by user id even when null, and the UI is updated only for a real
		// texture.
		AsyncGlobals.ProfileImagesHash[profileKey] = _tex;
		ProfileUserIdHash.Remove(_request.listIndex);
		
		if(_tex != null) {
			UpdateTheProfileImageForUser(profileKey);
		}
		bProfileImageRequestPending = false;
		// The next download starts only while entries remain and the home screen is active.
		if(ProfileUserIdHash.Count > 0 && PlayerHomeScreen.bIsActive == true)
		{
			Invoke("RequestProfileImage", 0.0f);
		}
	}
	
	/// <summary>
	/// A failed entry is dropped and not retried; the queue then moves on like a success does.
	/// </summary>
	void ProfileImageRequestFail(PB_PicRequest _request)
	{
		bProfileImageRequestPending = false;
		ProfileUserIdHash.Remove(_request.listIndex);
		if(ProfileUserIdHash.Count > 0 && PlayerHomeScreen.bIsActive == true)
		{
			Invoke("RequestProfileImage", 0.0f);
		}
	}
	#endregion
}
