/*
 * Holds the data classes for weekly results, league time, users, profile scores, session and round
 * submissions and sessions, plus the PlayblazerManager component that talks to the server. Public
 * manager methods build a Hashtable with Data and hand it to Send with success and failure
 * callbacks; the callbacks cast the response, store it in static fields such as userProfile,
 * oppnProfile or the challenge list, and raise static events for the screens. Requests queued by
 * AddRequest are started by Update, each as a coroutine that polls a WWW until it finishes or the
 * request reports it is taking too long. The data classes use -1 and null to mean a value not yet
 * filled in, and their setMode methods read the static USER_LOGIN_ID and USER_LOGIN_MODE, so login
 * must come before these are used.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// Result for weekly leaderboard.
/// </summary>
public class PB_WeeklyResults
{
	public List<PB_User> win_list;					// list of users that user won against
	public List<PB_User> loss_list;					// list of users that user lost against
	public int league_id = -1;					// league id for this week
	public int total_played = -1;					// total matches played during this week
	public int total_losses = -1;					// total matches lost during this week
	public int total_wins = -1;					// total matches won during this week
	public int total_oppn = -1;					// total opponents during this week
	public float win_percentage = -1.0f;			// win percentage for this week
	
	public int bets_wins = -1;						// bets won
	public int bets_losses = -1;					// bets lost
	public int bets_played = -1;					// bets played
	public float bets_earnings = -1.0f;				// bet money won
	
	/// <summary>
	/// Every numeric field starts at -1 and both lists at null, the same "not received" markers
	/// that console prints as they are.
	/// </summary>
	public PB_WeeklyResults()
	{
		league_id = -1;
		total_played = -1;
		total_losses = -1;
		total_wins = -1;
		total_oppn = -1;
		win_percentage = -1.0f;
		
		bets_wins = -1;
		bets_losses = -1;
		bets_played = -1;
		bets_earnings = -1.0f;
		
		win_list = null;
		loss_list = null;
	}
	
	/// <summary>
	/// frees memory
	/// </summary>
	void release()
	{
		// Puts back the constructor's markers; here it is only reached from the finalizer.
		league_id = -1;
		total_played = -1;
		total_losses = -1;
		total_wins = -1;
		total_oppn = -1;
		win_percentage = -1.0f;
		
		bets_wins = -1;
		bets_losses = -1;
		bets_played = -1;
		bets_earnings = -1.0f;
		
		// Clear empties the list object itself, so any other holder of the same list reference
		// sees it empty as well.
		if (win_list != null)
		{
			win_list.Clear();
			win_list = null;
		}
		if (loss_list != null)
		{
			loss_list.Clear();
			loss_list = null;
		}
	}
	
	/// <summary>
	/// Logging data members.
	/// </summary>
	public void console()
	{
		// Each line goes through PB_IMP_DebugLog, so nothing is printed outside debug builds.
		PlayblazerManager.PB_IMP_DebugLog("class            := " + GetType().ToString());
		PlayblazerManager.PB_IMP_DebugLog("league_id        := " + league_id);
		PlayblazerManager.PB_IMP_DebugLog("total_played     := " + total_played);
		PlayblazerManager.PB_IMP_DebugLog("total_losses     := " + total_losses);
		PlayblazerManager.PB_IMP_DebugLog("total_wins       := " + total_wins);
		PlayblazerManager.PB_IMP_DebugLog("total_oppn       := " + total_oppn);
		PlayblazerManager.PB_IMP_DebugLog("win_percentage   := " + win_percentage);
		PlayblazerManager.PB_IMP_DebugLog("bets_wins        := " + bets_wins);
		PlayblazerManager.PB_IMP_DebugLog("bets_losses      := " + bets_losses);
		PlayblazerManager.PB_IMP_DebugLog("bets_played      := " + bets_played);
		PlayblazerManager.PB_IMP_DebugLog("bets_earnings    := " + bets_earnings);
		// A null list is skipped without a header; each user in a list prints its own fields
		// through PB_User.console.
		if (win_list != null)
		{
			PlayblazerManager.PB_IMP_DebugLog ("------------win_list------------");
			foreach (PB_User u in win_list)
			{
				u.console();
			}
		}
		if (loss_list != null)
		{
			PlayblazerManager.PB_IMP_DebugLog ("------------loss_list------------");
			foreach (PB_User u in loss_list)
			{
				u.console();
			}
		}
	}	

	/// <summary>
	/// Runs when the garbage collector finalizes the object and only resets fields through release.
	/// </summary>
	~PB_WeeklyResults()
	{
		release();
	}
}

/// <summary>
/// Response from server for league time queries.
/// </summary>
public class PB_LeagueTime
{
	public int league_id = -1;
	public string start_time;
	public string end_time;
	/// <summary>
	/// With end_timeStamp, bounds the range that belongsToLeague tests.
	/// </summary>
	public long start_timeStamp = -1;
	public long end_timeStamp = -1;
	public int seconds = -1;
	public int hours = -1;
	public int minutes = -1;
	public int days = -1;
	public int total_seconds = -1;
	
	public PB_LeagueTime()
	{
		league_id = -1;
		start_time = null;
		end_time = null;
		start_timeStamp = -1;
		end_timeStamp = -1;
		seconds = -1;
		hours = -1;
		minutes = -1;
		days = -1;
		total_seconds = -1;
	}
	
	/// <summary>
	/// Frees memory.
	/// </summary>
	void release()
	{
		league_id = -1;
		start_time = null;
		end_time = null;
		start_timeStamp = -1;
		end_timeStamp = -1;
		seconds = -1;
		hours = -1;
		minutes = -1;
		days = -1;
		total_seconds = -1;
	}

	/// <summary>
	/// Determines whether the specified timeStamp belongs to this league.
	/// </summary>
	public bool belongsToLeague(long timeStamp)
	{
		// Both ends are inclusive: with start 100 and end 200, the stamps 100 and 200 belong and
		// 201 does not. While both bounds are still -1, only -1 matches.
		return (timeStamp >= start_timeStamp && timeStamp <= end_timeStamp);
	}

	/// <summary>
	/// Logging data members.
	/// </summary>
	public void console()
	{
		PlayblazerManager.PB_IMP_DebugLog("class        := " + GetType().ToString());
		PlayblazerManager.PB_IMP_DebugLog("league_id    := " + league_id);
		PlayblazerManager.PB_IMP_DebugLog("start_time   := " + start_time);
		PlayblazerManager.PB_IMP_DebugLog("end_time     := " + end_time);
		PlayblazerManager.PB_IMP_DebugLog("start_timeStamp   := " + start_timeStamp);
		PlayblazerManager.PB_IMP_DebugLog("end_timeStamp     := " + end_timeStamp);
		PlayblazerManager.PB_IMP_DebugLog("seconds      := " + seconds);
		PlayblazerManager.PB_IMP_DebugLog("hours        := " + hours);
		PlayblazerManager.PB_IMP_DebugLog("minutes      := " + minutes);
		PlayblazerManager.PB_IMP_DebugLog("days         := " + days);
		PlayblazerManager.PB_IMP_DebugLog("total_seconds   := " + total_seconds);
	}	

	~PB_LeagueTime()
	{
		release();
	}
}

/// <summary>
/// Summary for user.
/// </summary>
public class PB_User
{
	public string userId;							// common user id for guest and fb users
	public string first_name;						// first name
	public string last_name;						// last name
	public string deviceId;							// device id for guest users
	public string fbId;								// facebook id for fb users
	public string email;							// email id
	public string mode;								// fb or guest
	public string state;							// "wined" or "loosed" or "draw"
	
	public string icon_url;							// user pobile url
	public string robot;							// user selected robot
	
	public string user_robot;						// user selected robot
	public string oppn_robot;						// opponent selected robot
	
	/// <summary>
	/// These four are copied together from a PB_RoundScore only when that score names both robots.
	/// </summary>
	public float user_rp = -1.0f;
	public int user_level = -1;
	public float oppn_rp = -1.0f;
	public int oppn_level = -1;
	
	public string arena;							// arena
	public string buff_used;						// buff used
	
	public int level = -1;							// league level
	public int session_score = -1;					// session score
	
	public float round_score = -1.0f;				// round score
	public float xp = -1.0f;						// xp
	public float hp = -1.0f;						// hp
	public float rp = -1.0f;						// rp
	
	public int bet_amount = -1;						// bet amount
	
	public int yourSessScore = -1;					// user score in playmate mode

	/// <summary>
	/// Unlike most fields, played, wins and losses are copied by copyUser even when the source
	/// still holds -1.
	/// </summary>
	public int played = -1;
	public int wins = -1;
	public int losses = -1;

// Class functions
	
	public PB_User()
	{
		userId = null;
		first_name = null;
		last_name = null;
		deviceId = null;
		fbId = null;
		mode = null;
		email = null;
		robot = null;
		
		user_robot = null;
		oppn_robot = null;
		
		user_rp = -1;
		user_level = -1;
		oppn_rp = -1;
		oppn_level = -1;
		
		arena = null;
		buff_used = null;
		state = null;
		icon_url = null;
		level = -1;
		session_score = -1;
		round_score = -1.0f;
		xp = -1.0f;
		hp = -1.0f;
		rp = -1.0f;
		yourSessScore = -1;
		
		played = -1;
		wins = -1;
		losses = -1;
		
		bet_amount =  -1;
	}

	/// <summary>
	/// Copies summary for another user.
	/// </summary>
	public void copyUser(PB_User user)
	{
		// Merges another user into this one: a null source does nothing, and string fields are
		// taken only when the source has them, so a partly filled source keeps the values already
		// here.
		if (user == null)
			return;
		
		if (user.userId != null)
			userId = "" + user.userId;
		if (user.first_name != null)
			first_name = "" + user.first_name;
		if (user.last_name != null)
			last_name = "" + user.last_name;
		
		if (user.deviceId != null)
			deviceId = "" + user.deviceId;
		if (user.fbId != null)
			fbId = "" + user.fbId;
		if (user.mode != null)
			mode = "" + user.mode;
		if (user.email != null)
			email = "" + user.email;
		if (user.robot != null)
			robot = string.Format("{0}", user.robot);
		if (user.user_robot != null)
			user_robot = string.Format("{0}", user.user_robot);
		if (user.oppn_robot != null)
			oppn_robot = string.Format("{0}", user.oppn_robot);
		if (user.state != null)
			state = "" + user.state;
		if (user.icon_url != null)
			icon_url = "" + user.icon_url;
		// session_score, yourSessScore and level are taken only when zero or more, round_score
		// only when not exactly -1. Example: source session_score -1 and target 7 leaves 7; source
		// 0 makes it 0.
		if (user.session_score >= 0)
			session_score = user.session_score;
		if (user.yourSessScore >= 0)
			yourSessScore = user.yourSessScore;
		if (user.round_score != -1.0f)
			round_score = user.round_score;
		if (user.level >= 0)
			level = user.level;
		// These four are copied unconditionally, so a source still at -1 overwrites values already
		// set here.
		user_rp = user.user_rp;
		user_level = user.user_level;
		oppn_rp = user.oppn_rp;
		oppn_level = user.oppn_level;
		
		// arena and buff_used, like the strings above, keep their old value when the source has
		// none.
		if (user.arena != null)
			arena = user.arena;
		if (user.buff_used != null)
			buff_used = user.buff_used;
		
		// xp, hp and rp are overwritten even with -1.
		xp = user.xp;
		hp = user.hp;
		rp = user.rp;

		played = user.played;
		wins = user.wins;
		losses = user.losses;
		
		bet_amount = user.bet_amount;
	}
	
	/// <summary>
	/// Copies session score.
	/// </summary>
	public void copyUser(PB_SessionScore sessionScore)
	{
		// The float score is cast to int, which truncates toward zero: 12.9 becomes 12. A negative
		// score leaves session_score unchanged.
		if (sessionScore == null)
			return;
		
		if (sessionScore.score >= 0.0f)
			session_score = (int)sessionScore.score;	
	}
	
	/// <summary>
	/// Copies round score.
	/// </summary>
	public void copyUser(PB_RoundScore roundScore)
	{
		if (roundScore == null)
			return;
		
		// Robot names, rp and levels are taken only as a set, when both robot names are present;
		// arena and buff_used inside that set are still taken only when non-null.
		if (roundScore.user_robot != null && roundScore.oppn_robot != null)
		{
			user_robot = string.Format("{0}", roundScore.user_robot);
			oppn_robot = string.Format("{0}", roundScore.oppn_robot);
			user_rp = roundScore.user_rp;
			user_level = roundScore.user_level;
			oppn_rp = roundScore.oppn_rp;
			oppn_level = roundScore.oppn_level;
			
			if (roundScore.arena != null)
				arena = roundScore.arena;
			if (roundScore.buff_used != null)
				buff_used = roundScore.buff_used;
		}
		
		// round_score keeps its old value when the round score is exactly -1, while xp, hp and
		// bet_amount below are always overwritten.
		if (roundScore.score != -1.0f)
			round_score = roundScore.score;
		
		xp = roundScore.xp;
		hp = roundScore.hp;
		
		bet_amount = roundScore.bet_amount;
	}
	
	/// <summary>
	/// Picks userId and mode: the device id when it is the logged-in guest, else the Facebook id
	/// when it is the logged-in fb user, else the Facebook id if any, else the device id. Example:
	/// while logged in as guest D, a user with deviceId D and fbId F becomes guest D, but another
	/// user with both ids becomes fb F. With both ids null, userId and mode are left unchanged.
	/// </summary>
	public void setMode()
	{
		if (deviceId != null && PlayblazerManager.USER_LOGIN_ID == deviceId && PlayblazerManager.USER_LOGIN_MODE == "guest")
		{
			userId = deviceId;
			mode = "guest";	
		}
		else if (fbId != null && PlayblazerManager.USER_LOGIN_ID == fbId && PlayblazerManager.USER_LOGIN_MODE == "fb")
		{
			userId = fbId;
			mode = "fb";	
		}
		else
		{
			if (fbId != null)
			{
				userId = fbId;
				mode = "fb";	
			}
			else if (deviceId != null)
			{
				userId = deviceId;
				mode = "guest";	
			}
		}
	}
	
	/// <summary>
	/// frees memory
	/// </summary>
	void release()
	{
		// Puts back every constructor marker; here it is only reached from the finalizer.
		userId = null;
		first_name = null;
		last_name = null;
		deviceId = null;
		fbId = null;
		mode = null;
		email = null;
		robot = null;
		state = null;
		icon_url = null;
		
		user_robot = null;
		oppn_robot = null;
		
		arena = null;
		buff_used = null;
		
		user_rp = -1;
		user_level = -1;
		oppn_rp = -1;
		oppn_level = -1;
		level = -1;
		session_score = -1;
		round_score = -1.0f;
		xp = -1.0f;
		hp = -1.0f;
		rp = -1.0f;
		yourSessScore = -1;
		
		played = -1;
		wins = -1;
		losses = -1;
		
		bet_amount = -1;
	}
	
	/// <summary>
	/// Logging data members.
	/// </summary>
	public void console()
	{
		// Prints every field, including those still at -1 or null, in debug builds only.
		PlayblazerManager.PB_IMP_DebugLog("class        := " + GetType().ToString());
		PlayblazerManager.PB_IMP_DebugLog("userId       := " + userId);
		PlayblazerManager.PB_IMP_DebugLog("first_name   := " + first_name);
		PlayblazerManager.PB_IMP_DebugLog("last_name    := " + last_name);
		PlayblazerManager.PB_IMP_DebugLog("deviceId     := " + deviceId);
		PlayblazerManager.PB_IMP_DebugLog("fbId         := " + fbId);
		PlayblazerManager.PB_IMP_DebugLog("mode         := " + mode);
		PlayblazerManager.PB_IMP_DebugLog("email        := " + email);
		PlayblazerManager.PB_IMP_DebugLog("robot        := " + robot);
		PlayblazerManager.PB_IMP_DebugLog("state        := " + state);
		PlayblazerManager.PB_IMP_DebugLog("icon_url     := " + icon_url);
		PlayblazerManager.PB_IMP_DebugLog("xp           := " + xp);
		PlayblazerManager.PB_IMP_DebugLog("hp           := " + hp);
		PlayblazerManager.PB_IMP_DebugLog("rp           := " + rp);
		PlayblazerManager.PB_IMP_DebugLog("level        := " + level);
		PlayblazerManager.PB_IMP_DebugLog("sess_score   := " + session_score);
		PlayblazerManager.PB_IMP_DebugLog("round_score  := " + round_score);
		PlayblazerManager.PB_IMP_DebugLog("user_robot   := " + user_robot);
		PlayblazerManager.PB_IMP_DebugLog("oppn_robot   := " + oppn_robot);
		PlayblazerManager.PB_IMP_DebugLog("user_rp      := " + user_rp);
		PlayblazerManager.PB_IMP_DebugLog("user_level   := " + user_level);
		PlayblazerManager.PB_IMP_DebugLog("oppn_rp      := " + oppn_rp);
		PlayblazerManager.PB_IMP_DebugLog("oppn_level   := " + oppn_level);
		PlayblazerManager.PB_IMP_DebugLog("arena        := " + arena);
		PlayblazerManager.PB_IMP_DebugLog("buff_used    := " + buff_used);
		PlayblazerManager.PB_IMP_DebugLog("yourSessScore   := " + yourSessScore);
		PlayblazerManager.PB_IMP_DebugLog("played       := " + played);
		PlayblazerManager.PB_IMP_DebugLog("wins         := " + wins);
		PlayblazerManager.PB_IMP_DebugLog("losses       := " + losses);
		PlayblazerManager.PB_IMP_DebugLog("bet_amount   := " + bet_amount);
	}

	~PB_User()
	{
		release();
	}
}

/// <summary>
/// Leaderboard profile entry.
/// </summary>
public class PB_ProfileScore
{
	public int request_index = -1;					// index of user in leaderboard
	public int played = -1;							// matches played
	public int level = -1;							// leage level
	public int wins = -1;							// matches won
	public int losses = -1;							// matches lost
	public float hp = -1.0f;						// hp
	public float xp = -1.0f;						// xp
	public float rp = -1.0f;						// rp
	public float level_completion = -1.0f;			// league completion
	
	/// <summary>
	/// The fields start at -1 until the server fills them; CopyScores in the manager copies all of
	/// them except request_index into a profile.
	/// </summary>
	public PB_ProfileScore()
	{
		request_index = -1;
		played = -1;
		level = -1;
		wins = -1;
		losses = -1;
		hp = -1.0f;
		xp = -1.0f;
		rp = -1.0f;
		level_completion = -1.0f;
	}

	/// <summary>
	/// frees memory
	/// </summary>
	void release()
	{
		request_index = -1;
		played = -1;
		level = -1;
		wins = -1;
		losses = -1;
		hp = -1.0f;
		xp = -1.0f;
		rp = -1.0f;
		level_completion = -1.0f;
	}

	/// <summary>
	/// Logging data members.
	/// </summary>
	public void console()
	{
		PlayblazerManager.PB_IMP_DebugLog("class        := " + GetType().ToString());
		PlayblazerManager.PB_IMP_DebugLog("request_index           := " + request_index);
		PlayblazerManager.PB_IMP_DebugLog("played       := " + played);
		PlayblazerManager.PB_IMP_DebugLog("level        := " + level);
		PlayblazerManager.PB_IMP_DebugLog("wins         := " + wins);
		PlayblazerManager.PB_IMP_DebugLog("losses       := " + losses);
		PlayblazerManager.PB_IMP_DebugLog("xp           := " + xp);
		PlayblazerManager.PB_IMP_DebugLog("hp           := " + hp);
		PlayblazerManager.PB_IMP_DebugLog("rp           := " + rp);
		PlayblazerManager.PB_IMP_DebugLog("level_completion           := " + level_completion);
	}	

	~PB_ProfileScore()
	{
		release();
	}
}

/// <summary>
/// Submission for session score to leaderboard.
/// </summary>
public class PB_SessionScore
{
	public string userId;							// common user id for guest and fb users
	public string first_name;						// first name
	public string last_name;						// last name
	public string deviceId;							// device id for guest users
	public string fbId;								// facebook id for fb users
	public string mode;								// fb or guest
	public string email;							// email id
	
	public string sessId;							// unique session 
	
	/// <summary>
	/// copyUser(PB_SessionScore) truncates this float into PB_User.session_score and ignores it
	/// when negative.
	/// </summary>
	public float score = -1.0f;						// session score
	
// Class functions
	
	public PB_SessionScore()
	{
		userId = null;
		first_name = null;
		last_name = null;
		deviceId = null;
		fbId = null;
		mode = null;
		email = null;
		
		sessId = null;
		
		score = -1.0f;
	}

	/// <summary>
	/// Makes the same choice of userId and mode as PB_User.setMode, from this submission's deviceId
	/// and fbId.
	/// </summary>
	public void setMode()
	{
		if (deviceId != null && PlayblazerManager.USER_LOGIN_ID == deviceId && PlayblazerManager.USER_LOGIN_MODE == "guest")
		{
			userId = deviceId;
			mode = "guest";	
		}
		else if (fbId != null && PlayblazerManager.USER_LOGIN_ID == fbId && PlayblazerManager.USER_LOGIN_MODE == "fb")
		{
			userId = fbId;
			mode = "fb";	
		}
		else
		{
			if (fbId != null)
			{
				userId = fbId;
				mode = "fb";	
			}
			else if (deviceId != null)
			{
				userId = deviceId;
				mode = "guest";	
			}
		}
	}
	
	/// <summary>
	/// frees memory
	/// </summary>
	void release()
	{
		// Puts back the constructor's null and -1 values; here it is only reached from the
		// finalizer.
		userId = null;
		first_name = null;
		last_name = null;
		deviceId = null;
		fbId = null;
		mode = null;
		email = null;
		
		sessId = null;
		
		score = -1.0f;
	}

	/// <summary>
	/// Logging data members.
	/// </summary>
	public void console()
	{
		PlayblazerManager.PB_IMP_DebugLog("class        := " + GetType().ToString());
		PlayblazerManager.PB_IMP_DebugLog("userId       := " + userId);
		PlayblazerManager.PB_IMP_DebugLog("first_name   := " + first_name);
		PlayblazerManager.PB_IMP_DebugLog("last_name    := " + last_name);
		PlayblazerManager.PB_IMP_DebugLog("deviceId     := " + deviceId);
		PlayblazerManager.PB_IMP_DebugLog("fbId         := " + fbId);
		PlayblazerManager.PB_IMP_DebugLog("mode         := " + mode);
		PlayblazerManager.PB_IMP_DebugLog("email        := " + email);
		PlayblazerManager.PB_IMP_DebugLog("score        := " + score);
		PlayblazerManager.PB_IMP_DebugLog("sessId       := " + sessId);
		
	}	

	~PB_SessionScore()
	{
		release();
	}
}


/// <summary>
/// submission for round score to leaderboard.
/// </summary>
public class PB_RoundScore
{
	public string userId;							// common user id for guest and fb users
	public string first_name;						// first name
	public string last_name;						// last name
	public string deviceId;							// device id for guest users
	public string fbId;								// facebook id for fb users
	public string mode;								// fb or guest
	public string email;							// email id
	
	public string user_robot;						// user selected robot
	public string oppn_robot;						// opponent selected robot
	
	/// <summary>
	/// PB_User.copyUser(PB_RoundScore) takes these four only when both robot names are set.
	/// </summary>
	public float user_rp = -1.0f;
	public int user_level = -1;
	public float oppn_rp = -1.0f;
	public int oppn_level = -1;
	
	public string arena;							// arena
	public string buff_used;						// buff used
	
	/// <summary>
	/// The -1 marker matters: PB_User.copyUser keeps its old round score when this is exactly -1.
	/// </summary>
	public float score = -1.0f;						// round score
	public float xp = -1.0f;						// xp
	public float hp = -1.0f;						// hp
	
	public string start_time;						// just to handle network delay

	public int bet_amount = -1;						// bet amount

// Class functions
	
	public PB_RoundScore()
	{
		userId = null;
		first_name = null;
		last_name = null;
		deviceId = null;
		fbId = null;
		mode = null;
		email = null;
		
		user_robot = null;
		oppn_robot = null;
		
		user_rp = -1;
		user_level = -1;
		oppn_rp = -1;
		oppn_level = -1;
		
		arena = null;
		buff_used = null;
		
		score = -1.0f;
		xp = -1.0f;
		hp = -1.0f;

		start_time = null;

		bet_amount = -1;
	}

	/// <summary>
	/// Makes the same choice of userId and mode as PB_User.setMode, from this submission's deviceId
	/// and fbId.
	/// </summary>
	public void setMode()
	{
		if (deviceId != null && PlayblazerManager.USER_LOGIN_ID == deviceId && PlayblazerManager.USER_LOGIN_MODE == "guest")
		{
			userId = deviceId;
			mode = "guest";	
		}
		else if (fbId != null && PlayblazerManager.USER_LOGIN_ID == fbId && PlayblazerManager.USER_LOGIN_MODE == "fb")
		{
			userId = fbId;
			mode = "fb";	
		}
		else
		{
			if (fbId != null)
			{
				userId = fbId;
				mode = "fb";	
			}
			else if (deviceId != null)
			{
				userId = deviceId;
				mode = "guest";	
			}
		}
	}
	
	/// <summary>
	/// frees memory
	/// </summary>
	void release()
	{
		// Puts back the constructor's null and -1 values; here it is only reached from the
		// finalizer.
		userId = null;
		first_name = null;
		last_name = null;
		deviceId = null;
		fbId = null;
		mode = null;
		email = null;
		
		user_robot = null;
		oppn_robot = null;
		
		user_rp = -1;
		user_level = -1;
		oppn_rp = -1;
		oppn_level = -1;
		
		arena = null;
		buff_used = null;
		
		score = -1.0f;
		xp = -1.0f;
		hp = -1.0f;

		start_time = null;

		bet_amount = -1;
	}

	/// <summary>
	/// Logging data members.
	/// </summary>
	public void console()
	{
		PlayblazerManager.PB_IMP_DebugLog("class        := " + GetType().ToString());
		PlayblazerManager.PB_IMP_DebugLog("userId       := " + userId);
		PlayblazerManager.PB_IMP_DebugLog("first_name   := " + first_name);
		PlayblazerManager.PB_IMP_DebugLog("last_name    := " + last_name);
		PlayblazerManager.PB_IMP_DebugLog("deviceId     := " + deviceId);
		
		PlayblazerManager.PB_IMP_DebugLog("fbId         := " + fbId);
		PlayblazerManager.PB_IMP_DebugLog("mode         := " + mode);
		PlayblazerManager.PB_IMP_DebugLog("email        := " + email);
		
		PlayblazerManager.PB_IMP_DebugLog("user_robot   := " + user_robot);
		PlayblazerManager.PB_IMP_DebugLog("oppn_robot   := " + oppn_robot);
		PlayblazerManager.PB_IMP_DebugLog("user_rp      := " + user_rp);
		PlayblazerManager.PB_IMP_DebugLog("user_level   := " + user_level);
		PlayblazerManager.PB_IMP_DebugLog("oppn_rp      := " + oppn_rp);
		PlayblazerManager.PB_IMP_DebugLog("oppn_level   := " + oppn_level);
		
		
		PlayblazerManager.PB_IMP_DebugLog("arena        := " + arena);
		PlayblazerManager.PB_IMP_DebugLog("buff_used    := " + buff_used);
		
		PlayblazerManager.PB_IMP_DebugLog("score        := " + score);
		PlayblazerManager.PB_IMP_DebugLog("xp           := " + xp);
		PlayblazerManager.PB_IMP_DebugLog("hp           := " + hp);
		PlayblazerManager.PB_IMP_DebugLog("start_time   := " + start_time);
		PlayblazerManager.PB_IMP_DebugLog("bet_amount   := " + bet_amount);
		
	}	

	~PB_RoundScore()
	{
		release();
	}
}

/// <summary>
/// Response from the server for session submission.
/// </summary>
public class PB_Session
{
	public PB_User user_1;							// user leveraging server
	public PB_User user_2;							// opponent
	
	public string sess_id;							// unique session id (required for session and round submissions)
	public string start_time;
	public string end_time;
	/// <summary>
	/// copySession takes it only when zero or more, so -1 never overwrites a known stamp.
	/// </summary>
	public long timeStamp = -1;
	
	public PB_Session()
	{
		user_1 = null;
		user_2 = null;

		sess_id = null;
		start_time = null;
		end_time = null;
		timeStamp = -1;
	}

	/// <summary>
	/// frees memory
	/// </summary>
	void release()
	{
		// Drops the references to both users without resetting the user objects themselves, which
		// other holders may still use.
		if (user_1 != null)
		{
			user_1 = null;
		}
		if (user_2 != null)
		{
			user_2 = null;
		}
		sess_id = null;
		start_time = null;
		end_time = null;
		timeStamp = -1;
	}

	/// <summary>
	/// Merges another session into this one: missing users are created first and then filled by
	/// PB_User.copyUser, so fields the source leaves at null or -1 keep their current values. A
	/// null session does nothing.
	/// </summary>
	public void copySession(PB_Session session)
	{
		if (session == null)
			return;
		
		if (session.user_1 != null)
		{
			if (user_1 == null)
			{
				user_1 = new PB_User();
			}
			user_1.copyUser(session.user_1);
		}
			
		if (session.user_2 != null)
		{
			if (user_2 == null)
			{
				user_2 = new PB_User();
			}
			user_2.copyUser(session.user_2);
		}
		if (session.sess_id != null)
			sess_id = "" + session.sess_id;
		if (session.start_time != null)
			start_time = "" + session.start_time;
		if (session.end_time != null)
			end_time = "" + session.end_time;
		if (session.timeStamp >= 0)
			timeStamp = session.timeStamp;
	}

	/// <summary>
	/// Logging data members.
	/// </summary>
	public void console()
	{
		// Prints the session fields, then each present user through PB_User.console.
		PlayblazerManager.PB_IMP_DebugLog("class        := " + GetType().ToString());
		PlayblazerManager.PB_IMP_DebugLog("sess_id      := " + sess_id);
		PlayblazerManager.PB_IMP_DebugLog("start_time   := " + start_time);
		PlayblazerManager.PB_IMP_DebugLog("end_time     := " + end_time);
		PlayblazerManager.PB_IMP_DebugLog("timeStamp    := " + timeStamp);
		if (user_1 != null)
		{
			user_1.console();
		}
		if (user_2 != null)
		{
			user_2.console();
		}
	}	

	~PB_Session()
	{
		release();
	}
}

/// <summary>
/// Client of the Playblazer server: the login, the request queue, the user's state and lists, and the events
/// that the screens listen to.
/// </summary>
public class PlayblazerManager : MonoBehaviour
{
	/// <summary>
	/// On success the response type depends on the request: callbacks below cast it to PB_Profile,
	/// PB_ProfileScore, Hashtable and others. On failure it is a Hashtable read by Failed for its
	/// request, type, code and msg keys.
	/// </summary>
	public delegate void OnRequestSuccess(object response);
	public delegate void OnRequestFailure(object response);

	// settings (the host and the tests set them)
	public static string BASE_URL = "http://127.0.0.1:8400/";
	public static string APP_ID = "robotboxing";
	public static string SECRET_KEY = "local-secret";

	/// <summary>
	/// Set by GuestLogin and FacebookLogin and cleared on logout; the setMode methods and
	/// SetProfile compare ids against it.
	/// </summary>
	public static string USER_LOGIN_ID = null;
	public static string USER_LOGIN_MODE = null;				// "guest" or "fb"
	public static int FB_FREE_COINS = 500;						// coins for logging in through Facebook

	/// <summary>
	/// Seconds between the notification polls that setNotificationRequest schedules.
	/// </summary>
	const float NOTIFICATION_INTERVAL = 5.0f;

	/// <summary>
	/// Null until LoadProfile succeeds; many methods below dereference it, so they must run after a
	/// login.
	/// </summary>
	public static PB_Profile userProfile = null;
	/// <summary>
	/// Replaced by LoadOpponent with the first profile the server lists; SendChallenge and
	/// SetOpponentRespectPoints read it.
	/// </summary>
	public static PB_Profile oppnProfile = null;
	public static PB_RandomUsers randomUsers = null;
	public static PB_Leaderboard userLeaderboard = null;
	public static PB_WeeklyResults weeklyResults = null;
	public static PB_LeagueTime currentLeague = null;

	/// <summary>
	/// Every call site checks an event for null before raising it, so events without subscribers
	/// are skipped.
	/// </summary>
	public static event Action<bool> onApplicationPause;
	public static event Action<int> pictureReceived, friendProfileUpdated, sessionDeleted;
	public static event Action<object> notificationUpdate, serverRequestFailed;
	public static event Action<Hashtable> networkErrorGenerated, oppnProfileLoadingFailed, randomUsersRequestFailed, randomUserRequestFailed,
		usersLeaderboardRequestFailed, cannotChallenge, inviteRequestFailed, userRobotRequestFailed, userScoreRequestFailed, oppnScoreRequestFailed,
		userProfileScoreRequestFailed, opponentProfileScoreRequestFailed, giftSendingFailed, deviceTokenRegistrationFailed, deviceTokenUnRegistrationFailed;
	public static event Action<string> canChallenge;
	public static event Action<PB_LeagueTime> serverLeagueTime;
	public static event Action<float> energyRegenTime, freeCurrencyUpdated, walletCurrencyUpdated;
	public static event Action<DateTime> serverCurrentTime;
	public static event Action<PB_Profile> randomUserLoadedSuccessfully;
	public static event Action<PB_Stats> userStatsLoadedSuccessfully;
	public static event Action oppnProfileLoadedSuccessfully, randomUsersLoadedSuccessfully, usersLeaderboardLoadedSuccessfully, inviteSentSuccessfully,
		userRobotUpdatedSuccessfully, userScoreUpdatedSuccessfully, oppnScoreUpdatedSuccessfully, userProfileScoreUpdatedSuccessfully,
		opponentProfileScoreUpdatedSuccessfully, giftedSuccessfully, weeklyResultsLoadedSuccessfully, challengesReLoaded, facebookUserLogout,
		deviceTokenRegisteredSuccessfully, deviceTokenUnRegisteredSuccessfully, shareSentSuccessfully;

	/// <summary>
	/// Created on first use by GetInstance.
	/// </summary>
	static PlayblazerManager instance = null;
	/// <summary>
	/// Filled by AddRequest and drained in full on every Update.
	/// </summary>
	static List<PB_Request> pendingRequests = new List<PB_Request>();
	/// <summary>
	/// Only incremented, by AddRequest; nothing here resets it, so the numbers it returns keep
	/// growing for the run.
	/// </summary>
	static int requestCount = 0;
	static PlayblazerLogin loginState = PlayblazerLogin.NO_LOGIN;
	/// <summary>
	/// True only after a profile was created for this login, not after a migration.
	/// </summary>
	static bool bNewUser = false;
	/// <summary>
	/// Set by NeedMigration and cleared by the next FacebookLogin, which migrates only if it was
	/// set.
	/// </summary>
	static bool bMigrationNeeded = false;
	/// <summary>
	/// Set when a profile is created or migrated during an fb login, and cleared by
	/// CreditFreeCurrency before it sends.
	/// </summary>
	static bool bFreeCurrencyDue = false;
	/// <summary>
	/// Sum of positive energy credits whose score request failed, reset by CreditUserEnergy.
	/// </summary>
	static int pendingEnergyCredit = 0;

	/// <summary>
	/// A challenge's index equals its position, because entries are only appended by AddChallenge
	/// and only removed all at once by ClearLists.
	/// </summary>
	static List<PB_Challenge> challenges = new List<PB_Challenge>();
	static List<PB_Friend> friends = new List<PB_Friend>();
	static List<PB_EnergyGift> energyGifts = new List<PB_EnergyGift>();
	/// <summary>
	/// Counts gifts added through AddEnergyGift since the last reset or list clear.
	/// </summary>
	static int energyGiftsBadge = 0;
	/// <summary>
	/// Gives each challenge a higher seqCode than any before it; ClearLists does not reset it.
	/// </summary>
	static int lastSeqCode = 0;
	/// <summary>
	/// Keeps at most one notification request in flight at a time.
	/// </summary>
	bool bNotificationPending = false;

	/// <summary>
	/// Builds a host GameObject on first call and keeps it across scene loads with
	/// DontDestroyOnLoad; coroutines and InvokeRepeating below need this live component.
	/// </summary>
	public static PlayblazerManager GetInstance()
	{
		if (instance == null)
		{
			GameObject obj = new GameObject("PlayblazerManager");
			DontDestroyOnLoad(obj);
			instance = obj.AddComponent<PlayblazerManager>();
		}
		return instance;
	}

	/// <summary>
	/// Writes through Unity's Debug.Log with a "PB " prefix only when Debug.isDebugBuild is true,
	/// so release builds log nothing; PB_IMP_DebugLog below behaves the same.
	/// </summary>
	public static void PB_DebugLog(object msg)
	{
		if (Debug.isDebugBuild) Debug.Log("PB " + msg);
	}

	public static void PB_IMP_DebugLog(object msg)
	{
		if (Debug.isDebugBuild) Debug.Log("PB " + msg);
	}

	/// <summary>
	/// Reads every token with the LitJson reader; any exception thrown while reading makes the
	/// answer false.
	/// </summary>
	public static bool IsJson(string text)
	{
		try
		{
			JsonReader reader = new JsonReader(text);
			while (reader.Read()) { }
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	#region REQUEST_QUEUE
	/// <summary>
	/// GetInstance runs first so that the component whose Update drains the queue exists. The count
	/// returned is the running total: the first request gives 1.
	/// </summary>
	public static int AddRequest(PB_Request request)
	{
		GetInstance();
		request.setStatus(PB_Request.PB_requestState.PENDING);
		pendingRequests.Add(request);
		return ++requestCount;
	}

	/// <summary>
	/// Starts every queued request in the same frame. The loop ends only because StartRequest
	/// removes the request at index 0; without that removal it would never finish.
	/// </summary>
	void Update()
	{
		while (pendingRequests.Count > 0)
		{
			StartRequest(pendingRequests[0]);
		}
	}

	/// <summary>
	/// Removes the request by reference before starting it, so a request started early by a caller
	/// is not started again by Update.
	/// </summary>
	public void StartRequest(PB_Request request)
	{
		pendingRequests.Remove(request);
		StartCoroutine(Execute(request));
	}

	/// <summary>
	/// Sends a GET when the request has no form and a POST with the form otherwise, then yields one
	/// frame at a time until the download finishes or the request reports it is taking too long.
	/// </summary>
	IEnumerator Execute(PB_Request request)
	{
		request.setStatus(PB_Request.PB_requestState.EXECUTING);
		WWW www = (request.getWWWForm() == null) ? new WWW(request.getUrl()) : new WWW(request.getUrl(), request.getWWWForm());
		while (!www.isDone && !request.isTakingTimeToRespond())
		{
			yield return null;
		}
		// Status is DONE before any callback runs, in every outcome.
		request.setStatus(PB_Request.PB_requestState.DONE);

		// Three outcomes: unfinished means the wait ended, reported as "request timed out"; a WWW
		// error string is passed on as it is; otherwise the response text goes to
		// finishedWithSuccess.
		if (!www.isDone)
			request.failedWithError("request timed out");
		else if (www.error != null)
			request.failedWithError(www.error);
		else
			request.finishedWithSuccess(www.text);
	}

	void OnApplicationPause(bool pause)
	{
		// Unity calls this with true on pause and false on resume; the flag is passed on
		// unchanged.
		if (onApplicationPause != null) onApplicationPause(pause);
	}

	// builds the request data from key, value pairs, leaving out the values that are not given
	static Hashtable Data(params object[] pairs)
	{
		// Arguments alternate key and value, so an even count is expected. Example: Data("a", 1,
		// "b", null) gives only {a: 1}. A repeated key makes Hashtable.Add throw.
		Hashtable data = new Hashtable();
		for (int i = 0; i < pairs.Length; i += 2)
		{
			if (pairs[i + 1] != null) data.Add(pairs[i], pairs[i + 1]);
		}
		return data;
	}

	static void Send(PlayblazerRequest request, Hashtable data, OnRequestSuccess onSuccess, OnRequestFailure onFailure = null)
	{
		// Without a failure handler, failures go to ServerFailed and so reach serverRequestFailed.
		new PB_Request(request, data, onSuccess, onFailure ?? ServerFailed);
	}

	// a failed request: a connection error raises networkErrorGenerated; common failures go to serverRequestFailed
	static void Failed(object response, bool common)
	{
		// The type entry is unboxed as PlayblazerRequestError, so it must hold that enum. A
		// network error raises networkErrorGenerated whatever common is; with common true the same
		// table also goes to serverRequestFailed, so a network failure then raises both.
		Hashtable res = (Hashtable)response;
		PB_IMP_DebugLog("request failed " + res["request"] + " " + res["type"] + " " + res["code"] + " " + res["msg"]);
		if ((PlayblazerRequestError)res["type"] == PlayblazerRequestError.PB_NETWORK_ERROR && networkErrorGenerated != null) networkErrorGenerated(res);
		if (common && serverRequestFailed != null) serverRequestFailed(res);
	}

	static void ServerFailed(object response)
	{
		Failed(response, true);
	}

	static void Notified(object response)
	{
		// Passes the response object through unchanged, whatever its type.
		if (notificationUpdate != null) notificationUpdate(response);
	}
	#endregion

	#region LOGIN
	/// <summary>
	/// Logs in as a guest with the device id: gets the profile (creating it with the robot when there is none), then logs in.
	/// </summary>
	public void GuestLogin(string deviceId, string robot, Action onLoggedIn, Action<Hashtable> onFailed)
	{
		// The login id and mode are set before any request, and ClearLists runs so that
		// challenges, friends and gifts of the previous account do not mix with this one.
		USER_LOGIN_ID = deviceId;
		USER_LOGIN_MODE = "guest";
		loginState = PlayblazerLogin.GUEST_LOGIN;
		bNewUser = false;
		ClearLists();
		LoadProfile(robot, null, onLoggedIn, onFailed);
	}

	/// <summary>
	/// Logs in with the Facebook session's account: gets its profile, else moves the guest's profile to it (when the guest
	/// asked to sign in) or creates it; then logs in with the name Facebook gives, sends the token and gets the friends.
	/// </summary>
	public void FacebookLogin(string deviceId, string robot, Action onLoggedIn, Action<Hashtable> onFailed)
	{
		// The guest id is captured before the flag is cleared, so one NeedMigration call allows at
		// most one migration attempt.
		string guestId = bMigrationNeeded ? deviceId : null;
		bMigrationNeeded = false;
		USER_LOGIN_ID = FB.UserId;
		USER_LOGIN_MODE = "fb";
		loginState = PlayblazerLogin.FB_LOGIN;
		bNewUser = false;
		ClearLists();
		LoadProfile(robot, guestId, delegate
		{
			// After the profile loads, the local first name is set at once; the update request has
			// no success handler, so its failure falls to ServerFailed. The token is sent next,
			// the friend list is asked for only after the token succeeds, its response goes to
			// Notified, and only then does onLoggedIn run. A failure of the token or friend list
			// request goes to onFailed.
			userProfile.first_name = FB.UserName;
			Send(PlayblazerRequest.PB_UPDATE_PROFILE, Data("first_name", FB.UserName), null);
			Send(PlayblazerRequest.PB_SET_FB_TOKEN, Data("token", FB.AccessToken), r => Send(PlayblazerRequest.PB_GET_FRIEND_LIST, new Hashtable(), delegate(object res)
			{
				Notified(res);
				onLoggedIn();
			}, f => onFailed((Hashtable)f)), r => onFailed((Hashtable)r));
		}, onFailed);
	}

	// gets the profile, else makes it (moved from the guest's when guestId is given, else created with the robot); one made
	// for a Facebook account earns the free coins
	void LoadProfile(string robot, string guestId, Action onLoggedIn, Action<Hashtable> onFailed)
	{
		// On success the profile is stored and the login is recorded with the device id before
		// onLoggedIn runs. On failure, only a response error with a robot given leads to migrating
		// or creating a profile; a network error or a null robot goes straight to onFailed.
		Send(PlayblazerRequest.PB_GET_PROFILE, new Hashtable(), delegate(object res)
		{
			SetProfile((PB_Profile)res);
			Send(PlayblazerRequest.PB_SET_USER_LOGIN, Data("device_id", SystemInfo.deviceUniqueIdentifier), r => onLoggedIn(), r => onFailed((Hashtable)r));
		}, delegate(object res)
		{
			Hashtable hash = (Hashtable)res;
			if (robot == null || (PlayblazerRequestError)hash["type"] != PlayblazerRequestError.PB_REQUEST_RESPONSE_ERROR)
			{
				onFailed(hash);
				return;
			}
			// The guest's profile is migrated to the current login when guestId is set; otherwise
			// a profile is created with the robot and the unlocked robot count.
			Send((guestId != null) ? PlayblazerRequest.PB_MIGRATE_PROFILE : PlayblazerRequest.PB_CREATE_PROFILE, (guestId != null)
				? Data("mode", "guest", "userId", guestId, "to_mode", USER_LOGIN_MODE, "to_userId", USER_LOGIN_ID)
				: Data("robot", robot, "robotsUnlocked", InAppEventListener.GetRobotsUnlocked()), delegate(object r)
			{
				// The reload passes a null robot, so a second missing profile fails instead of
				// creating again. Example for a new guest: get fails with a response error, create
				// succeeds, bNewUser is true, get succeeds and login follows.
				bNewUser = (guestId == null);
				bFreeCurrencyDue = (USER_LOGIN_MODE == "fb");
				LoadProfile(null, null, onLoggedIn, onFailed);
			}, r => onFailed((Hashtable)r));
		});
	}

	// the user's profile and its open sessions, as challenges
	static void SetProfile(PB_Profile profile)
	{
		// Replaces userProfile, then turns each active session into a challenge seen from the
		// logged-in user. Challenges not among the active sessions are left as they are.
		userProfile = profile;
		if (profile.active_sessions == null)
			return;

		foreach (PB_Session session in profile.active_sessions)
		{
			// The logged-in user is user_1 when its userId matches USER_LOGIN_ID, and user_2
			// otherwise; the other one is the opponent.
			PB_User you = (session.user_1.userId == USER_LOGIN_ID) ? session.user_1 : session.user_2;
			PB_User oppn = (you == session.user_1) ? session.user_2 : session.user_1;
			PB_Challenge c = new PB_Challenge();
			c.sessId = session.sess_id;
			c.start_time = session.start_time;
			c.timeStamp = session.timeStamp;
			c.userId = oppn.userId;
			c.mode = oppn.mode;
			c.fbId = oppn.fbId;
			c.deviceId = oppn.deviceId;
			c.first_name = oppn.first_name;
			c.last_name = oppn.last_name;
			c.icon_url = oppn.icon_url;
			c.robot = oppn.robot;
			c.yourRobot = you.robot;
			// Both level_count and oppn_level take the opponent's level.
			c.level_count = c.oppn_level = oppn.level;
			c.user_level = you.level;
			c.oppn_rp = oppn.rp;
			c.user_rp = you.rp;
			c.yourState = you.state;
			c.oppnState = oppn.state;
			c.yourSessScore = you.session_score;
			c.oppnSessScore = oppn.session_score;
			c.yourScore = you.round_score;
			c.oppnScore = oppn.round_score;
			c.arena = oppn.arena;
			c.buff_used = oppn.buff_used;

			// A known session is updated in place and keeps its index; a new one is appended.
			PB_Challenge known = FindChallenge(c.sessId);
			if (known == null) AddChallenge(c); else known.copyChallenge(c);
			// Seq codes follow the order of active_sessions, so a later session in that list sorts
			// first in GetSortedChallenges.
			AssignSeqCode(known ?? c);
		}
	}

	public bool IsNewUser()
	{
		// Read after login; it stays true until the next login resets it.
		return bNewUser;
	}

	public static PlayblazerLogin GetLoginState()
	{
		// GetUserLogin below returns the same value.
		return loginState;
	}

	public static PlayblazerLogin GetUserLogin()
	{
		return loginState;
	}

	// the guest's profile is to be migrated when the user logs in with Facebook
	public static void NeedMigration()
	{
		bMigrationNeeded = true;
	}

	public static bool IsMigrationNeeded()
	{
		return bMigrationNeeded;
	}

	public void SetUserLogout()
	{
		// Local state is cleared only after the server confirms; on failure the default
		// ServerFailed runs and the user stays logged in. Polling is stopped before the login
		// fields are cleared.
		Send(PlayblazerRequest.PB_SET_USER_LOGOUT, new Hashtable(), delegate(object res)
		{
			setNotificationRequest(false);
			USER_LOGIN_ID = null;
			USER_LOGIN_MODE = null;
			loginState = PlayblazerLogin.NO_LOGIN;
			ClearLists();
			FB.Logout();
			if (facebookUserLogout != null) facebookUserLogout();
		});
	}

	public void RegisterDeviceToken()
	{
		// A failure passes common false to Failed, so only a network error reaches
		// networkErrorGenerated before deviceTokenRegistrationFailed is raised.
		Send(PlayblazerRequest.PB_REGISTER_DEVICE_TOKEN, Data("device_id", SystemInfo.deviceUniqueIdentifier),
			res => { if (deviceTokenRegisteredSuccessfully != null) deviceTokenRegisteredSuccessfully(); },
			res => { Failed(res, false); if (deviceTokenRegistrationFailed != null) deviceTokenRegistrationFailed((Hashtable)res); });
	}

	public void UnRegisterDeviceToken()
	{
		// Failures are reported the same way as in RegisterDeviceToken, ending in
		// deviceTokenUnRegistrationFailed.
		Send(PlayblazerRequest.PB_UN_REGISTER_DEVICE_TOKEN, new Hashtable(),
			res => { if (deviceTokenUnRegisteredSuccessfully != null) deviceTokenUnRegisteredSuccessfully(); },
			res => { Failed(res, false); if (deviceTokenUnRegistrationFailed != null) deviceTokenUnRegistrationFailed((Hashtable)res); });
	}
	#endregion

	#region NOTIFICATIONS
	public static void setNotificationRequest(bool bRequest)
	{
		// Cancelling first keeps repeated calls from stacking polls. True starts polling at once
		// and every NOTIFICATION_INTERVAL seconds. The method is named by a string, so renaming
		// RequestNotifications stops polling without a compile error.
		GetInstance().CancelInvoke("RequestNotifications");
		if (bRequest) GetInstance().InvokeRepeating("RequestNotifications", 0.0f, NOTIFICATION_INTERVAL);
	}

	void RequestNotifications()
	{
		// A poll that falls while the previous request is still open is skipped; the flag is
		// cleared in both callbacks.
		if (bNotificationPending)
			return;

		bNotificationPending = true;
		Send(PlayblazerRequest.PB_GET_NOTIFICATIONS, new Hashtable(), delegate(object res)
		{
			bNotificationPending = false;
			PB_Notifications notifications = (PB_Notifications)res;
			if (notifications.isDataPresent(PB_Notifications.PB_NotificationsType.LEVEL_CHANGED))
			{
				// Each level change copies its scores into userProfile, so with several the last
				// one listed wins.
				foreach (PB_LevelChanged levelChanged in notifications.getLevelChangedData()) CopyScores(userProfile, levelChanged.profileScore);
			}
			if (notifications.isDataPresent(PB_Notifications.PB_NotificationsType.WEEKLY_RESULTS))
			{
				// Weekly results take a separate request; its result replaces weeklyResults before
				// weeklyResultsLoadedSuccessfully is raised.
				Send(PlayblazerRequest.PB_GET_WEEKLY_RESULTS, new Hashtable(), delegate(object r)
				{
					weeklyResults = (PB_WeeklyResults)r;
					if (weeklyResultsLoadedSuccessfully != null) weeklyResultsLoadedSuccessfully();
				}, r => Failed(r, false));
			}
			// Listeners are told only when there is something, and after the level changes have
			// been applied to the profile.
			if (notifications.getCount() > 0) Notified(notifications);
		}, delegate(object res)
		{
			bNotificationPending = false;
			Failed(res, false);
		});
	}

	public void RefreshChallenges()
	{
		// Rebuilds the challenges from a fresh profile, raises challengesReLoaded, then sends a
		// notification listing the index of each visible challenge, latest first.
		Send(PlayblazerRequest.PB_GET_PROFILE, new Hashtable(), delegate(object res)
		{
			SetProfile((PB_Profile)res);
			if (challengesReLoaded != null) challengesReLoaded();
			PB_Notifications notifications = new PB_Notifications();
			foreach (PB_Challenge c in GetSortedChallenges()) notifications.addIndex(PB_Notifications.PB_NotificationsType.CHALLENGE, c.index);
			Notified(notifications);
		});
	}

	public static void ResetWeeklyResults()
	{
		// Cleared so that the next WEEKLY_RESULTS notification fills it again.
		weeklyResults = null;
	}
	#endregion

	#region PROFILE_AND_SCORES
	static void CopyScores(PB_Profile profile, PB_ProfileScore scores)
	{
		// Copies eight scores, overwriting even with -1; request_index is not copied.
		profile.level = scores.level;
		profile.played = scores.played;
		profile.wins = scores.wins;
		profile.losses = scores.losses;
		profile.xp = scores.xp;
		profile.hp = scores.hp;
		profile.rp = scores.rp;
		profile.level_completion = scores.level_completion;
	}

	public void GetUserProfileScore()
	{
		// On failure only a network error reaches networkErrorGenerated before
		// userProfileScoreRequestFailed is raised.
		Send(PlayblazerRequest.PB_GET_PROFILE_SCORES, new Hashtable(), delegate(object res)
		{
			CopyScores(userProfile, (PB_ProfileScore)res);
			if (userProfileScoreUpdatedSuccessfully != null) userProfileScoreUpdatedSuccessfully();
		}, res => { Failed(res, false); if (userProfileScoreRequestFailed != null) userProfileScoreRequestFailed((Hashtable)res); });
	}

	public void SetUserEnergy(float delta)
	{
		// The server is sent the new absolute hp worked out from the local copy: hp 3 with delta
		// -1 sends 2. Only a positive delta is kept as pending credit if the request fails.
		SetUserScores(Data("hp", userProfile.hp + delta), delta);
	}

	// credits the power cores that did not reach the server before
	public void CreditUserEnergy(int amount, string extraInfo)
	{
		// Pending credit is zeroed before sending and added back if the request fails: pending 3,
		// CreditUserEnergy(3) gives 0, and a failure makes it 3 again.
		pendingEnergyCredit = 0;
		SetUserScores(Data("hp", userProfile.hp + amount, "extraInfo", extraInfo), amount);
	}

	public static int GetPendingEnergyCredit()
	{
		return pendingEnergyCredit;
	}

	public void SetUserRespectPoints(float delta)
	{
		// Passes zero credit, so a failed respect point update never adds to the pending energy.
		SetUserScores(Data("rp", userProfile.rp + delta), 0);
	}

	// the scores are set on the server as given; power cores credited in vain stay pending for the next start
	void SetUserScores(Hashtable data, float energyCredit)
	{
		// On success the local scores are replaced by those the server returns, not by the values
		// that were sent.
		Send(PlayblazerRequest.PB_SET_PROFILE_SCORES, data, delegate(object res)
		{
			CopyScores(userProfile, (PB_ProfileScore)res);
			if (userScoreUpdatedSuccessfully != null) userScoreUpdatedSuccessfully();
		}, delegate(object res)
		{
			// The credit is truncated to int: 2.7 adds 2.
			if (energyCredit > 0) pendingEnergyCredit += (int)energyCredit;
			Failed(res, false);
			if (userScoreRequestFailed != null) userScoreRequestFailed((Hashtable)res);
		});
	}

	// the server takes scores for the logged-in user only, so the opponent's change is kept here
	public void SetOpponentRespectPoints(float delta)
	{
		// The opponent profile must be loaded; the change stays in this object only.
		oppnProfile.rp += delta;
		if (oppnScoreUpdatedSuccessfully != null) oppnScoreUpdatedSuccessfully();
	}

	public void SelectOpponentProfile(string userId, string mode)
	{
		// The loaded profile replaces oppnProfile before oppnProfileLoadedSuccessfully is raised.
		LoadOpponent(userId, mode, () => { if (oppnProfileLoadedSuccessfully != null) oppnProfileLoadedSuccessfully(); },
			res => { if (oppnProfileLoadingFailed != null) oppnProfileLoadingFailed(res); });
	}

	public void GetOpponentProfileScore()
	{
		// Reloads the current opponent by its own id and mode; the result replaces the whole
		// oppnProfile object.
		LoadOpponent(oppnProfile.userId, oppnProfile.mode, () => { if (opponentProfileScoreUpdatedSuccessfully != null) opponentProfileScoreUpdatedSuccessfully(); },
			res => { if (opponentProfileScoreRequestFailed != null) opponentProfileScoreRequestFailed(res); });
	}

	void LoadOpponent(string userId, string mode, Action loaded, Action<Hashtable> failed)
	{
		// The opponent goes as one "userId|||mode" string, for example "123|||fb". An empty result
		// list reaches the caller as a no-data error without going through Failed; with several
		// profiles the first one is used.
		Send(PlayblazerRequest.PB_LIST_PROFILES, Data("oppn", userId + "|||" + mode), delegate(object res)
		{
			List<PB_Profile> profiles = (List<PB_Profile>)res;
			if (profiles.Count == 0)
			{
				failed(PB_Request.getNoDataErrorResponse(PlayblazerRequest.PB_LIST_PROFILES));
				return;
			}
			oppnProfile = profiles[0];
			loaded();
		}, res => { Failed(res, false); failed((Hashtable)res); });
	}

	public void SetUserRobot(string robot)
	{
		// The local robot changes only after the server accepts it.
		Send(PlayblazerRequest.PB_UPDATE_PROFILE, Data("robot", robot), delegate(object res)
		{
			userProfile.robot = robot;
			if (userRobotUpdatedSuccessfully != null) userRobotUpdatedSuccessfully();
		}, res => { Failed(res, false); if (userRobotRequestFailed != null) userRobotRequestFailed((Hashtable)res); });
	}

	public void SetUserRobotsUnlocked(int robotsUnlocked)
	{
		// The count is stored locally on success; a failure goes to ServerFailed.
		Send(PlayblazerRequest.PB_UPDATE_PROFILE, Data("robotsUnlocked", robotsUnlocked), res => userProfile.robotsUnlocked = robotsUnlocked);
	}

	public void GetUserStats()
	{
		// The response is passed to listeners as PB_Stats; a failure goes to ServerFailed.
		Send(PlayblazerRequest.PB_GET_USER_STATS, new Hashtable(), res => { if (userStatsLoadedSuccessfully != null) userStatsLoadedSuccessfully((PB_Stats)res); });
	}

	public static int GetWalletSteelCoins()
	{
		// The float currency is truncated: 120.9 gives 120.
		return (int)userProfile.currency;
	}

	public void CreditWalletCurrency(float amount)
	{
		// The wallet is set to the total the server returns, not to the local total plus amount.
		Send(PlayblazerRequest.PB_CREDIT_WALLET_CURRENCY, Data("amount", amount), res => SetWalletCurrency(Convert.ToSingle(((Hashtable)res)["currency"])));
	}

	public static void SetWalletCurrency(float currency)
	{
		// Callers must have a loaded userProfile; listeners receive the new total.
		userProfile.currency = currency;
		if (walletCurrencyUpdated != null) walletCurrencyUpdated(currency);
	}

	// the coins of a first login through Facebook, credited once
	public void CreditFreeCurrency()
	{
		// The flag is cleared before sending, so a failed credit is not retried by later calls. On
		// success walletCurrencyUpdated gets the new total and freeCurrencyUpdated gets
		// FB_FREE_COINS.
		if (!bFreeCurrencyDue)
			return;

		bFreeCurrencyDue = false;
		Send(PlayblazerRequest.PB_CREDIT_WALLET_CURRENCY, Data("amount", FB_FREE_COINS), delegate(object res)
		{
			SetWalletCurrency(Convert.ToSingle(((Hashtable)res)["currency"]));
			if (freeCurrencyUpdated != null) freeCurrencyUpdated(FB_FREE_COINS);
		});
	}

	public void GetEnergyRegenTime()
	{
		Send(PlayblazerRequest.PB_GET_ENERGY_REGEN_TIME, new Hashtable(), delegate(object res)
		{
			// Passes on the server's seconds_to_regenerate as a float.
			if (energyRegenTime != null) energyRegenTime(Convert.ToSingle(((Hashtable)res)["seconds_to_regenerate"]));
		});
	}

	public void GetCurrentTime()
	{
		Send(PlayblazerRequest.PB_GET_CURRENT_TIME, new Hashtable(), delegate(object res)
		{
			// The timestamp is Unix seconds converted to the device's local time; the value is
			// unboxed as long, so the table must hold a long there.
			if (serverCurrentTime != null) serverCurrentTime(DateTimeOffset.FromUnixTimeSeconds((long)((Hashtable)res)["timestamp"]).LocalDateTime);
		});
	}

	public void GetLeagueTime()
	{
		Send(PlayblazerRequest.PB_GET_LEAGUE_TIME, new Hashtable(), delegate(object res)
		{
			// Stored before serverLeagueTime is raised, so listeners can also read currentLeague.
			currentLeague = (PB_LeagueTime)res;
			if (serverLeagueTime != null) serverLeagueTime(currentLeague);
		});
	}
	#endregion

	#region LOBBY_AND_LEADERBOARD
	public void GetRandomUser(string compare, int delta)
	{
		// Asks for one profile; a null list is reported through randomUserRequestFailed as a
		// no-data error, otherwise the first profile goes to listeners.
		Send(PlayblazerRequest.PB_GET_RANDOM_PROFILES, Data("compare", compare, "delta", delta, "limit", 1), delegate(object res)
		{
			List<PB_Profile> random = ((PB_RandomUsers)res).random;
			if (random == null)
			{
				if (randomUserRequestFailed != null) randomUserRequestFailed(PB_Request.getNoDataErrorResponse(PlayblazerRequest.PB_GET_RANDOM_PROFILES));
			}
			else if (randomUserLoadedSuccessfully != null) randomUserLoadedSuccessfully(random[0]);
		}, res => { Failed(res, false); if (randomUserRequestFailed != null) randomUserRequestFailed((Hashtable)res); });
	}

	public void GetRandomUsers(string compare, int delta)
	{
		Send(PlayblazerRequest.PB_GET_RANDOM_PROFILES, Data("compare", compare, "delta", delta), delegate(object res)
		{
			// Keeps the whole result in randomUsers instead of passing it to listeners.
			randomUsers = (PB_RandomUsers)res;
			if (randomUsersLoadedSuccessfully != null) randomUsersLoadedSuccessfully();
		}, res => { Failed(res, false); if (randomUsersRequestFailed != null) randomUsersRequestFailed((Hashtable)res); });
	}

	public void GetUserLeaderboard(string type, int limit)
	{
		Send(PlayblazerRequest.PB_GET_USER_LEADERBOARD, Data("type", type, "limit", limit), delegate(object res)
		{
			// The result replaces userLeaderboard before the success event is raised.
			userLeaderboard = (PB_Leaderboard)res;
			if (usersLeaderboardLoadedSuccessfully != null) usersLeaderboardLoadedSuccessfully();
		}, res => { Failed(res, false); if (usersLeaderboardRequestFailed != null) usersLeaderboardRequestFailed((Hashtable)res); });
	}
	#endregion

	#region CHALLENGES
	public void CheckChallengePossibility(string userId, string mode, string sessId)
	{
		// A null sessId is left out of the request by Data. When can_challenge is true, listeners
		// get the session id; when it is false, they get the whole response table.
		Send(PlayblazerRequest.PB_CHECK_CHALLENGE_POSSIBLITY, Data("oppn_userId", userId, "oppn_mode", mode, "sessId", sessId), delegate(object res)
		{
			Hashtable hash = (Hashtable)res;
			if (Convert.ToBoolean(hash["can_challenge"]))
			{
				if (canChallenge != null) canChallenge((string)hash["sess_id"]);
			}
			else if (cannotChallenge != null) cannotChallenge(hash);
		});
	}

	/// <summary>
	/// Sends the user's score to the selected opponent: a new challenge (or round) when challengeIndex is -1 or the user starts the round, else the reply to that challenge.
	/// </summary>
	public void SendChallenge(string score, int challengeIndex, string arena, string buffsUsed, int bet)
	{
		// Both profiles must be loaded. A negative bet becomes null and is left out by Data; the
		// object cast lets the two branches of the conditional share one type.
		Hashtable data = Data("score", score, "user_robot", userProfile.robot, "oppn_robot", oppnProfile.robot, "user_rp", userProfile.rp,
			"user_level", userProfile.level, "oppn_rp", oppnProfile.rp, "oppn_level", oppnProfile.level, "arena", arena, "buff_used", buffsUsed,
			"bet_amount", (bet >= 0) ? (object)bet : null);
		// A new challenge goes to the selected opponent's id and mode; a reply goes to the stored
		// session of that challenge. Both responses go to Notified.
		if (challengeIndex == -1 || GetChallenge(challengeIndex).playState == PB_Challenge.ChallengeState.SEND_CHALLENGE)
		{
			data.Add("oppn_userId", oppnProfile.userId);
			data.Add("oppn_mode", oppnProfile.mode);
			Send(PlayblazerRequest.PB_SEND_NEW_CHALLENGE, data, Notified);
		}
		else
		{
			data.Add("sessId", GetChallenge(challengeIndex).sessId);
			Send(PlayblazerRequest.PB_SEND_CHALLENGE_REPLY, data, Notified);
		}
	}

	public void DeleteSession(string sessId)
	{
		// The challenge stays in the list after deletion, so the indexes of the others remain
		// valid; listeners get its index.
		Send(PlayblazerRequest.PB_DELETE_SESSION, Data("sessId", sessId), delegate(object res)
		{
			PB_Challenge challenge = FindChallenge(sessId);
			challenge.setDeleted();
			challenge.setRemoved();
			if (sessionDeleted != null) sessionDeleted(challenge.index);
		});
	}

	public void DeleteSessions(List<string> sessIds)
	{
		// The ids go as one JSON array string, such as ["a","b"]; the local list is not changed
		// here and the response goes to Notified.
		Send(PlayblazerRequest.PB_BULK_DELETE_SESSIONS, Data("sessions", JsonMapper.ToJson(sessIds)), Notified);
	}

	public static PB_Challenge GetChallenge(int index)
	{
		// Returns null for an index outside the list instead of throwing.
		return (index >= 0 && index < challenges.Count) ? challenges[index] : null;
	}

	public static PB_Challenge FindChallenge(string sessId)
	{
		// First challenge with that session id, or null.
		return challenges.Find(c => c.sessId == sessId);
	}

	public static int AddChallenge(PB_Challenge challenge)
	{
		// The index is the position in the list at the time it is added.
		challenge.index = challenges.Count;
		challenges.Add(challenge);
		return challenge.index;
	}

	// orders the challenges by their last update and tells whether the user starts or replies to the round
	public static void AssignSeqCode(PB_Challenge challenge)
	{
		// A challenge whose opponent score is set is to be replied to; one at -1 is for the user
		// to start. Example: oppnScore 42.5 gives REPLY_CHALLENGE.
		challenge.seqCode = ++lastSeqCode;
		challenge.playState = (challenge.oppnScore != -1.0f) ? PB_Challenge.ChallengeState.REPLY_CHALLENGE : PB_Challenge.ChallengeState.SEND_CHALLENGE;
	}

	public static List<PB_Challenge> GetChallengeList()
	{
		// This is the live list, so changes made by callers change the manager's state.
		return challenges;
	}

	// the challenges that the user has not removed, latest first
	public static List<PB_Challenge> GetSortedChallenges()
	{
		// Builds a new list each call, so sorting never changes the indexes of the stored
		// challenges.
		return challenges.Where(c => !c.bRemoved).OrderByDescending(c => c.seqCode).ToList();
	}

	public static List<PB_Challenge> GetReLoadedChallenges()
	{
		return GetSortedChallenges();
	}

	public static List<string> GetGameOverChallenges()
	{
		// Session ids of the visible challenges whose yourState is exactly "game over".
		return challenges.Where(c => !c.bRemoved && c.yourState == "game over").Select(c => c.sessId).ToList();
	}

	public static PB_Challenge GetNonDeletedChallenge(string userId, string mode)
	{
		// The latest added match is returned, or null when none matches.
		return challenges.FindLast(c => !c.bDeleted && c.userId == userId && c.mode == mode);
	}

	static void ClearLists()
	{
		// lastSeqCode is kept, so seq codes keep growing across logins.
		challenges.Clear();
		friends.Clear();
		energyGifts.Clear();
		energyGiftsBadge = 0;
	}
	#endregion

	#region FRIENDS_AND_GIFTS
	public static PB_Friend GetFriend(int index)
	{
		// Returns null for an index outside the list.
		return (index >= 0 && index < friends.Count) ? friends[index] : null;
	}

	public static PB_Friend FindFriend(string userId)
	{
		return friends.Find(f => f.userId == userId);
	}

	public static int AddFriend(PB_Friend friend)
	{
		// The index set is the friend's position in the list.
		friend.setIndex(friends.Count);
		friends.Add(friend);
		return friend.index;
	}

	public static List<PB_Friend> GetFriendList()
	{
		return friends;
	}

	public void InviteFriend(PB_Friend friend)
	{
		// On failure only a network error reaches networkErrorGenerated before inviteRequestFailed
		// is raised.
		Send(PlayblazerRequest.PB_INVITE_FRIEND, Data("oppn_userId", friend.userId, "oppn_mode", friend.mode),
			res => { if (inviteSentSuccessfully != null) inviteSentSuccessfully(); },
			res => { Failed(res, false); if (inviteRequestFailed != null) inviteRequestFailed((Hashtable)res); });
	}

	public void FacebookShare(string oppnName, string score)
	{
		Send(PlayblazerRequest.PB_SHARE_SCORE, Data("message", "I beat " + oppnName + " in " + score + "s!"),
			res => { if (shareSentSuccessfully != null) shareSentSuccessfully(); });
	}

	public void ShowInviteFriendDialog()
	{
		FB.AppRequest("Come and fight my robot!", "Invite friends");
	}

	public void ShowGiftRequestDialog()
	{
		FB.AppRequest("Send me a Power Core!", "Ask for Power Cores");
	}

	public static PB_EnergyGift GetEnergyGift(int index)
	{
		return (index >= 0 && index < energyGifts.Count) ? energyGifts[index] : null;
	}

	public static PB_EnergyGift FindEnergyGift(string giftId)
	{
		return energyGifts.Find(g => g.giftId == giftId);
	}

	public static int AddEnergyGift(PB_EnergyGift gift)
	{
		// Each gift added raises the badge count by one, whether or not it has been seen.
		gift.index = energyGifts.Count;
		energyGifts.Add(gift);
		energyGiftsBadge++;
		return gift.index;
	}

	public static List<PB_EnergyGift> GetEnergyGiftList()
	{
		return energyGifts;
	}

	public static int GetEnergyGiftsBadge()
	{
		return energyGiftsBadge;
	}

	public static void ResetEnergyGiftsBadge()
	{
		// Resets the count only; the gifts stay in the list.
		energyGiftsBadge = 0;
	}

	public void GiftEnergy(string userId, string mode)
	{
		// Passes common true to Failed, so a failure also reaches serverRequestFailed before
		// giftSendingFailed is raised.
		Send(PlayblazerRequest.PB_GIFT_ENERGY_TO_FRIEND, Data("to_userId", userId, "to_mode", mode),
			res => { if (giftedSuccessfully != null) giftedSuccessfully(); },
			res => { Failed(res, true); if (giftSendingFailed != null) giftSendingFailed((Hashtable)res); });
	}

	public void GetGiftsReceived()
	{
		// The response goes to Notified, whatever it contains.
		Send(PlayblazerRequest.PB_GET_GIFTS_RECEIVED_LIST, new Hashtable(), Notified);
	}

	public void RedeemGifts(List<string> giftIds)
	{
		// The gift ids go as one JSON array string, and the response goes to Notified.
		Send(PlayblazerRequest.PB_REDEEM_GIFTS, Data("requests", JsonMapper.ToJson(giftIds)), Notified);
	}
	#endregion
}
