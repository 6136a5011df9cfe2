/*
 * Keeps one persistent pop-up object with a message and three button slots, built on the first
 * Open and reused after that. Show and ShowCustom only choose the labels and the ButtonType each
 * slot reports. Open fills the slots, stores the callback and tag, and shows the pop-up. A tap
 * looks up its slot's type, closes the pop-up and answers through the event and the stored
 * callback. Opening while already open just replaces the contents and the callback.
 */
using System;
using UnityEngine;

// The purchase pop-up: a message and up to three buttons; a tap on a button closes it and answers the caller
public static class PurchasePopUpController
{
	public enum ButtonType
	{
		OK,
		YES,
		NO,
		CUSTOM_1,
		CUSTOM_2,
		CUSTOM_3
	}

	public enum DisplayMode
	{
		WITH_OK_BUTTON,
		WITH_YES_NO_BUTTONS,
		CUSTOM
	}

	public static event Action<DisplayMode> PurchasePopUpOnScreen;
	public static event Action PurchasePopUpDismiss;
	public static event Action<ButtonType> PurchasePopUpButtonPressed;

	private static GameObject popup = null;
	private static SpriteText message_text = null;
	/// <summary>
	/// The slot count is fixed at three; button i reports button_types[i] as set by the last Open.
	/// </summary>
	private static UIButton[] buttons = new UIButton[3];
	private static SpriteText[] button_texts = new SpriteText[3];

	private static ButtonType[] button_types = null;
	private static Action<ButtonType> callback = null;
	private static string popup_tag = null;

	public static void Show(DisplayMode mode, string message, string tag = null, Action<ButtonType> onButtonPressed = null)
	{
		// Any mode other than WITH_YES_NO_BUTTONS, CUSTOM included, gets a single OK button.
		if (mode == DisplayMode.WITH_YES_NO_BUTTONS)
			Open(mode, message, new string[] { "YES", "NO" }, null, new ButtonType[] { ButtonType.YES, ButtonType.NO }, onButtonPressed, tag);
		else
			Open(mode, message, new string[] { "OK" }, null, new ButtonType[] { ButtonType.OK }, onButtonPressed, tag);
	}

	public static void ShowCustom(string message, string[] buttonTexts, string[] texts, Action<ButtonType> onButtonPressed, string tag = null)
	{
		Open(DisplayMode.CUSTOM, message, buttonTexts, texts, new ButtonType[] { ButtonType.CUSTOM_1, ButtonType.CUSTOM_2, ButtonType.CUSTOM_3 }, onButtonPressed, tag);
	}

	public static string GetTag()
	{
		return popup_tag;
	}

	public static bool isOnScreen()
	{
		return popup != null && popup.activeSelf;
	}

	public static void ForceClose()
	{
		if (!isOnScreen())
			return;

		popup.SetActive(false);

		if (PurchasePopUpDismiss != null)
			PurchasePopUpDismiss();
	}

	private static void Open(DisplayMode mode, string message, string[] buttonTexts, string[] texts, ButtonType[] types, Action<ButtonType> onButtonPressed, string tag)
	{
		if (Debug.isDebugBuild)
			Debug.Log("PurchasePopUp " + message + " tag " + tag);

		if (popup == null)
		{
			popup = new GameObject("purchase_popup");
			UnityEngine.Object.DontDestroyOnLoad(popup);
			message_text = AddChild("message_text").AddComponent<SpriteText>();
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i] = AddChild("button_" + (i + 1)).AddComponent<UIButton>();
				// The slot index is how ButtonPressed maps a tap to its entry in button_types.
				buttons[i].methodIndex = i;
				buttons[i].SetValueChangedDelegate(ButtonPressed);
				button_texts[i] = AddChild("button_" + (i + 1) + "_text").AddComponent<SpriteText>();
			}
		}

		message_text.Text = message;
		for (int i = 0; i < buttons.Length; i++)
		{
			// Slots beyond the given labels are emptied and hidden, e.g. two labels show slots 0
			// and 1 and hide slot 2. A fourth label is ignored.
			bool used = i < buttonTexts.Length;
			buttons[i].Text = used ? buttonTexts[i] : string.Empty;
			buttons[i].gameObject.SetActive(used);
			// A button's second text shows only when texts has an entry for that slot.
			button_texts[i].Text = (used && texts != null && i < texts.Length) ? texts[i] : string.Empty;
			button_texts[i].gameObject.SetActive(used);
		}

		button_types = types;
		callback = onButtonPressed;
		popup_tag = tag;
		popup.SetActive(true);

		if (PurchasePopUpOnScreen != null)
			PurchasePopUpOnScreen(mode);
	}

	private static GameObject AddChild(string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = popup.transform;
		return child;
	}

	// closes first, so that the answer may open the pop-up again; the tag stays readable
	private static void ButtonPressed(IUIObject obj)
	{
		if (!isOnScreen())
			return;

		ButtonType type = button_types[((UIButton)obj).methodIndex];
		// The callback is copied before ForceClose, because an Open triggered from a
		// PurchasePopUpDismiss handler would replace it.
		Action<ButtonType> onButtonPressed = callback;
		ForceClose();

		if (PurchasePopUpButtonPressed != null)
			PurchasePopUpButtonPressed(type);
		if (onButtonPressed != null)
			onButtonPressed(type);
	}
}
