/*
 * Modal popup that shows a title, a message and one of four button layouts (none, OK, Yes/No,
 * Yes/No with a checkbox), and routes button presses to a caller-supplied callback. Start caches
 * the popup's child transforms and labels into static fields, so every instance shares one set of
 * references, and every other method depends on that having run first. The public ShowPopUpMessage
 * overloads check that the popup kind fits their arguments, then forward to one private overload
 * that activates the popup, fills the labels, shows the right buttons and wires the callback.
 * ClosePopUpMessage hides the popup, restores the default Yes/No labels and unhooks the stored
 * callback.
 */
using UnityEngine;

public class PopupMessageScreen : BaseScreen
{
	private static Transform m_transOKBtn = null;
	private static Transform m_transYesBtn = null ;
	private static Transform m_transNoBtn  = null ;
	private static Transform m_transCheckbox = null ;
	private static SpriteText m_okText = null ;
	private static SpriteText yesText  = null ;
	private static SpriteText noText   = null ;
	private static Transform m_mytrans = null ;
	private static Transform m_transpopup_bg = null ;
	/// <summary>
	/// The callback attached by the last show, kept so ClosePopUpMessage can remove it from the
	/// buttons; it stays null when no callback was given.
	/// </summary>
	private static EZValueChangedDelegate CurrentDelegate= null ;
	
	// Use this for initialization
	private void Start ()
	{
		base.Start();
		initPopUpMessage();		
	}
	
	public PopupMessageScreen GetInstance()
	{
		return this ;
	}
	
	private void initPopUpMessage()
	{
		m_transOKBtn = m_CM.FindChild("ok_button");	
		m_transYesBtn = m_CM.FindChild("yes_button");
		m_transNoBtn = m_CM.FindChild("no_button");
		m_transCheckbox = m_CM.FindChild("checkbox_button");
		m_okText = m_transOKBtn.FindChild("ok_button_text").GetComponent<SpriteText>();
		yesText = m_transYesBtn.FindChild("yes_button_text").GetComponent<SpriteText>();
		noText = m_transNoBtn.FindChild("no_button_text").GetComponent<SpriteText>();
		m_transpopup_bg = m_CM.FindChild("popup_bg");
		
		m_mytrans = transform ;
		// The popup starts hidden once its references are cached; it only appears when a
		// ShowPopUpMessage call activates it.
		m_mytrans.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Moves the buttons in world space for one of two layouts, and sets the background's scale to
	/// match the OK button's.
	/// </summary>
	void RePositionButtons(bool isSmallPopup){

		Transform headerText;
		Transform msgText;
		
		// Small layout: No at x -4 and Yes at x 4 on their current height, OK centred at x 0, all
		// at scale 0.8.
		if(isSmallPopup){
			
			m_transNoBtn.position = new Vector3(-4f, m_transNoBtn.position.y, m_transNoBtn.position.z);
			m_transNoBtn.localScale = new Vector3(0.8f, 0.8f, m_transNoBtn.localScale.z);
			
			m_transYesBtn.position = new Vector3(4f, m_transYesBtn.position.y, m_transYesBtn.position.z);
			m_transYesBtn.localScale = new Vector3(0.8f, 0.8f, m_transYesBtn.localScale.z);
			
			m_transOKBtn.position = new Vector3(0f, m_transOKBtn.position.y, m_transOKBtn.position.z);
			m_transOKBtn.localScale = new Vector3(0.8f, 0.8f, m_transOKBtn.localScale.z);
			
			m_transpopup_bg.localScale = m_transOKBtn.localScale;
			
		}
		else{	
			
			// Large layout: buttons sit in one column at x 3.6, with No above at y 28 and Yes and
			// OK sharing y 24.8, while OK and the background stay at full scale 1.
			m_transNoBtn.position = new Vector3(3.6f, 28f, m_transNoBtn.position.z);
			m_transNoBtn.localScale = new Vector3(0.8f, 0.8f, m_transNoBtn.localScale.z);
			
			m_transYesBtn.position = new Vector3(3.6f, 24.8f, m_transYesBtn.position.z);
			m_transYesBtn.localScale = new Vector3(0.8f, 0.8f, m_transYesBtn.localScale.z);
			
			m_transOKBtn.position = new Vector3(3.6f, 24.8f, m_transOKBtn.position.z);
			m_transOKBtn.localScale = new Vector3(1f, 1f, m_transOKBtn.localScale.z);
			
			m_transpopup_bg.localScale = m_transOKBtn.localScale;
			
			// The header text is also moved to y 35, above the No button, and the message is
			// aligned to the same x.
			headerText = AsyncUtility.FindTransform(m_transpopup_bg, "popup_header_text");
			headerText.position = new Vector3(3.6f, 35f, headerText.position.z);
			
			msgText = AsyncUtility.FindTransform(m_transpopup_bg, "popup_msg_text");
			msgText.position = new Vector3(3.6f, msgText.position.y, msgText.position.z);

		}

	}	
	
/// <summary>
/// Actual method for showing the popup
/// </summary>
	private void ShowPopUpMessage(
			NotifyPopUp objNotifyPopUp = NotifyPopUp.NOTIFY_OK, 
			string strTitleName = null, 
			string aDisplayMsg = null, 
			GameObject goImgobj = null, 
			EZValueChangedDelegate CallBackMethodName = null, 
			float fDelay=0.0f, 
			bool isNotificationOkEnabled = false)
	{
		// Cancels any timed close or OK-enable left from an earlier in-progress popup, so it
		// cannot fire on this new one.
		CancelInvoke();
		m_mytrans.gameObject.SetActiveRecursively(true);
		// Title and message labels are found by object name; a null or empty string blanks the
		// label, so text from the previous popup never carries over.
		SpriteText[] labels = m_transpopup_bg.gameObject.GetComponentsInChildren<SpriteText>();
		for(int i=0; i < labels.Length; i++)
		{
			if(labels[i].name.Equals("popup_header_text"))
			{
				if(!string.IsNullOrEmpty(strTitleName))
				{
					labels[i].Text = strTitleName;
				}
				else
				{
					labels[i].Text = string.Empty;
				}
			}
			if(labels[i].name.Equals("popup_msg_text"))
			{
				if(!string.IsNullOrEmpty(aDisplayMsg))
				{
					labels[i].Text = aDisplayMsg;
				}
				else
				{
					labels[i].Text = string.Empty;
				}
			}

		}
		switch(objNotifyPopUp)
		{
			case NotifyPopUp.NOTIFY_INPROGRESS:
				m_transOKBtn.gameObject.SetActiveRecursively(false);
				m_transYesBtn.gameObject.SetActiveRecursively(false);
				m_transNoBtn.gameObject.SetActiveRecursively(false);
				m_transCheckbox.gameObject.SetActiveRecursively(false);
				// Although the OK button is hidden here, the callback is attached to it, so it
				// fires if EnablePopUpMessageOk later shows the button.
				m_transOKBtn.GetComponent<UIButton>().SetValueChangedDelegate(CallBackMethodName);
				CurrentDelegate = CallBackMethodName;
				// A delay of 0 sets no timer, so the popup stays open until ClosePopUpMessage is
				// called; otherwise it either reveals OK or closes itself after fDelay seconds.
				if(fDelay!=0){
				
					if(isNotificationOkEnabled){
						Invoke("EnablePopUpMessageOk", fDelay);
					}
					else{
						Invoke("ClosePopUpMessage",fDelay);
					}
				}
				break;
			case NotifyPopUp.NOTIFY_OK:
				m_transOKBtn.gameObject.SetActiveRecursively(true);
				m_transYesBtn.gameObject.SetActiveRecursively(false);
				m_transNoBtn.gameObject.SetActiveRecursively(false);
				m_transCheckbox.gameObject.SetActiveRecursively(false);
				m_transOKBtn.GetComponent<UIButton>().SetValueChangedDelegate(CallBackMethodName);
				CurrentDelegate = CallBackMethodName;
				break;
			case NotifyPopUp.NOTIFY_YES_NO:
				m_transOKBtn.gameObject.SetActiveRecursively(false);
				m_transCheckbox.gameObject.SetActiveRecursively(false);
				m_transYesBtn.gameObject.SetActiveRecursively(true);
				m_transNoBtn.gameObject.SetActiveRecursively(true);
				// One callback serves both Yes and No, so it has to tell the buttons apart from
				// the control it receives.
				m_transYesBtn.GetComponent<UIButton>().SetValueChangedDelegate(CallBackMethodName);
				m_transNoBtn.GetComponent<UIButton>().SetValueChangedDelegate(CallBackMethodName);
				CurrentDelegate = CallBackMethodName;
				break;
			case NotifyPopUp.NOTIFY_YES_NO_CHECKBOX:
				m_transOKBtn.gameObject.SetActiveRecursively(false);
				m_transYesBtn.gameObject.SetActiveRecursively(true);
				m_transNoBtn.gameObject.SetActiveRecursively(true);
				m_transCheckbox.gameObject.SetActiveRecursively(true);
				m_transYesBtn.GetComponent<UIButton>().SetValueChangedDelegate(CallBackMethodName);
				m_transNoBtn.GetComponent<UIButton>().SetValueChangedDelegate(CallBackMethodName);
				m_transCheckbox.GetComponent<UIButton>().SetValueChangedDelegate(CallBackMethodName);
				CurrentDelegate = CallBackMethodName;
				break;
		
		}
	}
	
	
	/// <summary>
	/// Method to show popup message using default dimensins(title, message, delegate)
	/// </summary>
	public void ShowPopUpMessage(
			NotifyPopUp objNotifyPopUp = NotifyPopUp.NOTIFY_INPROGRESS, 
			string strTitleName = null, 
			string aDisplayMsg = null, 
			bool isNotificationOkEnabled = true, 
			EZValueChangedDelegate CallBackMethodName = null)
	{
		// In-progress popups with a callback always use a fixed 5-second delay; with the default
		// isNotificationOkEnabled of true, the OK button appears after 5 seconds and the popup
		// does not close by itself.
		if(NotifyPopUp.NOTIFY_INPROGRESS == objNotifyPopUp){
			ShowPopUpMessage(objNotifyPopUp, 
				strTitleName, 
				aDisplayMsg, 
				null, 
				CallBackMethodName,
				5.0f, 
				isNotificationOkEnabled);
		}
		else
		{
			// Any other popup kind shows nothing here and only logs a warning in debug builds.
			if (Debug.isDebugBuild)
				Debug.LogWarning("NEED TO ADD CALLBACK");
			
		}	
	}
	
	/// <summary>
	/// Method to show popup message using default dimensins(title, message, Time)
	/// </summary>
	public void ShowPopUpMessage(
			NotifyPopUp objNotifyPopUp = NotifyPopUp.NOTIFY_INPROGRESS, 
			string strTitleName = null, 
			string aDisplayMsg = null, 
			float fDelay = 0.0f)	
	{
		// For example, a delay of 3 closes the in-progress popup after 3 seconds, with no OK
		// button and no callback.
		if(NotifyPopUp.NOTIFY_INPROGRESS == objNotifyPopUp){
			ShowPopUpMessage(objNotifyPopUp, 
				strTitleName, 
				aDisplayMsg, 
				null, 
				null,
				fDelay, 
				false);
		}
		else
		{
			if (Debug.isDebugBuild)
				Debug.LogWarning("NEED TO ADD CALLBACK");
		}
		
	}
	
		/// <summary>
	/// Method to show popup message using default dimensins(title, message, icon, delegate)
	/// </summary>
	public void ShowPopUpMessage(
			NotifyPopUp objNotifyPopUp = NotifyPopUp.NOTIFY_OK, 
			string strTitleName = null, 
			string aDisplayMsg = null, 
			GameObject goImgobj = null, 
			EZValueChangedDelegate CallBackMethodName = null)
	{
		// Popups with buttons pass a delay of 0, so they never close on a timer and stay until a
		// button handler calls ClosePopUpMessage.
		if(NotifyPopUp.NOTIFY_INPROGRESS != objNotifyPopUp){
			ShowPopUpMessage(objNotifyPopUp, 
				strTitleName, 
				aDisplayMsg, 
				goImgobj, 
				CallBackMethodName, 
				0, 
				false);
		}
		else
		{
			// An in-progress request here would have no timer and no visible button, so it is
			// refused and nothing is shown.
			if (Debug.isDebugBuild)
				Debug.LogWarning("NEED TO ADD Delay paramenter");
		}
		
	}
	
	/// <summary>
	/// Method to show popup message using default dimensins(title, message, delegate)
	/// </summary>
	public void ShowPopUpMessage(
			NotifyPopUp objNotifyPopUp = NotifyPopUp.NOTIFY_OK, 
			string strTitleName = null, 
			string aDisplayMsg = null, 
			EZValueChangedDelegate CallBackMethodName = null)
	{	
		if(NotifyPopUp.NOTIFY_INPROGRESS != objNotifyPopUp){
			ShowPopUpMessage(objNotifyPopUp, 
				strTitleName, 
				aDisplayMsg, 
				null, 
				CallBackMethodName, 
				0, 
				false);
		}
		else
		{
			if (Debug.isDebugBuild)
				Debug.LogWarning("NEED TO ADD Delay paramenter");
		}			
	}
	
	/// <summary>
	/// Method to close popup message
	/// </summary>
	public void ClosePopUpMessage()
	{   if (Debug.isDebugBuild)
		    Debug.Log("CLOSING DIALOG");
		// Custom Yes/No labels last for one showing only, because closing restores the defaults.
		yesText.Text = "YES";
		noText.Text  = "NO";
		m_mytrans.gameObject.SetActiveRecursively(false);
		// The stored callback is removed from all four buttons, whichever of them it was attached
		// to.
		if(CurrentDelegate!=null){
			m_transOKBtn.GetComponent<UIButton>().RemoveValueChangedDelegate(CurrentDelegate);
			m_transYesBtn.GetComponent<UIButton>().RemoveValueChangedDelegate(CurrentDelegate);
			m_transNoBtn.GetComponent<UIButton>().RemoveValueChangedDelegate(CurrentDelegate);
			m_transCheckbox.GetComponent<UIButton>().RemoveValueChangedDelegate(CurrentDelegate);
		}
	}
	
	/// <summary>
	/// Method to enable popup message ok button
	/// </summary>
	public void EnablePopUpMessageOk()
	{
		m_transOKBtn.gameObject.SetActiveRecursively(true);	
	}
	
	
	/// <summary>
	/// Method will set the yes,no button by passig the yes and no strings to inplace of yes/no
	/// </summary>
	public void SetLabelsForYesNoButtons(string replacementForYes,string  replacementForNo)
	{
		// An empty string restores the default label; labels persist until the popup is closed, so
		// calling this just before or after a show changes that showing.
		if(replacementForYes!=string.Empty)
		{
			yesText.Text = replacementForYes;
		}
		else
		{
			yesText.Text = "YES";
		}
		
		if(replacementForNo!=string.Empty)
		{
			noText.Text = replacementForNo;
		}
		else
		{
			noText.Text = "NO";
		}
		
		
		
	}
	
	/// <summary>
	/// Method will set the ok button by passing the string to inplace of ok
	/// </summary>
	public void setLabelForOkButton(string replacementForOk)
	{
		
		// Unlike the Yes/No labels, the OK label is not reset when the popup closes, so a custom
		// OK text stays until this is called again.
		if(replacementForOk!=string.Empty)
		{
			m_okText.Text = replacementForOk;
		}
		else
		{
			m_okText.Text = "OK";
		}
		
	}
}
