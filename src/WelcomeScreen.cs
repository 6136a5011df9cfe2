using System.Collections;
using UnityEngine;

/// <summary>
/// The first scene: starts what runs at the start of the app, logs the player in as a guest with the device's id
/// (the profile is created with Ambush on the first run) and goes on to the home screen.
/// </summary>
public class WelcomeScreen : MonoBehaviour
{
	void Start()
	{
		Globals.gMusicVol = PlayerPrefs.GetFloat("MusicVolume", Globals.gMusicVol);
		Globals.gSFXVol = PlayerPrefs.GetFloat("SFXVolume", Globals.gSFXVol);
		Common_Loading.Init();
		AsyncGlobals.LoadBuffs();
		PlayblazerManager.GetInstance().GuestLogin(SystemInfo.deviceUniqueIdentifier,
			OpponentAvtarController.GetStringEncodedRobotCustomization("ambush"), OnLoggedIn, OnLoginFailed);
	}

	// the popups read the wallet when they start, so they are made once the player is logged in
	void OnLoggedIn()
	{
		EquipBuffController.Init();
		UpgradeRobotController.Init();
		Invoke("LoadHomeScreen", 0.1f);
	}

	void LoadHomeScreen()
	{
		Application.LoadLevel("HomeScreen");
	}

	void OnLoginFailed(Hashtable response)
	{
		Debug.LogError("WelcomeScreen: login failed " + response["code"] + " " + response["msg"]);
	}
}
