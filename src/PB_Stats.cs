/// <summary>
/// Statistics of the user's profile.
/// </summary>
public class PB_Stats
{
	public int challenges_played = 0;
	public int challenges_won = 0;
	public int challenges_lost = 0;
	public int fights_played = 0;
	public int robots_unlocked = 0;
	public int energy_gifts_sent = 0;
	public float win_loss_ratio = 0.0f;
	public float best_challenge_time = 0.0f;
	public long total_time_spent = 0;				// seconds
}
