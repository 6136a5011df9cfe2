/*
 * Defines robot stat and progression data. APS holds armor, power and speed plus a pool of unspent
 * potential, capped at MAX_APS in total and MAX_APS_INDIVIDUAL per stat, and converts to and from
 * a comma-separated string. AsyncLvelData maps levels to XP thresholds read from a text asset.
 * AsyncRobotInfo pairs a robot name with its APS, maps names to InAppRobots ids for unlock checks,
 * and builds the encoded robot string through OpponentAvtarController. Upgrades spend potential
 * and record the change through AsyncGlobals.AddBuff with a negated amount.
 */
using UnityEngine;
using System.Collections;
using System;

public class APS {
	
	public static int MAX_APS_INDIVIDUAL = 30;
	/// <summary>
	/// With 30 per stat, the combined cap is 90.
	/// </summary>
	public static int MAX_APS = 3*MAX_APS_INDIVIDUAL;
	public int armor;
	public int power;
	public int speed;
	public int potential;
	
	public enum PARAMS {
		ARMOR		= 1,
		POWER 		= 2,
		SPEED 		= 3,
	};
	
	public APS() { 
		armor = power = speed = 0;
		potential = 0;
	}
	/// <summary>
	/// Potential is trimmed so that the stats plus potential do not exceed MAX_APS. For example,
	/// 30, 30, 25 with potential 10 gives a total of 85, so potential becomes 5. A stat total
	/// already above 90 makes potential negative.
	/// </summary>
	public APS(int _armor, int _power, int _speed, int _potential = 0) { 
		armor = _armor;
		power = _power;
		speed = _speed;
		potential = _potential;
		
		int total = armor + power + speed;
		int range = total + potential;
		if(range > MAX_APS) {			
			potential = MAX_APS - total;
		}
	}
    /// <summary>
    /// Parses armor,power,speed[,potential], for example "10,12,8,5". A missing fourth token leaves
    /// potential at 0, and fewer than three tokens or non-numeric text throws. The same potential
    /// trim as the numeric constructor follows.
    /// </summary>
    public APS(string _APS) {    	
    	string[] tokens = _APS.Split(new char[]{','});
    	armor = System.Convert.ToInt32(tokens[0]);
    	power = System.Convert.ToInt32(tokens[1]);
    	speed = System.Convert.ToInt32(tokens[2]);
    	if(tokens.Length > 3)
    		potential = System.Convert.ToInt32(tokens[3]);
    	
    	int total = armor + power + speed;
		int range = total + potential;
		
		if(range > MAX_APS) {			
			potential = MAX_APS - total;
		}
    }

	public override string ToString() {
		return string.Format("armor {0} power {1} speed {2} potential {3}", armor, power, speed, potential);
	}
	
	public string GetEncodeAPS() {
		return string.Format("{0},{1},{2},{3}", armor, power, speed, potential);
	}
	
	/// <summary>
	/// Unlike the constructors, decoding does not trim potential against MAX_APS, and a missing
	/// fourth token keeps the current potential.
	/// </summary>
	public void DecodeAPS(string encodedData) {
		
		string[] tokens = encodedData.Split(new char[]{','});
    	armor = System.Convert.ToInt32(tokens[0]);
    	power = System.Convert.ToInt32(tokens[1]);
    	speed = System.Convert.ToInt32(tokens[2]);
    	if(tokens.Length > 3)
    		potential = System.Convert.ToInt32(tokens[3]);
	}
	
	public int GetRobotRating() {
		return (armor + power + speed);
	}
	
	/// <summary>
	/// True when potential covers the amount and the stats would stay within MAX_APS. The per-stat
	/// cap is not checked here; CanUpgrade(PARAMS, int) checks it.
	/// </summary>
	public bool CanUpgradeBy(int amount) {
		int total = armor + power + speed;
		int range = total + amount;
		return (potential > 0 && amount <= potential && !(range > MAX_APS));
	}
	
	
	public bool CanUpgrade() {
		return (potential > 0);
	}
	
	/// <summary>
	/// Upgrade room for one stat is the smaller of unspent potential and the stat's shortfall from
	/// 30; for example, armor 27 with potential 10 gives 3. An unknown param leaves the shortfall
	/// at 0.
	/// </summary>
	public int GetAvailableUpgrade(PARAMS param) {
		if (potential > 0) {
			int remain = 0;
			switch(param) {
				case PARAMS.ARMOR:
					remain = MAX_APS_INDIVIDUAL - armor;
					break;
				case PARAMS.POWER:
					remain = MAX_APS_INDIVIDUAL - power;
					break;
				case PARAMS.SPEED:
					remain = MAX_APS_INDIVIDUAL - speed;
					break;
			}
			return (Math.Min (potential, remain));
		}
		return 0;
	}
	
	
	public bool CanUpgrade(PARAMS param, int amount) {
		if (potential > 0) {
			int remain = 0;
			switch(param) {
				case PARAMS.ARMOR:
					remain = MAX_APS_INDIVIDUAL - armor;
					break;
				case PARAMS.POWER:
					remain = MAX_APS_INDIVIDUAL - power;
					break;
				case PARAMS.SPEED:
					remain = MAX_APS_INDIVIDUAL - speed;
					break;
			}
			int usable = Math.Min (potential, remain);
			return (usable > 0 && amount <= usable);
		}
		return false;
	}
	
	/// <summary>
	/// Applies only when potential covers the amount and both the total and per-stat caps hold;
	/// otherwise nothing changes and no buff is recorded. For example, power 25 with potential 8
	/// and amount 5 gives power 30 and potential 3.
	/// </summary>
	public void Upgrade(PARAMS param, int amount) {
		int total = armor + power + speed;
		int range = total + amount;
		if (potential > 0 && amount <= potential && !(range > MAX_APS))  {
			switch(param) {
				case PARAMS.ARMOR:
					if (!(armor + amount > MAX_APS_INDIVIDUAL)) {
						armor += amount;
						potential -= amount;
						AsyncGlobals.AddBuff(param, -1*amount);
					}					
					break;
				case PARAMS.POWER:
					if (!(power + amount > MAX_APS_INDIVIDUAL)) {
						power += amount;
						potential -= amount;
						AsyncGlobals.AddBuff(param, -1*amount);
					}
					break;
				case PARAMS.SPEED:
					if (!(speed + amount > MAX_APS_INDIVIDUAL)) {
						speed += amount;
						potential -= amount;
						AsyncGlobals.AddBuff(param, -1*amount);
					}					
					break;
			}
		}
	}
}

public class AsyncLvelData {
	public const int LEVEL_MAX = 25;
    // Hash containing the level data
    private Hashtable LevelData;

    public AsyncLvelData() {
    }
    /// <summary>
    /// Each non-blank line that does not start with # must read level,xp, and a later line for the
    /// same level overwrites an earlier one. Malformed numbers throw. Until this has run, LevelData
    /// is null, so the lookups below return false and LEVEL_MAX.
    /// </summary>
    private void ReadLevelData() {
                   
        TextAsset txtData = (TextAsset)AssetBundles.LoadResource("AsyncMultiplayer/data/character_level_progression_data.txt", AssetBundles.abMenuPrefabs);
        string[] textArray = txtData.text.Split('\n');
        
        if (LevelData == null)
            LevelData = new Hashtable();

        foreach (string text in textArray)
        {
            if (!text.StartsWith("#") && text.Trim() != string.Empty)
            {
                string[] tokens = text.Split(',');
                LevelData[int.Parse(tokens[0])] = int.Parse(tokens[1]);
            }
        }
    }

	//	Checks to see if the requested level has been reached with the given XP.
	public bool HasReachedLevel(int _xp, int _level) {
		if (LevelData != null && LevelData.ContainsKey(_level)) {
			if (_xp >= (int)LevelData[_level]) {
				return true;
			}
		}
		return false;		
	}
	
	//	Gets the level for the given XP
	public int GetLevel(int _xp) {
		// Returns the first level whose threshold is at least the XP. With thresholds 1:0, 2:100
		// and 3:250, XP 100 gives level 2 and XP 150 gives level 3. XP above every threshold, or
		// missing data, gives LEVEL_MAX.
		for (int level = 1; level <= LEVEL_MAX; level++)
			if (LevelData != null && LevelData.ContainsKey(level)) {				
				if (_xp <= (int)LevelData[level]) {
					return level;
				}
			}
		return LEVEL_MAX;
	}
}


public class AsyncRobotInfo {
    public string strName;
    public APS aps;
	public bool   bPurchased;
	public bool isCustomizedRobot;
    public int CustomizedRobotIndex = -1;
	public string RobotData = string.Empty;

    public AsyncRobotInfo(string _name, string _aps) {
        strName = _name;

        aps = new APS(_aps.Trim());
		bPurchased = false;
		isCustomizedRobot = false;
    }
	public AsyncRobotInfo(string _name, int _armor, int _power, int _speed, int _potential = 0) {
        strName = _name;

        aps = new APS(_armor, _power, _speed, _potential);
		bPurchased = false;
		isCustomizedRobot = false;
    }
    public AsyncRobotInfo(string _name) {
        strName = _name;

        aps = new APS();
		bPurchased = false;
		isCustomizedRobot = false;
    }
	
	/// <summary>
	/// Customized robots count as owned, and stock robots are checked by their InAppRobots id. The
	/// argument is examined rather than this instance, and the result is returned without being
	/// stored in the bPurchased field.
	/// </summary>
	public bool GetRobotStatus(AsyncRobotInfo ri)
	{
		bool bPurchased = false;
		
		if (ri.isCustomizedRobot) {
			bPurchased = true;
		}
		else {				
			InAppRobots id = GetRobotId(ri.strName);
			bPurchased = InAppEventListener.IsRobotUnlocked (id);
		}
		return bPurchased;
	}

	/// <summary>
	/// Names are compared in lower case against exact strings, and an unknown name gives
	/// InAppRobots.NONE.
	/// </summary>
	public static InAppRobots GetRobotId(string robotName) {
		robotName = robotName.ToLower();
		if (robotName == "ambush")
		{
			return InAppRobots.AMBUSH;	
		}
		else if (robotName == "aquabot")
		{
			return InAppRobots.AQUABOT;	
		}
		else if (robotName == "bluebot")
		{
			return InAppRobots.BLUEBOT;	
		}
		else if (robotName == "blacktop")
		{
			return InAppRobots.BLACKTOP;	
		}
		else if (robotName == "atom")
		{
			return InAppRobots.ATOM;	
		}
		else if (robotName == "metro")
		{
			return InAppRobots.METRO;	
		}
		else if (robotName == "sixshooter")
		{
			return InAppRobots.SIXSHOOTER;	
		}
		else if (robotName == "noisyboy")
		{
			return InAppRobots.NOISYBOY;	
		}
		else if (robotName == "midas")
		{
			return InAppRobots.MIDAS;	
		}
		else if (robotName == "blacjac")
		{
			return InAppRobots.BLACJAC;	
		}
		else if (robotName == "twincities")
		{
			return InAppRobots.TWINCITIES;	
		}
		else if (robotName == "zeus")
		{
			return InAppRobots.ZEUS;	
		}
		else if (robotName == "newnoisyboy")
		{
			return InAppRobots.NEWNOISYBOY;	
		}
		else if (robotName == "newatom")
		{
			return InAppRobots.NEWATOM;	
		}
		else if (robotName == "gridlock")
		{
			return InAppRobots.GRIDLOCK;	
		}
		else if (robotName == "axelrod")
		{
			return InAppRobots.AXELROD;	
		}
		else if (robotName == "dangerzone")
		{
			return InAppRobots.DANGERZONE;	
		}
		else if (robotName == "albino")
		{
			return InAppRobots.ALBINO;	
		}
		else if (robotName == "abandon")
		{
			return InAppRobots.ABANDON;	
		}
		else if (robotName == "junkyard_1")
		{
			return InAppRobots.JUNKYARD_1;	
		}
		else if (robotName == "junkyard_2")	
		{
			return InAppRobots.JUNKYARD_2;	
		}
		else if (robotName == "gambit")
		{
			return InAppRobots.GAMBIT;	
		}
		else if (robotName == "nitro")
		{
			return InAppRobots.NITRO;	
		}
		return InAppRobots.NONE;
	}
	public void SetIsCustomizedRobot(bool _bIsCustomizedRobot)
	{
		isCustomizedRobot = _bIsCustomizedRobot;
	}
	
	public bool GetIsCustomizedRobot()
	{
		return isCustomizedRobot;
	}
	
	public int GetRobotRating() {
		return (aps.armor+aps.power+aps.speed);
	}
	/// <summary>
	/// A customized robot rebuilds its string from four decoded fields plus a color saved under
	/// robotColor&lt;CustomizedRobotIndex&gt;, defaulting to
	/// OpponentAvtarController.DefaultColorData. If decoding yields fewer than four fields,
	/// RobotData is left unchanged. Stock robots are encoded from the name alone.
	/// </summary>
	public void CalculateRobotData(string robotEncodedData)
	{
		if (isCustomizedRobot)
		{
			string[] fields=customizeUtility.GetStringDecodedRobotCustomization(robotEncodedData);
			
			if (fields != null && fields.Length >= 4)
			{
				int robotNumber = CustomizedRobotIndex;
				
				
				string parts=fields[0];
				string robotIndex=fields[1];
				string apsData=fields[2];
				string name=fields[3];
				string color=PlayerPrefs.GetString("robotColor"+robotNumber,OpponentAvtarController.DefaultColorData);
				
				RobotData=OpponentAvtarController.GetStringEncodedRobotCustomization(parts,robotIndex,apsData,name,color);
				
			}
		}
		else
		{
			RobotData=OpponentAvtarController.GetStringEncodedRobotCustomization(strName);
		}
		
	}
    
}
