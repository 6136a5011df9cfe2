/*
 * Holds a lightweight reference to one scroll-list entry: its kind and an index into one of
 * PlayblazerManager's player lists. copyFrom caches the user ID and mode from that list, while
 * GetProfileImagePath looks up the icon URL each time it is called. FRIEND and CHALLENGE entries
 * resolve through GetFriend and GetChallenge; RANDOM_PLAYER and the two weekly-result kinds index
 * the random, win or loss lists directly. Because the icon path is read live and not cached, the
 * manager's lists must still hold the same entries at the same positions when GetProfileImagePath
 * runs as when copyFrom ran.
 */
using UnityEngine;

public class CItemData {
	
	public EScrollItemDataType type= EScrollItemDataType.NONE;
	public int index = -1;				//FRIEND or RANDOM_PLAYER
	public int ChallengeIndex = -1;		//CHALLENGE

    public string userID = string.Empty;
    public string userMode = string.Empty;

	public CItemData() {	
	}
	
	/// <summary>
	/// Copies the kind and both indices from an ItemData, then resolves user ID and mode from the
	/// matching list. CHALLENGE looks up by ChallengeIndex and every other list by index. Any other
	/// kind, including NONE, clears both strings.
	/// </summary>
	public void copyFrom(ItemData itemData) {
		type = itemData.type;
		index = itemData.index;
		ChallengeIndex = itemData.ChallengeIndex;
        switch(type) {
            case EScrollItemDataType.FRIEND:
              {
                userID = PlayblazerManager.GetFriend(index).userId;
                userMode = PlayblazerManager.GetFriend(index).mode;
              }
              break;
            case EScrollItemDataType.CHALLENGE:
              {
                userID = PlayblazerManager.GetChallenge(ChallengeIndex).userId;
                userMode = PlayblazerManager.GetChallenge(ChallengeIndex).mode;
              }
              break;
            case EScrollItemDataType.RANDOM_PLAYER:
              {
                userID = PlayblazerManager.randomUsers.random[index].userId;
                userMode = PlayblazerManager.randomUsers.random[index].mode;
              }  
              break;
            case EScrollItemDataType.WEEKLY_RESULT_WIN:
              {
                userID = PlayblazerManager.weeklyResults.win_list[index].userId;
                userMode = PlayblazerManager.weeklyResults.win_list[index].mode;
              }  
              break;
            case EScrollItemDataType.WEEKLY_RESULT_LOSS:
              {
                userID = PlayblazerManager.weeklyResults.loss_list[index].userId;
                userMode = PlayblazerManager.weeklyResults.loss_list[index].mode;
              }  
              break;
            default:
              {
                userID = string.Empty;
                userMode = string.Empty;
              }  
              break;
        }
	}

    public string GetUserID()
    {
        return userID;
    }

    public string GetUserMode() {
        return userMode;
    }
    
    /// <summary>
    /// Uses the same kind-to-list mapping as copyFrom but reads icon_url at call time; unknown
    /// kinds yield an empty string.
    /// </summary>
    public string GetProfileImagePath()
    {
        string imagePath = string.Empty;
        switch (type)
        {
            case EScrollItemDataType.FRIEND:
                {
                    imagePath = PlayblazerManager.GetFriend(index).icon_url;
                }
                break;
            case EScrollItemDataType.CHALLENGE:
                {
                    imagePath = PlayblazerManager.GetChallenge(ChallengeIndex).icon_url;
                }
                break;
            case EScrollItemDataType.RANDOM_PLAYER:
                {
                    imagePath = PlayblazerManager.randomUsers.random[index].icon_url;
                }
                break;
            case EScrollItemDataType.WEEKLY_RESULT_WIN:
                {
                    imagePath = PlayblazerManager.weeklyResults.win_list[index].icon_url;
                }
                break;
            case EScrollItemDataType.WEEKLY_RESULT_LOSS:
                {
                    imagePath = PlayblazerManager.weeklyResults.loss_list[index].icon_url;
                }
                break;
            default:
                {
                    imagePath = string.Empty;
                }
                break;
        }
        return imagePath;
    }

	public void console () {
		if (Debug.isDebugBuild)
		    Debug.Log(type.ToString()+" "+GetUserID());
		if (Debug.isDebugBuild)
		    Debug.Log("PHS  Index :"+index);
		if (Debug.isDebugBuild)
			Debug.Log ("PHS Challenge Index : " + ChallengeIndex);
	}
	
	/// <summary>
	/// Clears the kind and both indices but leaves the cached userID and userMode as they were, so
	/// GetUserID keeps returning the previous entry's ID until copyFrom runs again.
	/// </summary>
	public void Reset() {
		type = EScrollItemDataType.NONE;
		index = -1;
		ChallengeIndex = -1;
	}
}
