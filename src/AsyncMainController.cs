/*
 * Builds the home screen's menu buttons and the robot list on Awake. Each button is found by name
 * under this object, or created there, and its press is forwarded to the PlayerHomeScreen found in
 * the scene. The robot list is static and filled from the character selection data, with each
 * robot's APS refreshed from AsyncGlobals. GetRobotInfo reads that list, so it holds robots only
 * after an Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

// The "MenuUIController" script: the settings button, the quit, back and Noisy Boy Gold buttons that the home screen
// shows and hides, the sounds, and the robots' list read from the character selection data
public class AsyncMainController : MonoBehaviour
{
	public UIButton m_obj_quit_button = null;
	public UIButton m_obj_back_button = null;
	private UIButton m_obj_settings_button = null;
	private UIButton m_obj_nbg_banner = null;

	private static List<AsyncRobotInfo> robots = null;

	void Awake()
	{
		m_obj_settings_button = AddButton("settings_button", "SETTINGS", SettingsButtonPressed);
		m_obj_quit_button = AddButton("quit_button", "QUIT", BackPressed);
		m_obj_back_button = AddButton("menu_back_button", "BACK", BackPressed);
		m_obj_nbg_banner = AddButton("nbg_banner", "FREE NOISY BOY GOLD", DisplayAchievementScreen);

		// The list is rebuilt on each Awake, so a later instance replaces the robots an earlier
		// one read.
		robots = new List<AsyncRobotInfo>();
		TextAsset characterSelectionData = (TextAsset)AssetBundles.LoadResource("AsyncMultiplayer/data/character_selection_data.txt", AssetBundles.abMenuPrefabs);
		// A line is kept only if it does not start with '#' and has at least four comma-separated
		// fields. Only the first field, trimmed, is used, as the robot's name. A blank line splits
		// into one field and is skipped.
		foreach (string line in characterSelectionData.text.Split('\n'))
		{
			string[] attr = line.Split(',');
			if (!line.StartsWith("#") && attr.Length >= 4)
			{
				AsyncRobotInfo robot_info = new AsyncRobotInfo(attr[0].Trim());
				RefreshAPS(robot_info);
				robots.Add(robot_info);
			}
		}
		AsyncGlobals.TotalCharacterAvailable = robots.Count;
	}

	UIButton AddButton(string name, string text, EZValueChangedDelegate pressed)
	{
		// transform.Find looks only at direct children by name. A missing child is created and
		// parented here, so every button exists even without scene data.
		Transform trans = transform.Find(name);
		if (trans == null)
		{
			trans = new GameObject(name).transform;
			trans.parent = transform;
		}
		UIButton button = trans.GetComponent<UIButton>();
		if (button == null)
			button = trans.gameObject.AddComponent<UIButton>();
		button.Text = text;
		button.SetValueChangedDelegate(pressed);
		return button;
	}

	public static AsyncRobotInfo GetRobotInfo(int index)
	{
		return robots[index];
	}

	public static AsyncRobotInfo GetRobotInfo(string robotName)
	{
		// Compares names without regard to case and returns null when no robot matches.
		return robots.Find(r => r.strName.ToLower() == robotName.ToLower());
	}

	public static void RefreshAPS(AsyncRobotInfo robot_info)
	{
		string robotData = AsyncGlobals.GetRobotAPS(robot_info.strName);
		// Everything after the robot data's first comma becomes the APS text, e.g.
		// "ambush,10,20,30" gives "10,20,30". With no comma, IndexOf gives -1 and the whole string
		// is used. With no data at all, the robot keeps its current APS.
		if (robotData != null)
			robot_info.aps = new APS(robotData.Substring(robotData.IndexOf(',') + 1));
	}

	public void PlaySound(eSound sound)
	{
		if (Debug.isDebugBuild)
			Debug.Log("AMC ---- PlaySound " + sound);
	}

	public void SendRegistrationTokenToPlayBlazer()
	{
		PlayblazerManager.GetInstance().RegisterDeviceToken();
	}

	void SettingsButtonPressed(IUIObject obj)
	{
		FindObjectOfType<PlayerHomeScreen>().SettingsButtonsPressed();
	}

	// BACK and QUIT do what the device's back key does on the panel shown
	void BackPressed(IUIObject obj)
	{
		FindObjectOfType<PlayerHomeScreen>().HandleBackKeyPress();
	}

	public void DisplayAchievementScreen(IUIObject obj)
	{
		FindObjectOfType<PlayerHomeScreen>().DisplayAchievementScreen();
	}

	public void DisplaySettingsAdvAndBack()
	{
		m_obj_settings_button.gameObject.SetActive(true);
		m_obj_nbg_banner.gameObject.SetActive(true);
		m_obj_back_button.gameObject.SetActive(true);
	}

	public void HideNBGBanner()
	{
		m_obj_nbg_banner.gameObject.SetActive(false);
	}

	public void HideSettings()
	{
		m_obj_settings_button.gameObject.SetActive(false);
	}

	public void HideSettingsAndNBGBanner()
	{
		HideSettings();
		HideNBGBanner();
	}
}
