// one bit per robot (PB_Profile.robotsUnlocked is a mask of these)
public enum InAppRobots
{
	/// <summary>
	/// Each value is a single bit, so GetRobotsUnlocked can OR owned robots into one mask and NONE
	/// adds nothing. NITRO, at bit 22, is the highest.
	/// </summary>
	NONE		= 0,
	AMBUSH		= 1,
	AQUABOT		= 1 << 1,
	BLUEBOT		= 1 << 2,
	BLACKTOP	= 1 << 3,
	ATOM		= 1 << 4,
	METRO		= 1 << 5,
	SIXSHOOTER	= 1 << 6,
	NOISYBOY	= 1 << 7,
	MIDAS		= 1 << 8,
	BLACJAC		= 1 << 9,
	TWINCITIES	= 1 << 10,
	ZEUS		= 1 << 11,
	NEWNOISYBOY	= 1 << 12,
	NEWATOM		= 1 << 13,
	GRIDLOCK	= 1 << 14,
	AXELROD		= 1 << 15,
	DANGERZONE	= 1 << 16,
	ALBINO		= 1 << 17,
	ABANDON		= 1 << 18,
	JUNKYARD_1	= 1 << 19,
	JUNKYARD_2	= 1 << 20,
	GAMBIT		= 1 << 21,
	NITRO		= 1 << 22
}
