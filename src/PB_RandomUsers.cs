using System.Collections.Generic;

/// <summary>
/// Random opponents from the lobby.
/// </summary>
public class PB_RandomUsers
{
	/// <summary>
	/// Stays null until the reply lists at least one profile.
	/// </summary>
	public List<PB_Profile> random;
}
