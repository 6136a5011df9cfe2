using UnityEngine;

// The credits list of the info panel
public class CreditScroller : MonoBehaviour
{
	private UIScrollList scrollList = null;

	public void SetScrollList(UIScrollList list)
	{
		scrollList = list;
	}

	public void SetStartScroll()
	{
		scrollList.ScrollToItem(0, 0.0f);
	}
}
