/// <summary>
/// Holds one player's leaderboard entry: names, device and fb ids, ranks, level, win counts, ratio,
/// RP and icon URL. Numeric fields use -1 to mean not set, and strings start null. Once the ids are
/// filled in, setMode chooses which id becomes userId and labels it guest or fb by comparing it
/// with the manager's current login. console logs every field.
/// </summary>
public class PB_Score 
{
	// - Facebookkey / key generated on device
	public string userId; 

	// SessionType
	public string mode;

	// - user first name
	public string first_name; 
	
	// - user last name
	public string last_name; 

	// - user's device id
	public string deviceId;

	// - user's fb id
	public string fbId;

	// - user rank
	public int rank = -1; 

	public int rank_friends = -1;
	
	public int rank_global = -1;
	
	// - current level
	public int level = -1; 
	
	public int wins = -1;
	
	public int played = -1;
	
	// - wins / played
	public float ratio = -1.0f;

	// - RP points, a metric which rates competitive and skill-based game play
	public float rp = -1.0f;

	// - url to icon picture
	public string icon_url;
	
	/// <summary>
	/// Sets every field to the same unset values the field initializers give, so a new score reads
	/// as empty.
	/// </summary>
	public PB_Score()
	{
		userId 					= null;
		mode					= null;
		first_name 				= null;
		last_name 				= null;
		deviceId				= null;
		fbId					= null;
		rank 					= -1;
		rank_friends 			= -1;
		rank_global				= -1;
		level 					= -1;
		wins 					= -1;
		played 					= -1;
		ratio 					= -1.0f;
		rp 						= -1.0f;
		icon_url				= null;
	}

	/// <summary>
	/// The order of checks sets which id wins. A device id that matches a guest login wins first,
	/// then any fb id, then the device id as guest. With neither id set, userId and mode keep their
	/// previous values.
	/// </summary>
	public void setMode()
	{
		if (deviceId != null)
		{
			// String == compares text here, not references.
			if ( PlayblazerManager.USER_LOGIN_ID == deviceId && PlayblazerManager.USER_LOGIN_MODE == "guest" )
			{
				userId = deviceId;
				mode = "guest";
			}
			else if (fbId != null && PlayblazerManager.USER_LOGIN_ID == fbId && PlayblazerManager.USER_LOGIN_MODE == "fb" )
			{
				userId = fbId;
				mode = "fb";
			}
			else if (fbId != null)
			{
				userId = fbId;
				mode = "fb";
			}
			else
			{
				userId = deviceId;
				mode = "guest";
			}
		}
		else if (fbId != null)
		{
			userId = fbId;
			mode = "fb";
		}
	}
	/// <summary>
	/// Puts back the constructor's unset values. The finalizer calls it.
	/// </summary>
	void release()
	{
		userId 					= null;
		mode					= null;
		first_name 				= null;
		last_name 				= null;
		deviceId				= null;
		fbId					= null;
		rank 					= -1;
		rank_friends 			= -1;
		rank_global				= -1;
		level 					= -1;
		wins 					= -1;
		played 					= -1;
		ratio 					= -1.0f;
		rp 						= -1.0f;
		icon_url				= null;
	}

	public void console()
	{
		PlayblazerManager.PB_IMP_DebugLog("class        := " + GetType().ToString());		
		PlayblazerManager.PB_IMP_DebugLog("userId       := " + userId);
		PlayblazerManager.PB_IMP_DebugLog("mode         := " + mode);
		PlayblazerManager.PB_IMP_DebugLog("first_name   := " + first_name);
		PlayblazerManager.PB_IMP_DebugLog("last_name    := " + last_name);
		PlayblazerManager.PB_IMP_DebugLog("deviceId     := " + deviceId);
		PlayblazerManager.PB_IMP_DebugLog("fbId         := " + fbId);
		PlayblazerManager.PB_IMP_DebugLog("rank         := " + rank);
		PlayblazerManager.PB_IMP_DebugLog("rank_friends := " + rank_friends);
		PlayblazerManager.PB_IMP_DebugLog("rank_global  := " + rank_global);
		PlayblazerManager.PB_IMP_DebugLog("level        := " + level);
		PlayblazerManager.PB_IMP_DebugLog("wins         := " + wins);
		PlayblazerManager.PB_IMP_DebugLog("played       := " + played);
		PlayblazerManager.PB_IMP_DebugLog("ratio        := " + ratio);
		PlayblazerManager.PB_IMP_DebugLog("rp           := " + rp);
		PlayblazerManager.PB_IMP_DebugLog("icon_url     := " + icon_url);
	}

	~PB_Score()
	{
		release();
	}
}
