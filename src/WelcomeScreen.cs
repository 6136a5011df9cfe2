using System.Collections;
using UnityEngine;

/// <summary>
/// The first scene (the FB_LOGIN state): starts what runs at the start of the app, signs in with Facebook when the player
/// asked for it or the Facebook session is still open, else (or when the sign-in is cancelled) logs the player in as a guest
/// with the device's id (the profile is created with Ambush on the first run), and goes on to the home screen.
/// </summary>
public class WelcomeScreen : MonoBehaviour
{
	void Start()
	{
		Globals.gMusicVol = PlayerPrefs.GetFloat("MusicVolume", Globals.gMusicVol);
		Globals.gSFXVol = PlayerPrefs.GetFloat("SFXVolume", Globals.gSFXVol);
		Common_Loading.Init();
		AsyncGlobals.LoadBuffs();
		if (PlayblazerManager.IsMigrationNeeded() || FB.IsLoggedIn)
			FB.Login("email,user_friends", LoginToPlayblazer);
		else
			LoginToPlayblazer();
	}

	void LoginToPlayblazer()
	{
		string robot = OpponentAvtarController.GetStringEncodedRobotCustomization("ambush");
		if (FB.IsLoggedIn)
			PlayblazerManager.GetInstance().FacebookLogin(SystemInfo.deviceUniqueIdentifier, robot, OnLoggedIn, OnLoginFailed);
		else
			PlayblazerManager.GetInstance().GuestLogin(SystemInfo.deviceUniqueIdentifier, robot, OnLoggedIn, OnLoginFailed);
	}

	// the popups read the wallet when they start, so they are made once the player is logged in
	void OnLoggedIn()
	{
		EquipBuffController.Init();
		UpgradeRobotController.Init();
		Invoke("LoadHomeScreen", 0.1f);
	}

	// the free coins' reply comes once the home screen listens
	void LoadHomeScreen()
	{
		AsyncGlobals.NavigateFromTo(AsyncStates.FB_LOGIN, AsyncStates.ASYNC_HOME);
		PlayblazerManager.GetInstance().CreditFreeCurrency();
	}

	void OnLoginFailed(Hashtable response)
	{
		Debug.LogError("WelcomeScreen: login failed " + response["code"] + " " + response["msg"]);
	}
}
