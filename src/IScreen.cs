/// <summary>
/// Defines the calls a screen must answer: setup, showing, hiding, updating, its panels and back
/// navigation.
/// </summary>
public interface IScreen
{
	void GetAllHandler();
	void InitScreen();
	void ShowScreen();
	void HideScreen();
	void UpdateScreen();
	void ShowPanel(string strPanelName);
	void HidePanel();
	string GetBackScreenName();
}
