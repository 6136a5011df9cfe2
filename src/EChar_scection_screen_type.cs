// DEFAULT: the robot list of the home screen; RESRTICT_TO_SEL_ONLY: only owned robots, before a challenge
public enum EChar_scection_screen_type
{
	DEFAULT,
	RESRTICT_TO_SEL_ONLY
}
