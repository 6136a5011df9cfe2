// the last level of a mission reached (three levels)
public enum LEVEL
{
	NONE = -1,
	LEVEL_1,
	LEVEL_2,
	LEVEL_3
}
