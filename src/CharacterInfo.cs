using System.Collections.Generic;

public class CharacterInfo
{
	#region PRIVATE_VARIABLES
	/// <summary>
	/// The name of the character
	/// </summary>
    private string character_Name;
    /// <summary>
    /// Active Power Set for Character to play
    /// </summary>
    private string APS;
    /// <summary>
    /// Swap Contains List of BodyParts to be Swapped On Characters
    /// </summary>
    private string CustomBodyParts;
    /// <summary>
    /// Swap Contains List of Animations to be Swapped On Characters
    /// </summary>
    private string CustomAnimations;
	private bool IsPurchased;
    #endregion
    #region PUBLIC_METHODS
    /// <summary>
    /// Constructor
    /// </summary>

    public CharacterInfo(string strCharacterName)
	{
		character_Name = strCharacterName;
        APS = string.Empty;
        CustomBodyParts = null;
        CustomAnimations = null;
		IsPurchased = false;
	}
    #endregion
}
