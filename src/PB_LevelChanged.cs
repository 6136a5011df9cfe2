/// <summary>
/// Level change of the user, from the notifications.
/// </summary>
public class PB_LevelChanged
{
	public PB_ProfileScore profileScore;
	/// <summary>
	/// Fields never set keep these defaults (-1, or 0 for the two differences), and console()
	/// prints them exactly as they are.
	/// </summary>
	public long timestamp = -1;
	public float new_hp = -1.0f;
	public float prev_hp = -1.0f;
	public float hp_difference = 0.0f;
	public int new_level = -1;
	public int prev_level = -1;
	public int level_difference = 0;

	/// <summary>
	/// Logging data members.
	/// </summary>
	public void console()
	{
		PlayblazerManager.PB_IMP_DebugLog("class            := " + GetType().ToString());
		PlayblazerManager.PB_IMP_DebugLog("timestamp        := " + timestamp);
		// The difference is printed as stored rather than worked out from the two values, for
		// example "3 -> 5 (2)".
		PlayblazerManager.PB_IMP_DebugLog("hp               := " + prev_hp + " -> " + new_hp + " (" + hp_difference + ")");
		PlayblazerManager.PB_IMP_DebugLog("level            := " + prev_level + " -> " + new_level + " (" + level_difference + ")");
		// A null profileScore is skipped.
		if (profileScore != null)
		{
			profileScore.console();
		}
	}
}
