using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Starts the program as the host does, against a server stand-in started in-process.</summary>
public static class TestGame
{
	/// <summary>A fresh server; the game is pointed at it.</summary>
	public static PlayblazerServer.Server NewServer()
	{
		PlayblazerServer.Server server = new PlayblazerServer.Server();
		// Start returns the address the game must call.
		PlayblazerManager.BASE_URL = server.Start();
		return server;
	}

	/// <summary>Starts the program on this device (its own PlayerPrefs) and waits until the home screen has settled.</summary>
	public static PlayerHomeScreen Start(string deviceId)
	{
		EngineLoop.Reset();
		// The folder follows the device id, so starting again with the same id reuses what that
		// device saved.
		PlayerPrefs.UseFolder(Path.Combine(Path.GetTempPath(), "robotboxing-tests", deviceId));
		SystemInfo.deviceUniqueIdentifier = deviceId;
		// These statics outlive a scene, so each start resets them to the home panels.
		PlayerHomeScreen.m_strCurrentPanel = "player_character_panel,home_panel,current_status_right_panel";
		PlayerHomeScreen.m_curr_loading_type = "NONE";
		Scenes.Register();
		Application.LoadLevel("WelcomeScreen");
		// Fails if the scenes never get from WelcomeScreen to HomeScreen.
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "HomeScreen"));
		Program.Settle(2);
		return UnityEngine.Object.FindObjectOfType<PlayerHomeScreen>();
	}

	/// <summary>Taps a visible control by name or path, then lets the game settle.</summary>
	public static void Tap(string path)
	{
		// Program.Tap answers with text starting "tapped" only when a control was hit.
		Assert.StartsWith("tapped", Program.Tap(path));
		Program.Settle(1);
	}

	/// <summary>What the screen shows, one line a text.</summary>
	public static string Shown() { return string.Join("\n", Program.Screen()); }

	/// <summary>Sends one request as the logged-in user and waits for its reply (a success or a failure).</summary>
	public static object Request(PlayblazerRequest type, Hashtable data)
	{
		object reply = null;
		// Success and failure both store the reply, so the wait ends on either.
		new PB_Request(type, data, r => reply = r, r => reply = r);
		Assert.True(EngineLoop.RunUntil(() => reply != null), "no reply in time");
		return reply;
	}
}
