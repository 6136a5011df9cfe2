using UnityEngine;

// Noisy Boy Gold's six body parts, one bit each (2 = right leg ... 64 = head), unlocked by respect points
public static class AchievementsController
{
	public static int BodyPartsUnlocked = 0;

	private static int[] partRespectPoints = { 100, 300, 600, 1000, 1500, 2500 };

	public static int CheckIsNewBodyPartUnlocked(float rp)
	{
		int parts = 0;
		for (int i = 0; i < partRespectPoints.Length; i++)
		{
			if (rp >= partRespectPoints[i])
				parts |= 2 << i;
		}
		return parts;
	}

	public static int GetLatestBodyPartUnlocked(float rp)
	{
		int part = 0;
		for (int i = 0; i < partRespectPoints.Length; i++)
		{
			if (rp >= partRespectPoints[i])
				part = 2 << i;
		}
		return part;
	}

	public static bool CheckAllPartsUnlocked()
	{
		return BodyPartsUnlocked == 126;
	}

	// the achievement panel's 3D robot is not rendered here
	public static void CreateRobot3D()
	{
		if (Debug.isDebugBuild) Debug.Log("AchievementsController CreateRobot3D parts " + BodyPartsUnlocked);
	}

	public static void DestroyRobot3D()
	{
		if (Debug.isDebugBuild) Debug.Log("AchievementsController DestroyRobot3D");
	}
}
