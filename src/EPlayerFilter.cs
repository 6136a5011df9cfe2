// which players the create-challenge list shows
public enum EPlayerFilter
{
	All,
	ALL_FRIENDS,
	PLAYING_FRIENDS,
	PLAYING_ONLINE_FRIENDS,
	PLAYING_OFFLINE_FRIENDS,
	RANDOM_PLAYERS
}
