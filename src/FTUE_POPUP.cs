/*
 * Manages tutorial bubbles under one persistent root object, kept in a dictionary by event.
 * ShowFTUE creates a bubble the first time an event is shown and reactivates it later, unless
 * PlayerPrefs already marks the event as over. A tap parses the bubble's object name back to its
 * event, marks the event over, destroys the bubble and raises ftueEventCompleted. The visibility
 * helpers only toggle bubbles that currently exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The tutorial bubbles: each shown event is a bubble (a button with its text) under "ftue_popup"; a tap on it closes it
// for good. Which events are over is kept in PlayerPrefs under the event's name.
public static class FTUE_POPUP
{
	public enum FTUE_POPUP_EVENTS
	{
		FTUE_NARRATOR_WELCOME,
		FTUE_HS_QUICK_FIGHT,
		FTUE_HS_POWERCORES,
		FTUE_HS_REFRESH_POWERCORES,
		FTUE_HS_SELECT_ROBOT,
		FTUE_HS_CREATE_CHALLENGE,
		FTUE_HS_CHALLENGE_SENT,
		FTUE_HS_GO_BACK,
		FTUE_NARRATOR_ROBOT_SELECTED,
		FTUE_NARRATOR_CREATE_CHALLENGE,
		FTUE_CS_CREATE_RANDOM_CHALLENGE,
		FTUE_CS_SEND_CHALLENGE,
		FTUE_NARRATOR_FIGHT_TIP,
		FTUE_NARRATOR_ACCEPT_CHALLENGE,
		FTUE_VS_FIGHT,
		FTUE_VS_EQUIP_BOOST,
		FTUE_VS_UPGRADE_ROBOT,
		FTUE_NARRATOR_EQUIP_BOOST,
		FTUE_NARRATOR_UPGRADE_ROBOT,
		FTUE_US_ROBOT_ARMOR_UPGRADE,
		FTUE_US_ROBOT_UPGRADE_LIMIT,
		FTUE_NARRATOR_CHALLENGE_WIN,
		FTUE_NARRATOR_CHALLENGE_LOST,
		FTUE_RS_COINS_COLLECTED,
		FTUE_RS_RP_COLLECTED,
		FTUE_RS_CURRENT_PROGRESS,
		FTUE_NARRATOR_FREE_SPARRING,
		FTUE_NARRATOR_LEADERBOARD
	}

	// an event belongs to the group its name starts with
	public enum FTUE_POPUP_GROUPS
	{
		FTUE_HS,
		FTUE_CS,
		FTUE_BS,
		FTUE_VS,
		FTUE_ES,
		FTUE_US
	}

	public static event Action<FTUE_POPUP_EVENTS> ftueEventCompleted;

	private static GameObject root = null;
	private static Dictionary<FTUE_POPUP_EVENTS, GameObject> bubbles = new Dictionary<FTUE_POPUP_EVENTS, GameObject>();

	private static Dictionary<FTUE_POPUP_EVENTS, GameObject> Bubbles()
	{
		// When the root is missing, on first use or after it was destroyed, the dictionary is
		// cleared too, because its bubbles were children of the old root.
		if (root == null)
		{
			root = new GameObject("ftue_popup");
			UnityEngine.Object.DontDestroyOnLoad(root);
			bubbles.Clear();
		}
		return bubbles;
	}

	public static void SetupFTUE()
	{
		Bubbles();
	}

	public static void ShowFTUE(FTUE_POPUP_EVENTS ftue_event)
	{
		if (IsOver(ftue_event))
			return;

		if (!Bubbles().ContainsKey(ftue_event))
		{
			GameObject bubble = new GameObject(ftue_event.ToString());
			bubble.transform.parent = root.transform;
			UIButton button = bubble.AddComponent<UIButton>();
			// The label drops the first five characters and turns underscores into spaces, e.g.
			// FTUE_HS_GO_BACK becomes "HS GO BACK".
			button.Text = ftue_event.ToString().Substring(5).Replace('_', ' ');
			button.SetValueChangedDelegate(BubblePressed);
			bubbles.Add(ftue_event, bubble);
		}
		bubbles[ftue_event].SetActive(true);
	}

	public static void CloseFTUE(FTUE_POPUP_EVENTS ftue_event, bool bIsOver = false)
	{
		// Only a close with bIsOver records the event as over. A plain close just removes the
		// bubble, so the next ShowFTUE creates it again.
		if (bIsOver)
			PlayerPrefs.SetInt(ftue_event.ToString(), 1);

		if (Bubbles().ContainsKey(ftue_event))
		{
			bubbles[ftue_event].SetActive(false);
			UnityEngine.Object.Destroy(bubbles[ftue_event]);
			bubbles.Remove(ftue_event);
		}
	}

	public static bool IsOver(FTUE_POPUP_EVENTS ftue_event)
	{
		return PlayerPrefs.GetInt(ftue_event.ToString(), 0) == 1;
	}

	public static bool IsFTUENarratorOn()
	{
		foreach (KeyValuePair<FTUE_POPUP_EVENTS, GameObject> bubble in Bubbles())
		{
			if (bubble.Key.ToString().StartsWith("FTUE_NARRATOR") && bubble.Value.activeSelf)
				return true;
		}
		return false;
	}

	public static void SetAllEventsVisible(bool visible)
	{
		foreach (GameObject bubble in Bubbles().Values)
			bubble.SetActive(visible);
	}

	public static void SetEventVisible(FTUE_POPUP_EVENTS ftue_event, bool visible)
	{
		if (Bubbles().ContainsKey(ftue_event))
			bubbles[ftue_event].SetActive(visible);
	}

	public static void SetGroupVisible(FTUE_POPUP_GROUPS group, bool visible)
	{
		foreach (KeyValuePair<FTUE_POPUP_EVENTS, GameObject> bubble in Bubbles())
		{
			// Matches the group name plus an underscore, e.g. FTUE_HS matches FTUE_HS_QUICK_FIGHT.
			// The FTUE_NARRATOR events fall in no group.
			if (bubble.Key.ToString().StartsWith(group + "_"))
				bubble.Value.SetActive(visible);
		}
	}

	private static void BubblePressed(IUIObject obj)
	{
		// This parse works because ShowFTUE names each bubble's object after its event's ToString.
		FTUE_POPUP_EVENTS ftue_event = (FTUE_POPUP_EVENTS)Enum.Parse(typeof(FTUE_POPUP_EVENTS), obj.name);
		CloseFTUE(ftue_event, true);

		if (ftueEventCompleted != null)
			ftueEventCompleted(ftue_event);
	}
}
