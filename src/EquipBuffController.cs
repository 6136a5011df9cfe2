/*
 * Drives a popup in which the player buys boosts, equips them into up to three slots and unlocks
 * those slots, keeping all state in static fields so other code can query it without an instance.
 * Init spawns the popup prefab once and builds one Buff per BuffType; Start then wires the
 * prefab's buttons and fills the scroll list, and Show and ForceClose toggle it. Button handlers
 * open PurchasePopUpController dialogs whose tags are read back in the matching callback, and
 * confirmed purchases are deferred with Invoke. The result of a purchase comes back through
 * PurchaseSuccessfull, which refreshes slots and equips the pending boost, while equip changes are
 * announced through EquippedBuffsUpdated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipBuffController : MonoBehaviour
{
    /// <summary>
    /// Component on the spawned prefab; Init uses it as its run-once guard and OnDestroy clears it
    /// so a later Init can spawn the popup again.
    /// </summary>
    private static EquipBuffController buffController;

    /// <summary>
    /// One Buff per BuffType value, added in enum order by Init, so buffs[n] is the buff whose type
    /// value is n; every buffs[index] lookup in this class relies on that.
    /// </summary>
    private static List<Buff> buffs;
    /// <summary>
    /// The three equip slots, each holding a BuffType value or -1 for an empty slot; slot i is
    /// drawn by equipped_buff_(i+1) and cross_bt_(i+1).
    /// </summary>
    private static int[] equipped_buffs;
    /// <summary>
    /// BuffType value that EquipBuff could not place because every unlocked slot was full;
    /// PurchaseSuccessfull equips it once a slot purchase succeeds, and -1 means nothing is
    /// waiting.
    /// </summary>
    private static int buff_to_equip = -1;

    /// <summary>
    /// Slot index of the most recently equipped buff; UnEquipBuff moves it to another occupied slot
    /// when that slot is emptied, and the "remove" dialog branch unequips the buff it points at.
    /// </summary>
    private static int last_equipped_buff_index;

    /// <summary>
    /// Raised by setup once the popup has become visible.
    /// </summary>
    public static event Action EquipBuffPopUpOnScreen;

    /// <summary>
    /// Raised by ForceClose only when the popup was actually visible.
    /// </summary>
    public static event Action EquipBuffPopUpDismiss;

    /// <summary>
    /// Receives the live equipped_buffs array itself, not a copy, after each equip, unequip or use.
    /// </summary>
    public static event Action<int[]> EquippedBuffsUpdated;

    /// <summary>
    /// Raised by UseEquippedBuff with the type of the buff that was just consumed.
    /// </summary>
    public static event Action<Buff.BuffType> BuffUsed;

    /// <summary>
    /// Does nothing once a controller exists, so repeated calls are harmless; the UI wiring happens
    /// later in Start on the spawned instance.
    /// </summary>
    public static void Init()
    {
        if (buffController == null)
        {
            if (Debug.isDebugBuild)
                Debug.Log("EBC ---- Init");

            // The instantiated prefab keeps running because Start marks it DontDestroyOnLoad, so
            // Init is needed only once per lifetime of that object.
            GameObject myClone = (GameObject)GameObject.Instantiate(
                AssetBundles.LoadResource("AsyncMultiplayer/EquipBuff/equipBuffPopUp.prefab", AssetBundles.abMenuPrefabs));
            if (myClone != null)
            {
                myClone.name = "equipBuffPopUp";

                buffController = myClone.transform.GetComponent<EquipBuffController>();

                if (buffs == null)
                {
                    buffs = new List<Buff>();
                }

                if (equipped_buffs == null)
                {
                    equipped_buffs = new int[3];
                }
                // Every slot starts empty here, even when the array survives from an earlier run,
                // and is then refilled only from the buffs reporting EQUIPPED below.
                for (int i=0; i<equipped_buffs.Length; i++)
                {
                    equipped_buffs[i] = -1;
                }

                // Clears every pending purchase or equip request so no dialog answer from before
                // can act on the new popup.
                buff_to_purchase = null;
                slot_to_unlock = null;
                buff_to_equip = -1;
                last_equipped_buff_index = 0;
                int numEquippedBuffs = 0;

                // The state each new Buff reports right after construction decides which slots
                // start filled; equipped buffs take slots in enum order, so with types 2 and 5
                // equipped the slots become {2, 5, -1}.
                for (int i=0; i<(int)Buff.BuffType.MAX; i++)
                {
                    Buff buff = new Buff((Buff.BuffType)i);
                    buffs.Add(buff);
                    if (buff.state == Buff.BuffState.EQUIPPED)
                    {
                        equipped_buffs[numEquippedBuffs++] = (int)buff.type;
                    }
                }

                // With two equipped buffs found, numEquippedBuffs is 2 and the last used slot is
                // index 1; with none it stays 0.
                if (numEquippedBuffs > 0)
                {
                    last_equipped_buff_index = numEquippedBuffs - 1;
                }
            }
        }
    }

    /// <summary>
    /// Moves the parent of popup_bg, so the whole popup shifts vertically; it has no effect until
    /// Start has found popup_bg.
    /// </summary>
    public static void SetPopup_Y(float pos_y)
    {
        if (popup_bg != null)
        {
            Vector3 pos = new Vector3(0.0f, pos_y, 0.0f);
            popup_bg.parent.position = pos;
        }
    }

    // Use this for initialization
    private void Start()
    {
        // Keeps the popup alive across scene loads, which Init depends on since it spawns the
        // prefab only once.
        DontDestroyOnLoad(this);

        if (Debug.isDebugBuild)
            Debug.Log("EBC ---- Start");

        // popup_bg is the root that Show and ForceClose activate and deactivate; the lookups below
        // assume it exists.
        popup_bg = transform.Find("popup_bg");

        Transform transBack = popup_bg.Find("back_button");
        if (transBack != null)
        {
            UIButton uiButton = transBack.GetComponent<UIButton>();
            uiButton.SetValueChangedDelegate(back_pressed);
        }

        Transform transCoin = popup_bg.Find("coins");
        if (transCoin != null)
        {
            UIButton uiButton = transCoin.GetComponent<UIButton>();
            if (uiButton != null)
            {
                coins_text = uiButton.spriteText;
            }
        }

        //buff slot #1
        Transform trans = Utility.FindTransform(transform, "buff_slot_1");
        if (trans != null)
        {
            buff_slot_1 = trans.GetComponent<UIButton>();

            Transform transBuffSlot1 = Utility.FindTransform(trans, "buff");
            if (transBuffSlot1 != null)
            {
                equipped_buff_1 = transBuffSlot1.GetComponent<UIStateToggleBtn>();

                Transform transCross = Utility.FindTransform(transBuffSlot1, "cross");
                if (transCross != null)
                {
                    cross_bt_1 = transCross.GetComponent<UIButton>();
                    // -1 marks an empty slot; RefreshEquippedBuffs later writes the equipped
                    // buff's type here so cross_pressed knows which buff to remove.
                    cross_bt_1.methodIndex = -1;
                    cross_bt_1.SetValueChangedDelegate(cross_pressed);
                }
            }

            Transform transUnlockSlot1 = Utility.FindTransform(trans, "unlock_slot");
            if (transUnlockSlot1 != null)
            {
                unlock_slot_1 = transUnlockSlot1.GetComponent<UIButton>();
                if (unlock_slot_1 != null)
                {
                    // The number 1 to 3 is what unlock_slot_pressed maps to the product id of this
                    // slot.
                    unlock_slot_1.methodIndex = 1;
                    unlock_slot_1.SetValueChangedDelegate(unlock_slot_pressed);
                }
            }
        }
        //buff slot #2
        trans = Utility.FindTransform(transform, "buff_slot_2");
        if (trans != null)
        {
            buff_slot_2 = trans.GetComponent<UIButton>();

            Transform transBuffSlot2 = Utility.FindTransform(trans, "buff");
            if (transBuffSlot2 != null)
            {
                equipped_buff_2 = transBuffSlot2.GetComponent<UIStateToggleBtn>();

                Transform transCross = Utility.FindTransform(transBuffSlot2, "cross");
                if (transCross != null)
                {
                    cross_bt_2 = transCross.GetComponent<UIButton>();
                    cross_bt_2.methodIndex = -1;
                    cross_bt_2.SetValueChangedDelegate(cross_pressed);
                }
            }

            Transform transUnlockSlot2 = Utility.FindTransform(trans, "unlock_slot");
            if (transUnlockSlot2 != null)
            {
                unlock_slot_2 = transUnlockSlot2.GetComponent<UIButton>();
                if (unlock_slot_2 != null)
                {
                    unlock_slot_2.methodIndex = 2;
                    unlock_slot_2.SetValueChangedDelegate(unlock_slot_pressed);
                }
            }
            // Slots 2 and 3 start disabled; RefreshSlots, called at the end of Start, enables them
            // again if their products are owned.
            buff_slot_2.controlIsEnabled = false;
        }
        //buff slot #3
        trans = Utility.FindTransform(transform, "buff_slot_3");
        if (trans != null)
        {
            buff_slot_3 = trans.GetComponent<UIButton>();

            Transform transBuffSlot3 = Utility.FindTransform(trans, "buff");
            if (transBuffSlot3 != null)
            {
                equipped_buff_3 = transBuffSlot3.GetComponent<UIStateToggleBtn>();

                Transform transCross = Utility.FindTransform(transBuffSlot3, "cross");
                if (transCross != null)
                {
                    cross_bt_3 = transCross.GetComponent<UIButton>();
                    cross_bt_3.methodIndex = -1;
                    cross_bt_3.SetValueChangedDelegate(cross_pressed);
                }
            }

            Transform transUnlockSlot3 = Utility.FindTransform(trans, "unlock_slot");
            if (transUnlockSlot3 != null)
            {
                unlock_slot_3 = transUnlockSlot3.GetComponent<UIButton>();
                if (unlock_slot_3 != null)
                {
                    unlock_slot_3.methodIndex = 3;
                    unlock_slot_3.SetValueChangedDelegate(unlock_slot_pressed);
                }
            }
            buff_slot_3.controlIsEnabled = false;
        }

        // The guard keeps the first found scroll list; containerTrans is the item template that
        // addScrollItems clones and then destroys.
        if (scroll_list == null)
        {
            Transform transList = Utility.FindTransform(transform, "scroll_list");
            if (transList != null)
            {
                scroll_list = transList.GetComponent<UIScrollList>();

                containerTrans = Utility.FindTransform(transform, "scroll_item_container");
            }
        }

        // On screens wider than 1024 pixels the left and right halves are pushed to fixed x
        // positions of 0.03 and -0.03 in world space.
        if (Screen.width > 1024)
        {
            //LEFT 
            Transform transLeftPart = Utility.FindTransform(popup_bg, "left_part");
            adjustLeftWidth(transLeftPart);
            transLeftPart = Utility.FindTransform(popup_bg, "bg_left");
            adjustLeftWidth(transLeftPart);
            //RIGHT
            Transform transRightPart = Utility.FindTransform(popup_bg, "right_part");
            adjustRightWidth(transRightPart);
            transRightPart = Utility.FindTransform(popup_bg, "bg_right");
            adjustRightWidth(transRightPart);
        }

        // Populates the slots and their icons before the popup is first shown; setup repeats this
        // on every Show because coins and purchases may change in between.
        coins_text.Text = "Coins " + PlayblazerManager.GetWalletSteelCoins();
        RefreshSlots();
        RefreshEquippedBuffs();
        // Schedules the list build through Unity's Invoke instead of running it inside Start;
        // reset runs straight after, so the popup starts hidden.
        Invoke("addScrollItems", 0.0f);

        reset();
    }

    /// <summary>
    /// Builds one list row per buff by cloning the template row, then destroys the template, so
    /// this can fill the list only once per template.
    /// </summary>
    private void addScrollItems()
    {
        if (scroll_list != null && containerTrans != null && buffs != null)
        {
            foreach (var buff in buffs)
            {
                // The NONE type is skipped, so it gets no row.
                if (buff != null && buff.type != Buff.BuffType.NONE)
                {
                    int index = (int)buff.type;
                    // The lowercased type name is computed but the icon itself is chosen below by
                    // toggle state, using the type value as the state index.
                    string boostImage = buff.type.ToString().ToLower();// eg. "merry_go_round"

                    GameObject itemContainer = (GameObject)GameObject.Instantiate(containerTrans.gameObject);
                    if (itemContainer != null)
                    {
                        //bg
                        Transform trans = Utility.FindTransform(itemContainer.transform, "bg");
                        if (trans != null)
                        {
                            UIButton btScrollItem = trans.GetComponent<UIButton>();
                            btScrollItem.Text = buff.description;
                        }
                        //buff
                        trans = Utility.FindTransform(itemContainer.transform, "buff");
                        if (trans != null)
                        {
                            UIStateToggleBtn uiStateToggleBtn = trans.GetComponent<UIStateToggleBtn>();
                            if (uiStateToggleBtn != null)
                            {
                                uiStateToggleBtn.SetToggleState(index);
                            }
                        }
                        //buy_buff
                        trans = Utility.FindTransform(itemContainer.transform, "buy_buff");
                        if (trans != null)
                        {
                            UIButton btBuyBuff = trans.GetComponent<UIButton>();
                            // methodIndex carries the buff's type value so buy_buff_pressed and
                            // equip_buff_pressed can look it up in buffs.
                            btBuyBuff.methodIndex = index;
                            btBuyBuff.Text = InAppEventListener.GetCostOfProduct(buff.purchaseId);
                            btBuyBuff.SetValueChangedDelegate(buy_buff_pressed);
                        }
                        //equip_buff
                        trans = Utility.FindTransform(itemContainer.transform, "equip_buff");
                        if (trans != null)
                        {
                            UIButton btEquipBuff = trans.GetComponent<UIButton>();
                            btEquipBuff.methodIndex = index;
                            btEquipBuff.Text = (buff.state == Buff.BuffState.EQUIP) ? "EQUIP" : "EQUIPPED";
                            btEquipBuff.SetValueChangedDelegate(equip_buff_pressed);
                        }

                        // Applies the enabled state and cost text that RefreshBuffScrollList and
                        // set_button_state(int) also apply later, so new rows match refreshed
                        // rows.
                        set_button_state(itemContainer, buff);
                        scroll_list.AddItem(itemContainer);//Instantiates a UI Scroll List Item and adds it to the UIScrollList
                    }
                }
            }

            // The template is hidden before Destroy so it does not show for the rest of the frame,
            // and nulling it makes later calls skip the list build.
            if (containerTrans != null)
            {
                containerTrans.gameObject.SetActive(false);
                GameObject.Destroy(containerTrans.gameObject);
                containerTrans = null;
            }

            scroll_list.RepositionItems();//Reposition Items in the list Checks the layout of the UIScrollList and repositions all items and background element in the scroller accordingly
        }
    }

    /// <summary>
    /// Sets an absolute world x rather than an offset, so calling it twice gives the same result;
    /// the width check repeats the caller's.
    /// </summary>
    void adjustLeftWidth(Transform trans)
    {
        if (trans != null && Screen.width > 1024)
        {
            Vector3 pos = trans.position;
            pos.x = 0.03f;
            trans.position = pos;
        }
    }

    void adjustRightWidth(Transform trans)
    {
        if (trans != null && Screen.width > 1024)
        {
            Vector3 pos = trans.position;
            pos.x = -0.03f;
            trans.position = pos;
        }
    }

    /// <summary>
    /// Every handler here returns early while the popup is hidden so stray input on inactive
    /// buttons does nothing.
    /// </summary>
    void back_pressed(IUIObject obj)
    {
        if (!bIsOnScreen)
            return;

        if (Debug.isDebugBuild)
            Debug.Log("EBC ---- back_pressed ");

        ForceClose();
    }

    void cross_pressed(IUIObject obj)
    {
        if (!bIsOnScreen)
            return;

        // methodIndex is -1 for an empty slot and otherwise the equipped buff's type value, as set
        // by RefreshEquippedBuffs.
        int index = ((UIButton)obj).methodIndex;
        Buff.BuffType buffType = (Buff.BuffType)index;
        if (Debug.isDebugBuild)
        {
            Debug.Log("EBC ---- cross_pressed " + buffType.ToString());
        }

        if (index != -1)
        {
            Buff buff = buffs[index];
            UnEquipBuff(buff);
        }
    }

    /// <summary>
    /// Asks the player to confirm buying the clicked slot; the product id rides along as the dialog
    /// tag and comes back in UnlockSlotPopUp.
    /// </summary>
    void unlock_slot_pressed(IUIObject obj)
    {
        if (Debug.isDebugBuild)
            Debug.Log("EBC ---- unlock_slot_pressed ");

        if (!bIsOnScreen)
            return;

        int index = ((UIButton)obj).methodIndex;

        // Indexes 1, 2 and 3 map to their slot product; any other value falls back to the first
        // slot's product.
        string productId = "buff_slot_1";
        switch (index)
        {
            case 1:
                productId = "buff_slot_1";
                break;
            case 2:
                productId = "buff_slot_2";
                break;
            case 3:
                productId = "buff_slot_3";
                break;
        }

        if (Debug.isDebugBuild)
            Debug.Log("EBC ---- unlock_slot_pressed " + productId);

        InAppProduct product = InAppEventListener.GetProductInfo(productId);
        string costProduct = InAppEventListener.GetCostOfProduct(productId);

        string message = string.Empty;
        string tag = null;
        {
            message = string.Format("Pay {0} coins to unlock this boost slot.", costProduct);
            tag = productId;
            string[] buttonTexts = { "No", "Yes" };
            string[] texts = { string.Empty, "Coins " + PlayblazerManager.GetWalletSteelCoins() };
            PurchasePopUpController.ShowCustom(message, buttonTexts, texts, UnlockSlotPopUp, tag);
        }
    }

    /// <summary>
    /// "No" closes the dialog; "Yes" stores the tagged product id and runs UnlockSlot on a later
    /// frame through Invoke.
    /// </summary>
    public void UnlockSlotPopUp(PurchasePopUpController.ButtonType buttonType)
    {
        switch (buttonType)
        {
            case PurchasePopUpController.ButtonType.CUSTOM_1:
                {
                    PurchasePopUpController.ForceClose();
                }
                break;
            case PurchasePopUpController.ButtonType.CUSTOM_2:
                {
                    // Concatenating with string.Empty turns a null tag into an empty string rather
                    // than null.
                    slot_to_unlock = string.Empty + PurchasePopUpController.GetTag();
                    Invoke("UnlockSlot", 0.0f);
                }
                break;
        }
    }

    /// <summary>
    /// Either warns about low coins with a route to the store, or asks to confirm paying for the
    /// buff; the wording depends on whether a free unlocked slot remains for it.
    /// </summary>
    void buy_buff_pressed(IUIObject obj)
    {
        if (!bIsOnScreen)
            return;

        int index = ((UIButton)obj).methodIndex;
        Buff.BuffType buffType = (Buff.BuffType)index;
        if (Debug.isDebugBuild)
            Debug.Log("EBC ---- buy_buff_pressed " + buffType.ToString());

        Buff buff = buffs[index];

        InAppProduct product = InAppEventListener.GetProductInfo(buff.purchaseId);
        int currentCoins = PlayblazerManager.GetWalletSteelCoins();
        int costCoins = Convert.ToInt32(product.cost);

        string message = string.Empty;
        string tag = null;
        // Example: 40 coins against a cost of 50 takes this branch and tags the dialog "store",
        // which LowCurrencyPopup answers.
        if (currentCoins < costCoins)
        {
            int equipped_count = GetValidEquippedBuffCount();
            // GetValidEquippedBuffCount also clears slots whose buff is no longer EQUIPPED, so
            // this comparison uses pruned data.
            if (equipped_count < slots_unlocked)
            {
                message = "You do not have enough coins to get this boost equipped.";
            }
            else
            {
                message = "You do not have enough coins to equip this boost.";
            }
            tag = "store";
            string[] buttonTexts = { "Back", "Store" };
            string[] texts = { string.Empty, "Coins " + PlayblazerManager.GetWalletSteelCoins() };
            PurchasePopUpController.ShowCustom(message, buttonTexts, texts, LowCurrencyPopup, tag);
        }
        else
        {
            string costProduct = InAppEventListener.GetCostOfProduct(buff.purchaseId);

            int equipped_count = GetValidEquippedBuffCount();
            if (equipped_count < slots_unlocked)
            {
                message = string.Format("Pay {0} coins to get this boost equipped.", costProduct);
            }
            else
            {
                message = string.Format("Pay {0} coins to equip this boost.", costProduct);
            }
            // The tag is the buff's purchase id, which BuyBuffPopup copies into buff_to_purchase
            // on "Yes".
            tag = buff.purchaseId;
            string[] buttonTexts = { "No", "Yes" };
            string[] texts = { string.Empty, "Coins " + PlayblazerManager.GetWalletSteelCoins() };
            PurchasePopUpController.ShowCustom(message, buttonTexts, texts, BuyBuffPopup, tag);
        }
    }

    /// <summary>
    /// Equip buttons are enabled only for buffs in the EQUIP state, set by set_button_state.
    /// </summary>
    void equip_buff_pressed(IUIObject obj)
    {
        if (!bIsOnScreen)
            return;

        int index = ((UIButton)obj).methodIndex;
        Buff.BuffType buffType = (Buff.BuffType)index;
        Buff buff = buffs[index];
        if (Debug.isDebugBuild)
        {
            Debug.Log("EBC ---- equip_buff_pressed " + buffType.ToString());
        }

        EquipBuff(buff);
    }

    /// <summary>
    /// Puts the buff in the first free slot allowed by the unlocked slot count and returns true, or
    /// remembers it in buff_to_equip and opens a dialog explaining that a slot is needed.
    /// </summary>
    bool EquipBuff(Buff buff)
    {
        bool bResult = false;
        // Cleared first so a pending buff from an earlier refusal is not equipped after an
        // unrelated slot purchase.
        buff_to_equip = -1;

        // With slots_unlocked at zero nothing happens and false is returned without a dialog.
        if (buff != null && slots_unlocked > 0)
        {
            // With one unlocked slot only slot index 0 is ever filled.
            if (slots_unlocked == 1)
            {
                if (equipped_buffs[0] == -1)
                {
                    buff.SetState(Buff.BuffState.EQUIPPED);
                    equipped_buffs[0] = (int)buff.type;
                    last_equipped_buff_index = 0;
                    bResult = true;
                }
                else
                {
                    buff_to_equip = (int)buff.type;
                    // Offers the next slot in order: slot 3's product if slot 2 is already owned,
                    // otherwise slot 2's.
                    string productId = (InAppEventListener.IsProductPurchased("buff_slot_2")) ?
                        "buff_slot_3" : "buff_slot_2";
                    string costProduct = InAppEventListener.GetCostOfProduct(productId);
                    string message = string.Format("To get this boost equipped you have to unlock a boost slot for {0} coins or remove an equipped boost.", costProduct);
                    // The "slot" tag makes SlotConditionPopup run BuySlot when the player picks
                    // "Unlock".
                    string tag = "slot";
                    string[] buttonTexts = { "Back", "Unlock" };
                    string[] texts = { string.Empty, "Coins " + PlayblazerManager.GetWalletSteelCoins() };
                    PurchasePopUpController.ShowCustom(message, buttonTexts, texts, SlotConditionPopup, tag);
                }
            }
            else if (slots_unlocked == 2)
            {
                if (equipped_buffs[0] == -1)
                {
                    buff.SetState(Buff.BuffState.EQUIPPED);
                    equipped_buffs[0] = (int)buff.type;
                    last_equipped_buff_index = 0;
                    bResult = true;
                }
                else if (InAppEventListener.IsProductPurchased("buff_slot_2") && equipped_buffs[1] == -1)
                {
                    buff.SetState(Buff.BuffState.EQUIPPED);
                    equipped_buffs[1] = (int)buff.type;
                    last_equipped_buff_index = 1;
                    bResult = true;
                }
                else if (InAppEventListener.IsProductPurchased("buff_slot_3") && equipped_buffs[2] == -1)
                {
                    buff.SetState(Buff.BuffState.EQUIPPED);
                    equipped_buffs[2] = (int)buff.type;
                    last_equipped_buff_index = 2;
                    bResult = true;
                }
                else
                {
                    buff_to_equip = (int)buff.type;
                    string productId = (InAppEventListener.IsProductPurchased("buff_slot_2")) ?
                        "buff_slot_3" : "buff_slot_2";
                    string costProduct = InAppEventListener.GetCostOfProduct(productId);
                    string message = string.Format("To get this boost equipped you have to unlock a boost slot for {0} coins or remove an equipped boost.", costProduct);
                    string tag = "slot";
                    string[] buttonTexts = { "Back", "Unlock" };
                    string[] texts = { string.Empty, "Coins " + PlayblazerManager.GetWalletSteelCoins() };
                    PurchasePopUpController.ShowCustom(message, buttonTexts, texts, SlotConditionPopup, tag);
                }
            }
            else if (slots_unlocked == 3)
            {
                if (equipped_buffs[0] == -1)
                {
                    buff.SetState(Buff.BuffState.EQUIPPED);
                    equipped_buffs[0] = (int)buff.type;
                    last_equipped_buff_index = 0;
                    bResult = true;
                }
                else if (equipped_buffs[1] == -1)
                {
                    buff.SetState(Buff.BuffState.EQUIPPED);
                    equipped_buffs[1] = (int)buff.type;
                    last_equipped_buff_index = 1;
                    bResult = true;
                }
                else if (equipped_buffs[2] == -1)
                {
                    buff.SetState(Buff.BuffState.EQUIPPED);
                    equipped_buffs[2] = (int)buff.type;
                    last_equipped_buff_index = 2;
                    bResult = true;
                }
                else
                {
                    buff_to_equip = (int)buff.type;
                    string message = "To get this boost equipped you have to remove an equipped boost.";
                    string tag = null;
                    string[] buttonTexts = { "Back" };
                    string[] texts = { string.Empty, "Coins " + PlayblazerManager.GetWalletSteelCoins() };
                    PurchasePopUpController.ShowCustom(message, buttonTexts, texts, SlotConditionPopup, tag);
                }
            }
        }

        // Widgets and listeners are updated only when a slot actually changed.
        if (bResult)
        {
            RefreshEquippedBuffs();
            RefreshBuffScrollList();
            if (EquippedBuffsUpdated != null) EquippedBuffsUpdated(equipped_buffs);
        }

        return bResult;
    }

    /// <summary>
    /// Moves an equipped buff back to the EQUIP state and returns true, or returns false for a null
    /// buff or one not EQUIPPED.
    /// </summary>
    bool UnEquipBuff(Buff buff)
    {
        bool bResult = false;

        if (buff != null && buff.state == Buff.BuffState.EQUIPPED)
        {
            bResult = true;

            // The slot entry is not cleared here; RefreshEquippedBuffs below sees the buff no
            // longer reports EQUIPPED and writes -1 into its slot.
            buff.SetState(Buff.BuffState.EQUIP);

            // Stays 0 if the type is not found in any slot.
            int index = 0;
            for (int i = 0; i < equipped_buffs.Length; i++)
            {
                if (equipped_buffs[i] == (int)buff.type)
                {
                    index = i;
                    break;
                }
            }
            // When the emptied slot was the last used one, the marker moves to another occupied
            // slot: equipped {3, 7, -1} with last 1, removing type 7 finds slot 2 empty and sets
            // last to 0.
            if (last_equipped_buff_index == index)
            {
                if (last_equipped_buff_index == 0)
                {
                    if (equipped_buffs[1] != -1)
                    {
                        last_equipped_buff_index = 1;
                    }
                    else if (equipped_buffs[2] != -1)
                    {
                        last_equipped_buff_index = 2;
                    }
                }
                else if (last_equipped_buff_index == 1)
                {
                    if (equipped_buffs[2] != -1)
                    {
                        last_equipped_buff_index = 2;
                    }
                    else
                    {
                        last_equipped_buff_index = 0;
                    }
                }
                else if (last_equipped_buff_index == 2)
                {
                    if (equipped_buffs[1] != -1)
                    {
                        last_equipped_buff_index = 1;
                    }
                    else
                    {
                        last_equipped_buff_index = 0;
                    }
                }
            }

            RefreshEquippedBuffs();
            RefreshBuffScrollList();
            if (EquippedBuffsUpdated != null) EquippedBuffsUpdated(equipped_buffs);
        }

        return bResult;
    }

    /// <summary>
    /// Answers the dialogs from EquipBuff: "Back" always closes, and the second button buys the
    /// next slot for the "slot" tag or unequips the last equipped buff for the "remove" tag.
    /// </summary>
    public void SlotConditionPopup(PurchasePopUpController.ButtonType buttonType)
    {
        switch (buttonType)
        {
            case PurchasePopUpController.ButtonType.CUSTOM_1:
                {           // Back
                    if (PurchasePopUpController.GetTag() == "slot")
                    {
                        PurchasePopUpController.ForceClose();
                    }
                    else if (PurchasePopUpController.GetTag() == "remove")
                    {
                        PurchasePopUpController.ForceClose();
                    }
                    else
                    {
                        PurchasePopUpController.ForceClose();
                    }
                }
                break;
            case PurchasePopUpController.ButtonType.CUSTOM_2:
                {           // Unlock Or Remove
                    if (PurchasePopUpController.GetTag() == "slot")
                    {
                        // Run through Invoke so BuySlot executes on a later frame, after this
                        // dialog callback returns.
                        Invoke("BuySlot", 0.0f);
                    }
                    else if (PurchasePopUpController.GetTag() == "remove")
                    {
                        // Two lookups: the slot index gives a type value, and the type value
                        // indexes buffs.
                        UnEquipBuff(buffs[equipped_buffs[last_equipped_buff_index]]);
                    }
                    else
                    {
                        PurchasePopUpController.ForceClose();
                    }
                }
                break;
            case PurchasePopUpController.ButtonType.CUSTOM_3:
                {
                    PurchasePopUpController.ForceClose();
                }
                break;
        }
    }

    /// <summary>
    /// Buys the product stored by UnlockSlotPopUp, defaulting to the first slot's product when none
    /// was stored, once the player has enough coins; nothing happens when three slots are already
    /// unlocked.
    /// </summary>
    private void UnlockSlot()
    {
        if (slots_unlocked < 3)
        {
            string product_id = "buff_slot_1";
            if (slot_to_unlock != null)
            {
                product_id = slot_to_unlock;
            }
            // Cleared before the coin check so the choice is used once whether the purchase goes
            // ahead or not.
            slot_to_unlock = null;

            InAppProduct product = InAppEventListener.GetProductInfo(product_id);
            int currentCoins = PlayblazerManager.GetWalletSteelCoins();
            int costCoins = Convert.ToInt32(product.cost);

            if (currentCoins < costCoins)
            {
                string message = "You do not have enough coins to unlock this boost slot.";
                string tag = "store";
                string[] buttonTexts = { "Back", "Store" };
                string[] texts = { string.Empty, "Coins " + PlayblazerManager.GetWalletSteelCoins() };
                PurchasePopUpController.ShowCustom(message, buttonTexts, texts, LowCurrencyPopup, tag);
            }
            else
            {
                // The outcome is handled in PurchaseSuccessfull, subscribed in OnEnable, which
                // refreshes the slots for a product id containing "slot".
                InAppEventListener.GetInstance().BuyInAppProduct(product_id);
            }
        }
    }

    /// <summary>
    /// Unlike UnlockSlot, chooses the product itself: slot 3 if slot 2 is owned, otherwise slot 2.
    /// </summary>
    private void BuySlot()
    {
        if (slots_unlocked < 3)
        {
            string product_id = (InAppEventListener.IsProductPurchased("buff_slot_2")) ?
                "buff_slot_3" : "buff_slot_2";

            InAppProduct product = InAppEventListener.GetProductInfo(product_id);
            int currentCoins = PlayblazerManager.GetWalletSteelCoins();
            int costCoins = Convert.ToInt32(product.cost);

            if (currentCoins < costCoins)
            {
                string message = "You do not have enough coins to unlock this boost slot.";
                string tag = "store";
                string[] buttonTexts = { "Back", "Store" };
                string[] texts = { string.Empty, "Coins " + PlayblazerManager.GetWalletSteelCoins() };
                PurchasePopUpController.ShowCustom(message, buttonTexts, texts, LowCurrencyPopup, tag);
            }
            else
            {
                InAppEventListener.GetInstance().BuyInAppProduct(product_id);
            }
        }
    }

    /// <summary>
    /// Consumes buff_to_purchase so the same request is not bought twice.
    /// </summary>
    private void BuyBuff()
    {
        if (buff_to_purchase != null)
        {
            InAppEventListener.GetInstance().BuyInAppProduct(buff_to_purchase);
            buff_to_purchase = null;
        }
    }

    /// <summary>
    /// "No" closes; "Yes" takes the purchase id from the dialog tag and buys it on a later frame.
    /// </summary>
    public void BuyBuffPopup(PurchasePopUpController.ButtonType buttonType)
    {
        switch (buttonType)
        {
            case PurchasePopUpController.ButtonType.CUSTOM_1:
                {
                    PurchasePopUpController.ForceClose();
                }
                break;
            case PurchasePopUpController.ButtonType.CUSTOM_2:
                {
                    buff_to_purchase = string.Empty + PurchasePopUpController.GetTag();
                    Invoke("BuyBuff", 0.0f);
                }
                break;
        }
    }

    public void LowCurrencyPopup(PurchasePopUpController.ButtonType buttonType)
    {
        switch (buttonType)
        {
            case PurchasePopUpController.ButtonType.CUSTOM_1: // Back
                {
                    PurchasePopUpController.ForceClose();
                }
                break;
            case PurchasePopUpController.ButtonType.CUSTOM_2: // Go To Store
                {
                    // "store" and any unknown tag open the store at the same product, while
                    // "refill" does nothing.
                    if (PurchasePopUpController.GetTag() == "store")
                    {
                        GoToStore("bank.pack.31");
                    }
                    else if (PurchasePopUpController.GetTag() == "refill")
                    {
                    }
                    else
                    {
                        GoToStore("bank.pack.31");
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Opens the store's BANK tab scrolled to prodId, switching tabs in place when a store object
    /// is in the scene and otherwise loading the "Loading" scene with "store" as the next level.
    /// </summary>
    public void GoToStore(string prodId)
    {
        GameObject go = null;
        StoreController sc = null;
        go = GameObject.Find("StoreGameObject");
        if (go != null)
            sc = go.transform.GetComponentInChildren<StoreController>();

        if (sc != null)
        {
            AsyncGlobals.ProductToScroll = prodId;
            Globals.gStoreTabSelected = eStoreTab.BANK;
            // Closing first raises EquipBuffPopUpDismiss before the store tab takes over.
            ForceClose();
            sc.SelectStoreTab(Globals.gStoreTabSelected);
        }
        else
        {
            AsyncGlobals.ProductToScroll = prodId;
            Globals.gStoreTabSelected = eStoreTab.BANK;
            Globals.nextLevelToLoad = "store";
            ForceClose(); // to unset the dialog active status
            Application.LoadLevel("Loading");
        }
    }

    /// <summary>
    /// Sets a row's buy and equip buttons from the buff state: buying is possible only when the
    /// state is neither EQUIP nor EQUIPPED, and equipping only in EQUIP.
    /// </summary>
    static void set_button_state(GameObject itemContainer, Buff buff)
    {
        if (itemContainer != null && buff != null)
        {
            Transform trans = Utility.FindTransform(itemContainer.transform, "buy_buff");
            if (trans != null)
            {
                UIButton btBuyBuff = trans.GetComponent<UIButton>();
                btBuyBuff.Text = InAppEventListener.GetCostOfProduct(buff.purchaseId);
                if (Debug.isDebugBuild)
                    Debug.Log("EBC ---- buff.purchaseId " + buff.purchaseId + " buy_buff.Text " + btBuyBuff.Text);
                btBuyBuff.controlIsEnabled = (buff.state != Buff.BuffState.EQUIP && buff.state != Buff.BuffState.EQUIPPED);
            }

            trans = Utility.FindTransform(itemContainer.transform, "equip_buff");
            if (trans != null)
            {
                UIButton btEquipBuff = trans.GetComponent<UIButton>();
                // Any state other than EQUIP, such as USED, shows "EQUIPPED" with the button
                // disabled.
                btEquipBuff.Text = (buff.state == Buff.BuffState.EQUIP) ? "EQUIP" : "EQUIPPED";
                btEquipBuff.controlIsEnabled = (buff.state == Buff.BuffState.EQUIP);
            }
        }
    }

    /// <summary>
    /// Refreshes one row by buff index; it relies on row i matching buffs[i], so it does nothing
    /// unless the list holds exactly one row per buff.
    /// </summary>
    static void set_button_state(int index)
    {
        if (scroll_list != null && buffs != null && index >= 0 && index < buffs.Count)
        {
            if (scroll_list.Count == buffs.Count)
            {
                IUIListObject item = scroll_list.GetItem(index);
                GameObject itemContainer = item.gameObject;
                Buff buff = buffs[index];
                if (itemContainer != null && buff != null)
                {
                    set_button_state(itemContainer, buff);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes every row under the same one-row-per-buff condition as set_button_state(int).
    /// </summary>
    private static void RefreshBuffScrollList()
    {
        if (scroll_list != null && buffs != null && scroll_list.Count == buffs.Count)
        {
            for (int i = 0; i < scroll_list.Count; i++)
            {
                IUIListObject item = scroll_list.GetItem(i);
                GameObject itemContainer = item.gameObject;
                Buff buff = buffs[i];
                if (itemContainer != null && buff != null)
                {
                    set_button_state(itemContainer, buff);
                }
            }
        }
    }

    /// <summary>
    /// Counts owned slot products into slots_unlocked and enables each slot's widgets or its unlock
    /// button accordingly.
    /// </summary>
    static void RefreshSlots()
    {
        slots_unlocked = 0;
        buff_slot_1.controlIsEnabled = InAppEventListener.IsProductPurchased("buff_slot_1");
        if (buff_slot_1.controlIsEnabled)
        {
            slots_unlocked = 1;
        }
        buff_slot_2.controlIsEnabled = InAppEventListener.IsProductPurchased("buff_slot_2");
        if (buff_slot_2.controlIsEnabled)
        {
            slots_unlocked++;
        }
        buff_slot_3.controlIsEnabled = InAppEventListener.IsProductPurchased("buff_slot_3");
        if (buff_slot_3.controlIsEnabled)
        {
            slots_unlocked++;
        }

        // Equipped buffs can outnumber owned slots, as when Init restores saved states. Example:
        // only slot 1 owned and slots {2, 5, -1} both EQUIPPED gives a count of 2, so
        // slots_unlocked becomes 2, slot 2 is enabled and its product marked purchased, while slot
        // 3 stays locked.
        int equipped_count = GetValidEquippedBuffCount();
        if (equipped_count > slots_unlocked)
        {
            slots_unlocked = equipped_count;
            if (equipped_buffs != null && equipped_buffs.Length >= 3)
            {
                buff_slot_2.controlIsEnabled = (equipped_buffs[1] != -1);
                buff_slot_3.controlIsEnabled = (equipped_buffs[2] != -1);
                if (buff_slot_2.controlIsEnabled)
                {
                    InAppProduct product = InAppEventListener.GetProductInfo("buff_slot_2");
                    product.SetPurchased(true);
                }
                if (buff_slot_3.controlIsEnabled)
                {
                    InAppProduct product = InAppEventListener.GetProductInfo("buff_slot_3");
                    product.SetPurchased(true);
                }
            }
        }

        // Each unlock button is the opposite of its slot, so exactly one of the two is usable per
        // slot.
        unlock_slot_1.controlIsEnabled = !buff_slot_1.controlIsEnabled;
        unlock_slot_2.controlIsEnabled = !buff_slot_2.controlIsEnabled;
        unlock_slot_3.controlIsEnabled = !buff_slot_3.controlIsEnabled;

        if (Debug.isDebugBuild)
            Debug.Log("EBC ---- RefreshSlots\n" + string.Format("unlock_slot_1 {0} buff_slot_1 {1}\nunlock_slot_2 {2} buff_slot_2 {3}\nunlock_slot_3 {4} buff_slot_3 {5}",
                unlock_slot_1.controlIsEnabled, buff_slot_1.controlIsEnabled, unlock_slot_2.controlIsEnabled, buff_slot_2.controlIsEnabled, unlock_slot_3.controlIsEnabled, buff_slot_3.controlIsEnabled));
    }

    /// <summary>
    /// Counts slots holding a buff still in the EQUIPPED state, and as a side effect empties any
    /// slot whose buff has left that state. Example: {2, -1, 4} where buff 4 is USED becomes {2,
    /// -1, -1} and returns 1.
    /// </summary>
    public static int GetValidEquippedBuffCount()
    {
        int validCount = 0;
        if (equipped_buffs != null)
        {
            for (int i=0; i<equipped_buffs.Length; i++)
            {
                if (equipped_buffs[i] != -1)
                {
                    Buff buff = buffs[equipped_buffs[i]];
                    if (buff.state == Buff.BuffState.EQUIPPED)
                    {
                        validCount++;
                    }
                    else
                    {
                        equipped_buffs[i] = -1;
                    }
                }
            }
        }
        return validCount;
    }

    /// <summary>
    /// Prunes stale entries first, then returns the live static array, which later changes will
    /// alter.
    /// </summary>
    public static int[] GetEquippedBuffs()
    {
        GetValidEquippedBuffCount();
        return equipped_buffs;
    }

    /// <summary>
    /// Consumes the buff in a slot: it becomes USED, the slot is freed, listeners, analytics and
    /// mission progress are notified, and the buff is returned. An out-of-range index, an empty
    /// slot or a buff not in EQUIPPED returns null.
    /// </summary>
    public static Buff UseEquippedBuff(int index)
    {
        if (index >= 0 && index < equipped_buffs.Length && equipped_buffs[index] != -1)
        {
            Buff buff = buffs[equipped_buffs[index]];
            if (buff.state == Buff.BuffState.EQUIPPED)
            {
                buff.SetState(Buff.BuffState.USED);
                equipped_buffs[index] = -1;

                if (BuffUsed != null) BuffUsed(buff.type);
                // The popup's widgets are not refreshed here; setup refreshes them on the next
                // Show.
                if (EquippedBuffsUpdated != null) EquippedBuffsUpdated(equipped_buffs);

                RalletecMobileAnalyticsManager.getInstance().SendEvent("BOOST_USED", buff.type.ToString().ToLower(), null, null, null);
                MissionsController.SetMissionProgress(MISSION.BOOSTER, 1);
                return buff;
            }
        }
        return null;
    }

    // adjust the states and texts of buttons as per the equipped buffs
    private static void RefreshEquippedBuffs()
    {
        if (equipped_buffs != null)
        {
            int validCount = 0;
            // Index i selects the widgets of slot i+1; a slot whose buff no longer reports
            // EQUIPPED is emptied here, which is how UnEquipBuff's state change frees the slot.
            for (int i = 0; i < equipped_buffs.Length; i++)
            {
                Buff buff = null;
                if (equipped_buffs[i] != -1)
                {
                    buff = buffs[equipped_buffs[i]];
                }

                UIStateToggleBtn uiStateToggleBtn = null;
                UIButton btEquippedBuff = null;
                if (i == 0)
                {
                    uiStateToggleBtn = equipped_buff_1;
                    btEquippedBuff = cross_bt_1;
                }
                else if (i == 1)
                {
                    uiStateToggleBtn = equipped_buff_2;
                    btEquippedBuff = cross_bt_2;
                }
                else if (i == 2)
                {
                    uiStateToggleBtn = equipped_buff_3;
                    btEquippedBuff = cross_bt_3;
                }

                if (btEquippedBuff != null && uiStateToggleBtn != null)
                {
                    if (buff != null)
                    {
                        if (buff.state == Buff.BuffState.EQUIPPED)
                        {
                            uiStateToggleBtn.SetToggleState((int)buff.type);
                            btEquippedBuff.methodIndex = (int)buff.type;
                            validCount++;
                        }
                        else
                        {
                            uiStateToggleBtn.SetToggleState((int)Buff.BuffType.NONE);
                            btEquippedBuff.methodIndex = -1;
                            equipped_buffs[i] = -1;
                        }
                    }
                    else
                    {
                        uiStateToggleBtn.SetToggleState((int)Buff.BuffType.NONE);
                        btEquippedBuff.methodIndex = -1;
                        equipped_buffs[i] = -1;
                    }

                    // Empty slots hide their icon, and with it the cross button inside it.
                    uiStateToggleBtn.gameObject.SetActive((equipped_buffs[i] != -1));
                }
            }
        }
        else
        {
            equipped_buff_1.gameObject.SetActive(false);
            equipped_buff_2.gameObject.SetActive(false);
            equipped_buff_3.gameObject.SetActive(false);
        }
    }

    void LateUpdate()
    {
        // Escape closes only when no purchase dialog or narrator is up, escape dismissal is
        // allowed and the popup is visible.
        if (Input.GetKeyUp(KeyCode.Escape) && !PurchasePopUpController.isOnScreen() && !FTUE_POPUP.IsFTUENarratorOn() && bDismissOnEscapeKey && bIsOnScreen)
        {
            ForceClose();
        }
    }

    void OnEnable()
    {
        // Paired with OnDisable so only an enabled popup reacts to purchase results.
        InAppEventListener.purchaseSuccessfull += PurchaseSuccessfull;
    }

    void OnDisable()
    {
        InAppEventListener.purchaseSuccessfull -= PurchaseSuccessfull;
    }

    /// <summary>
    /// Hides the popup and restores the visibility and escape flags without raising the dismiss
    /// event.
    /// </summary>
    static void reset()
    {
        if (Debug.isDebugBuild)
            Debug.Log("EBC ---- reset");

        bIsOnScreen = false;
        bDismissOnEscapeKey = true;
        extraInfo = null;

        if (popup_bg != null)
        {
            popup_bg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ignored while already visible, so setup and its events run once per opening.
    /// </summary>
    public static void Show(string info = null)
    {
        if (bIsOnScreen)
            return;

        if (Debug.isDebugBuild)
            Debug.Log("EBC ---- Show " + info);

        setup(info);
    }

    /// <summary>
    /// Places the popup in front of the UI camera, fixes render cameras, refreshes coins, slots and
    /// rows, then shows it and raises EquipBuffPopUpOnScreen.
    /// </summary>
    private static void setup(string info = null)
    {
        if (Debug.isDebugBuild)
            Debug.Log("EBC ---- setup " + info);

        if (UIManager.Exists())
        {
            if (UIManager.instance.uiCameras[0].camera != null)
            {
                cam_pos_z = UIManager.instance.uiCameras[0].camera.transform.position.z;
            }
            else
            {
                // Falls back to the main camera when the first UI camera has no Camera component.
                cam_pos_z = Camera.main.transform.position.z;
            }

            UIManager.instance.SetOneTouchOnly(true);
            UIManager.instance.blockInput = false;
        }

        Vector3 pos = popup_bg.position;
        // The popup sits 6 units ahead of the camera on z: a camera at z = -10 puts it at z = -4.
        pos.z = (cam_pos_z + 6.0f);
        popup_bg.position = pos;

        if (UIManager.Exists() && UIManager.instance.uiCameras[0].camera != null)
        {
            UIButton[] bt_comps = popup_bg.GetComponentsInChildren<UIButton>();
            SpriteText[] txt_comps = popup_bg.GetComponentsInChildren<SpriteText>();
            foreach (UIButton bt in bt_comps)
            {
                if (Debug.isDebugBuild)
                    Debug.Log("bt_comps := " + bt.name);
                // Only controls without a render camera get the UI camera, so ones already set
                // keep theirs.
                if (bt.renderCamera == null)
                {
                    bt.renderCamera = UIManager.instance.uiCameras[0].camera;
                }
            }
            foreach (SpriteText txt in txt_comps)
            {
                if (Debug.isDebugBuild)
                    Debug.Log("txt_comps := " + txt.name);
                if (txt.renderCamera == null)
                {
                    txt.renderCamera = UIManager.instance.uiCameras[0].camera;
                    txt.SetCamera(UIManager.instance.uiCameras[0].camera);
                }
            }
        }

        coins_text.Text = "Coins " + PlayblazerManager.GetWalletSteelCoins();
        // RefreshSlots must come first because RefreshEquippedBuffs and the row refresh read slot
        // and equip state it can change.
        RefreshSlots();
        RefreshEquippedBuffs();
        RefreshBuffScrollList();

        scroll_list.ScrollToItem(0, 0.5f);

        extraInfo = null;
        if (info != null)
        {
            // Stored as a fresh string; reset and the next setup clear it.
            extraInfo = string.Empty + info;
        }

        if (popup_bg != null)
        {
            popup_bg.gameObject.SetActive(true);
        }
        else if (Debug.isDebugBuild)
        {
            Debug.Log("popup_bg := NULL");
        }

        bIsOnScreen = true;

        if (EquipBuffPopUpOnScreen != null) EquipBuffPopUpOnScreen();

        //FTUE
        FTUE_POPUP.CloseFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_VS_EQUIP_BOOST, true);
        FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_NARRATOR_EQUIP_BOOST);
    }

    /// <summary>
    /// Hides the popup whether or not it is showing; EquipBuffPopUpDismiss fires only on the change
    /// from visible to hidden because the flag is read before it is cleared.
    /// </summary>
    public static void ForceClose()
    {
        if (Debug.isDebugBuild)
            Debug.Log("EBC ---- ForceClose ");

        bDismissOnEscapeKey = true;
        if (popup_bg != null)
        {
            popup_bg.gameObject.SetActive(false);
        }
        if (bIsOnScreen)    // call only once on force close
        {
            if (EquipBuffPopUpDismiss != null) EquipBuffPopUpDismiss();
        }
        bIsOnScreen = false;
    }

    public static bool isOnScreen()
    {
        return bIsOnScreen;
    }

    /// <summary>
    /// Instance method that sets the shared static flag; reset and ForceClose set it back to true.
    /// </summary>
    public void setDismissOnEscapeKey(bool flag)
    {
        bDismissOnEscapeKey = flag;
    }

    /// <summary>
    /// Drops the buff data and the controller reference, so the next Init spawns a new popup and
    /// rebuilds buffs from their current states.
    /// </summary>
    void OnDestroy()
    {
        if (buffs != null)
        {
            buffs.Clear();
            buffs = null;
        }

        if (equipped_buffs != null)
        {
            equipped_buffs = null;
        }

        buffController = null;
    }

    private static bool bIsOnScreen = false;
    private static bool bDismissOnEscapeKey = true; // this flag when set to false prevents the popup from being dismissed using escape key

    /// <summary>
    /// Number of usable slots from RefreshSlots, 0 to 3; EquipBuff picks its strategy by this
    /// count.
    /// </summary>
    private static int slots_unlocked;
    /// <summary>
    /// Purchase id confirmed in BuyBuffPopup and consumed by BuyBuff.
    /// </summary>
    private static string buff_to_purchase;
    /// <summary>
    /// Slot product id confirmed in UnlockSlotPopUp and consumed by UnlockSlot.
    /// </summary>
    private static string slot_to_unlock;
    //HOLDERS
    private static Transform popup_bg;
    private static UIButton buff_slot_1;
    private static UIButton buff_slot_2;
    private static UIButton buff_slot_3;
    private static UIButton cross_bt_1;
    private static UIButton cross_bt_2;
    private static UIButton cross_bt_3;
    private static UIStateToggleBtn equipped_buff_1;
    private static UIStateToggleBtn equipped_buff_2;
    private static UIStateToggleBtn equipped_buff_3;
    private static SpriteText coins_text;
    private static UIButton unlock_slot_1;
    private static UIButton unlock_slot_2;
    private static UIButton unlock_slot_3;
    /// <summary>
    /// Item template cloned by addScrollItems; null once the list has been built.
    /// </summary>
    private static Transform containerTrans;
    private static UIScrollList scroll_list;
    /// <summary>
    /// Z position of the UI camera recorded by setup and used to place popup_bg in front of it.
    /// </summary>
    private static float cam_pos_z;
    private static string extraInfo;

    /// <summary>
    /// Handles a finished purchase: the coin text is always updated, while ids containing "buff_"
    /// are split into slot purchases and buff purchases.
    /// </summary>
    public void PurchaseSuccessfull(string productId)
    {
        coins_text.Text = "Coins " + PlayblazerManager.GetWalletSteelCoins();

        if (productId != null && productId.Contains("buff_"))
        {
            // The text after the first underscore is examined: "buff_slot_2" gives "slot_2".
            string buffStr = productId.Substring(productId.IndexOf("_") + 1);
            if (buffStr != null && buffStr.Length >= 1)
            {
                if (Debug.isDebugBuild)
                    Debug.Log("EBC ---- productId " + productId + " buff_str " + buffStr);

                if (buffStr.Contains("slot"))
                {
                    RefreshSlots();

                    // A buff refused for lack of a slot is placed now that RefreshSlots has
                    // counted the new one.
                    if (buff_to_equip != -1) // use bought slot for equipping right away
                    {
                        EquipBuff(buffs[buff_to_equip]);
                    }
                    buff_to_equip = -1;
                    slot_to_unlock = null;
                }
                else
                {
                    // The rest of the id, uppercased, must name a BuffType; an id
                    // "buff_merry_go_round" would give MERRY_GO_ROUND, and a name that matches no
                    // member makes Enum.Parse throw.
                    Buff.BuffType buffType = (Buff.BuffType)Enum.Parse(typeof(Buff.BuffType), buffStr.ToUpper());
                    int index = (int)buffType;
                    Buff buff = buffs[index];

                    int equipped_count = GetValidEquippedBuffCount();
                    // With a free slot the bought buff is equipped at once; otherwise, or when
                    // EquipBuff refuses, it is set to EQUIP so its row offers equipping later.
                    if (equipped_count < slots_unlocked)
                    {
                        bool bRes = EquipBuff(buff);
                        if (!bRes)    // prim equip failed
                        {
                            buff.SetState(Buff.BuffState.EQUIP);
                            set_button_state(index);
                        }
                    }
                    else
                    {
                        buff.SetState(Buff.BuffState.EQUIP);
                        set_button_state(index);
                    }
                }
            }
        }
    }
}
