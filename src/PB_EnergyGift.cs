/*
 * Carries one gifted power core with its sender and picture, plus local redeemed and expired flags
 * that only ever go from false to true. setMode picks the sender's id, preferring fbId over
 * deviceId. copyGift merges another gift into this one field by field, skipping the fields that
 * gift leaves unset.
 */
using UnityEngine;

/// <summary>
/// Power core gifted to the user by a friend.
/// </summary>
public class PB_EnergyGift
{
	public int index = -1;
	public string giftId;
	public int amount = -1;
	public string userId;
	public string mode;
	public string fbId;
	public string deviceId;
	public string first_name;
	public string last_name;
	public string icon_url;
	public Texture2D picture;

	private bool bRedeemed = false;
	private bool bExpired = false;

	public bool IsRedeemed()
	{
		return bRedeemed;
	}

	public bool IsExpired()
	{
		return bExpired;
	}

	public void setRedeemed()
	{
		bRedeemed = true;
	}

	public void setExpired()
	{
		bExpired = true;
	}

	public void setMode()
	{
		// With neither id set, userId and mode keep their current values.
		if (fbId != null)
		{
			userId = fbId;
			mode = "fb";
		}
		else if (deviceId != null)
		{
			userId = deviceId;
			mode = "guest";
		}
	}

	public void copyGift(PB_EnergyGift gift)
	{
		if (gift == null)
			return;

		if (gift.giftId != null) giftId = gift.giftId;
		// -1 marks an unset amount, so zero is still copied but a negative amount is not. index
		// and the redeemed and expired flags are never copied.
		if (gift.amount >= 0) amount = gift.amount;
		if (gift.userId != null) userId = gift.userId;
		if (gift.mode != null) mode = gift.mode;
		if (gift.fbId != null) fbId = gift.fbId;
		if (gift.deviceId != null) deviceId = gift.deviceId;
		if (gift.first_name != null) first_name = gift.first_name;
		if (gift.last_name != null) last_name = gift.last_name;
		if (gift.icon_url != null) icon_url = gift.icon_url;
		if (gift.picture != null) picture = gift.picture;
	}

	/// <summary>
	/// Logging data members.
	/// </summary>
	public void console()
	{
		// Logs through PlayblazerManager rather than Debug.Log.
		PlayblazerManager.PB_IMP_DebugLog("class        := " + GetType().ToString());
		PlayblazerManager.PB_IMP_DebugLog("index        := " + index);
		PlayblazerManager.PB_IMP_DebugLog("giftId       := " + giftId);
		PlayblazerManager.PB_IMP_DebugLog("amount       := " + amount);
		PlayblazerManager.PB_IMP_DebugLog("userId       := " + userId + " (" + mode + ")");
		PlayblazerManager.PB_IMP_DebugLog("name         := " + first_name + " " + last_name);
		PlayblazerManager.PB_IMP_DebugLog("redeemed     := " + bRedeemed + " expired := " + bExpired);
	}
}
