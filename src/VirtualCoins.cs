public static class VirtualCoins
{
	// coins added for a challenge won, by the winner's level
	public static int GetWinBonus(int level)
	{
		return 10 * level;
	}
}
