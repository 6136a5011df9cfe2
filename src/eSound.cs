/// <summary>
/// Two values naming a sound: a button click or a popup display.
/// </summary>
public enum eSound
{
	Button_Click,
	Popup_Display
}
