using System;
using System.Linq;

// The game's robots and the string that describes a robot, fields split by '|':
// [0] parts: a robots[] index per body part, joined by '_'  [1] the robot's own index  [2] APS "armor,power,speed"
// [3] name  [4] "1" for a built (custom) robot, else "0"  [5] colours
public class OpponentAvtarController
{
	public enum replacableBodyParts
	{
		HEAD,
		TORSO,
		LEFT_ARM,
		RIGHT_ARM,
		LEFT_LEG,
		RIGHT_LEG
	}

	public static string[] robots = {"Ambush","Aquabot","Bluebot","Blacktop","Atom","Metro","Sixshooter","Noisyboy","Midas","Blackjack","Twincities","Zeus","Newnoisyboy","Newatom","Gridlock","Axelrod","Dangerzone","Albino","Abandon","Junkyard01","Junkyard02","Gambit","Nitro"};

	public static string DefaultColorData = "0_0_0_0_0_0";

	// the name AsyncGlobals keeps a robot's APS under
	static string RobotKey(string robot)
	{
		robot = robot.ToLower();
		if (robot.Contains("blackjack"))
			return "blacjac";
		if (robot.Contains("junkyard"))
			return robot.Replace('0', '_');
		return robot;
	}

	public static int GetRobotIndex(string robot)
	{
		for (int i = 0; i < robots.Length; i++)
		{
			if (RobotKey(robots[i]) == RobotKey(robot))
				return i;
		}
		return -1;
	}

	public static bool IsCustomRobot(string robot)
	{
		return GetRobotIndex(robot) < 0;
	}

	public static string GetEncodedAPSData(int robotIndex)
	{
		string[] aps = AsyncGlobals.GetRobotAPS(RobotKey(robots[robotIndex])).Split(',');
		return aps[1] + "," + aps[2] + "," + aps[3];
	}

	public static int[] GetDecodedAPSData(string apsData)
	{
		return Array.ConvertAll(apsData.Trim().Split(','), Convert.ToInt32);
	}

	// one of the game's robots, with its APS as AsyncGlobals holds it
	public static string GetStringEncodedRobotCustomization(string robot)
	{
		int index = GetRobotIndex(robot);
		return string.Join("|", string.Join("_", Enumerable.Repeat(index, 6)), "" + index, GetEncodedAPSData(index), robot, "0", DefaultColorData);
	}

	// a built robot
	public static string GetStringEncodedRobotCustomization(string parts, string robotIndex, string aps, string name, string color)
	{
		return string.Join("|", parts, robotIndex, aps, name, "1", color);
	}

	public static string GetDefaultStringEncodedRobotCustomization(string robot)
	{
		return GetStringEncodedRobotCustomization(robot);
	}

	public static string[] GetStringDecodedRobotCustomization(string robotData)
	{
		return robotData.Split('|');
	}

	public static string UpdateAPSInRobotData(string robotData, string aps)
	{
		string[] fields = GetStringDecodedRobotCustomization(robotData);
		fields[2] = aps;
		return string.Join("|", fields);
	}

	// the name of the robot's row in the robot list: its name, or "robot_<index>" for a built one
	public static string GetRobotName(string robotData, int index)
	{
		string[] fields = GetStringDecodedRobotCustomization(robotData);
		return fields[4] == "1" ? "robot_" + index : fields[3];
	}
}
