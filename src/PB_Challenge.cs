/*
 * Keeps one challenge session with an opponent and merges partial updates into it. A null string
 * or a value of -1 means unset, and both copyChallenge overloads and addResult copy only values
 * that are set, so a sparse update never blanks what is already known. A round score goes to the
 * user's side or the opponent's depending on whether its userId is the logged-in user. addResult
 * keeps the round's result, takes its states, session scores and time stamp, and clears the round
 * scores back to -1.
 */
using UnityEngine;

/// <summary>
/// A challenge session with an opponent, as the user sees it.
/// </summary>
public class PB_Challenge
{
	public enum ChallengeState
	{
		SEND_CHALLENGE,		// user starts the round
		REPLY_CHALLENGE		// user replies to the opponent's round
	};

	/// <summary>
	/// index and seqCode, like the flags and playState, are never touched by copyChallenge.
	/// </summary>
	public int index = -1;
	public int seqCode = -1;						// order of the last update
	public string sessId;
	public string userId;							// opponent
	public string mode;
	public string fbId;
	public string deviceId;
	public string first_name;
	public string last_name;
	public string icon_url;
	public Texture2D picture;
	public string robot;							// opponent's robot
	public string yourRobot;
	public int level_count = -1;					// opponent's level
	public float user_rp = -1.0f;
	public int user_level = -1;
	public float oppn_rp = -1.0f;
	public int oppn_level = -1;
	public string arena;
	public string buff_used;						// opponent's buffs
	public int bet_amount = -1;
	public string start_time;
	public long timeStamp = -1;
	public string yourState;						// "play", "waiting" or "game over"
	public string oppnState;
	public float yourScore = -1.0f;
	public float oppnScore = -1.0f;
	public int yourSessScore = -1;
	public int oppnSessScore = -1;
	public bool bDeleted = false;
	public bool bRemoved = false;
	public bool bIsResultPresent = false;
	public ChallengeState playState = ChallengeState.SEND_CHALLENGE;
	public PB_ChallengeResult challenge_result;

	public void copyChallenge(PB_Challenge c)
	{
		// In c, null strings and negative numbers mean not set and are skipped.
		if (c == null)
			return;

		if (c.sessId != null) sessId = c.sessId;
		if (c.userId != null) userId = c.userId;
		if (c.mode != null) mode = c.mode;
		if (c.fbId != null) fbId = c.fbId;
		if (c.deviceId != null) deviceId = c.deviceId;
		if (c.first_name != null) first_name = c.first_name;
		if (c.last_name != null) last_name = c.last_name;
		if (c.icon_url != null) icon_url = c.icon_url;
		if (c.picture != null) picture = c.picture;
		if (c.robot != null) robot = c.robot;
		if (c.yourRobot != null) yourRobot = c.yourRobot;
		if (c.level_count >= 0) level_count = c.level_count;
		if (c.user_rp >= 0) user_rp = c.user_rp;
		if (c.user_level >= 0) user_level = c.user_level;
		if (c.oppn_rp >= 0) oppn_rp = c.oppn_rp;
		if (c.oppn_level >= 0) oppn_level = c.oppn_level;
		if (c.arena != null) arena = c.arena;
		if (c.buff_used != null) buff_used = c.buff_used;
		if (c.bet_amount >= 0) bet_amount = c.bet_amount;
		if (c.start_time != null) start_time = c.start_time;
		if (c.timeStamp >= 0) timeStamp = c.timeStamp;
		if (c.yourState != null) yourState = c.yourState;
		if (c.oppnState != null) oppnState = c.oppnState;
		// Scores count as set unless exactly -1, so a score of 0 is copied.
		if (c.yourScore != -1.0f) yourScore = c.yourScore;
		if (c.oppnScore != -1.0f) oppnScore = c.oppnScore;
		if (c.yourSessScore >= 0) yourSessScore = c.yourSessScore;
		if (c.oppnSessScore >= 0) oppnSessScore = c.oppnSessScore;
	}

	public void copyChallenge(PB_RoundScore roundScore)
	{
		if (roundScore == null)
			return;

		// A score carrying the logged-in user's id is the user's own; any other is the opponent's
		// and may also bring the arena and buffs.
		if (roundScore.userId == PlayblazerManager.USER_LOGIN_ID)
		{
			yourScore = roundScore.score;
		}
		else
		{
			oppnScore = roundScore.score;
			if (roundScore.arena != null) arena = roundScore.arena;
			if (roundScore.buff_used != null) buff_used = roundScore.buff_used;
		}
	}

	/// <summary>
	/// Keeps the result of the round; the round is over, so its scores are cleared.
	/// </summary>
	public void addResult(PB_ChallengeResult result)
	{
		challenge_result = result;
		bIsResultPresent = true;

		// sessId is taken only when missing; userId and mode come over together, only when userId
		// is missing and the result has one.
		if (sessId == null) sessId = result.sessId;
		if (userId == null && result.userId != null)
		{
			userId = result.userId;
			mode = result.mode;
		}
		if (result.yourState != null) yourState = result.yourState;
		if (result.oppnState != null) oppnState = result.oppnState;
		if (result.yourSessScore >= 0) yourSessScore = result.yourSessScore;
		if (result.oppnSessScore >= 0) oppnSessScore = result.oppnSessScore;
		if (result.timeStamp >= 0) timeStamp = result.timeStamp;
		// The scores go back to -1 so that later merges treat them as unset until new ones arrive.
		yourScore = -1.0f;
		oppnScore = -1.0f;
	}

	public void removeResult()
	{
		// Only the flag is cleared, and challenge_result keeps the last result.
		bIsResultPresent = false;
	}

	public void setDeleted()
	{
		bDeleted = true;
	}

	public void setRemoved()
	{
		bRemoved = true;
	}

	/// <summary>
	/// Logging data members.
	/// </summary>
	public void console()
	{
		PlayblazerManager.PB_IMP_DebugLog("class        := " + GetType().ToString());
		PlayblazerManager.PB_IMP_DebugLog("index        := " + index + " seqCode := " + seqCode);
		PlayblazerManager.PB_IMP_DebugLog("sessId       := " + sessId);
		PlayblazerManager.PB_IMP_DebugLog("opponent     := " + userId + " (" + mode + ") " + first_name + " " + last_name);
		PlayblazerManager.PB_IMP_DebugLog("states       := " + yourState + " / " + oppnState);
		PlayblazerManager.PB_IMP_DebugLog("scores       := " + yourScore + " / " + oppnScore);
		PlayblazerManager.PB_IMP_DebugLog("sess scores  := " + yourSessScore + " / " + oppnSessScore);
		PlayblazerManager.PB_IMP_DebugLog("deleted      := " + bDeleted + " removed := " + bRemoved + " result := " + bIsResultPresent);
	}
}
