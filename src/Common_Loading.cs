/*
 * Provides one persistent loading overlay. The Instance property creates a GUI-layer GameObject,
 * parents the loading-screen prefab under it and attaches this component. Awake registers the
 * component as the singleton, keeps it across scene loads and runs Start at once to find the text,
 * spinner and translucent background children. ShowLoadingScreen mostly sets flags, and LateUpdate
 * applies them: a hide request does not deactivate the overlay until 1.5 seconds of real time
 * after it was shown, and the spinner turns while the overlay is active. The text label and screen
 * transform are static, so they are shared by whichever instance set them up.
 */
using UnityEngine;

public class Common_Loading : MonoBehaviour {

	// Singleton instance.
	private static Common_Loading instance;
	private static SpriteText loading_text = null;	
	private static string defaultText = "Loading...";
	private UIButton m_Anim;
	private Transform transAnim;
	
	private UIButton m_TranspBg = null;
	
	private static Transform transLoadingScreen = null;
	
	private static float startTime;
	
	private static bool bShowLoading = false;
	private static bool bChangeLoadingStatus = false;
	
	private float prevTime = 0f;
	private Color transBgColor;
	
	public Common_Loading () {
		if(Debug.isDebugBuild)
			Debug.Log("public Common_Loading() ");
	}
	
	static Common_Loading () {
		if(Debug.isDebugBuild)
			Debug.Log("static Common_Loading() ");
	}
	
	// Awake is called when the script instance is being loaded.
	void Awake()
	{
	    if (instance == null)
		{
			if(Debug.isDebugBuild)
				Debug.Log("Common_Loading No singleton exists! Creating new one.");
	        instance = this;
	        DontDestroyOnLoad(gameObject);
	        Start();	// set up now, so that the screen can be shown before the first frame
	    }
	    else if (instance != this)
		{
			if(Debug.isDebugBuild)
				Debug.Log("Common_Loading A singleton already exists! Destroying new one.");
	        Destroy(this);  // We shouldn't allow new Singletons to exist if one already exists.
	    }
	}
	
	void Start () {
		// Start runs manually from Awake and then again from Unity. After the first run
		// transLoadingScreen equals this transform, so the second call returns early instead of
		// resetting the flags and hiding a screen that may already be showing.
		if (transLoadingScreen == transform)
			return;	// already set up in Awake
		// Children are looked up by name under this transform, so the prefab must contain objects
		// named loading_text, anim and trans_bg.
		Transform temp = AsyncUtility.FindTransform(transform, "loading_text");
		loading_text = temp.GetComponent<SpriteText> ();
		loading_text.Text = "" + defaultText;
		
		temp = null;
		
		temp = AsyncUtility.FindTransform (transform, "anim");		
		m_Anim = temp.GetComponent<UIButton> ();	
		
		transLoadingScreen = transform;
		
		Transform transTranspBg = AsyncUtility.FindTransform(transform, "trans_bg");
		m_TranspBg = transTranspBg.GetComponent<UIButton>();
		// The prefab's background color is kept so each ShowLoadingScreen call starts from it, not
		// from an alpha set by an earlier call.
		transBgColor = m_TranspBg.color;
		
		bShowLoading = false;
		bChangeLoadingStatus = false;
		
		startTime = 0.0f;
		prevTime = 0.0f;
		SetActiveRecursively (false);
		
	}
	
	public static Common_Loading Init() {
		return Common_Loading.Instance;	
	}
	
	public static Common_Loading GetInstance() {
		return Common_Loading.Instance;	
	}
	
	// This defines a static instance property that creates the loading screen object when needed and
	// returns it to the caller.
	public static Common_Loading Instance
	{
		get
		{
			if (instance == null)
			{
				// The holder is created and the prefab is parented under it before AddComponent,
				// so the component's Awake and Start can find the prefab's children by name.
				GameObject go = new GameObject();
				go.name = "Common_Loading";
				go.layer = LayerMask.NameToLayer("GUI");
	
				// Call the singleton loading screen prefab.
				GameObject loadingPanel = (GameObject)GameObject.Instantiate (AssetBundles.LoadResource(
					"AsyncMultiplayer/prefabs/common_loading_screen.prefab", AssetBundles.abMenuPrefabs));
				
				loadingPanel.transform.parent = go.transform;
				instance = go.AddComponent<Common_Loading>();
			}
	
			return instance;
		}	    
	}
	
	// Set the text of the loading screen.
	public void SetLoadingText(string text)
	{
		if (loading_text != null)
		{
			loading_text.Text = "" + text;
		}
	}
	
	public string GetLoadingText() {
		return loading_text.Text;
	}

	/// <summary>
	/// Hides the overlay immediately, skipping the 1.5 s minimum that LateUpdate enforces, and
	/// restores the default text.
	/// </summary>
	public void ForceClose() {
		if (loading_text != null)
		{
			loading_text.Text = "" + defaultText;	
		}
		
		bChangeLoadingStatus = false;
		bShowLoading = false;
		
		SetActiveRecursively (false);
	}
	/// <summary>
	/// An alpha of 0 keeps the prefab's background alpha, and any other value replaces it; for
	/// example, 0.5 gives a half-transparent backdrop. A null displayText falls back to the default
	/// text. Hiding ignores both text and alpha and goes straight to the flag-based overload.
	/// </summary>
	public void ShowLoadingScreen(bool show, string displayText, float alpha = 0f) {
		if (show) {
			Color bgColor = new Color(transBgColor.r, transBgColor.g, transBgColor.b, transBgColor.a);
			
			if(alpha != 0) {
				bgColor.a = alpha;	
			} 
			
			if(m_TranspBg != null) {
				m_TranspBg.SetColor(bgColor);	
			}
			
			if (loading_text != null) {
				if(Debug.isDebugBuild)
					Debug.Log("Common_Loading ~~~~~ ShowLoadingScreen(bool show, string displayText)." + loading_text);
				
				if (displayText == null) {				
					SetLoadingText (""+defaultText);
				}
				else {
					SetLoadingText (""+displayText);
				}
			}
			else {
				if(Debug.isDebugBuild)
					Debug.Log("Common_Loading ~~~~~ Object is null.");	
			}
		}
		ShowLoadingScreen (show);
	}

	public bool isLoadingScreenVisible() {
		if (transLoadingScreen != null && transLoadingScreen.gameObject.active) {
			return true;		
		}
		return false;
	}
	
	/// <summary>
	/// Showing acts only on an inactive screen: it records the time used by the minimum display
	/// period and the spinner, then activates the overlay at once. Hiding only sets flags and
	/// leaves deactivation to LateUpdate.
	/// </summary>
	public void ShowLoadingScreen(bool show) {
		if (show) {
			if (!transLoadingScreen.gameObject.active) {				
				startTime = Time.realtimeSinceStartup;
				prevTime = startTime;
				
				bChangeLoadingStatus = true;
				bShowLoading = true;
				
				SetActiveRecursively (true);
			}
		}
		else {
			if (transLoadingScreen.gameObject.active) {
				bChangeLoadingStatus = true;
				bShowLoading = false;
			}
		}
	}
	public void SetActiveRecursively(bool val) {
		if (transLoadingScreen != null) {
			transLoadingScreen.gameObject.SetActiveRecursively(val);
		}
	}

    private void LateUpdate() {
		if (bChangeLoadingStatus) {
			if (!bShowLoading) {
				// A hide request waits until 1.5 s of real time have passed since the screen was
				// shown. If the screen is shown at 10.0 and hidden at 10.4, it stays up until the
				// first LateUpdate after 11.5. A show request just clears the flag, which cancels
				// any pending hide.
				if(Time.realtimeSinceStartup - startTime > 1.5f) {
					bChangeLoadingStatus = false;
					SetActiveRecursively (false);
				}
			}
			else {
				bChangeLoadingStatus = false;
			}
		}
		
		if (transLoadingScreen.gameObject.active) {
			// Rotation uses real elapsed time rather than Time.deltaTime, so the spinner turns at
			// about 500 degrees per second even while the time scale is zero.
			float deltatime = Time.realtimeSinceStartup - prevTime;
			prevTime = Time.realtimeSinceStartup;
			m_Anim.transform.Rotate (0, 0, deltatime * (-500.5f));
		}
	}
	
	void OnDestroy() {
	
	}
}
