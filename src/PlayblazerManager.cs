using UnityEngine;
using System.Collections.Generic;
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
		if (user.session_score >= 0)
			session_score = user.session_score;
		if (user.yourSessScore >= 0)
			yourSessScore = user.yourSessScore;
		if (user.round_score != -1.0f)
			round_score = user.round_score;
		if (user.level >= 0)
			level = user.level;
		user_rp = user.user_rp;
		user_level = user.user_level;
		oppn_rp = user.oppn_rp;
		oppn_level = user.oppn_level;
		
		if (user.arena != null)
			arena = user.arena;
		if (user.buff_used != null)
			buff_used = user.buff_used;
		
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
		
		if (roundScore.score != -1.0f)
			round_score = roundScore.score;
		
		xp = roundScore.xp;
		hp = roundScore.hp;
		
		bet_amount = roundScore.bet_amount;
	}
	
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
	
	public float user_rp = -1.0f;
	public int user_level = -1;
	public float oppn_rp = -1.0f;
	public int oppn_level = -1;
	
	public string arena;							// arena
	public string buff_used;						// buff used
	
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
