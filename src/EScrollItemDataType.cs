// what a list row stands for (ItemData.type, CItemData.type)
public enum EScrollItemDataType
{
	NONE = -1,
	FRIEND,
	CHALLENGE,
	RANDOM_PLAYER,
	RANDOM_FIGHT,
	ENERGY_GIFT,
	WEEKLY_RESULT_WIN,
	WEEKLY_RESULT_LOSS
}
