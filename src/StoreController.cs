using UnityEngine;

// the store scene's controller; the store scene is not part of this program
public class StoreController : MonoBehaviour
{
	public void SelectStoreTab(eStoreTab tab)
	{
		if (Debug.isDebugBuild) Debug.Log("StoreController SelectStoreTab " + tab + " " + AsyncGlobals.ProductToScroll);
		Globals.gStoreTabSelected = tab;
	}
}
