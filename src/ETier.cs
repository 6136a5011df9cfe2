// How far apart two players are in respect points (RP), in steps of 100 RP.
public enum ETier
{
	SAME_TIER,
	ONE_TIER_APART,
	TWO_TIERS_APART
}
