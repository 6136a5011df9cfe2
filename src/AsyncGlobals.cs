/*
 * Holds process-wide static state for the async multiplayer flow, such as scene transitions,
 * challenge results, friend and gift lists and buff counts, and keeps each robot's armor, power
 * and speed values. Robot values are cached in robotAPSData as comma strings keyed by lowercase
 * name and persisted as JSON under the PlayerPrefs key "ASYNC_ROBOT_APS_DATA". ReloadAPS builds
 * that cache lazily, either from the JSON or from the character_selection_data text asset, and the
 * APS accessors call it first. UpdateBYORPartsAPS and the three GetPartsAPS_WRT_* splitters turn
 * each robot's totals into six per-part values in robotPartsAPSData. UpdateCustRobotsAPS then sums
 * those part values into the totals of custom robots saved under "BYORrobot"+i. The remaining
 * helpers pick random robots and buffs, load robot images, compute coin rewards, switch scenes and
 * toggle buff icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Screen identifiers that NavigateFromTo switches on and that fromScene and toScene record. NONE
/// is -1 and is their starting value; the other members count up from 0.
/// </summary>
public enum AsyncStates
{
		NONE = -1,
		DATA_BASE_INIT,
		INGAME,
		STORE,
		FB_LOGIN,	
		ASYNC_HOME,
		ASYNC_CHAR_SELECTION,
		ASYNC_GIFTING,
		ASYNC_LEADERBOARD,
		ASYNC_CREATE_CHALLENGE,
		ASYNC_MATCH_RESULT,
		ASYNC_EQUIP_BOOSTS,
		ASYNC_NOISYBOY,
		ASYNC_POWERCORES,
		ASYNC_VS_LOADING,
		IAP,
		PROFILE,
		GAME_MAIN_MENU,
		GAME_ROBOT_MENU,
		SHOUT_OUT,
		FIGHT_ENGINE,
		SMASH_HIT,
		CREDITS,
		GALLERY,
		ASYNC_PROFILE_STATS,
		ASYNC_HOW_TO_PLAY
}

/// <summary>
/// Every member except ClearRobotAPSData is static, so this state lives across scene loads for the
/// whole process; no member uses locking.
/// </summary>
public class AsyncGlobals {
	/// <summary>
	/// One product price entry; noisyboyGoldPartsPrice starts null and nothing in this class fills
	/// it.
	/// </summary>
	public class NoisyboyGoldPricing
	{
		public string productId = null;
		public string currency = null;
		public float  price = 0.0f;
	}
	public static NoisyboyGoldPricing[] noisyboyGoldPartsPrice = null;

	public static string DAY_1_REWARD = "day_1_reward";
	public static string DAY_2_REWARD = "day_2_reward";
	public static string DAY_3_REWARD = "day_3_reward";
	public static string DAY_4_REWARD = "day_4_reward";
	public static string DAY_5_REWARD = "day_5_reward";
	
	public static int MAX_CUSTOM_CHARACTERS = 5;

	
	/// <summary>
	/// Captured once when the type initializes, so later changes to APS.MAX_APS_INDIVIDUAL are not
	/// seen through this field.
	/// </summary>
	public static float max_aps = APS.MAX_APS_INDIVIDUAL;
	public static int   max_Powercores = 5;	
	
	public static int TotalCharacterAvailable = 0;
	
	public static string iPhoneStoreDirPath = null;
	
	public static string userRobotData = null;
	public static string opponentRobotData = null;
	public static string buffs_used_during_challenge = null;
	public static string buffs_used_by_opponent = null;
	
	public static float dailyRewardTime = 0.0f;
	public static float MAX_DAILY_REWARD_TIME_DIFF = 3600.0f;
	
	public static float userPowercoresLeft = 0.0f;
	public static bool  bIsChristmasModeActive = true;
	
	public static int Count_To_Instantiate = 20;
	
	/// <summary>
	/// These index lists and the two deleted-item lists below are emptied by ClearAsyncData.
	/// </summary>
	public static List<int> InvitedFriendIndexList = new List<int>();
	public static List<int> GiftedFriendIndexList = new List<int>();
	public static CItemData currentItemData = new CItemData();
	
	public static List<int> DeletedChallengeIndexList = new List<int>();
	public static List<int> DeletedGiftIndexList = new List<int>();
	
	public static bool bBackFromFight = false;
	public static bool bResultSendPending = false;
	public static bool bWeeklyResultDisplayed = false;
	public static bool bWeeklyResultAvailable = false;

	public static bool isGiftDataRequested = false;
	public static bool bSendDeviceToken = false;
	public static bool bRequestFriendList = false;
	
	public static float challengeScore = 0.0f;
	public const string kAsyncChallengeScore = "AsyncChallengeScore";
	/// <summary>
	/// -1 is the value ClearAsyncData restores.
	/// </summary>
	public static float fAsyncOpponentScore = -1.0f;
	public static FIGHT_STATUS fightStatus = FIGHT_STATUS.INVALID;
	public static string challengeArena = null;

	public static bool isNewnoisyboyUnlocked = false;
	public static bool isBYORPopupWatched	 = false;
	public static bool bIsUserLeveledUp = false;
	

	/// <summary>
	/// Written by NavigateFromTo before it loads a scene, so the loaded scene can read where it
	/// came from and where it was headed.
	/// </summary>
	public static AsyncStates fromScene = AsyncStates.NONE;
	public static AsyncStates toScene = AsyncStates.NONE;
	
	public static Hashtable ProfileImagesHash = null;
	
	public static string ProductToScroll = string.Empty;
	public static string SparringDifficulty = string.Empty;
	
	
	//The following value are initialized in LoadBuffs at the start of the app.	
	public static int ARMOR_BUFF_COUNT = 1;	
	public static int POWER_BUFF_COUNT = 0;	
	public static int SPEED_BUFF_COUNT = 0;
	
	public static string COINS_ZONE_ID = "YOUR_COINS_ZONE_ID";
	public static string POWERCORES_ZONE_ID = "YOUR_POWERCORES_ZONE_ID";

	/// <summary>
	/// Position of the next value GetRandomBuff hands out from randomize_aps_buffs; -1 or past the
	/// end forces a new run of three.
	/// </summary>
	private static int aps_index = -1;
	
	private static int[] randomize_aps_buffs = null;

	/// <summary>
	/// Maps a lowercase robot name, or "robot_"+i for a custom robot, to "name,armor,power,speed"
	/// with an optional fifth potential field. It stays null until the first ReloadAPS.
	/// </summary>
	public static Hashtable robotAPSData = null;
	/// <summary>
	/// Same keys as robotAPSData, each mapped to six "armor,power,speed" groups joined by '_', one
	/// group per body part index.
	/// </summary>
	public static Hashtable robotPartsAPSData = null;
	
	/// <summary>
	/// Hands out buff types in runs of three. Because buffsArray repeats 1,2,3, every run is a
	/// rotation of those values, so each type appears exactly once in every three calls.
	/// </summary>
	public static APS.PARAMS GetRandomBuff() {
		int[] buffsArray = {1,2,3,1,2,3,1,2,3};
		
		// On the first call the run is allocated with aps_index -1, so a fresh run is drawn
		// immediately below.
		if (randomize_aps_buffs == null)
		{
			randomize_aps_buffs = new int[3];
			randomize_aps_buffs[0] = buffsArray[0];
			randomize_aps_buffs[1] = buffsArray[1];
			randomize_aps_buffs[2] = buffsArray[2];
			aps_index = -1;
		}
		
		if (aps_index < 0 || aps_index >= randomize_aps_buffs.Length)
		{
			// Random.Range with int bounds returns 1..785, and the modulo is 9-(1+3)=5, so index
			// is 0..4. For example, index 4 takes buffsArray[4..6] and gives the run 2,3,1.
			int index = UnityEngine.Random.Range(1, 786) % (buffsArray.Length - (1+randomize_aps_buffs.Length));
			if ((index + 2) >= buffsArray.Length)
			{
				index = buffsArray.Length - 4;
			}
			
			randomize_aps_buffs[0] = buffsArray[index];
			randomize_aps_buffs[1] = buffsArray[index+1];
			randomize_aps_buffs[2] = buffsArray[index+2];
			
			aps_index = 0;
		}		
		
		// Post-increment returns the current slot and advances, so after the third value the next
		// call draws a new run.
		return (APS.PARAMS)randomize_aps_buffs[aps_index++];
	}
	
	/// <summary>
	/// LoadBuffs runs first so the change applies to the stored count rather than a stale in-memory
	/// value. A negative amount can lower a count, but never below 0.
	/// </summary>
	public static void AddBuff(APS.PARAMS param, int amount)
	{
		LoadBuffs();
		
		switch(param)
		{
			case APS.PARAMS.ARMOR:
				ARMOR_BUFF_COUNT = ARMOR_BUFF_COUNT+amount;
				
				if (ARMOR_BUFF_COUNT < 0) {
					ARMOR_BUFF_COUNT = 0;
				}
				break;
				
			case APS.PARAMS.POWER:
				POWER_BUFF_COUNT = POWER_BUFF_COUNT+amount;
				
				if (POWER_BUFF_COUNT < 0) {
					POWER_BUFF_COUNT = 0;
				}
				break;
				
			case APS.PARAMS.SPEED:
				SPEED_BUFF_COUNT = SPEED_BUFF_COUNT+amount;
				
				if (SPEED_BUFF_COUNT < 0) {
					SPEED_BUFF_COUNT = 0;
				}
				break;
		}
		
		// Only the changed counter is written back. An APS.PARAMS value outside the three cases
		// changes nothing and writes nothing.
		SaveBuffs(param);
	}
	
	public static void LoadBuffs()
	{
		// Each count is overwritten only when its key exists, so on a first run the field defaults
		// of 1, 0 and 0 stay in place.
		if (PlayerPrefs.HasKey("ARMOR_BUFF_COUNT"))
		{
			ARMOR_BUFF_COUNT = PlayerPrefs.GetInt("ARMOR_BUFF_COUNT", 0);
		}
		
		if (PlayerPrefs.HasKey("POWER_BUFF_COUNT"))
		{
			POWER_BUFF_COUNT = PlayerPrefs.GetInt("POWER_BUFF_COUNT", 0);
		}
		
		if (PlayerPrefs.HasKey("SPEED_BUFF_COUNT"))
		{
			SPEED_BUFF_COUNT = PlayerPrefs.GetInt("SPEED_BUFF_COUNT", 0);
		}
	}
	
	public static void SaveBuffs(APS.PARAMS param)
	{
		switch(param)
		{
			case APS.PARAMS.ARMOR:
				PlayerPrefs.SetInt("ARMOR_BUFF_COUNT", ARMOR_BUFF_COUNT);
				break;
				
			case APS.PARAMS.POWER:
				PlayerPrefs.SetInt("POWER_BUFF_COUNT", POWER_BUFF_COUNT);
				break;
				
			case APS.PARAMS.SPEED:
				PlayerPrefs.SetInt("SPEED_BUFF_COUNT", SPEED_BUFF_COUNT);
				break;
		}	
	}

	/// <summary>
	/// For a value v of 2 or more this returns floor(log2 v) - 1, and it returns -1 below 2.
	/// Tracing 8: y0 doubles to 4, 8 and 16 while index climbs to 2, and 16 &gt; 8 ends the loop,
	/// giving 2.
	/// </summary>
	public static int GetRobotIndex(InAppRobots robot) {
		int y0 = 2;
		int robotinteger=(int)robot;
		int index=-1;
		for (int y=y0; y<=robotinteger ; y=y0)
		{
			y0=y0<<1;
			y=y0;	
			index++;
			if(y0>robotinteger)
			{
				break;	
			}
			
		}
		return index;
		
	}
	
	public static int GetRobotCount()
	{
		// Counts every key in robotAPSData, whichever source the table was built from.
		ReloadAPS();
		return robotAPSData.Count;
	}

	/// <summary>
	/// Puts every listed robot back to its text-asset defaults. Any armor, power or speed above a
	/// default is returned to the matching buff count, and the stored table, part splits and
	/// custom-robot totals are then rebuilt.
	/// </summary>
	public static void ResetAPSToDefault() {
		
		ReloadAPS();
		
		// get defalut robot aps data
		TextAsset characterSelectionData = (TextAsset)AssetBundles.LoadResource("AsyncMultiplayer/data/character_selection_data.txt", AssetBundles.abMenuPrefabs);

		// One robot per line, read as "name,armor,power,speed"; lines starting with '#' and blank
		// lines are skipped.
		string[] lines = characterSelectionData.text.Split('\n');
		int count = 0;
		foreach (string line in lines) {
			if (!line.StartsWith("#") && line.Trim() != string.Empty) {
				string[] attr = line.Split(',');
				if (attr.Length >= 4) {
					string robotName = attr[0].ToLower();
										
					// A robot with no stored entry falls back to its default line, so all its
					// differences are zero and no buffs are added.
					string robotAttr = robotAPSData.ContainsKey(robotName) ? robotAPSData[robotName].ToString() : line.Trim();
					string[] arr = robotAttr.Split(',');
					
					int a = 0;
					int p = 0;
					int s = 0;
					
					if (arr.Length >= 4) {
						a = Convert.ToInt32(arr[1]);
						p = Convert.ToInt32(arr[2]);
						s = Convert.ToInt32(arr[3]);
						
						// Only increases are added back. For example, stored "ambush,12,5,3"
						// against default "ambush,10,6,3" gives diff_a 2 and diff_p -1, so 2 armor
						// buffs are added and the power drop is ignored.
						int diff_a = a - Convert.ToInt32(attr[1]);
						int diff_p = p - Convert.ToInt32(attr[2]);
						int diff_s = s - Convert.ToInt32(attr[3]);
						
						if (diff_a > 0)
						{
							AddBuff(APS.PARAMS.ARMOR, diff_a);
						}
						
						if (diff_p > 0)
						{
							AddBuff(APS.PARAMS.POWER, diff_p);
						}
						
						if (diff_s > 0)
						{
							AddBuff(APS.PARAMS.SPEED, diff_s);
						}
						
						// Hashtable.Add throws on an existing key, so each entry is removed before
						// it is re-added. The parts entry is zeroed so UpdateBYORPartsAPS finds
						// the key and rebuilds it from the default totals.
						robotAPSData.Remove(robotName);
						robotAPSData.Add(robotName, line.Trim());
						
						robotPartsAPSData.Remove(robotName);
						robotPartsAPSData.Add(robotName, "0,0,0_0,0,0_0,0,0_0,0,0_0,0,0_0,0,0");
						UpdateBYORPartsAPS(robotName);
						
					}
					count += 1;
				}
			}
		}
		
		string apsStr = JsonMapper.ToJson(robotAPSData);
		PlayerPrefs.SetString("ASYNC_ROBOT_APS_DATA", apsStr);
		
		if (Debug.isDebugBuild) {
			Debug.Log("------------------- apsStr := " + apsStr);
		}
		
		// custom robots
		for(int i=0; i<MAX_CUSTOM_CHARACTERS; i++) {
			
			// A slot counts as enabled when PlayerPrefs holds a non-zero int under "robot_"+i; a
			// missing key reads as 0 and the slot is skipped.
			string robot_key =  "robot_"+i;
			
			bool robotEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(robot_key));
			
			if (robotEnabled)
			{
				string robotDataKey =  "BYORrobot"+i;
				
				if (PlayerPrefs.HasKey(robotDataKey))
				{
					string storedData = PlayerPrefs.GetString(robotDataKey);
				
					string[] rdField = customizeUtility.GetStringDecodedRobotCustomization(storedData);
				
					string aps_data = null;
					
					// special case patchup
					if (rdField.Length <= 4)
					{
						// Saved data that decodes to four or fewer fields is re-encoded with
						// OpponentAvtarController.DefaultColorData as its colour field and written
						// back, so later reads see the longer form. Index 3 is read here, so at
						// least four fields are assumed.
						string battleReady = rdField[3];
						string code = OpponentAvtarController.DefaultColorData;
					
						storedData = OpponentAvtarController.GetStringEncodedRobotCustomization(rdField[0], rdField[1], rdField[2], battleReady, code);
					
						rdField = customizeUtility.GetStringDecodedRobotCustomization(storedData);
					
						PlayerPrefs.SetString(robotDataKey, storedData);					
					}
					
					if (rdField != null && rdField.Length >= 4)
					{
						// Field 2 carries the APS string; if the decode gives fewer than four
						// fields, aps_data stays null and is passed to APS as null.
						aps_data = rdField[2];
					}
					
					APS aps = new APS(aps_data);
					// UpdateAPS only acts on keys already in robotAPSData, so a slot with no
					// "robot_"+i entry changes nothing there.
					UpdateAPS("robot_" + i, aps);
				}
			}
		}

		// Runs after every custom slot is updated so the summed totals use the final per-part
		// values.
		UpdateCustRobotsAPS();
	}
	
	
	/// <summary>
	/// Builds both tables only while robotAPSData is null and otherwise returns at once, so a
	/// rebuild from storage needs the table cleared first, as ClearRobotAPSData does.
	/// </summary>
	public static void ReloadAPS()
	{
		if (robotAPSData == null)
		{
			// Assigned before filling because UpdateBYORPartsAPS and UpdateAPS, called below, call
			// ReloadAPS themselves. The non-null table makes those nested calls return at once
			// instead of recursing.
			robotAPSData = new Hashtable();
			if (robotPartsAPSData != null)
			{
				robotPartsAPSData.Clear();
				robotPartsAPSData = null;
			}
			robotPartsAPSData = new Hashtable();

			if (PlayerPrefs.HasKey("ASYNC_ROBOT_APS_DATA")) {
				// The stored values come back as JSON data objects; ToString turns each into the
				// plain comma string that the other methods split.
				Hashtable ht = JsonMapper.ToObject<Hashtable>(PlayerPrefs.GetString("ASYNC_ROBOT_APS_DATA"));
			
				if (Debug.isDebugBuild) {
					Debug.Log("------------------- apsStr := " + ht);
				}
				
				foreach (string key in ht.Keys) {
					
					string value = ht[key].ToString();
					robotAPSData.Add(key, value);
					
					// A zero placeholder is added first because UpdateBYORPartsAPS only acts when
					// both tables already hold the key.
					robotPartsAPSData.Add(key, "0,0,0_0,0,0_0,0,0_0,0,0_0,0,0_0,0,0");
					UpdateBYORPartsAPS(key);
					
					
					if (Debug.isDebugBuild) {
						Debug.Log("------------------- robotAPSData key := " + key + " Value := " + value);
					}
					
				}
				
			}else{
			
			
				// get defalut robot aps data
				TextAsset characterSelectionData = (TextAsset)AssetBundles.LoadResource("AsyncMultiplayer/data/character_selection_data.txt", AssetBundles.abMenuPrefabs);
	
				string[] lines = characterSelectionData.text.Split('\n');
				int count = 0;
				foreach (string line in lines) {
					if (!line.StartsWith("#") && line.Trim() != string.Empty) {
						string[] attr = line.Split(',');
						if (attr.Length >= 4) {
							// Names are lowercased so lookups match whatever casing callers pass.
							// Two lines with the same lowercase name make Hashtable.Add throw
							// ArgumentException.
							string robotName = attr[0].ToLower();
							robotAPSData.Add(robotName, line.Trim());
							
							robotPartsAPSData.Add(robotName, "0,0,0_0,0,0_0,0,0_0,0,0_0,0,0_0,0,0");
							UpdateBYORPartsAPS(robotName);
							
							count += 1;
						}
					}
				}
				
				// Saving the freshly built table means the next launch takes the JSON branch
				// above.
				string apsStr = JsonMapper.ToJson(robotAPSData);
				PlayerPrefs.SetString("ASYNC_ROBOT_APS_DATA", apsStr);
				
				if (Debug.isDebugBuild) {
					Debug.Log("------------------- apsStr := " + apsStr);
				}
			}
			
			
			///custom robots
			for(int i=0; i<MAX_CUSTOM_CHARACTERS; i++) {
			
				// Same custom-robot pass as in ResetAPSToDefault. It runs after the built-in
				// robots are loaded so UpdateAPS can find any "robot_"+i keys already in the
				// table.
				string robot_key =  "robot_"+i;
			
				bool robotEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(robot_key));
			
				if (robotEnabled)
				{
					string robotDataKey =  "BYORrobot"+i;
				
					if (PlayerPrefs.HasKey(robotDataKey))
					{
						string storedData = PlayerPrefs.GetString(robotDataKey);
					
						string[] rdField = customizeUtility.GetStringDecodedRobotCustomization(storedData);
					
						string aps_data = null;
						
						// special case patchup
						if (rdField.Length <= 4)
						{
							string battleReady = rdField[3];
							string code = OpponentAvtarController.DefaultColorData;
						
							storedData = OpponentAvtarController.GetStringEncodedRobotCustomization(rdField[0], rdField[1], rdField[2], battleReady, code);
						
							rdField = customizeUtility.GetStringDecodedRobotCustomization(storedData);
						
							PlayerPrefs.SetString(robotDataKey, storedData);					
						}
						
						
						if (rdField != null && rdField.Length >= 4)
						{
							aps_data = rdField[2];
						}

						APS aps = new APS(aps_data);
						UpdateAPS("robot_" + i, aps);
					}
				}
			}

			UpdateCustRobotsAPS();
		}
	}

	/// <summary>
	/// Returns the stored comma string, or null for an unknown robot.
	/// </summary>
	public static string GetRobotAPS(string robot,bool bIsCustom=false) {
		ReloadAPS();
		
		string robotName = robot.ToLower();
		if(bIsCustom)
		{
			// Custom names keep only their first and last '_' segments; for example
			// "robot_custom_3" becomes "robot_3". A name with no underscore is left as it is.
			string[] SplitName=robotName.Split('_');
			if(SplitName.Length>1)
			{
				robotName=SplitName[0]+"_"+SplitName[SplitName.Length-1];
			}
		}
		if (robotAPSData != null && robotAPSData.ContainsKey(robotName)) {
			return robotAPSData[robotName].ToString();
		}		
		
		return null;
	}
	
	/// <summary>
	/// Dropping the cached table and the stored JSON makes the next ReloadAPS rebuild from the text
	/// asset. Unlike the other members this is an instance method, so calling it needs an
	/// AsyncGlobals object.
	/// </summary>
	public void ClearRobotAPSData() {
		if (robotAPSData != null)
		{
			robotAPSData.Clear();
			robotAPSData = null;
		}

		if (PlayerPrefs.HasKey("ASYNC_ROBOT_APS_DATA"))
		{
			PlayerPrefs.DeleteKey("ASYNC_ROBOT_APS_DATA");
		}
	}

	/// <summary>
	/// Overwrites a known robot's armor, power, speed and potential, persists the whole table, then
	/// recomputes its parts and the custom-robot totals. An unknown name does nothing.
	/// </summary>
	public static void UpdateAPS(string robot, APS aps) {
		ReloadAPS();
		
		string robotName = robot.ToLower();
		if (robotAPSData != null && robotAPSData.ContainsKey(robotName)) {
			 string robotAPSValue = robotAPSData[robotName].ToString();
			
			string[] arr = robotAPSValue.Split(',');
			// A four-field value is grown to five so the potential slot exists. For example,
			// "ambush,10,5,3" with APS 12/6/4 and potential 2 becomes "ambush,12,6,4,2"; a value
			// with fewer than four fields is stored back unchanged.
			if (arr.Length == 4)
				Array.Resize(ref arr, 5);
			
			if (arr.Length >= 4) {
				arr[1] = "" + aps.armor;
				arr[2] = "" + aps.power;
				arr[3] = "" + aps.speed;
				arr[4] = "" + aps.potential;
			}
			
			robotAPSData.Remove(robotName);
			robotAPSData.Add(robotName, "" + string.Join(",", arr));

			string apsStr = JsonMapper.ToJson(robotAPSData);
			PlayerPrefs.SetString("ASYNC_ROBOT_APS_DATA", apsStr);
			
			// Parts are recomputed before UpdateCustRobotsAPS because the custom totals are sums
			// of these per-part values.
			UpdateBYORPartsAPS(robotName);
			UpdateCustRobotsAPS();
		}
	}
	
	/// <summary>
	/// Rebuilds one robot's six-part split from its totals, using whichever stat is largest to
	/// choose the splitter. A robot must already be in both tables, otherwise nothing happens.
	/// </summary>
	public static void UpdateBYORPartsAPS(string robot) {
		ReloadAPS();
		
		string robotName = robot.ToLower();
		if (robotAPSData != null && robotAPSData.ContainsKey(robotName) && 
				robotPartsAPSData != null && robotPartsAPSData.ContainsKey(robotName)) {
			
			string robotAPSValue = robotAPSData[robotName].ToString();
			string[] arr = robotAPSValue.Split(',');
			int a=0, p=0, s=0;
			// A value with fewer than four fields leaves all three at 0, which selects the armor
			// split and yields all zeros.
			if(arr.Length>=4)
			{
				a = Convert.ToInt32(arr[1]);
				p = Convert.ToInt32(arr[2]);
				s = Convert.ToInt32(arr[3]);
			}
			
			bool bArmorHighest = false;
			bool bPowerHighest = false;
			bool bSpeedHighest = false;
			
			// Ties go to armor, then to power; for example 5,5,3 uses the armor split and 2,5,5
			// uses the power split.
			if ((a >= p) && (a >= s)) {
				bArmorHighest = true;
			}
			else if ((p >= a) && (p >= s)) {
				bPowerHighest = true;
			}
			else {
				bSpeedHighest = true;
			}
				
			robotPartsAPSData.Remove(robotName);
			string partAPSValue = "0,0,0_0,0,0_0,0,0_0,0,0_0,0,0_0,0,0";
			
			if (bArmorHighest) {
				partAPSValue = GetPartsAPS_WRT_Armor(a,p,s);
			}
			else if (bPowerHighest) {
				partAPSValue = GetPartsAPS_WRT_Power(a,p,s);
			}
			else if (bSpeedHighest) {
				partAPSValue = GetPartsAPS_WRT_Speed(a,p,s);
			}
			
			if (Debug.isDebugBuild) {
				Debug.Log("robot " + robot + " aps " + a + "-" + p + "-" + s + " parts_aps_data " + partAPSValue);
			}
			
			robotPartsAPSData.Add(robotName, partAPSValue);		
			
		}
	}

	/// <summary>
	/// Splits the dominant armor total across six parts in shrinking shares of what is left, while
	/// power and speed are each dealt in sixths of their totals. Every stat fills the parts in its
	/// own fixed order, the same in all three splitters. For positive input each column sums back
	/// to its total, and zero or negative input leaves zeros.
	/// </summary>
	public static string GetPartsAPS_WRT_Armor(int armor, int power, int speed) {
		string[] d1 = new string[] { "0", "0", "0", "0", "0", "0" };
		string[] d2 = new string[] { "0", "0", "0", "0", "0", "0" };
		string[] d3 = new string[] { "0", "0", "0", "0", "0", "0" };
		
		// armor parts distribution
		int val = armor;
		// With armor 10: 40% gives part 1 a 4 (6 left), 50% gives part 0 a 3 (3 left), and 33%
		// rounds to 0 and is raised to 1 for part 2 (2 left). Parts 3 and 4 then get 1 each and
		// part 5 gets 0.
		int a = 0;
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.4f));
			d1[1] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.5f));
			d1[0] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.33f));
			d1[2] = "" + a;
			val -= a;
		}
	
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.5f));
			d1[3] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.5f));
			d1[4] = "" + a;
			val -= a;
		}
		if (0 < val)	d1[5] = "" + val;
		
		
		
		// power parts distribution
		val = power;
		// These shares use the original total rather than what is left. For power 6, each step is
		// max(1, 1) = 1 for parts 2, 3, 4, 5 and 1, and the remaining 1 goes to part 0.
		a = 0;
		if (0 < val) {
			a = System.Math.Max(1, (int)(power * 0.167f));
			d2[2] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(power * 0.167f));
			d2[3] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(power * 0.167f));
			d2[4] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(power * 0.167f));
			d2[5] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(power * 0.167f));
			d2[1] = "" + a;
			val -= a;
		}
		if (0 < val) {
			d2[0] = "" + val;
		}

		
		
		// speed parts distribution
		val = speed;
		a = 0;
		if (0 < val) {
			a = System.Math.Max(1, (int)(speed * 0.167f));
			d3[4] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(speed * 0.167f));
			d3[5] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(speed * 0.167f));
			d3[1] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(speed * 0.167f));
			d3[0] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(speed * 0.167f));
			d3[2] = "" + a;
			val -= a;
		}
		if (0 < val) {
			d3[3] = "" + val;
		}
		

		// Builds part-major output. For armor 10, power 6 and speed 0 it gives
		// "3,1,0_4,1,0_1,1,0_1,1,0_1,1,0_0,1,0".
		string str = string.Empty;
		
		for (int i = 0; i < d1.Length; i++) {
			str = str + d1[i] + "," + d2[i] + "," + d3[i];
			
			if (i < d1.Length-1)	str += "_";
		}
		
		return str;
	}
	
	/// <summary>
	/// Same scheme as GetPartsAPS_WRT_Armor, with power as the dominant stat taking shrinking
	/// shares of 30%, 40%, 25%, 33% and 50%.
	/// </summary>
	public static string GetPartsAPS_WRT_Power(int armor, int power, int speed) {
		string[] d1 = new string[] { "0", "0", "0", "0", "0", "0" };
		string[] d2 = new string[] { "0", "0", "0", "0", "0", "0" };
		string[] d3 = new string[] { "0", "0", "0", "0", "0", "0" };
		
		// power parts distribution
		int val = power;
		// With power 10 the parts get 3 (part 2), 2 (part 3), 1 (part 4), 1 (part 5), 1 (part 1)
		// and the remaining 2 (part 0), summing to 10.
		int a = 0;
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.30f));
			d2[2] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.4f));
			d2[3] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.25f));
			d2[4] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.33f));
			d2[5] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.5f));
			d2[1] = "" + a;
			val -= a;
		}
		if (0 < val)	d2[0] = "" + val;

		
		// armor parts distribution
		val = armor;
		a = 0;
		if (0 < val) {
			a = System.Math.Max(1, (int)(armor * 0.167f));
			d1[1] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(armor * 0.167f));
			d1[0] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(armor * 0.167f));
			d1[2] = "" + a;
			val -= a;
		}
	
		if (0 < val) {
			a = System.Math.Max(1, (int)(armor * 0.167f));
			d1[3] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(armor * 0.167f));
			d1[4] = "" + a;
			val -= a;
		}
		if (0 < val)	d1[5] = "" + val;
		
		
		// speed parts distribution
		val = speed;
		a = 0;
		if (0 < val) {
			a = System.Math.Max(1, (int)(speed * 0.167f));
			d3[4] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(speed * 0.167f));
			d3[5] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(speed * 0.167f));
			d3[1] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(speed * 0.167f));
			d3[0] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(speed * 0.167f));
			d3[2] = "" + a;
			val -= a;
		}
		if (0 < val) {
			d3[3] = "" + val;
		}
		
		string str = string.Empty;
		
		for (int i = 0; i < d1.Length; i++) {
			str = str + d1[i] + "," + d2[i] + "," + d3[i];
			
			if (i < d1.Length-1)	str += "_";
		}
		
		return str;
	}
	
	/// <summary>
	/// Same scheme again, with speed dominant using the 30%, 40%, 25%, 33% and 50% shares on parts
	/// 4, 5, 1, 0 and 2, and part 3 taking the rest.
	/// </summary>
	public static string GetPartsAPS_WRT_Speed(int armor, int power, int speed) {
		string[] d1 = new string[] { "0", "0", "0", "0", "0", "0" };
		string[] d2 = new string[] { "0", "0", "0", "0", "0", "0" };
		string[] d3 = new string[] { "0", "0", "0", "0", "0", "0" };
		
		// speed parts distribution
		int val = speed;
		// With speed 10 the parts get 3 (part 4), 2 (part 5), 1 (part 1), 1 (part 0), 1 (part 2)
		// and 2 (part 3).
		int a = 0;
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.3f));
			d3[4] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.4f));
			d3[5] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.25f));
			d3[1] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.33f));
			d3[0] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(val * 0.5f));
			d3[2] = "" + a;
			val -= a;
		}
		if (0 < val)	d3[3] = "" + val;
		
		
		// armor parts distribution
		val = armor;
		a = 0;
		if (0 < val) {
			a = System.Math.Max(1, (int)(armor * 0.167f));
			d1[1] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(armor * 0.167f));
			d1[0] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(armor * 0.167f));
			d1[2] = "" + a;
			val -= a;
		}
	
		if (0 < val) {
			a = System.Math.Max(1, (int)(armor * 0.167f));
			d1[3] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(armor * 0.167f));
			d1[4] = "" + a;
			val -= a;
		}
		if (0 < val)	d1[5] = "" + val;
		
		
		// power parts distribution
		val = power;
		a = 0;
		if (0 < val) {
			a = System.Math.Max(1, (int)(power * 0.167f));
			d2[2] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(power * 0.167f));
			d2[3] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(power * 0.167f));
			d2[4] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(power * 0.167f));
			d2[5] = "" + a;
			val -= a;
		}
		if (0 < val) {
			a = System.Math.Max(1, (int)(power * 0.167f));
			d2[1] = "" + a;
			val -= a;
		}
		if (0 < val) {
			d2[0] = "" + val;
		}

		string str = string.Empty;
		
		for (int i = 0; i < d1.Length; i++) {
			str = str + d1[i] + "," + d2[i] + "," + d3[i];
			
			if (i < d1.Length-1)	str += "_";
		}
		
		return str;
	}
	
	/// <summary>
	/// Returns the full six-group parts string for a robot, or null when it has no entry.
	/// </summary>
	public static string GetRobotPartsAPS(string robot){
		ReloadAPS();
		
		string robotName = robot.ToLower();
		if (robotPartsAPSData != null && robotPartsAPSData.ContainsKey(robotName)) {
			return robotPartsAPSData[robotName].ToString();
		}		
		return null;
	}
	
	public static string[] GetRobotPartAPS(string robot, OpponentAvtarController.replacableBodyParts part){
		ReloadAPS();
		
		string robotName = robot.ToLower();
		if (robotPartsAPSData != null && robotPartsAPSData.ContainsKey(robotName)) {
			string str = robotPartsAPSData[robotName].ToString();
			
			string[] parts = str.Split('_');
			// Returns the three strings armor, power and speed for one part. The part's integer
			// value must be 0..5, because a larger one indexes past the six groups.
			return parts[(int)part].Split(',');
		}
		return null;
	}
	
	//helper function to sum up costum robots apses
	public static void UpdateCustRobotsAPS() {
		// For each enabled custom slot, adds up the per-part values of the robots its parts were
		// taken from. The sum is written into the saved robot data and into robotAPSData under
		// "robot_"+i.
		for(int i=0; i<MAX_CUSTOM_CHARACTERS; i++) {
		
			string robot_key =  "robot_"+i;
		
			bool robotEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(robot_key));
		
			if (robotEnabled) {
				string robotDataKey =  "BYORrobot"+i;
			
				if (PlayerPrefs.HasKey(robotDataKey)) {
					string robotData = PlayerPrefs.GetString(robotDataKey);
					string[] strArr = OpponentAvtarController.GetStringDecodedRobotCustomization(robotData);
					
					// Field 0 lists one robot index per body part, separated by '_'. Position j is
					// used as the part, so the list may hold at most six entries.
					string[] byorRobotChosenParts = strArr[0].Split('_');
					
					int[] value = new int[3];
					for(int j=0 ; j<byorRobotChosenParts.Length; j++){ 
						int k = Convert.ToInt32(string.Format("{0}", byorRobotChosenParts[j].Split('_')[0].ToLower()));
						
						// Names are rewritten to the keys robotAPSData uses: any name containing
						// "blackjack" becomes "blacjac", and "junkyard" names have their '0'
						// characters replaced with '_'.
						string str = OpponentAvtarController.robots[k].ToLower();
						if (str.Contains("blackjack")) {
							str = "blacjac";
						}
						else if (str.Contains("junkyard")) {
							str = str.Replace('0', '_');
						}
					
						if (Debug.isDebugBuild) {
							Debug.Log("APS --- robot_name " + str);
						}
			    
						// A robot with no parts entry returns null and adds nothing to the sum.
						string[] apsinfo = GetRobotPartAPS(str, (OpponentAvtarController.replacableBodyParts)j);
			    
						if(apsinfo != null) {  
							if (Debug.isDebugBuild) {
								Debug.Log("APS --- " + apsinfo[0] + " " + apsinfo[1] + " " + apsinfo[2]);
							}
							value[0] = value[0]+Convert.ToInt32(apsinfo[0]);
							value[1] = value[1]+Convert.ToInt32(apsinfo[1]);
							value[2] = value[2]+Convert.ToInt32(apsinfo[2]);
						}
					}
					
					// Only the armor, power and speed fields are replaced in the stored entry, so
					// a fifth potential field is kept. The whole table is saved again after the
					// change.
					string robotDataString = OpponentAvtarController.UpdateAPSInRobotData(robotData, value[0] + "," + value[1] + "," + value[2]);
				
					PlayerPrefs.SetString(robotDataKey, robotDataString);
				
					if (robotAPSData != null && robotAPSData.ContainsKey(robot_key)) {
					
						string robotAPSValue = robotAPSData[robot_key].ToString();
					
						string[] arr = robotAPSValue.Split(',');
					
						if (arr.Length >= 4) {
							arr[1] = "" + value[0];
							arr[2] = "" + value[1];
							arr[3] = "" + value[2];
						}
					
						robotAPSData.Remove(robot_key);
						robotAPSData.Add(robot_key, "" + string.Join(",", arr));
					
						string apsStr = JsonMapper.ToJson(robotAPSData);
						PlayerPrefs.SetString("ASYNC_ROBOT_APS_DATA", apsStr);
					}
				}
			}
		}
	}
	
	//Return Robot Name
	public static string GetRandomRobot()
	{
		// Picks uniformly-ish from the first max_robotCount names, capped at this list's 17. The
		// count must be positive, because a zero count makes the modulo throw.
		string[] arrayOfRobots = {"Ambush","Aquabot","Bluebot","Blacktop","Midas","Sixshooter","Noisyboy","Atom","Zeus","Twincities","Blackjack","Gridlock","Metro","Axelrod","Dangerzone","Albino","Abandon"};
		string robotName = "Ambush";
		
		int max_robotCount = InAppEventListener.GetMaxRobotCount();
		
		if(max_robotCount > arrayOfRobots.Length)
			max_robotCount = arrayOfRobots.Length;
				
		// The raw roll is 1..785 and the modulo maps it onto 0..count-1; the result is lowercased
		// to match the robotAPSData keys.
		int index = UnityEngine.Random.Range(1, 786) % max_robotCount;
		
		robotName = arrayOfRobots[index];
		
		return robotName.ToLower();
		
	}
	
	//Return Robot Name
	public static string GetRandomRobot(string difficultyLevel)
	{
		string[] arrayOfRobots_easy = {"Ambush","Aquabot","Bluebot","Blacktop", "Metro"};
		string[] arrayOfRobots_medium = {"Midas","Sixshooter","Blackjack", "Gridlock", "Noisyboy", "Atom"};
		string[] arrayOfRobots_hard = {"Zeus","Twincities", "Axelrod","Dangerzone","Albino","Abandon", "Gambit", "Nitro"};
		
		string[] arrayOfRobots = arrayOfRobots_easy;
		
		string robotName = "Ambush";
		int maxCount = arrayOfRobots_easy.Length;
		
		// The comparison is case-sensitive, so anything other than exactly "hard" or "medium"
		// picks from the easy list.
		if (difficultyLevel == "hard") {
			arrayOfRobots = arrayOfRobots_hard;
		}
		else if (difficultyLevel == "medium") {
			arrayOfRobots = arrayOfRobots_medium;
		}
		else {
			arrayOfRobots = arrayOfRobots_easy;
		}
		
		maxCount = arrayOfRobots.Length;
		
		if(maxCount > arrayOfRobots.Length)
			maxCount = arrayOfRobots.Length;
		
		int index = UnityEngine.Random.Range(1, 786) % maxCount;
		
		robotName = arrayOfRobots[index];
		
		return robotName.ToLower();
	}
	
	public static Texture2D GetRobotImage(string robotName,bool bIsCustom=false)
	{
		// A name containing "blackjack" is mapped to "blacjac" and then uppercased; for example
		// "Blackjack" loads "BLACJAC_image.png".
		robotName = robotName.ToLower();
		if (robotName.Contains("blackjack")) {
			robotName = "blacjac";
		}
		
		robotName = robotName.ToUpper();
		Texture2D img = null;
		Texture2D originalImg = (Texture2D) AssetBundles.LoadResource("AsyncMultiplayer/robot_images/" + robotName + "_image.png",AssetBundles.abMenuPrefabs);

		// Built-in robots get a new texture via Object.Instantiate. Custom robots, or a failed
		// load, get the shared generic robot_image.png asset itself.
		if (originalImg != null && bIsCustom==false) {
            img = (Texture2D)UnityEngine.Object.Instantiate(originalImg);
        }
        else {
            img = (Texture2D)AssetBundles.LoadResource("AsyncMultiplayer/robot_images/robot_image.png",AssetBundles.abMenuPrefabs);
			return img;
        }
		
		return img;
	}

	public static class BackButtonScreen
	{
		public static string m_CurrentScreen = null;
		public static int m_iIndex = -1;
		public static int m_iSubIndex = -1;
		public static int m_iFinalIndex = -1;
		public static int m_iFinalSubIndex = -1;
		public static bool m_bBackBtnPressed = false;
	}

	
	/// <summary>
	/// Records both states before loading anything. A scene is loaded only for the pairs handled
	/// below; every other pair just updates fromScene and toScene.
	/// </summary>
	public static void NavigateFromTo(AsyncStates from, AsyncStates to) {
		fromScene = from;
		toScene = to;
		switch (from) {
		case AsyncStates.FB_LOGIN:
			Application.LoadLevel("HomeScreen");
			break;
		case AsyncStates.ASYNC_HOME:
		case AsyncStates.ASYNC_CHAR_SELECTION:
		case AsyncStates.ASYNC_GIFTING:
		case AsyncStates.ASYNC_LEADERBOARD:
		case AsyncStates.ASYNC_CREATE_CHALLENGE:
		case AsyncStates.ASYNC_PROFILE_STATS:
			switch (to) {
				// The store is reached through the Loading scene, which is told its target through
				// Globals.nextLevelToLoad.
				case AsyncStates.STORE:
					Globals.nextLevelToLoad = "store";
					Application.LoadLevel("Loading");
					break;
					
				default:
					break;
			}
			break;
		case AsyncStates.ASYNC_VS_LOADING:
			
				Application.LoadLevel(Globals.arena);
			
			break;
		case AsyncStates.ASYNC_MATCH_RESULT:
		break;
		case AsyncStates.GAME_MAIN_MENU:
		break;
		case AsyncStates.STORE:
			// Leaving the store clears the selected item type. HomeScreen is then told which
			// comma-separated panels to open for the target screen; a target not listed here loads
			// nothing.
			currentItemData.type = EScrollItemDataType.NONE;
			switch (to) {
			case AsyncStates.ASYNC_HOME:
				PlayerHomeScreen.m_strCurrentPanel = "player_character_panel,home_panel,current_status_right_panel";
				Application.LoadLevel("HomeScreen");
				break;
			case AsyncStates.ASYNC_GIFTING:
				PlayerHomeScreen.m_strCurrentPanel = "player_character_panel,send_gifts_left_panel,send_gifts_right_panel,fb_login_right_panel";
				Application.LoadLevel("HomeScreen");
				break;
			case AsyncStates.ASYNC_LEADERBOARD:
				PlayerHomeScreen.m_strCurrentPanel = "player_character_panel,leaderboard_left_panel,leaderboard_right_panel,fb_login_right_panel";
				Application.LoadLevel("HomeScreen");
				break;
			case AsyncStates.ASYNC_CHAR_SELECTION:
				PlayerHomeScreen.m_strCurrentPanel = "player_character_panel,home_panel,character_selection_right_panel";
				Application.LoadLevel("HomeScreen");
				break;
			case AsyncStates.ASYNC_CREATE_CHALLENGE:
				PlayerHomeScreen.m_strCurrentPanel = "player_character_panel,create_challenge_left_panel,create_challenge_right_panel,fb_login_right_panel";
				Application.LoadLevel("HomeScreen");
				break;
			}
		break;
		case AsyncStates.INGAME:
			// Coming back from a match reopens HomeScreen with the "SendChallenge" loading type.
			PlayerHomeScreen.m_curr_loading_type = "SendChallenge";
			Application.LoadLevel("HomeScreen");
		break;
		
		}
	}


	/// <summary>
	/// Coins scale with the time left under 210 seconds and with the opponent's rating, with a
	/// floor of 30. For a 60 s fight against rating 10: 150 × 10 × 2 × 0.033 = 99.
	/// </summary>
	public static int CalculateVirtualCoinsAsyncMode(float fightTime, int opponentRobotrating) {
		
		float secondsForFullCoinsEarned = 210.0f;
		float D_VALUE = 2.0f;
		float VCMOLECOEFFICIENT = 0.033f;
		
		int virtualCoins = 0;
		float val = 1.0f;
		
		// A zero or negative fight time uses a factor of 1, and a fight longer than 210 s is also
		// reset to 1. Exactly 210 s leaves 0, which yields 0 coins before the floor.
		if (fightTime > 0) {
			val = secondsForFullCoinsEarned - fightTime;
		}
		
		if (val < 0) {
			val = 1;
		}
		
		virtualCoins = Mathf.RoundToInt(val * opponentRobotrating * D_VALUE * VCMOLECOEFFICIENT);
		
		// The logged figure is taken before the floor is applied, so it can read below 30.
		if (Debug.isDebugBuild) {
			Debug.Log("Async mode Coins Earned : "+virtualCoins);
		}

		if (virtualCoins < 30) {
			virtualCoins = 30;
		}
		
		return virtualCoins;
	}
	
	/// <summary>
	/// Resets per-session challenge state. bWeeklyResultAvailable, bSendDeviceToken and
	/// buffs_used_by_opponent are left untouched.
	/// </summary>
	public static void ClearAsyncData() {
		InvitedFriendIndexList.Clear();
		GiftedFriendIndexList.Clear();
		currentItemData.Reset();
		bBackFromFight = false;
		bResultSendPending = false;
		bWeeklyResultDisplayed = false;
		isGiftDataRequested = false;
		bRequestFriendList = false;
		bIsUserLeveledUp = false;
		challengeScore = 0;
		fAsyncOpponentScore = -1.0f;
		challengeArena = null;
		buffs_used_during_challenge = null;
		fightStatus = FIGHT_STATUS.INVALID;
		// ProfileImagesHash starts null, so it must have been assigned before this call or Clear
		// throws.
		ProfileImagesHash.Clear();
		DeletedChallengeIndexList.Clear();
		DeletedGiftIndexList.Clear();
		userRobotData = null;
		opponentRobotData = null;
	}

	/// <summary>
	/// With no valid equipped buffs the three toggles are disabled and the group is hidden.
	/// Otherwise the group is shown and each slot reflects its equipped type.
	/// </summary>
	public static void DisplayBuffsSelected(Transform buffGrp) {
		if (buffGrp != null) {
			if (EquipBuffController.GetValidEquippedBuffCount() == 0) {
				if (Debug.isDebugBuild) {
					Debug.Log("DisplayBuffsSelected if" + buffGrp.name);
				}
				UIStateToggleBtn buff1 = Utility.FindTransform(buffGrp, "buff1").GetComponent<UIStateToggleBtn>();
				UIStateToggleBtn buff2 = Utility.FindTransform(buffGrp, "buff2").GetComponent<UIStateToggleBtn>();
				UIStateToggleBtn buff3 = Utility.FindTransform(buffGrp, "buff3").GetComponent<UIStateToggleBtn>();
				
				if (buff1 != null)  buff1.controlIsEnabled = false;
				if (buff2 != null)	buff2.controlIsEnabled = false;
				if (buff3 != null)	buff3.controlIsEnabled = false;
				
				buffGrp.gameObject.SetActive(false);
			}
			else {
				if (Debug.isDebugBuild) {
					Debug.Log("DisplayBuffsSelected else" + buffGrp.name);
				}
				// Expects at least three entries, one per slot; -1 marks an empty slot.
				int[] equippedBuffsTypes = EquipBuffController.GetEquippedBuffs();
				
				buffGrp.gameObject.SetActive(true);
				
				UIStateToggleBtn buff1 = Utility.FindTransform(buffGrp, "buff1").GetComponent<UIStateToggleBtn>();
				UIStateToggleBtn buff2 = Utility.FindTransform(buffGrp, "buff2").GetComponent<UIStateToggleBtn>();
				UIStateToggleBtn buff3 = Utility.FindTransform(buffGrp, "buff3").GetComponent<UIStateToggleBtn>();
				
				if (equippedBuffsTypes[0] == -1)	{
					buff1.controlIsEnabled = false;
					DisplayBoostAnim(buff1.transform, false);
				}
				else	{
					buff1.controlIsEnabled = true;
					// The buff type is used directly as the toggle state index, so types must line
					// up with the button's state order.
					buff1.SetToggleState(equippedBuffsTypes[0]);
					DisplayBoostAnim(buff1.transform, true);
				}
				
				if (equippedBuffsTypes[1] == -1)	{
					buff2.controlIsEnabled = false;
					DisplayBoostAnim(buff2.transform, false);
				}
				else	{
					buff2.controlIsEnabled = true;
					buff2.SetToggleState(equippedBuffsTypes[1]);
					DisplayBoostAnim(buff2.transform, true);
				}
				
				if (equippedBuffsTypes[2] == -1)	{
					buff3.controlIsEnabled = false;
					DisplayBoostAnim(buff3.transform, false);
				}
				else	{
					buff3.controlIsEnabled = true;
					buff3.SetToggleState(equippedBuffsTypes[2]);
					DisplayBoostAnim(buff3.transform, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Plays the first animation on the boost's "anim" child, or stops it; without such a child
	/// nothing happens.
	/// </summary>
	private static void DisplayBoostAnim(Transform boost, bool bPlay) {
		Transform animTrans = Utility.FindTransform(boost, "anim");
		if (animTrans != null) {
			PackedSprite anim = animTrans.GetComponent<PackedSprite>();
			if (bPlay) {
				anim.PlayAnim(0);
			}
			else {
				anim.StopAnim();
			}
		}
	}

	/// <summary>
	/// Only asks Chartboost to cache an interstitial for the placement and does not display it; a
	/// null placement is ignored.
	/// </summary>
	public static void ShowChartboostAdd(string placementName)
	{
		if(placementName!=null)
			ChartboostAndroid.cacheInterstitial(placementName);
	}
}
