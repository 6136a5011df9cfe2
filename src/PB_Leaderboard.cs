using System.Collections.Generic;

/// <summary>
/// User leaderboard: the user's own entry, the global and the friends' lists.
/// </summary>
public class PB_Leaderboard
{
	/// <summary>
	/// you, global and friends stay null when the reply holds none of them.
	/// </summary>
	public PB_Score you;
	public List<PB_Score> global;
	public List<PB_Score> friends;
}
