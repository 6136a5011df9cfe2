/// <summary>
/// Three values naming the mode a game is played in.
/// </summary>
public enum eGameMode
{
	Practice,
	FreeSparring,
	AsyncMultiplayer
}
