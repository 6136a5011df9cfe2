// Stand-in for EZ GUI's scroll list, list item container and UIManager (Above and Beyond Software): the list holds
// its items as children (an item taken out and kept is hidden until it is put back); nothing scrolls or is drawn. UIManager is made on first use.
using System.Collections.Generic;
using UnityEngine;

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	public bool controlIsEnabled { get; set; } = true;
}

public class UIScrollList : MonoBehaviour
{
	public delegate void ItemSnappedDelegate(IUIListObject item);

	readonly List<IUIListObject> items = new List<IUIListObject>();
	public GameObject[] sceneItems = new GameObject[0];
	public IUIObject LastClickedControl { get; internal set; }
	public int Count { get { return items.Count; } }

	public void AddItem(GameObject itemGO)
	{
		UIListItemContainer item = itemGO.GetComponent<UIListItemContainer>();
		if (item != null) InsertItem(item, items.Count);
	}
	public void InsertItem(IUIListObject item, int position)
	{
		items.Insert(position, item);
		item.transform.parent = transform;
		item.gameObject.SetActiveRecursively(true);
	}
	public IUIListObject GetItem(int index) { return items[index]; }
	public void ClearList(bool destroy)
	{
		foreach (IUIListObject item in items)
		{
			if (destroy) Object.Destroy(item.gameObject);
			else { item.transform.parent = null; item.gameObject.SetActive(false); }
		}
		items.Clear();
	}
	// Nothing scrolls here, so no item ever snaps and the positions need no work.
	public void AddItemSnappedDelegate(ItemSnappedDelegate del) { }
	public void ScrollToItem(int index, float scrollTime) { }
	public void ScrollToItem(IUIListObject item, float scrollTime) { }
	public void PositionItems() { }
	public void RepositionItems() { }
}

public class EZCameraSettings
{
	public Camera camera;
}

public class UIManager : MonoBehaviour
{
	static UIManager s_Instance;
	public EZCameraSettings[] uiCameras = { new EZCameraSettings() };
	public bool blockInput;

	public static UIManager instance
	{
		get
		{
			if (s_Instance == null) s_Instance = new GameObject("UIManager").AddComponent<UIManager>();
			return s_Instance;
		}
	}
	public static bool Exists() { return s_Instance != null; }
	public void SetOneTouchOnly(bool oneTouch) { }
}
