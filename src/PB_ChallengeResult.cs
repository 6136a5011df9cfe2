/// <summary>
/// Result of a challenge round, from the reply or from a notification.
/// </summary>
public class PB_ChallengeResult
{
	public enum ResultState
	{
		PREV_RESULT,		// result that came with the notifications
		NEW_RESULT			// result of the user's own reply
	};

	public ResultState state = ResultState.PREV_RESULT;
	public string sessId;
	public string userId;
	public string mode;
	public string result;							// "win", "loss" or "tie"
	public float earnings = -1.0f;
	public int total_bet_amount = -1;
	public int bet_amount = -1;
	public string user_robot;
	public string oppn_robot;
	public float user_rp = -1.0f;
	public int user_level = -1;
	public float oppn_rp = -1.0f;
	public int oppn_level = -1;
	public string arena;
	public string buff_used;
	public float yourScore = -1.0f;
	public float oppnScore = -1.0f;
	public int yourSessScore = -1;
	public int oppnSessScore = -1;
	public string yourState;
	public string oppnState;
	public long timeStamp = -1;
	public string timeStr;
}
