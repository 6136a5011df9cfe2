/*
 * Keeps a visit counter in PlayerPrefs that wraps at VISITS_BEFORE_ASKING, and shows a two-button
 * popup each time it wraps. Only the CUSTOM_1 button opens the store page, and opening it sets a
 * flag that stops all further counting and asking.
 */
using UnityEngine;

// asks for a store rating every few visits of the home panel until the player has rated
public class RateUs
{
	public static RateUs Instance = new RateUs();

	private const string RATE_US_URL = "https://play.google.com/store/apps/details?id=com.examplestudio.robotboxing";
	private const int VISITS_BEFORE_ASKING = 10;

	public static RateUs GetInstance()
	{
		return Instance;
	}

	public void CheckForRateUs()
	{
		// Calls that return here are not counted, so visits made while the popup is showing do not
		// move the counter.
		if (IsAlreadyRated() || PurchasePopUpController.isOnScreen())
			return;

		int visits = PlayerPrefs.GetInt("RateUsVisits", 0) + 1;
		// The stored value stays in 0..9. For example, a stored 9 becomes visits 10, which is
		// saved as 0 and shows the popup. The next ten calls count 1..10 again.
		PlayerPrefs.SetInt("RateUsVisits", visits % VISITS_BEFORE_ASKING);
		if (visits == VISITS_BEFORE_ASKING)
		{
			string[] buttonData = new string[2] { "Rate Us", "Later" };
			PurchasePopUpController.ShowCustom("Enjoying the game? Rate us!", buttonData, null, RateUsButtonPressed);
		}
	}

	void RateUsButtonPressed(PurchasePopUpController.ButtonType buttonType)
	{
		if (buttonType == PurchasePopUpController.ButtonType.CUSTOM_1)
			OpenRateUsUrl();
	}

	public bool IsAlreadyRated()
	{
		return PlayerPrefs.GetInt("RateUsDone", 0) == 1;
	}

	public void OpenRateUsUrl()
	{
		Application.OpenURL(RATE_US_URL);
		// The flag is set as soon as the page is opened, whether or not a rating is given.
		PlayerPrefs.SetInt("RateUsDone", 1);
	}
}
