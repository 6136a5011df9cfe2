/*
 * Holds the mission table: one Mission for each line of missions.txt that is neither blank nor
 * starts with '#', kept in file order. The nth such line therefore becomes MISSION n, which
 * GetMissionInfo relies on when indexing the list. Reported progress replaces or adds to
 * curProgress, and then the mission checks and saves its level. ClaimReward credits the pending
 * level's reward to the wallet and clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MissionsController
{
	/// <summary>
	/// The list is loaded when the class is first used; ResetAllMissions replaces it.
	/// </summary>
	public static List<Mission> missions = LoadMissions();

	static List<Mission> LoadMissions()
	{
		List<Mission> list = new List<Mission>();
		TextAsset table = (TextAsset)AssetBundles.LoadResource("AsyncMultiplayer/data/missions.txt", AssetBundles.abMenuPrefabs);
		foreach (string line in table.text.Split('\n'))
		{
			if (!line.StartsWith("#") && line.Trim() != string.Empty)
				list.Add(new Mission((MISSION)list.Count, line));
		}
		return list;
	}

	public static Mission GetMissionInfo(MISSION id)
	{
		return missions[(int)id];
	}

	public static void SetMissionProgress(MISSION id, int progress)
	{
		Mission mission = GetMissionInfo(id);
		// A set mission takes the value as it is, e.g. level 7 stays 7; any other mission adds it,
		// e.g. 3 + 2 gives 5.
		mission.curProgress = mission.bSetProgress ? progress : mission.curProgress + progress;
		mission.CheckLevel();
	}

	public static void ClaimReward(MISSION id)
	{
		Mission mission = GetMissionInfo(id);
		if (mission.pendingReward == -1)
			return;

		if (Debug.isDebugBuild) Debug.Log("MissionsController ClaimReward " + id + " " + mission.levelRewards[mission.pendingReward]);
		PlayblazerManager.GetInstance().CreditWalletCurrency(mission.levelRewards[mission.pendingReward]);
		// Clearing the reward before CheckLevel lets the next level be reached at once when
		// progress already meets its target, and the new state gets saved.
		mission.pendingReward = -1;
		mission.CheckLevel();
	}

	public static bool IsMissionCompleted(MISSION id)
	{
		Mission mission = GetMissionInfo(id);
		// The last level reached but not yet claimed does not count as completed.
		return mission.curlevel == LEVEL.LEVEL_3 && mission.pendingReward == -1;
	}

	public static int GetRecentMissionsAccomplished()
	{
		return PlayerPrefs.GetInt("RecentMissionsAccomplished", 0);
	}

	public static void ClearRecentMissionsAccomplished()
	{
		PlayerPrefs.SetInt("RecentMissionsAccomplished", 0);
	}

	public static void ResetAllMissions()
	{
		foreach (Mission mission in missions)
		{
			PlayerPrefs.DeleteKey("mission_" + mission.missionId);
		}
		ClearRecentMissionsAccomplished();
		// With the keys deleted, each mission reloads with the saved defaults -1,0,-1.
		missions = LoadMissions();
	}
}
