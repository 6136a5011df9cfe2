/*
 * Screen whose only behaviour is showing or hiding its whole object tree; its other screen members
 * do nothing.
 */
using UnityEngine;

public class WeeklyResultScreen : BaseScreen, IScreen
{
    #region PUBLIC_METHODS

    // Use this for initialization
	void Start ()
    {
        GetAllHandler();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
    #endregion

    #region IScreen_METHODS
    public void GetAllHandler()
    {
    }

    public void InitScreen()
    {
    }

    public void ShowScreen()
    {
        gameObject.SetActiveRecursively(true);
    }

    public void HideScreen()
    {
        gameObject.SetActiveRecursively(false);
    }

    public void UpdateScreen()
    {
    }

    public void ShowPanel(string strPanelName)
    {

    }

    public void HidePanel()
    {
    }

    public string GetBackScreenName()
    {
        // "NONE" gives the screen no back target.
        return "NONE";
    }
    #endregion
}
