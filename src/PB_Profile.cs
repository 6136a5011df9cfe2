/*
 * Holds one player's profile as loose public fields, where null or -1 means a value has not been
 * filled in. copyProfile merges another profile into this one: most strings and the two unlock
 * counters are taken only when the source has them, the stats are always overwritten, and the
 * picture passes through setPicture's size check. setMode then picks userId and mode from
 * deviceId, fbId and the login id and mode held on PlayblazerManager. The finalizer runs release
 * to reset the values, and console writes everything to the debug log.
 */
using UnityEngine;
using System.Collections.Generic;

public class PB_Profile  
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

	// - robot
	public string robot;

	// - facebook timer id
	public string timer_id;

	// - url to icon picture
	public string icon_url;

	// - is the user headers Login or Login
	public string login_status;
	
	// - profile picture
	public Texture2D picture;
	
	/// <summary>
	/// Numeric fields start at -1 as the not-set marker; copyProfile treats -1 as absent only for
	/// bodyPartsUnlocked and robotsUnlocked, so the other stats are replaced even by -1.
	/// </summary>
	public int level = -1;
	
	public int played = -1;
	
	public int wins =-1;
	
	public int losses =-1;
	
	public float xp = -1.0f;
	
	public float hp = -1.0f;
	
	public float rp = -1.0f;
	
	public float level_completion = -1.0f;

	public int bodyPartsUnlocked = -1;

	public int robotsUnlocked = -1;
	
	public float currency = -1.0f;
	
	// list of PlayblazerSession
	public List<PB_Session> active_sessions;

	public string missionsUnlocked;

	/// <summary>
	/// Sets the same null and -1 values as the field initializers, so a new profile reads as
	/// entirely unset.
	/// </summary>
	public PB_Profile()
	{
		userId 					= null;
		mode					= null;
		first_name 				= null;
		last_name 				= null;
		deviceId				= null;
		fbId					= null;
		robot					= null;
		timer_id				= null;
		icon_url				= null;
		login_status			= null;
		picture					= null;
		level 					= -1;
		played 					= -1;
		wins 					= -1;
		losses 					= -1;
		xp 						= -1.0f;
		hp 						= -1.0f;
		rp 						= -1.0f;
		level_completion		= -1.0f;
		bodyPartsUnlocked		= -1;
		robotsUnlocked			= -1;
		currency 				= -1.0f;
		active_sessions			= null;
		missionsUnlocked		= null;
	}

	/// <summary>
	/// A null source does nothing. A null string or a -1 unlock counter in the source keeps this
	/// profile's value, so a partial profile can be merged over a full one; for example a source
	/// with robotsUnlocked -1 and level 4 leaves robotsUnlocked as it was but sets level to 4.
	/// </summary>
	public void copyProfile( PB_Profile profile )
	{
		if (profile != null)
		{
			if (profile.userId != null)
			{
				userId = string.Empty + profile.userId;
			}

			if (profile.mode != null)
			{
				mode = string.Empty + profile.mode;
			}

			if (profile.first_name != null)
			{
				first_name = string.Empty + profile.first_name;
			}

			if (profile.last_name != null)
			{
				last_name = string.Empty +  profile.last_name;
			}

			if (profile.deviceId != null)
			{
				deviceId = string.Empty +  profile.deviceId;
			}

			if (profile.fbId != null)
			{
				fbId = string.Empty +  profile.fbId;
			}

			if (profile.robot != null)
			{
				robot = null;
				robot = string.Empty + profile.robot;
			}

			if (profile.timer_id != null)
			{
				timer_id = string.Empty +  profile.timer_id;
			}

			if (profile.login_status != null)
			{
				login_status = string.Empty +  profile.login_status;
			}

			if (profile.icon_url != null)
			{
				icon_url = null;
				icon_url = string.Format(profile.icon_url);
			}

			if (profile.bodyPartsUnlocked != -1)
			{
				bodyPartsUnlocked = profile.bodyPartsUnlocked;
			}

			if (profile.robotsUnlocked != -1)
			{
				robotsUnlocked = profile.robotsUnlocked;
			}

			if (profile.missionsUnlocked != null)
			{
				missionsUnlocked = string.Empty + profile.missionsUnlocked;
			}

			// A null or too-small source picture is rejected inside setPicture, so the current
			// picture stays.
			setPicture( profile.picture );

			level = profile.level;
			played = profile.played;
			wins = profile.wins;
			losses = profile.losses;
			xp = profile.xp;
			hp = profile.hp;
			rp = profile.rp;
			level_completion = profile.level_completion;

			currency = profile.currency;

			// The session list is replaced only when the source has one; each entry is rebuilt
			// into a new PB_Session through copySession.
			if (profile.active_sessions != null)
			{
				if (active_sessions != null)
				{
					active_sessions.Clear();
					active_sessions = null;
				}
				active_sessions = new List<PB_Session>();
				
				foreach( PB_Session session in profile.active_sessions )
				{
					PB_Session newSession = new PB_Session();
					newSession.copySession( session );
					active_sessions.Add(newSession);
				}
			}
		}
	}

	/// <summary>
	/// Accepts only non-null textures of at least 30 by 30 pixels; anything else, such as a 16x16
	/// texture, leaves the current picture in place.
	/// </summary>
	public void setPicture( Texture2D pic)
	{
		if (pic != null && pic.width >= 30 && pic.height >= 30)
		{
			if (picture != null)
			{
				picture = null;
			}

			picture = pic;
		}
	}

	/// <summary>
	/// With a deviceId, guest mode is chosen only if the manager's login id equals deviceId in
	/// "guest" mode, or if there is no fbId; any other case with an fbId selects fb. Example:
	/// deviceId "d", fbId "f", login id "x" gives userId "f" and mode "fb". With neither id set,
	/// userId and mode stay unchanged.
	/// </summary>
	public void setMode()
	{
		if (deviceId != null)
		{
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
	/// Private and reached here only from the finalizer; it clears the session list before dropping
	/// it.
	/// </summary>
	void release()
	{
		userId 					= null;
		mode					= null;
		first_name 				= null;
		last_name 				= null;
		deviceId				= null;
		robot					= null;
		timer_id				= null;
		icon_url				= null;
		login_status			= null;
		level 					= -1;
		played 					= -1;
		wins 					= -1;
		losses 					= -1;
		xp 						= -1.0f;
		hp 						= -1.0f;
		rp 						= -1.0f;
		level_completion		= -1;
		bodyPartsUnlocked		= -1;
		robotsUnlocked			= -1;
		currency 				= -1.0f;
		missionsUnlocked		= null;

		if (picture != null)
		{
			picture = null;
		}

		if (active_sessions != null)
		{
			active_sessions.Clear();
			active_sessions = null;
		}
	}

	/// <summary>
	/// Logs each field on its own line through PlayblazerManager.PB_IMP_DebugLog, then lets every
	/// active session log itself.
	/// </summary>
	public void console()
	{
		PlayblazerManager.PB_IMP_DebugLog("class := " + GetType().ToString());
		PlayblazerManager.PB_IMP_DebugLog("userId := " + userId);
		PlayblazerManager.PB_IMP_DebugLog("mode := " + mode);
		PlayblazerManager.PB_IMP_DebugLog("first_name := " + first_name);
		PlayblazerManager.PB_IMP_DebugLog("last_name := " + last_name);
		PlayblazerManager.PB_IMP_DebugLog("deviceId := " + deviceId);
		PlayblazerManager.PB_IMP_DebugLog("robot := " + robot);
		PlayblazerManager.PB_IMP_DebugLog("timer_id := " + timer_id);
		PlayblazerManager.PB_IMP_DebugLog("icon_url := " + icon_url);
		PlayblazerManager.PB_IMP_DebugLog("login_status := " + login_status);
		PlayblazerManager.PB_IMP_DebugLog("level := " + level);
		PlayblazerManager.PB_IMP_DebugLog("played := " + played);
		PlayblazerManager.PB_IMP_DebugLog("wins := " + wins);
		PlayblazerManager.PB_IMP_DebugLog("looses := " + losses);
		PlayblazerManager.PB_IMP_DebugLog("xp := " + xp);
		PlayblazerManager.PB_IMP_DebugLog("hp := " + hp);
		PlayblazerManager.PB_IMP_DebugLog("rp := " + rp);
		PlayblazerManager.PB_IMP_DebugLog("level_completion     := " + level_completion);
		PlayblazerManager.PB_IMP_DebugLog("bodyPartsUnlocked    := " + bodyPartsUnlocked);
		PlayblazerManager.PB_IMP_DebugLog("robotsUnlocked       := " + robotsUnlocked);
		PlayblazerManager.PB_IMP_DebugLog("missionsUnlocked     := " + missionsUnlocked);
		PlayblazerManager.PB_IMP_DebugLog("currency := " + currency);
		PlayblazerManager.PB_IMP_DebugLog("picture := " + picture);

		if (active_sessions != null)
		{
			foreach( PB_Session session in active_sessions  )
			{
				session.console();
			}
		}
	}

	~PB_Profile()
	{
		release();
	}


}
