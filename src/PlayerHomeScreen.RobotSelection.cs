/*
 * Handles the home screen's robot choice, robot upgrades, energy gifting and the profile stats
 * list. Buttons carry the robot's identity in their names ("robot_<n>_..." for customized robots,
 * "<name>_..." for the others), and the click handlers split the name on '_' to get it back.
 * InitCharacterSelectionScrollList builds one scroll item per shown robot, stores it in
 * CharacterSelectionHash under the robot index, and adds it to the scroll later through Invoke.
 * UpdateCharacterSelectionScrollList reuses those stored items after a selection to swap the
 * select and tick buttons. Button state is shown through z offsets from the item (posz - 0.5
 * against posz - 50). The current choice is shared through sPlayerRobot, userRobotData and
 * Globals.userRobotIndex.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class PlayerHomeScreen : BaseScreen, IScreen
{
	/// <summary>
	/// Builds sPlayerRobot from the clicked button's name. For example, "robot_2_select_button"
	/// splits into "robot" and "2", so the saved customization under "BYORrobot2" is used. Any
	/// other first part is treated as a built-in robot name.
	/// </summary>
	private void SelectPlayerRobotButtonClicked(IUIObject obj)
    {
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		if(Debug.isDebugBuild)
			Debug.Log("HomeScreen SelectPlayerRobotButtonClicked");
		if (m_obj_scroll_CharacterSelection != null)
        {
			string[] sobjname= obj.name.Split('_');
			// Only sends an analytics event; "zeus" is not "robot", so it still goes through the
			// built-in branch below.
			if(sobjname[0].ToLower()=="zeus")
			{
				RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Robot_Selection","Zeus",null,null,null);
			}
			if (sobjname[0].ToLower() == "robot")
            {
				// The second part of the name must be numeric, or Convert.ToInt32 throws.
				int robotIndex = Convert.ToInt32(sobjname[1]);
				string robotdatastring = PlayerPrefs.GetString("BYORrobot" + robotIndex);
				string[] robotData = customizeUtility.GetStringDecodedRobotCustomization(robotdatastring);
				if(Debug.isDebugBuild)
					Debug.Log("^^^^^^^^^^^^^^^^^^^^^^ Robot Name : " + sobjname[0] + " Robot Index : " + robotIndex);
				// Set before the data check, so the index changes even when the saved
				// customization is missing or too short.
				Globals.userRobotIndex = robotIndex;
                // Needs at least four decoded parts (torso, arms, head, wheel) to rebuild the
                // encoding; otherwise sPlayerRobot keeps its previous value.
                if (robotData != null && robotData.Length>=4)
				{
					string torsoName = robotData[0];
					string armsName = robotData[1];
					string headName = robotData[2];
					string wheelName = robotData[3];
					// Uses the saved colour for this index, or
					// OpponentAvtarController.DefaultColorData when no colour was saved.
					string color = PlayerPrefs.GetString("robotColor" + robotIndex, OpponentAvtarController.DefaultColorData);
					sPlayerRobot = OpponentAvtarController.GetStringEncodedRobotCustomization(torsoName, armsName, headName, wheelName, color);
					// The APS string needs at least four comma-separated fields. Field 0 is
					// dropped and fields 1 to 3 are joined again, so "a,b,c,d" becomes "b,c,d".
					string robotAPS = AsyncGlobals.GetRobotAPS("robot_"+robotIndex, false);
					string [] robotParts = robotAPS.Split(',');
					if (Debug.isDebugBuild)
                        Debug.Log("########## Prev Robot Data : " + sPlayerRobot);
					sPlayerRobot = OpponentAvtarController.UpdateAPSInRobotData(sPlayerRobot, robotParts[1] + "," + robotParts[2] + "," + robotParts[3]);
					if (Debug.isDebugBuild)
						Debug.Log("########## Updated Robot Data : " + sPlayerRobot);
					// Writes the refreshed encoding back under the same key, so the next read of
					// this customized robot already carries the current APS.
					PlayerPrefs.SetString("BYORrobot" + robotIndex, sPlayerRobot);
				}
			}
			else
			{
				// Built-in robots are encoded from the name alone and then get the same APS
				// replacement as the customized branch.
				sPlayerRobot = OpponentAvtarController.GetStringEncodedRobotCustomization(sobjname[0]);
				string robotAPS = AsyncGlobals.GetRobotAPS(sobjname[0], false);
				string [] robotParts = robotAPS.Split(',');
				if (Debug.isDebugBuild)
                    Debug.Log("########## Prev Robot Data : " + sPlayerRobot);
				sPlayerRobot = OpponentAvtarController.UpdateAPSInRobotData(sPlayerRobot, robotParts[1] + "," + robotParts[2] + "," + robotParts[3]);
                if (Debug.isDebugBuild)
                    Debug.Log("########## Updated Robot Data : " + sPlayerRobot);
			}
            // Both branches meet here. userRobotData is decoded from the final string before the
            // home panel and the list are refreshed.
            userRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization(sPlayerRobot);
            UpdateHomePanel();
			UpdateCharacterSelectionScrollList();
		}
    }
	
	/// <summary>
	/// Opens the upgrade controller for the robot named in a "&lt;name&gt;_upgrade_button" name,
	/// passing that robot's current APS. The name is lowercased for the lookup, and nothing opens
	/// if no robot info is found.
	/// </summary>
	public void UpgradePressed(IUIObject obj)
    {
		if (m_obj_scroll_CharacterSelection != null)
        {
			string[] sobjname = obj.name.Split('_');
			if (sobjname[0] == "robot")
			{
				
			}
			else 
            {
				
				AsyncRobotInfo robot_info = AsyncMainController.GetRobotInfo(sobjname[0].ToLower());
                if (robot_info != null)
                   UpgradeRobotController.Show(robot_info.aps, sobjname[0], sobjname[0], false);
			}
		}
	}
	
	/// <summary>
	/// Stores the upgraded APS. The key is lowercased first so it matches the lowercase names used
	/// in the lookups.
	/// </summary>
	private void RobotAPSUpgraded(APS aps, string prefsKey)
	{
		if (Debug.isDebugBuild)
            Debug.Log("############## APS : " + aps.ToString() + " Prefs Key : " + prefsKey);
		prefsKey = prefsKey.ToLower();
		AsyncGlobals.UpdateAPS(prefsKey, aps);
	}
	
	/// <summary>
	/// m_curr_loading_type is "Loading" only after ShowVSLoadingScreen. In that case the VS popup
	/// group replaces the US group and the loading data is shown again; otherwise the list is fully
	/// rebuilt so the bars pick up the new APS.
	/// </summary>
	private void RobotUpgradeClosed()
    {
		if (m_curr_loading_type == "Loading")
        {
			// To show VS screen
			FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_VS, true);
			FTUE_POPUP.SetGroupVisible(FTUE_POPUP.FTUE_POPUP_GROUPS.FTUE_US, false);
			DisplayLoadingScreenUserAndOpponentData();
		}
		else
        {
			// Init rather than Update is needed here because only Init reloads APS and rebuilds
			// the bars.
			InitCharacterSelectionScrollList();
            UpdateHomePanel();
		}
	}
	
	private void RobotUpgradeOpen()
    {
		// Closes the home screen's popup with the go-back event as the upgrade view opens.
		FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_GO_BACK, false);
	}
	
	/// <summary>
	/// Starts an energy gift to the friend in the row. The loading screen shown here is hidden
	/// again by GiftSendingSuccess or GiftSendingFailed.
	/// </summary>
	private void SelectGiftButtonClicked(IUIObject obj)
    {
		if(Debug.isDebugBuild)
			Debug.Log(" PHS SelectGiftButtonClicked");
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		Common_Loading.GetInstance().ShowLoadingScreen(true, "Sending Gift...", 0f);
		
		// The row's ItemData sits on a sibling named "data" under the button's parent.
		ItemData iteminfo = AsyncUtility.FindTransform(obj.transform.parent,"data").GetComponent<ItemData>();
		if(iteminfo!=null && iteminfo.type == EScrollItemDataType.FRIEND )
		{
			PB_Friend friend = PlayblazerManager.GetFriend(iteminfo.index);
			// Kept in FriendIndexGiftSent so the success or failure callback knows which friend
			// row to update.
			FriendIndexGiftSent = iteminfo.index;
			PlayblazerManager.GetInstance().GiftEnergy(friend.userId,friend.mode);
		}
	}
	
	/// <summary>
	/// Redeems one energy gift when the player's hp is below 998; otherwise it shows a full-cores
	/// popup.
	/// </summary>
	private void SelectAcceptGiftButtonClicked(IUIObject obj)
    {
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		if(Debug.isDebugBuild)
			Debug.Log(" PHS SelectGiftButtonClicked");
		
		if(PlayblazerManager.userProfile.hp < 998f)
		{
			
			ItemData iteminfo = AsyncUtility.FindTransform(obj.transform.parent,"data").GetComponent<ItemData>();
			if(iteminfo!=null && iteminfo.type == EScrollItemDataType.ENERGY_GIFT)
			{
				if(Debug.isDebugBuild)
					Debug.Log("PHS  PlayblazerManager btn press ENERGY " + PlayblazerManager.userProfile.hp);
				PB_EnergyGift gift = PlayblazerManager.GetEnergyGift(iteminfo.index);
				GiftIdToRedeem = gift.giftId;
				// RedeemGifts takes a list, so the single gift id is wrapped in a one-item list.
				List<String> listGift = new List<string>();
				listGift.Add(gift.giftId);
				PlayblazerManager.GetInstance().RedeemGifts(listGift);
			}
			// Disables the button whenever hp is under the limit, even if the row turns out not to
			// be an energy gift.
			obj.controlIsEnabled = false;
		}
		else
		{
			// HandleMaxEnergyCondition is the popup's OK handler and only closes it.
			m_objPopupController.ShowPopUpMessage(NotifyPopUp.NOTIFY_OK,"Power Cores Full","You have maximum Power Cores. You cannot redeem this gift now.", HandleMaxEnergyCondition);
			
		}
	}
	
	private void HandleMaxEnergyCondition(IUIObject obj)
	{
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		m_objPopupController.ClosePopUpMessage();
		
	}
	
	/// <summary>
	/// Runs after a gift is sent. An index of -1 means no friend is pending, so only the loading
	/// screen is hidden.
	/// </summary>
	private void GiftSendingSuccess()
	{
		
		if(Debug.isDebugBuild)
			Debug.Log("PHS GiftSendingSuccess ");
		Common_Loading.GetInstance().ShowLoadingScreen(false, null, 0f);
		if(FriendIndexGiftSent != -1)
		{
			AsyncGlobals.GiftedFriendIndexList.Add(FriendIndexGiftSent);
			GameObject container = null;
			
			PB_Friend friend = PlayblazerManager.GetFriend(FriendIndexGiftSent);
			// Passes a null container by ref so UpdateContainerForSendGiftList can find or set the
			// row itself; false is passed for its flag.
			UpdateContainerForSendGiftList(ref container, friend, false);
			
			RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Gifting","Sendgift",null,null,null);
			
			// Each successful gift adds 1 to the SANTA mission's progress.
			MissionsController.SetMissionProgress(MISSION.SANTA, 1);
			
		}
	}
	
	/// <summary>
	/// Hides the loading screen on failure. For error code -70004 only, the friend is still
	/// recorded and the row refreshed as on success, but no analytics or mission progress is sent.
	/// </summary>
	private void GiftSendingFailed(Hashtable data)
	{
		if(Debug.isDebugBuild)
			Debug.Log("PHS GiftSendingFailed ");
		Common_Loading.GetInstance().ShowLoadingScreen(false, null, 0f);
		// data must contain a "code" entry that parses as an integer.
		int errCode = Convert.ToInt32(data["code"].ToString());
		if(errCode == -70004)
		{
			if(FriendIndexGiftSent != -1)
			{
				AsyncGlobals.GiftedFriendIndexList.Add(FriendIndexGiftSent);
				GameObject container = null;
				
				PB_Friend friend = PlayblazerManager.GetFriend(FriendIndexGiftSent);
				UpdateContainerForSendGiftList(ref container, friend, false);
			}
		}
	}
	
	/// <summary>
	/// The lowercase robot name from "&lt;name&gt;_buy_button" goes into
	/// AsyncGlobals.ProductToScroll and is then used as the product to buy.
	/// </summary>
	private void BuyRobotButtonClicked(IUIObject obj)
    {
		m_objMainControllerHandle.PlaySound(eSound.Button_Click);
		string[] sobjname = obj.name.Split('_');
		AsyncGlobals.ProductToScroll = sobjname[0].ToLower(); // to get the robot name for product based on the product scrolled
		
		if(Debug.isDebugBuild)
			Debug.Log("HomeScreen BuyRobotButtonClicked" + obj.name);
		RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Robot_Selection","Buy_Robot_Store",null,null,null);
		InAppEventListener.GetInstance().BuyInAppProduct(AsyncGlobals.ProductToScroll.ToLower());


	}
	
	/// <summary>
	/// Rebuilds the list from scratch: it clears the scroll, the hash and robotList, reloads APS,
	/// and creates one item per robot that passes the filters.
	/// </summary>
	private void InitCharacterSelectionScrollList() 
    {
		m_obj_scroll_CharacterSelection.ClearList(true);
		int total_character_count = AsyncGlobals.TotalCharacterAvailable;
		if(CharacterSelectionHash == null )
			CharacterSelectionHash = new Hashtable();
		else
			CharacterSelectionHash.Clear();
		
		if(robotList != null )
		{
			robotList.Clear();
			robotList = null;
		}
		
		robotList = new List<GameObject>();
		
		AsyncGlobals.ReloadAPS();
        // Loops over robot indices 0 to TotalCharacterAvailable - 1. Filtered robots leave gaps,
        // so hash keys are robot indices, not list positions.
        for (int i = 0; i < total_character_count; i++)
        {
            AsyncRobotInfo robot_info = AsyncMainController.GetRobotInfo(i);
			AsyncMainController.RefreshAPS(robot_info);
	
			
			InAppRobots eNum =AsyncRobotInfo.GetRobotId(robot_info.strName.ToLower());
			// Compares the enum by order: robots past GetMaxRobotAllowed are skipped, except
			// NEWNOISYBOY.
			if(eNum != InAppRobots.NEWNOISYBOY && eNum > InAppEventListener.GetMaxRobotAllowed())
			{
				continue;
			}
			
			InAppProduct product =  InAppEventListener.GetProductInfo(robot_info.strName.ToLower());
			// A robot is skipped when its product exists but is not ready; a robot with no product
			// still passes.
			if(product!=null && !product.bIsReadyForPurchase)
			{
				continue;
			}
			
			if (robot_info.strName.ToLower()=="newatom") /// for commercial robot
                continue;
			
			
			// Owned status comes from GetRobotStatus, and an unlocked "newnoisyboy" is forced to
			// owned.
			bool isRobotPurchased = robot_info.GetRobotStatus(robot_info);
    		if(robot_info.strName.ToLower()=="newnoisyboy" && AsyncGlobals.isNewnoisyboyUnlocked )
			{
				isRobotPurchased =true;
			}
			
			// In RESRTICT_TO_SEL_ONLY mode only owned robots are listed.
			if(char_Selection_Type == EChar_scection_screen_type.RESRTICT_TO_SEL_ONLY && !isRobotPurchased )
			{
				continue;
			}
			
			GameObject containerItem = (GameObject)Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/prefabs/select_pc_scroll_item.prefab",AssetBundles.abMenuPrefabs));
			// Keyed by i so UpdateCharacterSelectionScrollList, which runs the same filters, can
			// find the same item again.
			CharacterSelectionHash.Add(i,containerItem);
			if(robot_info!=null)
			{
				// The container name must match what GetRobotName returns from sPlayerRobot for
				// the selected item to get its tick.
				if(robot_info.isCustomizedRobot)
					containerItem.name =  "robot_" + robot_info.CustomizedRobotIndex;
				else
            		containerItem.name = robot_info.strName;
				UIProgressBar armorBar = AsyncUtility.FindTransform(containerItem.transform, "armor").GetComponent<UIProgressBar>();
            	// Each bar's value is the stat divided by APS.MAX_APS_INDIVIDUAL; for example,
            	// armor 30 against a maximum of 100 gives 0.3. The text shows the raw number.
            	armorBar.Value = (float)robot_info.aps.armor / (float)APS.MAX_APS_INDIVIDUAL;
            	armorBar.Text = robot_info.aps.armor.ToString();

            	UIProgressBar powerBar= AsyncUtility.FindTransform(containerItem.transform, "power").GetComponent<UIProgressBar>();
            	powerBar.Value = (float)robot_info.aps.power / (float)APS.MAX_APS_INDIVIDUAL;
            	powerBar.Text = robot_info.aps.power.ToString();

            	UIProgressBar speedBar = AsyncUtility.FindTransform(containerItem.transform, "speed").GetComponent<UIProgressBar>();
            	speedBar.Value = (float)robot_info.aps.speed / (float)APS.MAX_APS_INDIVIDUAL;
            	speedBar.Text = robot_info.aps.speed.ToString();
				
				Transform image = AsyncUtility.FindTransform(containerItem.transform,"image"); 
				
				Texture2D imageTexture = null;

				
				if(Debug.isDebugBuild)
	                Debug.Log("Robot Name : " + robot_info.strName + " Is Purchased = " + isRobotPurchased);
            	
				// Built-in robots show their remaining potential and their own icon, falling back
				// to the generic robot_icon.png. Customized robots always use the generic icon
				// with their name in capitals.
				if(!robot_info.isCustomizedRobot)
				{
					AsyncUtility.FindTransform(containerItem.transform, "capacity_left").GetComponent<SpriteText>().Text = (robot_info.aps.potential > 0) ? "Capacity Left " + robot_info.aps.potential:"No Capacity Left";
					
					image.GetComponent<UIButton>().Text = string.Empty;
					
					Texture2D icon = (Texture2D) AssetBundles.LoadResource("AsyncMultiplayer/robot_icon/" + robot_info.strName + "_icon.png", AssetBundles.abMenuPrefabs);
					if(icon != null)
			            imageTexture =     (Texture2D)Texture2D.Instantiate(icon);
					else
						imageTexture = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/robot_icon/robot_icon.png", AssetBundles.abMenuPrefabs);
				}
				else
					{
					AsyncUtility.FindTransform(containerItem.transform, "capacity_left").GetComponent<SpriteText>().Text = string.Empty;
					image.GetComponent<UIButton>().Text = robot_info.strName.ToUpper();
					imageTexture = (Texture2D)Texture2D.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/robot_icon/robot_icon.png", AssetBundles.abMenuPrefabs));
				}

				// The scale and texture are applied only if a texture was loaded.
				if(imageTexture!=null)
				{	
					image.renderer.material.mainTextureScale=new Vector2(1.463f,2.813f);
					image.renderer.material.SetTexture("_MainTex", imageTexture);
				}
				
				
				// The item's z is the base for every button offset below.
				float posz =  containerItem.transform.position.z;
				Transform select_button = AsyncUtility.FindTransform(containerItem.transform, "select_button");
				Transform tick_button = AsyncUtility.FindTransform(containerItem.transform,"tick_button");
				Transform buy_button = AsyncUtility.FindTransform(containerItem.transform,"buy_button");
				
			
            	UIButton upgradeBtn = AsyncUtility.FindTransform(containerItem.transform, "upgrade_button").GetComponent<UIButton>();
            	// The upgrade button is renamed so UpgradePressed can read the robot's identity
            	// from it.
            	upgradeBtn.SetValueChangedDelegate(UpgradePressed);
				
				if(robot_info.isCustomizedRobot)
            		upgradeBtn.name = "robot_" + robot_info.CustomizedRobotIndex + "_upgrade_button";
				else
				 	upgradeBtn.name = robot_info.strName + "_upgrade_button";
				
				if(robot_info.strName.ToLower()=="newnoisyboy" && AsyncGlobals.isNewnoisyboyUnlocked )
				{
					isRobotPurchased =true;
				}
				
				// The upgrade button sits at posz - 0.5 only for an owned robot with potential
				// above zero; otherwise it goes to posz - 50.
				bool setFlag = isRobotPurchased && (robot_info.aps.potential > 0)?true:false;
				
				Transform upgrade_button_t =  upgradeBtn.transform;	
				if(setFlag)
				{
					AsyncUtility.SetTransformZ(ref upgrade_button_t,posz - 0.5f);
				}
				else
				{
					AsyncUtility.SetTransformZ(ref upgrade_button_t,posz - 50f);
				}

				// For owned robots the buy button moves to posz - 50, and either the select button
				// or the tick gets the near offset.
				if(isRobotPurchased)
				{
					AsyncUtility.SetTransformZ(ref buy_button,posz - 50f);
					
					UIButton select_button_t = AsyncUtility.FindTransform(containerItem.transform, "select_button").GetComponent<UIButton>();
					
					// Built-in robots use index 0 when reading the robot name from sPlayerRobot.
					int robotIndex = 0;
					if(robot_info.isCustomizedRobot)
						robotIndex = robot_info.CustomizedRobotIndex;
					string selectedRobot = OpponentAvtarController.GetRobotName(sPlayerRobot,robotIndex);
					// A built-in robot counts as selected when its name matches. A customized
					// robot must also have CustomizedRobotIndex equal to Globals.userRobotIndex.
					if(selectedRobot != null && selectedRobot != string.Empty && ((!robot_info.isCustomizedRobot && containerItem.name == selectedRobot) || (robot_info.isCustomizedRobot && robot_info.CustomizedRobotIndex == Globals.userRobotIndex && containerItem.name == selectedRobot) ))
						{
						AsyncUtility.SetTransformZ(ref select_button,posz - 50f);
						AsyncUtility.SetTransformZ(ref tick_button,posz - 0.5f);
					}
					else
					{
						AsyncUtility.FindTransform(containerItem.transform, "select_button_text").GetComponent<SpriteText>().Text = "SELECT";
						select_button_t.controlIsEnabled = true;

						AsyncUtility.SetTransformZ(ref select_button,posz - 0.5f);
						AsyncUtility.SetTransformZ(ref tick_button,posz - 50f);
						select_button_t.SetValueChangedDelegate(SelectPlayerRobotButtonClicked);
					}
					
					// After this rename, the button can no longer be found under "select_button",
					// so the update pass searches for the new name.
					if(robot_info.isCustomizedRobot)
	                    select_button_t.name = "robot_" + robot_info.CustomizedRobotIndex + "_select_button";
					else
						select_button_t.name = robot_info.strName + "_select_button";
					
				}
				else
				{
					// For robots not owned, both select and tick go to posz - 50 and the buy
					// button comes forward.
					AsyncUtility.SetTransformZ(ref select_button,posz - 50f);
					AsyncUtility.SetTransformZ(ref tick_button,posz - 50f);
					AsyncUtility.SetTransformZ(ref buy_button,posz - 0.5f);
					AsyncUtility.FindTransform(containerItem.transform, "buy_button_text").GetComponent<SpriteText>().Text ="BUY";
					UIButton buyBtn = AsyncUtility.FindTransform(containerItem.transform, "buy_button").GetComponent<UIButton>();
					buyBtn.SetValueChangedDelegate(BuyRobotButtonClicked);
					buyBtn.name = robot_info.strName + "_buy_button";
					// "newnoisyboy" is labelled UNLOCK and gets UnlockButtonPressed as its
					// delegate instead of buying.
					if(robot_info.strName.ToLower()=="newnoisyboy")
					{
						AsyncUtility.FindTransform(containerItem.transform, "buy_button_text").GetComponent<SpriteText>().Text =  "Unlock".ToUpper();
						buyBtn.SetValueChangedDelegate(UnlockButtonPressed);
						buyBtn.name = robot_info.strName + "_buy_button";
					}
				}	
				
				
				// Only items with robot info reach robotList, so only those are added to the
				// scroll.
				robotList.Add(containerItem);
				
			}
			else
			{
				if(Debug.isDebugBuild)
    				Debug.Log("~~~~~~~~~~~ ERROR  robot not found for index " + i);
			}
        }
		
		// Invoke runs addScrollItems later rather than inside this call, so the items are added
		// after this method has finished.
		Invoke("addScrollItems",0.0f);
		
		// Restrict mode shows the next button, hides the settings banner and hides the menu
		// options; otherwise the next button is hidden and the menu shown.
		if(char_Selection_Type == EChar_scection_screen_type.RESRTICT_TO_SEL_ONLY)
		{
			m_obj_char_sel_next_button.gameObject.SetActiveRecursively(true);
			m_objMainControllerHandle.HideSettingsAndNBGBanner();
			HideMenuOptions(true);
		}
		else
		{
			m_obj_char_sel_next_button.gameObject.SetActiveRecursively(false);
			HideMenuOptions(false);
		}
	}

	/// <summary>
	/// A flag of true deactivates the scroll menu's parent and the practice and BYOR buttons; false
	/// activates them again.
	/// </summary>
	public void HideMenuOptions(bool flag)
	{
		if(m_obj_scroll_menu!=null)
		{
			m_obj_scroll_menu.transform.parent.gameObject.SetActiveRecursively(!flag);
		}
		m_obj_practice_button.gameObject.SetActiveRecursively(!flag);
		m_obj_byor_button.gameObject.SetActiveRecursively(!flag);
	}
	
	/// <summary>
	/// Adds the prepared items in robotList order, skips null entries, and repositions the scroll
	/// once at the end.
	/// </summary>
	private void addScrollItems()
	{
		if(m_obj_scroll_CharacterSelection != null && robotList!=null && robotList.Count>0)
		{
			for(int i=0; i< robotList.Count;i++)
			{
				if(robotList[i]!=null)
					m_obj_scroll_CharacterSelection.AddItem(robotList[i]);
			}
			m_obj_scroll_CharacterSelection.RepositionItems();
		}
	}
	
	/// <summary>
	/// Refreshes select and tick buttons on the existing items without rebuilding. It reruns the
	/// same filters so the indices match the keys in CharacterSelectionHash.
	/// </summary>
	private void UpdateCharacterSelectionScrollList() 
    {
		int total_character_count = AsyncGlobals.TotalCharacterAvailable;

        for (int i = 0; i < total_character_count; i++)
        {
            AsyncRobotInfo robot_info = AsyncMainController.GetRobotInfo(i);
			InAppRobots eNum =AsyncRobotInfo.GetRobotId(robot_info.strName.ToLower());
			if(eNum != InAppRobots.NEWNOISYBOY && eNum > InAppEventListener.GetMaxRobotAllowed())
			{
				continue;
			}
			InAppProduct product =  InAppEventListener.GetProductInfo(robot_info.strName.ToLower());
			if(product!=null)
			{
				if(Debug.isDebugBuild)
					Debug.LogWarning("product name "+ product.productPurchaseID + " - " +product.bIsReadyForPurchase);
				if(!product.bIsReadyForPurchase)
				{
					continue;
				}
			}
			if (robot_info.strName.ToLower() == "newatom") /// for commercial robot
                continue;
			
			bool isRobotPurchased = robot_info.GetRobotStatus(robot_info);
    		if(robot_info.strName.ToLower()=="newnoisyboy" && AsyncGlobals.isNewnoisyboyUnlocked )
			{
				isRobotPurchased =true;
			}
			
			if(char_Selection_Type == EChar_scection_screen_type.RESRTICT_TO_SEL_ONLY && !isRobotPurchased )
			{
				continue;
			}
			
			GameObject containerItem = null;
			// Robots that now pass the filters but had no item at Init time are skipped here.
			if(CharacterSelectionHash!=null && CharacterSelectionHash.ContainsKey(i))
			{
				containerItem = (GameObject)CharacterSelectionHash[i];
			}

			
			if(containerItem!=null && robot_info!=null)
			{
				Transform select_button = null;
				Transform tick_button = AsyncUtility.FindTransform(containerItem.transform,"tick_button");
				float posz =  containerItem.transform.position.z;

				// Only owned robots are touched; buy and upgrade buttons keep their positions from
				// Init.
				if(isRobotPurchased)
				{
					
					string selectionButtonName = String.Empty;
					if(robot_info.isCustomizedRobot)
					{
						selectionButtonName ="robot_" + robot_info.CustomizedRobotIndex;
						selectionButtonName += "_select_button";
					}
					else
					{
						selectionButtonName = robot_info.strName ;
						selectionButtonName += "_select_button";
		
					}
					
					// Looks the button up by the name given in Init, "robot_<n>_select_button" or
					// "<name>_select_button".
					UIButton select_button_t = AsyncUtility.FindTransform(containerItem.transform, selectionButtonName).GetComponent<UIButton>();
					select_button = AsyncUtility.FindTransform(containerItem.transform, selectionButtonName);
					string selectedRobot = null;

					int robotIndex = 0;
					if(robot_info.isCustomizedRobot)
						robotIndex = robot_info.CustomizedRobotIndex;
					selectedRobot = OpponentAvtarController.GetRobotName(sPlayerRobot,robotIndex);
					if(Debug.isDebugBuild)
						Debug.Log("#### UpdateCharacterSelectionScreen - sPlayerRobot -"+ sPlayerRobot);
					if(Debug.isDebugBuild)
						Debug.Log("#### UpdateCharacterSelectionScreen - selectedRobot -"+selectedRobot + " Container.name"+containerItem.name);
					// Uses the same selection rule as Init. The matching item shows the tick, and
					// the others show an enabled SELECT button wired back to
					// SelectPlayerRobotButtonClicked.
					if(selectedRobot != null && selectedRobot != string.Empty && ((!robot_info.isCustomizedRobot && containerItem.name == selectedRobot) || (robot_info.isCustomizedRobot && robot_info.CustomizedRobotIndex == Globals.userRobotIndex && containerItem.name == selectedRobot) ))
						{
						AsyncUtility.SetTransformZ(ref select_button,posz - 50f);
						AsyncUtility.SetTransformZ(ref tick_button,posz - 0.5f);
					}
					else
					{
						AsyncUtility.SetTransformZ(ref tick_button,posz - 50f);
						AsyncUtility.SetTransformZ(ref select_button,posz - 0.5f);
						AsyncUtility.FindTransform(containerItem.transform, "select_button_text").GetComponent<SpriteText>().Text = "SELECT";
						select_button_t.controlIsEnabled = true;
						select_button_t.SetValueChangedDelegate(SelectPlayerRobotButtonClicked);
					}
					
					
				}
			}
        }
	}

	
	/// <summary>
	/// Sends the robot to the server only when it differs from the profile's robot; otherwise it
	/// goes straight to UserRobotUpdateSuccess. The analytics event is sent in both cases.
	/// </summary>
	private void UpdateUserRobot(IUIObject obj)
	{
		if(sPlayerRobot !=  PlayblazerManager.userProfile.robot)
		{
			userRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization(sPlayerRobot);
			PlayblazerManager.GetInstance().SetUserRobot(sPlayerRobot);
		}
		else
		{
			UserRobotUpdateSuccess();
		}
		RalletecMobileAnalyticsManager.getInstance().SendEvent("MP_Robot_Selection","Next_Fight",null,null,null);
	}
	
	private void ShowSendingChallengeScreen()
	{
		// "SendChallenge" differs from "Loading", so closing the upgrade view afterwards rebuilds
		// the list instead of showing the VS data.
		m_curr_loading_type = "SendChallenge";
		this.ShowPanelWithouthide("vsloading_panel");
		
	}
	
	private void ShowVSLoadingScreen()
    {
        // Resets the selection mode to DEFAULT and marks "Loading", which RobotUpgradeClosed
        // checks. ShowPanel is used here rather than ShowPanelWithouthide.
        this.char_Selection_Type = EChar_scection_screen_type.DEFAULT;
		m_curr_loading_type = "Loading";
		this.ShowPanel("vsloading_panel");
		
	}
	
	/// <summary>
	/// Unchecks the first radio button under each menu scroll item, then the PC, BYOR and practice
	/// toggles; nothing runs when there is no scroll menu.
	/// </summary>
	private void ResetMenuOptions()
	{
		if(m_obj_scroll_menu!=null)
		{	
			
			GameObject[] containerItems = m_obj_scroll_menu.sceneItems;
			for(int i=0; i< containerItems.Length;i++)
			{
				if(Debug.isDebugBuild)
					Debug.LogWarning("sceneItems name : " + containerItems[i].name);
				UIRadioBtn rdBtn = null;
				rdBtn = containerItems[i].GetComponentInChildren<UIRadioBtn>();
				if(rdBtn!=null)
				{
					rdBtn.Value = false;
				}
			}
			m_obj_pc_button.Value = false;
			m_obj_byor_button.Value = false;
			m_obj_practice_button.Value = false;
		}
	}
	
	/// <summary>
	/// Refills the profile stats list and then shows the panels.
	/// </summary>
	private void InitProfileStatsScrollList(PB_Stats stats)
	{
		m_obj_scroll_profileStats.ClearList(true);
		AddProfileStatsToScrollList("Challenges Played: ",stats.challenges_played.ToString());
		AddProfileStatsToScrollList("Fights Played: ",stats.fights_played.ToString());
		AddProfileStatsToScrollList("Challenges Won: ",stats.challenges_won.ToString());
		AddProfileStatsToScrollList("Challenges Lost: ",stats.challenges_lost.ToString());
		// The ratio is turned into a percentage with two decimals, so 0.4567 shows as "45.67%".
		float winPercentage = stats.win_loss_ratio*100;
		AddProfileStatsToScrollList("Win Percentage: ",winPercentage.ToString("F2")+"%");
		AddProfileStatsToScrollList("Robots Owned: ", InAppEventListener.GetNumberOfRobotsUnlocked(stats.robots_unlocked).ToString());
		AddProfileStatsToScrollList("Energy Gifted: ",stats.energy_gifts_sent.ToString());
		// A best time above zero shows with two decimals and an "s", for example "12.50s"; zero or
		// below shows "-".
		AddProfileStatsToScrollList("Best Challenge Time: ",(stats.best_challenge_time>0)?(stats.best_challenge_time.ToString("F2")+"s"):"-");
		ShowPanel("player_character_panel,home_panel,profile_stats_right_panel");
	}
	
	/// <summary>
	/// Creates one stat row from the prefab, sets its label and value texts, and adds it to the
	/// stats scroll; nothing is added if the prefab did not load.
	/// </summary>
	private void AddProfileStatsToScrollList(string label, string value)
	{
		GameObject statScrollItem = (GameObject)Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/prefabs/profile_stat_scroll_item.prefab",AssetBundles.abMenuPrefabs));
		if(statScrollItem!=null)
		{
			Utility.FindTransform(statScrollItem.transform,"profile_stats_item").GetComponent<SpriteText>().Text = label;
			Utility.FindTransform(statScrollItem.transform,"profile_stat_value").GetComponent<SpriteText>().Text = value;
			m_obj_scroll_profileStats.AddItem(statScrollItem);
		}
	}
}
