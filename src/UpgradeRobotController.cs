/*
 * Runs a single upgrade pop-up that shows a robot's armor, power and speed values and raises one
 * of them by one step per press. Init creates the prefab once, and Start on that instance caches
 * every child widget in static fields and wires the button delegates; setup and the refresh
 * helpers read those fields. Show copies the given APS into target_aps, fills the bars and buff
 * counts, and raises UpgradePopUpOnScreen. upgrade_pressed changes only that copy and hands it to
 * UpgradedAPS listeners. A zero buff count turns a press into a refill or store prompt, and
 * ForceClose hides the panel, raising UpgradePopUpDismiss only if it was showing.
 */
using UnityEngine;
using System;

public class UpgradeRobotController : MonoBehaviour
{
	/// <summary>
	/// Holds the instance created by Init; once it is non-null, further Init calls do nothing.
	/// </summary>
	private static UpgradeRobotController upgradeController = null;
	/// <summary>
	/// Z of the UI camera, captured in setup and used to place the panel relative to it.
	/// </summary>
	private static float cam_pos_z;
	
	/// <summary>
	/// Private copy of the stats passed to Show; upgrades change this copy, which listeners receive
	/// through UpgradedAPS.
	/// </summary>
	private static APS target_aps = null;

    public static event Action UpgradePopUpOnScreen;
    public static event Action UpgradePopUpDismiss;
    /// <summary>
    /// Raised after each successful upgrade with the updated copy and the extraInfo given to Show,
    /// which may be null.
    /// </summary>
    public static event Action<APS, string> UpgradedAPS;

    /// <summary>
    /// When false, LateUpdate ignores Escape; reset and ForceClose set it back to true.
    /// </summary>
    private static bool bDismissOnEscapeKey = true;
	
	/// <summary>
	/// Prefix for the analytics label of an upgrade; when null, a fixed label is used instead.
	/// </summary>
	private static string extraInfo = null;

	private static Transform popup_bg = null;

	/// <summary>
	/// Each bar shows its stat as a fraction of APS.MAX_APS_INDIVIDUAL.
	/// </summary>
	private static UIProgressBar armor = null;
	private static UIProgressBar power = null;
	private static UIProgressBar speed = null;
	
	/// <summary>
	/// Preview bars drawn one step above the current value.
	/// </summary>
	private static UIProgressBar armor_incr = null;
	private static UIProgressBar power_incr = null;
	private static UIProgressBar speed_incr = null;
	
	/// <summary>
	/// SetSelected keeps just one of these active at a time; each one holds the upgrade button for
	/// its stat.
	/// </summary>
	private static UIButton armor_selection = null;
	private static UIButton power_selection = null;
	private static UIButton speed_selection = null;
	
	private static UIButton armor_upgrade = null;
	private static UIButton power_upgrade = null;
	private static UIButton speed_upgrade = null;
	
	private static UIRadioBtn armor_button = null;
	private static UIRadioBtn power_button = null;
	private static UIRadioBtn speed_button = null;
	
	/// <summary>
	/// Show the stored buff count as "xN", or empty text when none are left.
	/// </summary>
	private static UIButton armor_count = null;
	private static UIButton power_count = null;
	private static UIButton speed_count = null;
	
	/// <summary>
	/// Active only while the matching buff count is zero or less.
	/// </summary>
	private static UIButton armor_add_more = null;
	private static UIButton power_add_more = null;
	private static UIButton speed_add_more = null;
	
	private static UIButton robot_image = null;
	private static SpriteText capacity_left = null;
	
	/// <summary>
	/// Makes Show ignore calls while the panel is up, and makes every button handler return early
	/// while it is hidden.
	/// </summary>
	private static bool bIsOnScreen = false;

	public static void Init()
	{
		if(upgradeController == null)
		{
			if(Debug.isDebugBuild)
				Debug.Log("URC ---- Init");
			// If the asset cannot be instantiated, upgradeController stays null and the next Init
			// call tries again.
			GameObject go = Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/UpgradeRobot/upgradePopUp.prefab", AssetBundles.abMenuPrefabs)
			                            ) as GameObject;
			if(go != null)
			{
				go.name = "upgradePopUp";
				upgradeController = go.transform.GetComponent<UpgradeRobotController>();
			}
		}
	}
	
	/// <summary>
	/// Moves the parent of popup_bg to world (0, pos_y, 0), so x and z are reset to zero; does
	/// nothing until Start has set popup_bg.
	/// </summary>
	public static void SetPopup_Y(float pos_y)
	{
		if(popup_bg != null)
		{
			Vector3 vec = new Vector3(0.0f, pos_y, 0.0f);
			popup_bg.parent.position = vec;
		}
	}

	void Start()
	{
		// Keeps the pop-up and the widgets cached in static fields alive across scene loads, such
		// as the one GoToStore can start.
		DontDestroyOnLoad(this);
		
		if(Debug.isDebugBuild)
			Debug.Log("URC ---- Start");

		// Found by direct child name and not null-checked; the following lookups and setup use it
		// directly.
		popup_bg = transform.Find("popup_bg");
		
		Transform back = popup_bg.Find("back_button");
		if(back != null)
			back.GetComponent<UIButton>().SetValueChangedDelegate(back_pressed);
		
		Transform cap = Utility.FindTransform(transform, "capacity_left_text");
		if(cap != null)
			capacity_left = cap.GetComponent<SpriteText>();
		
		cap = Utility.FindTransform(transform, "robot_image");
		if(cap != null)
			robot_image = cap.GetComponent<UIButton>();

		// Each stat subtree has the same layout: a bar on the stat node, a "selection" child
		// holding "upgrade_button", and a "<stat>_incr" bar. Any missing piece leaves its field
		// null.
		cap = Utility.FindTransform(transform, "armor");
		if(cap != null)
		{
			armor = cap.GetComponent<UIProgressBar>();
			Transform sel = Utility.FindTransform(cap, "selection");
			if(sel != null)
			{
				armor_selection = sel.GetComponent<UIButton>();
				Transform upgrade = Utility.FindTransform(sel, "upgrade_button");
				if(upgrade != null)
					armor_upgrade = upgrade.GetComponent<UIButton>();
			}
			
			Transform incr = Utility.FindTransform(cap, "armor_incr");
			if(incr != null)
				armor_incr = incr.GetComponent<UIProgressBar>();
		}
		
		cap = Utility.FindTransform(transform, "power");
		if(cap != null)
		{
			power = cap.GetComponent<UIProgressBar>();
			Transform sel = Utility.FindTransform(cap, "selection");
			if(sel != null)
			{
				power_selection = sel.GetComponent<UIButton>();
				Transform upgrade = Utility.FindTransform(sel, "upgrade_button");
				if(upgrade != null)
					power_upgrade = upgrade.GetComponent<UIButton>();
			}
			
			Transform incr = Utility.FindTransform(cap, "power_incr");
			if(incr != null)
				power_incr = incr.GetComponent<UIProgressBar>();
		}
		
		cap = Utility.FindTransform(transform, "speed");
		if(cap != null)
		{
			speed = cap.GetComponent<UIProgressBar>();
			Transform sel = Utility.FindTransform(cap, "selection");
			if(sel != null)
			{
				speed_selection = sel.GetComponent<UIButton>();
				Transform upgrade = Utility.FindTransform(sel, "upgrade_button");
				if(upgrade != null)
					speed_upgrade = upgrade.GetComponent<UIButton>();
			}
			
			Transform incr = Utility.FindTransform(cap, "speed_incr");
			if(incr != null)
				speed_incr = incr.GetComponent<UIProgressBar>();
		}
		
		// Each tab radio button holds its count label, which in turn holds the add_more button.
		cap = Utility.FindTransform(transform, "armor_button");
		if(cap != null)
		{
			armor_button = cap.GetComponent<UIRadioBtn>();
			Transform count = Utility.FindTransform(cap, "armor_count");
			if(count != null)
			{
				armor_count = count.GetComponent<UIButton>();;
				Transform add_more = Utility.FindTransform(count, "add_more");
				if(add_more != null)
					armor_add_more = add_more.GetComponent<UIButton>();
			}
		}
		
		cap = Utility.FindTransform(transform, "power_button");
		if(cap != null)
		{
			power_button = cap.GetComponent<UIRadioBtn>();
			Transform count = Utility.FindTransform(cap, "power_count");
			if(count != null)
			{
				power_count = count.GetComponent<UIButton>();;
				Transform add_more = Utility.FindTransform(count, "add_more");
				if(add_more != null)
					power_add_more = add_more.GetComponent<UIButton>();
			}
		}
		
		cap = Utility.FindTransform(transform, "speed_button");
		if(cap != null)
		{
			speed_button = cap.GetComponent<UIRadioBtn>();
			Transform count = Utility.FindTransform(cap, "speed_count");
			if(count != null)
			{
				speed_count = count.GetComponent<UIButton>();;
				Transform add_more = Utility.FindTransform(count, "add_more");
				if(add_more != null)
					speed_add_more = add_more.GetComponent<UIButton>();
			}
		}
		
        if(armor_upgrade != null)
        {
            // methodIndex stores the stat as an int, so the shared upgrade_pressed handler can
            // tell which stat was pressed.
            armor_upgrade.methodIndex = (int) APS.PARAMS.ARMOR;
            armor_upgrade.SetValueChangedDelegate(upgrade_pressed);
        }
		
        if(power_upgrade != null)
        {
            power_upgrade.methodIndex = (int) APS.PARAMS.POWER;
            power_upgrade.SetValueChangedDelegate(upgrade_pressed);
        }
		
        if(speed_upgrade != null)
        {
            speed_upgrade.methodIndex = (int) APS.PARAMS.SPEED;
            speed_upgrade.SetValueChangedDelegate(upgrade_pressed);
        }
		
		if(armor_button != null)
			armor_button.SetValueChangedDelegate(button_pressed);
		
		if(power_button != null)
			power_button.SetValueChangedDelegate(button_pressed);
		
		if(speed_button != null)
			speed_button.SetValueChangedDelegate(button_pressed);
		
		if(armor_add_more != null)
        {
			// Uses the same encoding as the upgrade buttons, so upgrade_pressed can pass its own
			// button on to add_more_pressed.
			armor_add_more.methodIndex = (int) APS.PARAMS.ARMOR;
			armor_add_more.SetValueChangedDelegate(add_more_pressed);
		}
		
		if(power_add_more != null)
        {
			power_add_more.methodIndex = (int) APS.PARAMS.POWER;
			power_add_more.SetValueChangedDelegate(add_more_pressed);
		}
		
		if(speed_add_more != null)
        {
			speed_add_more.methodIndex = (int) APS.PARAMS.SPEED;
			speed_add_more.SetValueChangedDelegate(add_more_pressed);
		}
		
		// On screens wider than 1024 pixels, the left halves are pinned to world x = 0.03 and the
		// right halves to x = -0.03.
		if(Screen.width > 1024)
		{
			Transform temp = Utility.FindTransform(popup_bg, "left_part");
			adjustLeftWidth(temp);
			
			temp = Utility.FindTransform(popup_bg, "bg_left");
			adjustLeftWidth(temp);
			
			temp = Utility.FindTransform(popup_bg, "right_part");
			adjustRightWidth(temp);
			
			temp = Utility.FindTransform(popup_bg, "bg_right");
			adjustRightWidth(temp);
		}
		
		// Hides the panel, so the prefab stays invisible until Show.
		reset();
	}
	
	/// <summary>
	/// Changes only the world x; y and z are kept.
	/// </summary>
	void adjustLeftWidth(Transform trans)
	{
		if(trans != null && Screen.width > 1024)
		{
			Vector3 vec = trans.position;
			vec.x = 0.03f;
			trans.position = vec;
		}
	}
	
	void adjustRightWidth(Transform trans)
	{
		if(trans != null && Screen.width > 1024)
		{
			Vector3 vec = trans.position;
			vec.x = -0.03f;
			trans.position = vec;
		}
	}
	
	void LateUpdate()
	{
		// Escape closes the panel only when it is visible, dismissal is enabled, and no purchase
		// pop-up or narrator is showing, so it does not close this panel underneath those.
		if(Input.GetKeyUp (KeyCode.Escape) && !PurchasePopUpController.isOnScreen()
            && !FTUE_POPUP.IsFTUENarratorOn()
			&& bDismissOnEscapeKey == true
            && bIsOnScreen == true)
        {
			ForceClose();
        }
	}

	void OnEnable()
	{
		// Because popup_bg is a child, hiding it does not disable this component, so these
		// subscriptions stay in place while the panel is hidden.
		InAppEventListener.purchaseSuccessfull += PurchaseSuccessfull;
        FTUE_POPUP.ftueEventCompleted += FtuePopupEventCompleted;

    }
	
	void OnDisable()
	{
		InAppEventListener.purchaseSuccessfull -= PurchaseSuccessfull;
        FTUE_POPUP.ftueEventCompleted -= FtuePopupEventCompleted;
    }
	
	void OnDestroy()
	{
		
	}
	
    /// <summary>
    /// Unlike ForceClose, this does not raise UpgradePopUpDismiss.
    /// </summary>
    private static void reset()
    {
		bIsOnScreen = false;
        bDismissOnEscapeKey = true;

        if (popup_bg != null)
        {
            popup_bg.gameObject.SetActive(false);
        }
    }
	
    /// <summary>
    /// Can be called when the panel is already hidden: the panel is deactivated again, but the
    /// dismiss event fires only if bIsOnScreen was true.
    /// </summary>
    public static void ForceClose()
    {
        bDismissOnEscapeKey = true;

		if (popup_bg != null)
        {
            popup_bg.gameObject.SetActive(false);
		}
		
		if(bIsOnScreen == true && UpgradePopUpDismiss != null)
            UpgradePopUpDismiss();
		
		bIsOnScreen = false;
	}
	
    public static bool isOnScreen()
    {
        return bIsOnScreen;
    }
	
	/// <summary>
	/// The flag lasts until the next reset or ForceClose, and each of those sets it back to true.
	/// </summary>
	public void setDismissOnEscapeKey(bool flag)
	{
		bDismissOnEscapeKey = flag;
	}
	
	/// <summary>
	/// Ignored while the panel is already on screen or when aps or robot_name is null; the
	/// extraInfo parameter hides the static field here and reaches setup as info.
	/// </summary>
	public static void Show(APS aps, string robot_name, string extraInfo = null, bool bIsCustom = false)
	{
		if(Debug.isDebugBuild)
			Debug.Log("URC ---- Show " + aps + " robot_name " + robot_name + " bIsCustom " + bIsCustom);
		
		if(bIsOnScreen == true)
			return;

		if(aps == null || robot_name == null)
			return;
		setup(aps, robot_name, extraInfo, bIsCustom);
	}
	
	private static void setup(APS aps, string robot_name, string info, bool bIsCustom)
	{
        if (UIManager.Exists())
        {
            // Uses the z of the first UI camera, or the main camera's z when that entry has no
            // camera; then turns on single-touch and unblocks input.
            if (UIManager.instance.uiCameras[0].camera != null)
            {
                cam_pos_z = UIManager.instance.uiCameras[0].camera.transform.position.z;
            }
            else
            {
                cam_pos_z = Camera.main.transform.position.z;
            }
            UIManager.instance.SetOneTouchOnly(true);
            UIManager.instance.blockInput = false;
        }

        Vector3 vec = popup_bg.position;
        // The panel sits six units above the camera's z; for example, a camera at z = -10 puts it
        // at z = -4. Without a UIManager, the last stored cam_pos_z is used.
        vec.z = cam_pos_z + 6.0f;
        popup_bg.position = vec;

        if (UIManager.Exists() && UIManager.instance.uiCameras[0].camera != null)
        {
            // Gives the UI camera to every button and text that has none, and leaves existing
            // assignments as they are.
            Component[] buttons = popup_bg.GetComponentsInChildren<UIButton>();
            Component[] texts = popup_bg.GetComponentsInChildren<SpriteText>();
			foreach (UIButton button in buttons)
            {
				if( button.renderCamera == null )
                	button.renderCamera = UIManager.instance.uiCameras[0].camera;
            }
            foreach (SpriteText text in texts)
            {
                if (text.renderCamera == null)
                {
                    text.renderCamera = UIManager.instance.uiCameras[0].camera;
                    text.SetCamera(UIManager.instance.uiCameras[0].camera);
                }
            }
        }

		// A null info clears the label left over from an earlier Show, so an old label does not
		// carry into later analytics events.
		extraInfo = null;
		if(info != null)
			extraInfo = string.Empty + info;
		
		if(target_aps != null)
		target_aps = null;
		
		// Builds a fresh APS from the caller's four values, so the caller's object is not the one
		// being upgraded.
		target_aps = new APS(aps.armor, aps.power, aps.speed, aps.potential);
		
		// The name is shown as text only for custom robots; the texture and its scale are applied
		// only when an image is found.
		robot_image.Text = bIsCustom == true ? robot_name : string.Empty;
		Texture2D texImage = AsyncGlobals.GetRobotImage(robot_name, bIsCustom);
		if(texImage != null)
		{
			robot_image.renderer.material.mainTextureScale = new Vector2(2.44f, 1.729f);
			robot_image.renderer.material.SetTexture("_MainTex", texImage);
		}
		
		RefreshAPS();
		RefreshTabSelection();

		// Each time the pop-up opens, it starts on the armor tab.
		armor_button.Value = true;
        armor_button.spriteText.SetColor(new Color(2.0f/255.0f, 254.0f/255.0f, 6.0f/255.0f, 1.0f));
		SetSelected(APS.PARAMS.ARMOR);

		if(popup_bg != null)
			popup_bg.gameObject.SetActive(true);
		
		// The flag is set before the event is raised, so listeners that call isOnScreen see true.
		bIsOnScreen = true;
		
		if(UpgradePopUpOnScreen != null)
			UpgradePopUpOnScreen();

        // Swaps the intro hint for the narrator; when the narrator finishes,
        // FtuePopupEventCompleted shows the armor upgrade hint.
        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_VS_UPGRADE_ROBOT, true);
        FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_UPGRADE_ROBOT);        
    }
	
	private static void RefreshTabSelection()
	{
		if(target_aps != null)
		{
			// For example, ARMOR_BUFF_COUNT 3 shows "x3" and hides add_more, while 0 shows empty
			// text and reveals add_more.
			armor_count.Text = AsyncGlobals.ARMOR_BUFF_COUNT > 0 ? "x" + AsyncGlobals.ARMOR_BUFF_COUNT : string.Empty;
			power_count.Text = AsyncGlobals.POWER_BUFF_COUNT > 0 ? "x" + AsyncGlobals.POWER_BUFF_COUNT : string.Empty;
			speed_count.Text = AsyncGlobals.SPEED_BUFF_COUNT > 0 ? "x" + AsyncGlobals.SPEED_BUFF_COUNT : string.Empty;
			
			armor_add_more.gameObject.SetActive(AsyncGlobals.ARMOR_BUFF_COUNT <= 0);
			power_add_more.gameObject.SetActive(AsyncGlobals.POWER_BUFF_COUNT <= 0);
			speed_add_more.gameObject.SetActive(AsyncGlobals.SPEED_BUFF_COUNT <= 0);
		}
	}
	
	private static void RefreshAPS()
	{
		if(target_aps != null)
		{
			// The float casts avoid integer division. For example, if MAX_APS_INDIVIDUAL were 10
			// and armor 4, the bar would read 0.4 and its preview 0.5.
			armor.Value = (float)target_aps.armor/(float)APS.MAX_APS_INDIVIDUAL;
			power.Value = (float)target_aps.power/(float)APS.MAX_APS_INDIVIDUAL;
			speed.Value = (float)target_aps.speed/(float)APS.MAX_APS_INDIVIDUAL;
			
			armor_incr.Value = armor.Value + 1.0f/(float)APS.MAX_APS_INDIVIDUAL;
			power_incr.Value = power.Value + 1.0f/(float)APS.MAX_APS_INDIVIDUAL;
			speed_incr.Value = speed.Value + 1.0f/(float)APS.MAX_APS_INDIVIDUAL;
			
			armor.Text = string.Empty + target_aps.armor;
			power.Text = string.Empty + target_aps.power;
			speed.Text = string.Empty + target_aps.speed;
			
			// A potential of zero or less shows the no-capacity text.
			capacity_left.Text = target_aps.potential > 0 ? "CAPACITY LEFT " + target_aps.potential : "NO CAPACITY LEFT";
		}
	}

	private static void SetSelected(APS.PARAMS param)
	{
		if(Debug.isDebugBuild)
			Debug.Log("URC ---- SetSelected " + param.ToString());
		// Enum values other than these three leave the highlights unchanged.
		switch(param)
		{
		case APS.PARAMS.ARMOR:
			power_selection.gameObject.SetActive(false);
			speed_selection.gameObject.SetActive(false);
			armor_selection.gameObject.SetActive(true);
			break;
		case APS.PARAMS.POWER:
			armor_selection.gameObject.SetActive(false);
			speed_selection.gameObject.SetActive(false);
			power_selection.gameObject.SetActive(true);
			break;
		case APS.PARAMS.SPEED:
			armor_selection.gameObject.SetActive(false);
			power_selection.gameObject.SetActive(false);
			speed_selection.gameObject.SetActive(true);
			break;
		}
		
	}

	#region BUTTON HANDLERS
	void back_pressed(IUIObject obj)
    {
        if(bIsOnScreen == false)
			return;
        // Hides the armor hint, closes the limit hint, then closes the pop-up.
        FTUE_POPUP.SetEventVisible(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_US_ROBOT_ARMOR_UPGRADE, false);
        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_US_ROBOT_UPGRADE_LIMIT, false);
		if(Debug.isDebugBuild)
			Debug.Log("URC ---- back_pressed ");
		ForceClose();
	}
	
	void upgrade_pressed(IUIObject obj)
	{
		if(bIsOnScreen == false)
			return;
        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_US_ROBOT_ARMOR_UPGRADE, false);
        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_US_ROBOT_UPGRADE_LIMIT, false);
		// Gets the stat back from the button's methodIndex; obj must be a UIButton or the cast
		// throws.
		APS.PARAMS param = (APS.PARAMS)((UIButton)obj).methodIndex;
		if(Debug.isDebugBuild)
			Debug.Log("URC ---- upgrade_pressed " + param.ToString());
		
		// Show no capacity pop-up
		if(target_aps.CanUpgrade() == false)
		{
			PurchasePopUpController.Show(PurchasePopUpController.DisplayMode.WITH_OK_BUTTON, "No capacity left. Robot has reached it's highest capacity!!");
			return;
		}
		
		// Check if out of buff
		if(	(param == APS.PARAMS.ARMOR && AsyncGlobals.ARMOR_BUFF_COUNT <= 0) ||
			(param == APS.PARAMS.POWER && AsyncGlobals.POWER_BUFF_COUNT <= 0) ||
			(param == APS.PARAMS.SPEED && AsyncGlobals.SPEED_BUFF_COUNT <= 0))
		{
			// With no buffs for this stat, the press becomes a refill or store prompt. This check
			// comes before the per-stat maximum check, so a maxed stat with no buffs still shows
			// the prompt.
			add_more_pressed(obj);
			return;
		}
		
		// Show reached max pop-up
		if(target_aps.CanUpgrade(param, 1) == false)
		{
			PurchasePopUpController.Show(PurchasePopUpController.DisplayMode.WITH_OK_BUTTON, "Robot has reached its max upgrade!!");
			return;
		}
		
		// Raises the chosen stat by one on the local copy; RefreshTabSelection later re-reads the
		// buff counts from AsyncGlobals.
		target_aps.Upgrade(param, 1);
		if(Debug.isDebugBuild)
			Debug.Log("URC ---- Upgraded APS := " + target_aps.ToString());

        // The label suffix is the stat's letter. For example, extraInfo "boss" with POWER gives
        // "boss_P", and no extraInfo gives "robot_name_P"; any value other than ARMOR or POWER
        // gives "S".
        string stat = "A";
        if (param == APS.PARAMS.ARMOR)
            stat = "A";
        else if (param == APS.PARAMS.POWER)
            stat = "P";
        else
            stat = "S";

        if (extraInfo != null)
        {
            RalletecMobileAnalyticsManager.getInstance().SendEvent("Upgrade", extraInfo + "_" + stat);
        }
        else
        {
            RalletecMobileAnalyticsManager.getInstance().SendEvent("Upgrade","robot_name_"+stat);
        }

        // Counts one step of progress for each successful upgrade.
        MissionsController.SetMissionProgress(MISSION.RAISER, 1);

        RefreshTabSelection();
		RefreshAPS();
		
		// Listeners get the same object held in target_aps, so later upgrades in this session keep
		// changing what they received.
		if(UpgradedAPS != null && target_aps != null)
			UpgradedAPS(target_aps, extraInfo);

        // Shows the limit hint after every successful upgrade.
        FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_US_ROBOT_UPGRADE_LIMIT);
    }

	void button_pressed(IUIObject obj)
	{
		if(bIsOnScreen == false)
			return;
        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_US_ROBOT_ARMOR_UPGRADE, false);
        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_US_ROBOT_UPGRADE_LIMIT, false);

		// Reads the radio values rather than obj; the first tab found on is chosen, checked in
		// armor, power, speed order.
		if(armor_button.Value == true)
			SetSelected(APS.PARAMS.ARMOR);
		else if(power_button.Value == true)
			SetSelected(APS.PARAMS.POWER);
		else if(speed_button.Value == true)
			SetSelected(APS.PARAMS.SPEED);
	}
	
	void add_more_pressed(IUIObject obj)
	{
		if(bIsOnScreen == false)
			return;
		
		// The prompt text depends on the wallet: if the coins fall short of the pack cost, it asks
		// "Get more coins?" with tag "store"; otherwise it offers a refill with tag "refill". For
		// example, a cost of 50 with 30 coins gives "store".
		APS.PARAMS param = (APS.PARAMS)((UIButton)obj).methodIndex;
        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_US_ROBOT_ARMOR_UPGRADE, false);
        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_US_ROBOT_UPGRADE_LIMIT, false);
        switch(param)
		{
		case APS.PARAMS.ARMOR:
			InAppProduct armorPack = InAppEventListener.GetProductInfo("armor_pack");
			int totalCoins = PlayblazerManager.GetWalletSteelCoins();				// Coins
			// The cost is parsed with Convert.ToInt32, which throws if the text is not a number.
			int cost = Convert.ToInt32(armorPack.cost);
			string str = string.Empty;
			string strTag = null;
			if(totalCoins < cost)
			{
				str = "Get more coins?";
				strTag = "store";
			}
			else
			{
				str = string.Format("You are out of Armor pack. Instant refill will give you {0} Armor Pack for {1} coins.", armorPack.quantity, armorPack.cost);
				strTag = "refill";
			}
			string[] strings = new string[]{"No", "Yes"};
			// The tag is stored with the prompt and read back by AddArmorButtonPressed to choose
			// between buying and going to the store.
			PurchasePopUpController.ShowCustom(str, strings, null, AddArmorButtonPressed, strTag);
			break;
		case APS.PARAMS.POWER:
			InAppProduct powerPack = InAppEventListener.GetProductInfo("power_pack");
			totalCoins = PlayblazerManager.GetWalletSteelCoins();				// Coins
			cost = Convert.ToInt32(powerPack.cost);
			str = string.Empty;
			strTag = null;
			if(totalCoins < cost)
			{
				str = "Get more coins?";
				strTag = "store";
			}
			else
			{
				str = string.Format("You are out of Power pack. Instant refill will give you {0} Power Pack for {1} coins.", powerPack.quantity, powerPack.cost);
				strTag = "refill";
			}
			strings = new string[]{"No", "Yes"};
			PurchasePopUpController.ShowCustom(str, strings, null, AddPowerButtonPressed, strTag);
			break;
		case APS.PARAMS.SPEED:
			InAppProduct speedPack = InAppEventListener.GetProductInfo("speed_pack");
			totalCoins = PlayblazerManager.GetWalletSteelCoins();				// Coins
			cost = Convert.ToInt32(speedPack.cost);
			str = string.Empty;
			strTag = null;
			if(totalCoins < cost)
			{
				str = "Get more coins?";
				strTag = "store";
			}
			else
			{
				str = string.Format("You are out of Speed pack. Instant refill will give you {0} Speed Pack for {1} coins.", speedPack.quantity, speedPack.cost);
				strTag = "refill";
			}
			strings = new string[]{"No", "Yes"};
			PurchasePopUpController.ShowCustom(str, strings, null, AddSpeedButtonPressed, strTag);
			break;
		}
	}
	
	public void AddArmorButtonPressed(PurchasePopUpController.ButtonType buttonType)
	{
		// CUSTOM_1 closes the prompt. CUSTOM_2 routes by tag: "refill" buys the pack, and any
		// other tag opens the store at "bank.pack.31". Other button types are ignored.
		switch (buttonType)
        {
            case PurchasePopUpController.ButtonType.CUSTOM_1:	// Cancel
				PurchasePopUpController.ForceClose();
				break;    
            case PurchasePopUpController.ButtonType.CUSTOM_2:	// Buy
				if(PurchasePopUpController.GetTag() == "store")
				{
					GoToStore("bank.pack.31");
				}
				else if(PurchasePopUpController.GetTag() == "refill")
				{
					// Scheduled by method name through Invoke rather than called directly, so the
					// string must match BuyArmorPack.
					Invoke("BuyArmorPack", 0.0f);
				}
				else
				{
					GoToStore("bank.pack.31");
				}
				break;
        } // end of switch
	}
	
	public void AddPowerButtonPressed(PurchasePopUpController.ButtonType buttonType)
	{
		// Same routing as AddArmorButtonPressed, but for the power pack.
		switch (buttonType)
        {
            case PurchasePopUpController.ButtonType.CUSTOM_1:	// Cancel
				PurchasePopUpController.ForceClose();
				break;    
            case PurchasePopUpController.ButtonType.CUSTOM_2:	// Buy
				if(PurchasePopUpController.GetTag() == "store")
				{
					GoToStore("bank.pack.31");
				}
				else if(PurchasePopUpController.GetTag() == "refill")
				{
					Invoke("BuyPowerPack", 0.0f);
				}
				else
				{
					GoToStore("bank.pack.31");
				}
				break;
        } // end of switch
	}
	
	public void AddSpeedButtonPressed(PurchasePopUpController.ButtonType buttonType)
	{
		// Same routing as AddArmorButtonPressed, but for the speed pack.
		switch (buttonType)
        {
            case PurchasePopUpController.ButtonType.CUSTOM_1:	// Cancel
				PurchasePopUpController.ForceClose();
				break;    
            case PurchasePopUpController.ButtonType.CUSTOM_2:	// Buy
				if(PurchasePopUpController.GetTag() == "store")
				{
					GoToStore("bank.pack.31");
				}
				else if(PurchasePopUpController.GetTag() == "refill")
				{
					Invoke("BuySpeedPack", 0.0f);
				}
				else
				{
					GoToStore("bank.pack.31");
				}
				break;
        } // end of switch
	}
	
	public void BuyArmorPack()
	{
		// Uses the same product id whose price add_more_pressed showed.
		InAppEventListener.GetInstance().BuyInAppProduct("armor_pack");
	}
	
	public void BuyPowerPack()
	{
		InAppEventListener.GetInstance().BuyInAppProduct("power_pack");
	}
	
	public void BuySpeedPack()
	{
		InAppEventListener.GetInstance().BuyInAppProduct("speed_pack");
	}
	
	public void GoToStore(string prodId)
	{
		// Both branches set the product to scroll to and the bank tab, then close the pop-up. If a
		// store is in the scene, its tab is switched in place; otherwise the "store" level is
		// queued and the "Loading" scene is loaded.
		GameObject go = null;
		StoreController sc = null;
		
		go = GameObject.Find("StoreGameObject");
		
		if(go != null)
			sc = go.transform.GetComponentInChildren<StoreController>();

		if(sc!=null)
		{
			AsyncGlobals.ProductToScroll = prodId;
		
			Globals.gStoreTabSelected = eStoreTab.BANK;
			ForceClose();
			sc.SelectStoreTab(Globals.gStoreTabSelected);
		}
		else
		{
			AsyncGlobals.ProductToScroll = prodId;
			Globals.gStoreTabSelected = eStoreTab.BANK;
			Globals.nextLevelToLoad = "store";
			ForceClose();
			Application.LoadLevel("Loading");
		}
	}

	#endregion
	
	public void PurchaseSuccessfull(string productId)
	{
		// Any product id refreshes counts and stats, even while the panel is hidden.
		RefreshTabSelection();
		RefreshAPS();
	}
	
    public void FtuePopupEventCompleted(FTUE_POPUP.FTUE_POPUP_EVENTS ftue_event)
    {
        // Chains the FTUE steps: when the narrator started by setup finishes, the armor upgrade
        // hint is shown.
        if (ftue_event == FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_UPGRADE_ROBOT)
        {
            FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_US_ROBOT_ARMOR_UPGRADE);
        }
    }
}
