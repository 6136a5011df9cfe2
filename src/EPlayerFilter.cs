// which players the create-challenge list shows (All and ALL_FRIENDS are one filter under two names)
public enum EPlayerFilter
{
	All,
	ALL_FRIENDS = All,
	PLAYING_FRIENDS,
	PLAYING_ONLINE_FRIENDS,
	PLAYING_OFFLINE_FRIENDS,
	RANDOM_PLAYERS
}
