/*
 * Static state shared between scenes: where to go next, the player's settings, and the robots and
 * stats of the fight the arena is to play. It also keeps a table of localised texts.
 * GetLocalizedText reads AsyncMultiplayer/data/localized_texts.txt on its first call and keeps
 * each key=text line. ChangeSpriteTextObject then looks up the text of each SpriteText under an
 * object as a key and puts the found text in its place.
 */
using UnityEngine;
using System.Collections;

public class Globals
{
	// scenes
	public static string nextLevelToLoad = null;
	public static string prevLevelLoaded = null;
	public static string arena = null;
	public static bool isBackFromStoreScene = false;
	public static bool isBackFromByorScene = false;
	public static eStoreTab gStoreTabSelected = eStoreTab.BANK;

	// settings
	public static float gMusicVol = 0.75f;
	public static float gSFXVol = 0.75f;
	public static string gBlockAssist = null;
	public static bool isHDDevice = false;

	// the fight the arena is to play
	public static eGameMode gGameMode = eGameMode.AsyncMultiplayer;
	public static string difficultyLevel = null;
	public static int currentBattleNumber = 0;
	public static int nextBattleNumber = 0;
	public static string userRobot = null;
	public static int userRobotIndex = 0;
	public static float userArmour = 0.0f;
	public static float userPower = 0.0f;
	public static float userSpeed = 0.0f;
	public static float userAttackFactor = 0.0f;
	public static float userDefendFactor = 0.0f;
	public static string opponentRobot = null;
	public static float opponentArmour = 0.0f;
	public static float opponentPower = 0.0f;
	public static float opponentSpeed = 0.0f;
	public static float opponentAttackFactor = 0.0f;
	public static float opponentDefendFactor = 0.0f;

	// key=text a line
	private static Hashtable localizedTexts = null;

	public static string GetLocalizedText(string key)
	{
		// The table is built on the first call, and later calls read the kept table.
		if (localizedTexts == null)
		{
			localizedTexts = new Hashtable();
			TextAsset texts = (TextAsset)AssetBundles.LoadResource("AsyncMultiplayer/data/localized_texts.txt", AssetBundles.abMenuPrefabs);
			foreach (string line in texts.text.Split('\n'))
			{
				// Each line splits at its first '=', so a text may itself hold '='. Lines with no
				// '=' or starting with one are skipped, a repeated key keeps its last text, and
				// only the text is trimmed.
				int at = line.IndexOf('=');
				if (at > 0)
					localizedTexts[line.Substring(0, at)] = line.Substring(at + 1).Trim();
			}
		}
		// An unknown key gives null.
		return (string)localizedTexts[key];
	}

	// puts the localised text into each SpriteText under obj whose text is a key of the texts
	public static void ChangeSpriteTextObject(GameObject obj)
	{
		// The true argument includes SpriteTexts on inactive objects.
		foreach (SpriteText spriteText in obj.GetComponentsInChildren<SpriteText>(true))
		{
			// No stored key is empty, so a null text finds nothing and stays null.
			string text = GetLocalizedText(spriteText.Text ?? "");
			if (text != null)
				spriteText.Text = text;
		}
	}
}
