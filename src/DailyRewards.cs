/*
 * Tracks a five-day login reward cycle stored in PlayerPrefs. Each day's record holds its calendar
 * date, reward category and quantity, and claimed and logged-in flags, serialized as six
 * '|||'-separated fields under a REWARD_<day> key. The static list is loaded lazily by
 * ReloadRewards, which every static method calls first. CheckRewardAvailable maps today's date
 * onto the cycle, rebuilds the dates through ResetRewards when the cycle has ended or a day was
 * missed, and reports which day can be claimed. ClaimReward then marks that day and grants
 * currency, energy, respect points or buffs through PlayblazerManager and AsyncGlobals.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyRewards {

	public enum Days {
		NONE		= -1,			
		
		DAY_1		= 0,
		DAY_2		,
		DAY_3		,
		DAY_4		,
		DAY_5		,
		
		/// <summary>
		/// DAY_MAX is the number of days (5) and serves as the list size and loop bound.
		/// </summary>
		DAY_MAX		,
		
	};
	
	public Days day;
	public string reward_date;
		
	public string category;
	public int quantity;

	public bool bIsClaimed;
	public bool bIsUserLoggedIn;
	
	public DailyRewards(Days reward_day) {
		//	Set the day
		day = reward_day;
		
		//	Set it to empty.
		reward_date = null;
		category = null;
		quantity = -1;
		bIsClaimed = false;
		bIsUserLoggedIn = false;
		
		// Sets the default category and quantity for each day. NONE or DAY_MAX leave category null
		// and quantity -1, and LoadFromPrefs may overwrite these values with stored ones.
		switch(day) {
		case Days.DAY_1:
			category = "STEEL_COINS";
			quantity = 1000;
			break;
		case Days.DAY_2:
			category = "STEEL_COINS";
			quantity = 3000;
			break;
		case Days.DAY_3:
			category = "POWERCORE";
			quantity = 1;
			break;
		case Days.DAY_4:
			category = "POWERCORE";
			quantity = 2;
			break;
		case Days.DAY_5:
			category = "RESPECT_POINTS";
			quantity = 100;
			break;						
		}
	}
	public static List<DailyRewards> dailyRewards = null;
	/// <summary>
	/// Builds the list only once per run, so later calls reuse it without re-reading prefs. Each
	/// day is created with its defaults and then overlaid with its saved record, if one exists.
	/// </summary>
	public static void ReloadRewards() {
		if (dailyRewards == null) {
			dailyRewards = new List<DailyRewards> ();
			for (int i = 0; i < (int)Days.DAY_MAX; ++i) {
				DailyRewards temp = new DailyRewards ((Days)i);
				temp.LoadFromPrefs ();
				dailyRewards.Add (temp);
			}
		}
	}
	
	/// <summary>
	/// If the day is already in the list, that record keeps its date and flags and takes only the
	/// new category and quantity, without saving. A day not yet present is saved and appended.
	/// </summary>
	public static void AddReward(DailyRewards reward) {
		ReloadRewards ();
		
		if (reward.day != Days.NONE) {
			bool bAdded = false;
			foreach(DailyRewards temp in dailyRewards) {
				if (temp.day == reward.day) {
					temp.category = reward.category;
					temp.quantity = reward.quantity;
					bAdded = true;
					break;
				}
			}
			
			if (!bAdded) {
				reward.SaveToPrefs();
				dailyRewards.Add(reward);	
			}
		}
		
	}
	
	
	/// <summary>
	/// Clears the date and both flags but keeps the day, category and quantity.
	/// </summary>
	public void Reset() {
		reward_date = null;
		bIsClaimed = false;
		bIsUserLoggedIn = false;
	}
	
	public void SaveToPrefs() {
		string key = "REWARD_" + day.ToString();
		string value = ToString();
		if(Debug.isDebugBuild)
			Debug.Log("Reward SaveToPrefs : " + value);
		PlayerPrefs.SetString(key, value);
	}
	
	/// <summary>
	/// Returns false when the key is missing or the stored value splits into one field or fewer,
	/// leaving the constructor defaults in place. The stored day number overwrites this record's
	/// day.
	/// </summary>
	public bool LoadFromPrefs() {
		string key = "REWARD_" + day.ToString();
		if (PlayerPrefs.HasKey (key)) {
			string value = PlayerPrefs.GetString (key);
			if(Debug.isDebugBuild)
				Debug.Log("Reward : " + value);
			string[] separator = new string[]{"|||"}; 		
		
			string[] arr = value.Split(separator, System.StringSplitOptions.None);
		
			if(arr != null && arr.Length > 1) {
				Debug.Log("########### LoadFromPrefs : " + arr[0]);
				day = (DailyRewards.Days)System.Convert.ToInt32(arr[0]);
				reward_date = arr[1];
				
				category = arr[2];
				quantity = System.Convert.ToInt32 (arr[3]);	
				bIsClaimed = System.Convert.ToInt32 (arr[4])==0?false:true;
				bIsUserLoggedIn = System.Convert.ToInt32(arr[5])==0?false:true;
				return true;
			}
		}
		return false;
	}

    public override string ToString() {
		if (day != Days.NONE) {
			// Produces, for example, 2|||<date>|||POWERCORE|||1|||1|||1 for a claimed, logged-in
			// DAY_3. A null date becomes an empty field, so after a reload it reads back as an
			// empty string, not null.
			string retVal = string.Format("{0}|||{1}|||{2}|||{3}|||{4}|||{5}", (int)day, reward_date,
					category, quantity, (bIsClaimed?1:0), (bIsUserLoggedIn?1:0));
			if(retVal != null && retVal.Length > 1)
				return retVal;
		}
		return string.Empty;
    }
    
    /// <summary>
    /// Claims a day only once, and an already-claimed day does nothing. The amounts granted are
    /// fixed in the switch below and are not read from the record's category or quantity.
    /// </summary>
    public static void ClaimReward(Days reward_day) {
		ReloadRewards ();
		if (reward_day != Days.NONE && dailyRewards != null) {
			// Indexing by day number relies on the list being ordered DAY_1 to DAY_5, which is the
			// order ReloadRewards builds.
			DailyRewards reward = dailyRewards[(int)reward_day];
			if (reward != null && !reward.bIsClaimed) {
				reward.bIsClaimed = true;
				reward.bIsUserLoggedIn = true;
				reward.SaveToPrefs();
				
				if(Debug.isDebugBuild)
					Debug.Log ("######## ClaimReward ########\n" + reward);
				
				switch(reward_day) {
				case Days.DAY_1:
					PlayblazerManager.GetInstance().CreditWalletCurrency(500f);
					break;
				case Days.DAY_2:
					PlayblazerManager.GetInstance().CreditWalletCurrency(1000f);
					PlayblazerManager.GetInstance().SetUserEnergy(1f);
					break;
				case Days.DAY_3:
					PlayblazerManager.GetInstance().SetUserEnergy(1f);
					AsyncGlobals.AddBuff(APS.PARAMS.ARMOR, 1);
					AsyncGlobals.AddBuff(APS.PARAMS.POWER, 1);
					AsyncGlobals.AddBuff(APS.PARAMS.SPEED, 1);
					break;
				case Days.DAY_4:
					PlayblazerManager.GetInstance().SetUserEnergy(2f);
					PlayblazerManager.GetInstance().SetUserRespectPoints(100f);
					PlayblazerManager.GetInstance().CreditWalletCurrency(2000f);
					break;
				case Days.DAY_5:
					PlayblazerManager.GetInstance().SetUserRespectPoints(200f);
					PlayblazerManager.GetInstance().SetUserEnergy(2f);
					PlayblazerManager.GetInstance().CreditWalletCurrency(3000f);
					AsyncGlobals.AddBuff(APS.PARAMS.ARMOR, 2);
					AsyncGlobals.AddBuff(APS.PARAMS.POWER, 2);
					AsyncGlobals.AddBuff(APS.PARAMS.SPEED, 2);
					break;
				}
			}
		}
    }
    /// <summary>
    /// Returns the first day that has a date and is neither logged in nor claimed, or DAY_1 when no
    /// day qualifies or the list is incomplete.
    /// </summary>
    public static Days GetNextUnclaimedDay() {
		ReloadRewards ();
		
		if (dailyRewards != null && dailyRewards.Count == (int)Days.DAY_MAX) {
			for(int index = 0; index < (int)Days.DAY_MAX; ++index) {
				DailyRewards reward = dailyRewards[index];
				if (reward != null && reward.reward_date != null && !reward.bIsUserLoggedIn && !reward.bIsClaimed) {
					return reward.day;
				}
			}
		}
		return Days.DAY_1;
    }
    public static Days CheckRewardAvailable(System.DateTime current_date, bool bForce = false) {
		if(Debug.isDebugBuild)
			Debug.Log ("CheckRewardAvailable " + current_date);
		ReloadRewards ();
		
		if (dailyRewards != null && dailyRewards.Count == (int)Days.DAY_MAX) {
			
			string currentDateStr = current_date.ToShortDateString();
			
			DailyRewards last_reward = dailyRewards[(int)Days.DAY_MAX-1];
			if (last_reward != null) {
				// The cycle counts as finished when the last day is claimed or logged in, or when
				// its date parses and is earlier than today. If the last day's date is today, the
				// cycle is rebuilt starting tomorrow and NONE is returned; otherwise it is rebuilt
				// starting today.
				if (last_reward.bIsClaimed || last_reward.bIsUserLoggedIn || (System.DateTime.TryParse(last_reward.reward_date, out System.DateTime last_date) && last_date < current_date.Date)) {
					if (last_reward.reward_date == currentDateStr) {
						// it's been a full set of days and all are claimed.
						// so move onto the next day.
						if(Debug.isDebugBuild)
							Debug.Log ("last_reward.reward_date");
						System.DateTime tomorrow = current_date.AddDays(1.0d);
						
						ResetRewards(tomorrow);
						
						return Days.NONE;
					}
					else {
						if(Debug.isDebugBuild)
							Debug.Log ("ResetRewards");
						
						// reset again
						ResetRewards(current_date);
					}
				}
			}
			// Scans for the day dated today and marks it logged in, skipping days with other
			// dates. A day with a null date restarts the cycle and returns DAY_1. If today's day
			// is already claimed, or no day matches, the result is NONE.
			for(int index = 0; index < (int)Days.DAY_MAX; ++index) {
				DailyRewards reward = dailyRewards[index];				
				if (reward != null) {					
					if (reward.reward_date != null) {											
						if (reward.reward_date == currentDateStr) {							
							if (!reward.bIsUserLoggedIn) {								
								reward.bIsUserLoggedIn = true;
								reward.SaveToPrefs ();								
							}
							if (!reward.bIsClaimed) {
								if(Debug.isDebugBuild)
									Debug.Log ("!reward.bIsClaimed");
								
								if (!bForce) {
									
									
									// is it the first day?
									if (index != (int)Days.DAY_1) {
										if(Debug.isDebugBuild)
											Debug.Log ("----- 1 -----");
										// check the previous day reward to see
										// if the user has logged in at least once
										DailyRewards prev_reward = dailyRewards[index-1];
										// Streak check: if today is DAY_3's date but DAY_2 was
										// never logged in, the missed day restarts the cycle today
										// at DAY_1.
										if (prev_reward.bIsUserLoggedIn) {
											if(Debug.isDebugBuild)
												Debug.Log ("----- 2 -----");
											return reward.day;
										}
										else {
											if(Debug.isDebugBuild)
												Debug.Log ("----- 3 -----");
											//reset the daily rewards
											ResetRewards(current_date);
											return Days.DAY_1;
										}
									}
									else {
										if(Debug.isDebugBuild)
											Debug.Log ("----- 4 -----");
										return reward.day;
									}
								}
								else {
									// bForce skips the streak check and marks every earlier day
									// logged in; for example, forcing DAY_4 marks DAY_1 through
									// DAY_3.
									for(int i = 0; i < (int)reward.day; ++i) {
										DailyRewards temp = dailyRewards[i];
										if (temp != null && !temp.bIsUserLoggedIn) {
											temp.bIsUserLoggedIn = true;
											temp.SaveToPrefs ();
										}
									}
									
									
									if(Debug.isDebugBuild)
										Debug.Log ("----- 5 -----");
									return reward.day;
								}
							}
							break;
							
						}
					}
					else {
						if(Debug.isDebugBuild)
							Debug.Log ("~~~~~~~~~~~ ResetRewards(current_date) ~~~~~~~~");
						//reset the daily rewards
						ResetRewards(current_date);
						return Days.DAY_1;
					}
					
				}
			}
		}
		if(Debug.isDebugBuild)
			Debug.Log ("----- 6 -----");
		return Days.NONE;
    }
    /// <summary>
    /// Clears every day and dates them consecutively from current_date, so DAY_1 gets current_date
    /// and DAY_5 gets the date four days later, then saves each one. ToShortDateString gives the
    /// same format CheckRewardAvailable compares against.
    /// </summary>
    public static void ResetRewards(System.DateTime current_date) {
		ReloadRewards ();
		
		if (dailyRewards != null && dailyRewards.Count == (int)Days.DAY_MAX) {
			for(int index = 0; index < (int)Days.DAY_MAX; ++index) {
				DailyRewards reward = dailyRewards[index];
				if (reward != null) {
					reward.Reset();
					try {
						System.DateTime dateValue = System.Convert.ToDateTime(current_date);
						reward.reward_date = dateValue.AddDays(index).ToShortDateString();						
					}
					catch (System.FormatException exception) {
						if(Debug.isDebugBuild)
							Debug.Log(string.Format("{0} is not in the proper format.",exception.StackTrace));
					}
					
					reward.SaveToPrefs();
					if(Debug.isDebugBuild) {
						Debug.Log(reward);
					}
				}
			}
		}
    }
    /// <summary>
    /// Returns null for NONE or for a day index beyond the list.
    /// </summary>
    public static DailyRewards GetReward(Days reward_day) {
		ReloadRewards ();
		
		if (reward_day != Days.NONE && dailyRewards != null && (int)reward_day < dailyRewards.Count) {
			DailyRewards reward = dailyRewards[(int)reward_day];
			if (reward != null) {
				return reward;
			}
		}
		return null;
    }
}
