// the robot builder's (BYOR) helper: a built robot is stored (PlayerPrefs "BYORrobot<i>") in the same form as any robot
public class customizeUtility
{
	public static string[] GetStringDecodedRobotCustomization(string robotData)
	{
		return OpponentAvtarController.GetStringDecodedRobotCustomization(robotData);
	}
}
