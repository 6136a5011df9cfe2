/*
 * Drives the sound toggles and the async-challenge VS loading and fight-result flow of the home
 * screen. The string m_curr_loading_type is the shared state that ties the methods together.
 * ShowResultScreen sets it to "Result". HideResultScreen acts only in that state, then resets it
 * and either opens robot selection or goes back to the VS loading screen.
 * DisplayLoadingScreenUserAndOpponentData fills the player and opponent columns from decoded robot
 * data and profiles, then sets up either the pre-fight "Loading" view or the post-fight view that
 * credits coins. SendOrReplyToChallenge submits the stored score and clears the pending flag and
 * buff list.
 */
using UnityEngine;
using System;
using System.Globalization;

public partial class PlayerHomeScreen : BaseScreen,IScreen
{
	#region UI ELEMENTS
	
	#region public functions
	/// <summary>
	/// Each press flips the button's value and saves the new music volume under "MusicVolume": 0.75
	/// when on, 0.001 when off.
	/// </summary>
	public void SoundButtonPressed(IUIObject obj)
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		m_obj_sound_status_button.Value = !m_obj_sound_status_button.Value;
		if(!m_obj_sound_status_button.Value)
		{
			Globals.gMusicVol=0.001f;
			PlayerPrefs.SetFloat("MusicVolume", Globals.gMusicVol);
		}
		else
		{
			Globals.gMusicVol=0.75f;
			PlayerPrefs.SetFloat("MusicVolume", Globals.gMusicVol);
		}
	}
	/// <summary>
	/// Same toggle pattern as SoundButtonPressed, but for sound effects, saved under "SFXVolume"
	/// with the same 0.75 and 0.001 values.
	/// </summary>
	public void SFXButtonPressed(IUIObject obj)
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		m_obj_sfx_status_button.Value = !m_obj_sfx_status_button.Value;
		if(!m_obj_sfx_status_button.Value)
		{
			Globals.gSFXVol=0.001f;
			PlayerPrefs.SetFloat("SFXVolume", Globals.gSFXVol);
		}
		else
		{
			Globals.gSFXVol=0.75f;
			PlayerPrefs.SetFloat("SFXVolume", Globals.gSFXVol);
		}
	}
	public void HideResultScreen(IUIObject obj)
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		// Any other loading type makes the press do nothing beyond the click sound. Resetting to
		// "NONE" right away means a second press is ignored until ShowResultScreen sets "Result"
		// again.
		if(m_curr_loading_type.Equals("Result"))
		{
			m_curr_loading_type = "NONE";
			if(Debug.isDebugBuild)
				Debug.Log("TEST_CHALLENGE LOADING from RESULT");
			Common_Loading.GetInstance().ShowLoadingScreen(false);
			m_trans_L_fightresult_panel.gameObject.SetActiveRecursively(false);
			// When the intermediate robot selection is wanted, the "mp_result" ad placements are
			// requested and the selection panels open restricted to selection only. Otherwise the
			// VS loading screen is shown again.
			if(bShowIntermediatedRobotSelection)
			{
				PlayHaven.PlayHavenManager.instance.ContentRequest("mp_result");
				AsyncGlobals.ShowChartboostAdd("mp_result");
				if(Debug.isDebugBuild)
					Debug.Log("TESTTEST From Hide loading Screen");
				char_Selection_Type = EChar_scection_screen_type.RESRTICT_TO_SEL_ONLY;
				ShowPanel("player_character_panel,home_panel,character_selection_right_panel");
			}
			else
			{
				ShowVSLoadingScreen();
			}
			
			// The three result-screen tutorial popups are closed on both branches, so none stays
			// over the next screen.
			FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_RS_COINS_COLLECTED, false);
			FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_RS_RP_COLLECTED, false);
			FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_RS_CURRENT_PROGRESS, false);
		}
	}
	public void HideLoadingScreen(IUIObject obj)
	{
		m_curr_loading_type = "NONE";
		// ChangeAddMobStatus runs only if the panel was active before this call. The panel is
		// deactivated afterwards either way.
		if(m_trans_vsloading_panel != null && m_trans_vsloading_panel.gameObject.active)
		{
			ChangeAddMobStatus();
		}
		m_trans_vsloading_panel.gameObject.SetActiveRecursively(false);
	}
	
	
	public void HideFightEndPanel(IUIObject obj)
	{
	}
	
	


	void SendOrReplyToChallenge()
	{//its called here because validation was sent before
		if(Debug.isDebugBuild)
			Debug.Log("############## SendOrReplyToChallenge "+AsyncGlobals.challengeScore.ToString("F2"));
		
		if(Debug.isDebugBuild)
			Debug.Log("Sending Challenge : SendOrReplyToChallenge start");
		// -1 means no open challenge exists against this user and mode, so SendChallenge starts a
		// new one.
		int iChallengeIndex = -1;
		PB_Challenge objChallenge = PlayblazerManager.GetNonDeletedChallenge(AsyncGlobals.currentItemData.GetUserID(), AsyncGlobals.currentItemData.GetUserMode());
		if(objChallenge != null)
			iChallengeIndex = objChallenge.index;
		// The found index is stored on the item before the deleted recheck below. The stored value
		// can therefore stay set even when -1 is what gets sent.
		AsyncGlobals.currentItemData.ChallengeIndex = iChallengeIndex;
		if(iChallengeIndex != -1)
		{//stop live opponent
			// A second lookup reads the userID and userMode fields directly. If that challenge is
			// flagged deleted, -1 is sent instead of replying to it.
			PB_Challenge objChallenge1 = PlayblazerManager.GetNonDeletedChallenge(AsyncGlobals.currentItemData.userID, AsyncGlobals.currentItemData.userMode);
			if(objChallenge1 != null && objChallenge1.bDeleted)
			   iChallengeIndex = -1;
		}
		
		//this will send the attack and user robot score.
		PlayblazerManager.GetInstance().SendChallenge(AsyncGlobals.challengeScore.ToString("F2", CultureInfo.InvariantCulture), iChallengeIndex, AsyncGlobals.challengeArena, AsyncGlobals.buffs_used_during_challenge, -1);
		// Clearing the pending flag and the buff list after sending keeps the same buffs from
		// being attached to a later challenge.
		bSendingChallengePending = false;
		AsyncGlobals.buffs_used_during_challenge = null;
	}
	
	public void ShowResultScreen()
	{//called from modifyprofile after challenge is compete, assume you won from new gotochallengecomplete screen
		if(Debug.isDebugBuild)
			Debug.Log("TEST_CHALLENGE SHOW RESULT");
		
		HidePanel("fight_panel");
		HidePanel("vsloading_panel");
		
		// Setting "Result" is what lets HideResultScreen act on the next close press.
		m_curr_loading_type = "Result";
		ShowPanel("fight_result_panel");
		
		// When the ground_result_panel is showed the common loading
		// should be hide - to avoid a "loading stack" and a message
		// overlay of this view - for example: the result.
		// This will hide all loading messages.
		Common_Loading.GetInstance().ShowLoadingScreen(false); //hides "loading..." message if still showing
	}
	
	
	public void DisplayLoadingScreenUserAndOpponentData()
	{
		//get the registered user objects
		Transform playerObj = AsyncUtility.FindTransform(m_trans_vsloading_panel, "player1");
		
		InitIngameParam();
		transGetReadyToFight = AsyncUtility.FindTransform(m_trans_vsloading_panel,"grtf_image");
		if(Debug.isDebugBuild)
			Debug.Log("After InitIngamaeParam DisplayLoadingScreenUserAndOpponentData");
		
		// For every loading type except "SendChallenge", the loading label is shown as plain white
		// text with its glow turned off.
		if(m_curr_loading_type != "SendChallenge")
		{
			Transform loadingText = AsyncUtility.FindTransform(m_trans_vsloading_panel,"loading");
			loadingText.GetComponent<SpriteText>().color = Color.white;
			loadingText.GetComponent<GlowingButton>().enable = false;
		}
		
		// The decoded arrays are cached and decoded only while null, so later calls reuse the
		// first result. Index 2 holds the stats string, 3 the robot name and 4 the flag, where "1"
		// marks a constant robot.
		if(userRobotData == null)
			userRobotData =OpponentAvtarController.GetStringDecodedRobotCustomization(AsyncGlobals.userRobotData);
		if(oppnRobotData == null)
			oppnRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization(AsyncGlobals.opponentRobotData);
		
		//Change APS stats here
		bool bUserRobotIsConstant = userRobotData[4] == "1" ? true : false;
		APS user_aps = null;
		if(!bUserRobotIsConstant)
		{
			// Added condition to check at time of result score is > 0 or not
			// than we need to pass oppn's aps
			if(AsyncGlobals.fAsyncOpponentScore > 0)
			{
				user_aps = new APS(userRobotData[2].Trim());
			}
			else
			{
				
				//due to matching tiers we display our own robot
				string mapped_robot_data = AsyncGlobals.GetRobotAPS(userRobotData[3],false);
				string[] split_robot_data = mapped_robot_data.Split(new char[]{','});
				user_aps = new APS(
					split_robot_data[1]+","+
					split_robot_data[2]+","+
					split_robot_data[3]+","+
					split_robot_data[4]);
			}
		}
		else
		{
			user_aps = new APS(userRobotData[2].Trim());
		}
		
		// This total feeds the respect-point preview later in the method, just as the opponent
		// total feeds both that preview and the coin reward.
		int user_robot_total = user_aps.armor + user_aps.power + user_aps.speed;
		AsyncUtility.FindTransform(playerObj, "name").GetComponent<SpriteText>().Text = AsyncUtility.FormatName(
			PlayblazerManager.userProfile.first_name + " " + PlayblazerManager.userProfile.last_name);
		AsyncUtility.FindTransform(playerObj, "level_text").GetComponent<SpriteText>().Text = PlayblazerManager.userProfile.level.ToString();
		UIProgressBar armorBar = AsyncUtility.FindTransform(playerObj, "armor").GetComponent<UIProgressBar>();
		// Each bar fills as the stat divided by APS.MAX_APS_INDIVIDUAL, so a stat equal to half
		// that maximum gives a value of 0.5. The raw number is shown as the bar text.
		armorBar.Value = (float)user_aps.armor/(float)APS.MAX_APS_INDIVIDUAL;
		armorBar.Text = user_aps.armor.ToString();
		UIProgressBar powerBar = AsyncUtility.FindTransform(playerObj, "power").GetComponent<UIProgressBar>();
		powerBar.Value = (float)user_aps.power/(float)APS.MAX_APS_INDIVIDUAL;
		powerBar.Text = user_aps.power.ToString();
		UIProgressBar speedBar = AsyncUtility.FindTransform(playerObj, "speed").GetComponent<UIProgressBar>();
		speedBar.Value = (float)user_aps.speed/(float)APS.MAX_APS_INDIVIDUAL;
		speedBar.Text = user_aps.speed.ToString();
		Transform robot_used = AsyncUtility.FindTransform(playerObj, "player_image");		
		Texture2D user_robot_image = null;
		string robot_Name = userRobotData[3].ToUpper();
		// A non-constant robot first tries the image named after its upper-cased name, then falls
		// back to the generic robot_image.png. A constant robot always uses the generic image. The
		// texture is instantiated as a copy and handed to KeepRobotImage.
		if(!bUserRobotIsConstant)
		{
			Texture2D mapped_robot_image= AssetBundles.LoadResource("AsyncMultiplayer/robot_images/"+robot_Name+"_image.png", AssetBundles.abMenuPrefabs) as Texture2D;
			if(mapped_robot_image!= null)
				user_robot_image = Instantiate(mapped_robot_image) as Texture2D;
			else
				user_robot_image = Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/robot_images/robot_image.png", AssetBundles.abMenuPrefabs) as Texture2D) as Texture2D;
		}else{
			user_robot_image = Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/robot_images/robot_image.png", AssetBundles.abMenuPrefabs) as Texture2D) as Texture2D;
		}
		
		robot_used.renderer.material.mainTextureScale = new Vector2(2.44f,1.729f);
		robot_used.renderer.material.SetTexture("_MainTex",user_robot_image);
		KeepRobotImage(ref vsUserRobotImage, user_robot_image);
		Transform profileIcon = AsyncUtility.FindTransform(playerObj, "icon");
		// Icon priority is the profile picture, then a cached image in ProfileImagesHash keyed by
		// user id, then the shared default icon. The default is loaded once into
		// defaultProfileIcon; if it fails to load, the icon is left as it was.
		if(PlayblazerManager.userProfile.picture != null)
		{
			profileIcon.renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
			profileIcon.renderer.material.SetTexture("_MainTex",PlayblazerManager.userProfile.picture);
		}
		else if(AsyncGlobals.ProfileImagesHash.ContainsKey(PlayblazerManager.userProfile.userId))
		{
			profileIcon.renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
			profileIcon.renderer.material.SetTexture("_MainTex",(Texture2D)AsyncGlobals.ProfileImagesHash[PlayblazerManager.userProfile.userId]);
		}
		else
		{
			if(defaultProfileIcon == null)
			{
				defaultProfileIcon = AssetBundles.LoadResource("AsyncMultiplayer/profile_icon.png", AssetBundles.abMenuPrefabs) as Texture2D;
			}
			if(defaultProfileIcon!=null)
			{
				profileIcon.renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
				profileIcon.renderer.material.SetTexture("_MainTex",defaultProfileIcon);
			}	
		}
		
		Transform oppnselObj = AsyncUtility.FindTransform(m_trans_vsloading_panel, "player2");
		//Change APS stats here
		bool bOppnRobotIsConstant = oppnRobotData[4] == "1" ? true : false;
		APS oppn_aps = null;
		if(!bOppnRobotIsConstant)
		{
			oppn_aps = new APS(oppnRobotData[2].Trim());
		}
		else
		{
			oppn_aps = new APS(oppnRobotData[2].Trim());
		}
		int oppn_robot_total = oppn_aps.armor + oppn_aps.power + oppn_aps.speed;
		AsyncUtility.FindTransform(oppnselObj, "name").GetComponent<SpriteText>().Text = AsyncUtility.FormatName(
			PlayblazerManager.oppnProfile.first_name + " " + PlayblazerManager.oppnProfile.last_name);
		AsyncUtility.FindTransform(oppnselObj, "level_text").GetComponent<SpriteText>().Text = PlayblazerManager.oppnProfile.level.ToString();
		UIProgressBar oppnArmorBar = AsyncUtility.FindTransform(oppnselObj, "armor").GetComponent<UIProgressBar>();
		oppnArmorBar.Value = (float)oppn_aps.armor/(float)APS.MAX_APS_INDIVIDUAL;
		oppnArmorBar.Text = oppn_aps.armor.ToString();
		UIProgressBar oppnPowerBar = AsyncUtility.FindTransform(oppnselObj, "power").GetComponent<UIProgressBar>();
		oppnPowerBar.Value = (float)oppn_aps.power/(float)APS.MAX_APS_INDIVIDUAL;
		oppnPowerBar.Text = oppn_aps.power.ToString();
		UIProgressBar oppnSpeedBar = AsyncUtility.FindTransform(oppnselObj, "speed").GetComponent<UIProgressBar>();
		oppnSpeedBar.Value = (float)oppn_aps.speed/(float)APS.MAX_APS_INDIVIDUAL;
		oppnSpeedBar.Text = oppn_aps.speed.ToString();
		
		Transform opprobotObj = AsyncUtility.FindTransform(oppnselObj, "player_image");
		Texture2D oppn_robot_image = null;
		string oppn_robot_Name = oppnRobotData[3].ToUpper();
		if(!bOppnRobotIsConstant)
		{
			Texture2D mapped_robot_image= AssetBundles.LoadResource("AsyncMultiplayer/robot_images/"+oppn_robot_Name+"_image.png", AssetBundles.abMenuPrefabs) as Texture2D;
			if(mapped_robot_image!= null)
				oppn_robot_image = Instantiate(mapped_robot_image) as Texture2D;
			else
				oppn_robot_image = Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/robot_images/robot_image.png", AssetBundles.abMenuPrefabs) as Texture2D) as Texture2D;
		}else{
			oppn_robot_image = Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/robot_images/robot_image.png", AssetBundles.abMenuPrefabs) as Texture2D) as Texture2D;
		}
		
		opprobotObj.renderer.material.mainTextureScale = new Vector2(2.44f,1.729f);
		opprobotObj.renderer.material.SetTexture("_MainTex",oppn_robot_image);
		KeepRobotImage(ref vsOppnRobotImage, oppn_robot_image);
		Transform oppnProfileIcon = AsyncUtility.FindTransform(oppnselObj, "icon");
		// Same three-step icon fallback as for the user, sharing the same cached default icon.
		if(PlayblazerManager.oppnProfile.picture != null)
		{
			oppnProfileIcon.renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
			oppnProfileIcon.renderer.material.SetTexture("_MainTex",PlayblazerManager.oppnProfile.picture);
		}
		else if(AsyncGlobals.ProfileImagesHash.ContainsKey(PlayblazerManager.oppnProfile.userId))
		{
			oppnProfileIcon.renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
			oppnProfileIcon.renderer.material.SetTexture("_MainTex",(Texture2D)AsyncGlobals.ProfileImagesHash[PlayblazerManager.oppnProfile.userId]);
		}
		else
		{
			if(defaultProfileIcon == null)
			{
				defaultProfileIcon = AssetBundles.LoadResource("AsyncMultiplayer/profile_icon.png", AssetBundles.abMenuPrefabs) as Texture2D;
			}
			if(defaultProfileIcon!=null)
			{
				oppnProfileIcon.renderer.material.mainTextureScale = new Vector2(1.7f,1.7f);
				oppnProfileIcon.renderer.material.SetTexture("_MainTex",defaultProfileIcon);
			}
		}
		
		
		Transform loading = AsyncUtility.FindTransform(m_trans_vsloading_panel, "loading");
		if(Debug.isDebugBuild)
			Debug.Log("here in LoadingTypes.VS_LOADING.");
		// The loading label is shown here and hidden again below in the "Loading" case.
		loading.gameObject.SetActiveRecursively(true); //show loading
		
		// Show and hide Capacity Left only in case of Loading Screen
		SpriteText capacityLeftObj = AsyncUtility.FindTransform(playerObj,"capacity_left_text").GetComponent<SpriteText>();
		
		// Change TrophyStat and TrophyPlus values for User and Opponent
		AsyncUtility.FindTransform(playerObj, "trophy_text").GetComponent<SpriteText>().Text = PlayblazerManager.userProfile.rp.ToString();
		AsyncUtility.FindTransform(oppnselObj, "trophy_text").GetComponent<SpriteText>().Text = PlayblazerManager.oppnProfile.rp.ToString();
		
		SpriteText objTimeToBeat = AsyncUtility.FindTransform(m_trans_vsloading_panel,"time_to_beat").GetComponent<SpriteText>();
		
		Transform CMTransform = AsyncUtility.FindTransform(m_trans_vsloading_panel,"CM");
		Transform objVirtualCurrencyGRP = AsyncUtility.FindTransform(CMTransform,"RewardGrp");
		SpriteText objVirtualCurrency = Utility.FindTransform(objVirtualCurrencyGRP, "uCanEarnText").GetComponent<SpriteText>();
		// The reward group starts empty and hidden. Only the new-challenge path of the "Loading"
		// case fills it and turns it back on.
		objVirtualCurrency.Text =string.Empty;
		objVirtualCurrencyGRP.gameObject.SetActiveRecursively(false);
		
		Transform fight_button = m_obj_fight_button.transform;
		Transform equip_buff = m_obj_equip_buff_button.transform;
		Transform upgrade_robot = m_obj_upgrade_robot_button.transform;
		Transform userBuffs = Utility.FindTransform(playerObj,"buffs");
		AsyncGlobals.DisplayBuffsSelected(userBuffs);
		// "Loading" is the pre-fight view. The title is placed one unit below the CM group's z and
		// the fight, upgrade, buff-equip and buff display two units below. The post-fight branch
		// moves the same objects 50 below instead.
		if(m_curr_loading_type == "Loading")
		{
			AsyncUtility.SetTransformZ(ref transGetReadyToFight, CMTransform.position.z - 1);
			AsyncUtility.SetTransformZ(ref fight_button, CMTransform.position.z - 2);
			AsyncUtility.SetTransformZ(ref upgrade_robot, CMTransform.position.z - 2);
			AsyncUtility.SetTransformZ(ref equip_buff, CMTransform.position.z - 2);
			AsyncUtility.SetTransformZ(ref userBuffs, CMTransform.position.z - 2);
			loading.gameObject.SetActiveRecursively(false); //disable loading text when not showing your challenge
			
			// Show and Hide Capacity Left in case of Loading Screen
			capacityLeftObj.Text = string.Empty;
			
			// Answering a challenge that has a time to beat disables robot upgrades and states
			// that time with two decimals, so 42.5 reads "42.50s".
			if(AsyncGlobals.fAsyncOpponentScore > 0)
			{
				m_obj_upgrade_robot_button.controlIsEnabled = false;
				AsyncUtility.SetTransformZ(ref objVirtualCurrencyGRP, CMTransform.position.z - 50);
				objTimeToBeat.Text = "Beat your opponent's time of " + AsyncGlobals.fAsyncOpponentScore.ToString("F2")+ "s to win this challenge!";
				if(AsyncGlobals.buffs_used_by_opponent!=null)
				{
					// The opponent's buffs are a comma list of integer ids filling three slots,
					// and unfilled slots keep buff_blank.png. For example, "2,5" loads buff_2.png,
					// buff_5.png and buff_blank.png. Convert.ToInt32 throws on an entry that is
					// not a number.
					string[] split = AsyncGlobals.buffs_used_by_opponent.Split(new char[]{','});
					if(split != null)
					{
						string[] buffs_available = new string[3]{"buff_blank.png" ,"buff_blank.png" ,"buff_blank.png"};
						for(int j = 0; j < split.Length; j++){
							buffs_available[j] = string.Format("buff_{0}.png",Convert.ToInt32(split[j]));
						}
						Texture2D[] textures = new Texture2D[3];
						textures[0] = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/ddaRes/"+ buffs_available[0], AssetBundles.abMenuPrefabs, typeof(Texture2D));
						textures[1] = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/ddaRes/"+ buffs_available[1], AssetBundles.abMenuPrefabs, typeof(Texture2D));
						textures[2] = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/ddaRes/"+ buffs_available[2], AssetBundles.abMenuPrefabs, typeof(Texture2D));
						DropDownAnimation.ShowAnim("Boosts used by your opponent!", textures ,3.0f);
					}
				}
			}
			else
			{
				// capacity check for both user and opponent
				if(!bUserRobotIsConstant)//if its normal robot, then see if we can change robots
				{
					string mapped_robot_data = AsyncGlobals.GetRobotAPS(userRobotData[3],false);
					string[] split_robot_data = mapped_robot_data.Split(new char[]{','});
					int iUserRobotCapacityLeft = Convert.ToInt32(split_robot_data[4]);
					Debug.Log("########### Robot Name : "+userRobotData[3]+" Capacity Left: "+iUserRobotCapacityLeft);
					m_obj_upgrade_robot_button.controlIsEnabled = iUserRobotCapacityLeft > 0 ? true : false;
					capacityLeftObj.Text = iUserRobotCapacityLeft > 0 ? "Capacity Left "+iUserRobotCapacityLeft : "No Capacity Left";	
				}
				else
				{
					m_obj_upgrade_robot_button.controlIsEnabled = false;
				}
				// The upgrade tutorial only appears once the VS fight tutorial is over and
				// upgrading is actually possible.
				if(m_obj_upgrade_robot_button.controlIsEnabled && FTUE_POPUP.IsOver(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_VS_FIGHT))
				{
					FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_VS_UPGRADE_ROBOT);
				}
				
				AsyncUtility.SetTransformZ(ref objVirtualCurrencyGRP, CMTransform.position.z - 1);
				objTimeToBeat.Text = "Starting New Challenge!\nYour fight time will be sent as challenge!";
				objVirtualCurrencyGRP.gameObject.SetActiveRecursively(true);
				
				// The preview comes from the tier picked by the two players' respect-point gap,
				// combined with 50 and both stat totals, and is shown as "YOU CAN EARN : n".
				ETier UserRPTier = AsyncUtility.GetTierbyRespectPointDiff(PlayblazerManager.userProfile.rp, PlayblazerManager.oppnProfile.rp);
				int iRP = 0;
				
				iRP =  AsyncUtility.CalculateRespectPoint(50, UserRPTier, user_robot_total, oppn_robot_total, true);
				
				if(Debug.isDebugBuild)
					Debug.LogWarning("########## You can earn : "+iRP);
				objVirtualCurrency.Text = "YOU CAN EARN : " + iRP;  
			}
		}
		else
		{
			// Every loading type other than "Loading" lands here, "SendChallenge" included. Coins
			// come from the fight score and the opponent's stat total, and are credited to the
			// wallet and counted toward the SHOWBOAT mission at the end of this branch. Each call
			// in this state therefore credits again.
			int iRewardedVirtualCurrency = AsyncGlobals.CalculateVirtualCoinsAsyncMode(AsyncGlobals.challengeScore, oppn_robot_total);
			
			AsyncUtility.SetTransformZ(ref transGetReadyToFight, CMTransform.position.z - 50);
			AsyncUtility.SetTransformZ(ref objVirtualCurrencyGRP, CMTransform.position.z - 50);
			AsyncUtility.SetTransformZ(ref fight_button, CMTransform.position.z - 50);
			AsyncUtility.SetTransformZ(ref upgrade_robot, CMTransform.position.z - 50);
			AsyncUtility.SetTransformZ(ref equip_buff, CMTransform.position.z - 50);
			AsyncUtility.SetTransformZ(ref userBuffs, CMTransform.position.z - 50);
			
			loading.gameObject.SetActiveRecursively(true); //show loading
			
			// Show and hide Capacity Left only in case of Loading Screen
			capacityLeftObj.Text = string.Empty;
			
			// A positive score with an opponent score other than -1 means a reply awaiting its
			// result. A positive score with -1 means a new challenge is being sent. A score of
			// zero or less is reported as a loss. Both of the last two also show the coins earned.
			if(AsyncGlobals.challengeScore > 0)
			{
				if(AsyncGlobals.fAsyncOpponentScore != -1)
				{
					objTimeToBeat.Text = "Calculating Result...";
				}
				else
				{
					objTimeToBeat.Text = "Sending the challenge with your time: "+ AsyncGlobals.challengeScore.ToString("F2")+"s";
					objTimeToBeat.Text += "\nCoins Earned: "+iRewardedVirtualCurrency;
				}
			}
			else{
				objTimeToBeat.Text = "You lost the fight.";
				objTimeToBeat.Text += "\nCoins Earned: "+iRewardedVirtualCurrency;
			}		
			if(Debug.isDebugBuild)
				Debug.LogWarning("########## Sending Challenge. Hide Group. ##########");
			
			PlayblazerManager.GetInstance().CreditWalletCurrency(iRewardedVirtualCurrency);
			MissionsController.SetMissionProgress(MISSION.SHOWBOAT, iRewardedVirtualCurrency);
		}
	}
	#endregion public functions
	#endregion UI ELEMENTS
}
