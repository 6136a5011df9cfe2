using UnityEngine;

// on each list row's "data" child: what the row stands for and its index into PlayblazerManager's lists
public class ItemData : MonoBehaviour
{
	public EScrollItemDataType type = EScrollItemDataType.NONE;
	public int index = -1;
	public int ChallengeIndex = -1;
	public bool IsImageUpdated = false;

	public string GetUserID()
	{
		CItemData data = new CItemData();
		data.copyFrom(this);
		return data.GetUserID();
	}
}
