/// <summary>
/// Two values naming how a purchase is paid: CASH or STEEL_COINS.
/// </summary>
public enum PurchaseType
{
	CASH,
	STEEL_COINS
}
