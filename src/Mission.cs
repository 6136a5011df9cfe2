using System;
using UnityEngine;

// MISSION and Mission share this file: two file names differing only in case clash in MSBuild
public enum MISSION
{
	/// <summary>
	/// The order must match the order of the data lines in missions.txt, because MissionsController
	/// gives each line the id of its position.
	/// </summary>
	BOOSTER,
	CHALLENGER,
	COLLECTOR,
	DEALER,
	ENDURANCE,
	RAISER,
	SANTA,
	SHOWBOAT,
	VIGOR
}

// one line of the mission table (AsyncMultiplayer/data/missions.txt) and its progress, kept in PlayerPrefs
public class Mission
{
	public static event Action<MISSION> missionAccomplished;

	public MISSION missionId;
	public string name;
	public bool bSetProgress;			// progress is the current value (level, respect points), not a count
	/// <summary>
	/// Index 0 to 2 holds the target and the reward of each level.
	/// </summary>
	public int[] levelTargets = new int[3];
	public int[] levelRewards = new int[3];
	public LEVEL curlevel;
	public int curProgress;
	public int pendingReward;			// level whose reward is not claimed yet, -1 if none

	/// <summary>
	/// Line format: name, "set" or another word, three targets, three rewards. The saved state is
	/// "level,progress,pending", and "-1,0,-1" means no level reached, nothing counted and no
	/// reward waiting.
	/// </summary>
	public Mission(MISSION id, string line)
	{
		string[] values = line.Trim().Split(',');
		missionId = id;
		name = values[0];
		bSetProgress = values[1] == "set";
		for (int i = 0; i < 3; i++)
		{
			levelTargets[i] = Convert.ToInt32(values[2 + i]);
			levelRewards[i] = Convert.ToInt32(values[5 + i]);
		}

		// Keyed by the enum name, so renaming a MISSION member orphans its saved progress.
		string[] saved = PlayerPrefs.GetString("mission_" + id, "-1,0,-1").Split(',');
		curlevel = (LEVEL)Convert.ToInt32(saved[0]);
		curProgress = Convert.ToInt32(saved[1]);
		pendingReward = Convert.ToInt32(saved[2]);
	}

	// reaching the next level's target leaves its reward pending and announces it
	public void CheckLevel()
	{
		// At most one level per call, and none while a reward is unclaimed. Example: targets 5,
		// 10, 20, level -1, progress 12: the level becomes 0 with reward 0 pending; level 1 waits
		// until that reward is claimed.
		bool reached = pendingReward == -1 && curlevel < LEVEL.LEVEL_3 && curProgress >= levelTargets[(int)curlevel + 1];
		if (reached)
		{
			curlevel++;
			// The pending value is the level reached, used as the index into levelRewards.
			pendingReward = (int)curlevel;
			PlayerPrefs.SetInt("RecentMissionsAccomplished", MissionsController.GetRecentMissionsAccomplished() + 1);
		}
		// Saved on every call, even when nothing changed.
		PlayerPrefs.SetString("mission_" + missionId, (int)curlevel + "," + curProgress + "," + pendingReward);

		// Raised after saving, so handlers read the stored state.
		if (reached && missionAccomplished != null)
			missionAccomplished(missionId);
	}
}
