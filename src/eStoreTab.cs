/// <summary>
/// The store's tabs, which StoreController.SelectStoreTab saves in Globals.gStoreTabSelected.
/// </summary>
public enum eStoreTab
{
	BANK,
	ROBOT
}
