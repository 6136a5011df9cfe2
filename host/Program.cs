// The host: does Unity's part for this program. It points the game at the Playblazer server (PLAYBLAZER_URL),
// starts the first scene and reads a person's commands from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		// Each setting comes from the environment variable of that name; when the variable is
		// unset, the value already held by PlayblazerManager stays.
		PlayblazerManager.BASE_URL = Setting("PLAYBLAZER_URL", PlayblazerManager.BASE_URL);
		PlayblazerManager.APP_ID = Setting("APP_ID", PlayblazerManager.APP_ID);
		PlayblazerManager.SECRET_KEY = Setting("SECRET_KEY", PlayblazerManager.SECRET_KEY);
		// Unset Facebook variables leave FB.AccountId and FB.AccountName null.
		FB.AccountId = Setting("FACEBOOK_ID", null);
		FB.AccountName = Setting("FACEBOOK_NAME", null);
		// Without PLAYERPREFS_DIR, each device identifier gets its own prefs folder, named
		// "prefs-" plus the identifier.
		PlayerPrefs.UseFolder(Setting("PLAYERPREFS_DIR", "prefs-" + SystemInfo.deviceUniqueIdentifier));
		// The loader must be registered before the first LoadLevel, since it is what builds
		// WelcomeScreen and HomeScreen.
		Scenes.Register();
		Application.LoadLevel("WelcomeScreen");
		Settle(10);
		Console.WriteLine("scene: " + Application.loadedLevelName);
		string line;
		while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// The line splits into at most two parts, the command and the rest of the line as its
			// argument, so "tap a b" passes "a b" whole.
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			// The snapshot is taken before the command runs: show prints it, and the diff after
			// the command compares against it.
			List<string> before = Screen();
			switch (words[0])
			{
				case "": continue;
				case "show": Console.WriteLine(string.Join("\n", before)); continue;
				case "tap": Console.WriteLine(Tap(words.Length > 1 ? words[1] : "")); break;
				// Seconds fails only on an argument that does not parse, and then the help line is
				// printed instead.
				case "wait": if (!Seconds(words, out float wait)) goto default; EngineLoop.Run(wait); break;
				case "back": EngineLoop.PressKey(KeyCode.Escape); break;
				case "pause": EngineLoop.SetApplicationPause(true); break;
				case "resume": EngineLoop.SetApplicationPause(false); break;
				case "fight": if (!Seconds(words, out float score)) goto default; Fight(score); break;
				// Like show and help, quit goes straight to the next pass of the loop without the
				// settle and diff; the loop condition then decides whether to stop.
				case "quit": Application.Quit(); continue;
				default: Console.WriteLine("commands: tap NAME|PATH, show, wait SECONDS, back, pause, resume, fight SECONDS, quit"); continue;
			}
			// Commands that break out of the switch get one second plus network settling. The
			// screen lines that vanished are then printed with "-" and the new ones with "+".
			Settle(1);
			List<string> after = Screen();
			// Except is a set difference: lines in both snapshots are not printed, and a line
			// shown twice appears at most once.
			foreach (string l in before.Except(after)) Console.WriteLine("- " + l);
			foreach (string l in after.Except(before)) Console.WriteLine("+ " + l);
		}
	}

	static string Setting(string name, string fallback) { return Environment.GetEnvironmentVariable(name) ?? fallback; }
	/// <summary>
	/// seconds starts at 1, so no argument means one second; "2.5" gives 2.5 under the invariant
	/// culture, whatever the system locale.
	/// </summary>
	static bool Seconds(string[] words, out float seconds) { seconds = 1f; return words.Length < 2 || float.TryParse(words[1], CultureInfo.InvariantCulture, out seconds); }

	/// <summary>Runs the loop for at least that much game time, then until no reply has been awaited for half a second.</summary>
	public static void Settle(float seconds)
	{
		EngineLoop.Run(seconds);
		// Each round waits up to 10 seconds for the network to go idle, then runs half a second
		// more, and a reply started in that half second sends it round again. It stops after 20
		// rounds or when RunUntil returns false.
		for (int i = 0; i < 20 && EngineLoop.RunUntil(() => !EngineLoop.NetworkBusy, 10f); i++)
		{
			EngineLoop.Run(0.5f);
			if (!EngineLoop.NetworkBusy) break;
		}
	}

	/// <summary>The fight arena's part: hands the fight back to the home screen as the arena would.</summary>
	public static void Fight(float seconds)
	{
		// The fight's length in seconds serves as the challenge score, and VALID rather than
		// INVALID lets that score be sent.
		AsyncGlobals.challengeScore = seconds;
		AsyncGlobals.challengeArena = Globals.arena;
		AsyncGlobals.fightStatus = FIGHT_STATUS.VALID;
		AsyncGlobals.bBackFromFight = true;
		Application.LoadLevel("HomeScreen");
	}

	/// <summary>Active, not pushed back out of sight, and not in a popup whose popup_bg is off.</summary>
	static bool Visible(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			// Checked on t and on each ancestor: an inactive object, or a local z of -10 or less,
			// hides it.
			if (!t.gameObject.activeInHierarchy || t.localPosition.z <= -10f) return false;
			// At a root only: a first child named popup_bg that is itself inactive hides
			// everything under that root.
			if (t.parent == null && t.childCount > 0 && t.GetChild(0).name == "popup_bg" && !t.GetChild(0).gameObject.activeSelf) return false;
		}
		return true;
	}
	/// <summary>
	/// Names run from the root down, e.g. AsyncMultiplayer/PlayerHomeScreen/home_panel.
	/// </summary>
	static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

	/// <summary>What the screen shows: the loaded scene, the active panels, and the visible texts.</summary>
	public static List<string> Screen()
	{
		List<string> lines = new List<string> { "scene " + Application.loadedLevelName };
		// A scene asked for that is not the loaded one was not built by the scene loader; for a
		// name ending in Loading, the level meant to follow is shown too.
		string asked = EngineLoop.ScenesAsked.LastOrDefault();
		if (asked != null && asked != Application.loadedLevelName)
			lines.Add("scene asked for, not part of this program: " + asked + (asked.EndsWith("Loading") ? " (next level " + Globals.nextLevelToLoad + ")" : ""));
		foreach (GameObject go in EngineLoop.Objects().Where(g => Visible(g.transform)))
		{
			// Panel lines name direct children of the object holding PlayerHomeScreen whose name
			// ends in _panel, plus byor_gallery_purchase.
			if (go.transform.parent != null && go.transform.parent.GetComponents<PlayerHomeScreen>().Length > 0 && (go.name.EndsWith("_panel") || go.name == "byor_gallery_purchase"))
				lines.Add("panel " + go.name);
			AutoSpriteControlBase control = go.GetComponents<AutoSpriteControlBase>().FirstOrDefault();
			SpriteText label = go.GetComponents<SpriteText>().FirstOrDefault();
			// A control wins over a label on the same object; a progress bar shows its value with
			// at most two decimals, e.g. 0.333 as 0.33.
			if (control is UIProgressBar bar)
				lines.Add(Path(go.transform) + ": " + bar.Value.ToString("0.##") + " " + bar.Text);
			else if (control is UIRadioBtn radio)
				lines.Add(Path(go.transform) + ": [" + control.Text + "] " + (radio.Value ? "on" : "off"));
			else if (control != null)
				lines.Add(Path(go.transform) + ": [" + control.Text + "]");
			else if (label != null && !string.IsNullOrEmpty(label.Text))
				lines.Add(Path(go.transform) + ": " + label.Text);
		}
		return lines;
	}

	public static string Tap(string path)
	{
		// The last part names the object and the others must match its ancestors going upward, so
		// a tail of the full path such as ok_button/ok_button_text is enough.
		string[] parts = path.Split('/');
		foreach (GameObject go in EngineLoop.Objects().Where(g => g.name == parts[parts.Length - 1] && Visible(g.transform)))
		{
			Transform t = go.transform;
			bool match = true;
			for (int i = parts.Length - 2; i >= 0 && match; i--) { t = t.parent; match = t != null && t.name == parts[i]; }
			// The control may sit on the object or on any descendant, and the first one found is
			// used; the first visible match with an enabled control wins.
			AutoSpriteControlBase control = go.GetComponentsInChildren<AutoSpriteControlBase>().FirstOrDefault();
			// The path is taken before Tap runs, so the reply names the object as it stood when
			// tapped.
			if (match && control != null && control.controlIsEnabled) { string tapped = "tapped " + Path(go.transform); control.Tap(); return tapped; }
		}
		return "no visible enabled control " + path;
	}
}
