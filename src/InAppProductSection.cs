/// <summary>
/// Groups catalogue products. The section decides what UnlockPurchase grants when no product id
/// matches a named case.
/// </summary>
public enum InAppProductSection
{
	ROBOTS,
	BANK_PACKS,
	FEATURES,
	UPGRADES,
	BOOSTS
}
