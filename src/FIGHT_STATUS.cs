// how the arena hands a fight back to the home screen: INVALID sends no challenge score
public enum FIGHT_STATUS
{
	INVALID = -1,
	VALID
}
