// Stands in for the Facebook SDK: the sign-in answers with the account that the settings name (FACEBOOK_ID, and
// FACEBOOK_NAME, its first and last name; the host sets AccountId and AccountName from them); with no FACEBOOK_ID the
// sign-in is cancelled. The session is kept in the game's PlayerPrefs, so it lasts across starts until a logout.
// The dialogs (app requests to invite friends or ask them for gifts) are logged only; no dialog is shown and nobody is asked.
using System;
using UnityEngine;

public static class FB
{
	public static string AccountId, AccountName;

	public static bool IsLoggedIn { get { return PlayerPrefs.HasKey("FB_UserId"); } }
	public static string UserId { get { return PlayerPrefs.GetString("FB_UserId"); } }
	public static string UserName { get { return PlayerPrefs.GetString("FB_UserName"); } }
	public static string AccessToken { get { return IsLoggedIn ? "stand-in-token-" + UserId : ""; } }

	public static void Login(string scope, Action callback)
	{
		if (!IsLoggedIn && !string.IsNullOrEmpty(AccountId))
		{
			PlayerPrefs.SetString("FB_UserName", AccountName);
			PlayerPrefs.SetString("FB_UserId", AccountId);
		}
		if (Debug.isDebugBuild) Debug.Log("Facebook Login " + (IsLoggedIn ? UserId + " " + UserName : "cancelled"));
		callback();
	}

	public static void Logout()
	{
		if (Debug.isDebugBuild) Debug.Log("Facebook Logout");
		PlayerPrefs.DeleteKey("FB_UserId");
		PlayerPrefs.DeleteKey("FB_UserName");
	}

	public static void AppRequest(string message, string title)
	{
		if (Debug.isDebugBuild) Debug.Log("Facebook AppRequest " + title + ": " + message);
	}
}
