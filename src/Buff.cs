/*
 * Keeps one buff type's shop state and quantity in PlayerPrefs under the key "Buff_" plus the type
 * name, stored as "type|||state|||quantity". The typed constructor loads that record or saves
 * defaults, then builds description and purchase id from the lowercased type name. Any loaded
 * state other than BUY, EQUIP or EQUIPPED is reset to BUY and saved. SetState saves on each
 * change.
 */
using System;
using UnityEngine;
using System.Text;

public class Buff {
	private int quantity = 0;

	public string description;
	public string purchaseId;

	public enum BuffType {
		NONE = -1,
		HEALTH = 0,
		PISTON_PACKED_PUNCH = 1,
		FREEZE_TIME = 2,
		DOUBLE_DAMAGE = 3,
		SHIELD = 4,
		MAX = 5
	};

	public enum BuffState {
		NONE = -1,
		BUY = 0,
		EQUIP = 1,
		EQUIPPED = 2,
		USED = 3
	};

	public BuffType type = BuffType.NONE;
	public BuffState state = BuffState.NONE;
	
	public Buff() {
		type = BuffType.NONE;
		state = BuffState.NONE;
		quantity = 0;
		description = string.Empty;
		purchaseId = string.Empty;
	}
	
	public Buff(BuffType buff_type) {
		type = buff_type;
		state = BuffState.NONE;
		quantity = 0;
		
		// With no stored record, the defaults (state NONE, quantity 0) are written first.
		if (!LoadFromPrefs())
		{
			SaveToPrefs();
		}
		
		string localizationKey = "buff_"+type.ToString().ToLower()+"_text";
		description = Globals.GetLocalizedText(localizationKey);
		purchaseId = "buff_"+type.ToString().ToLower();
		// Without localized text the key itself is shown, e.g. "buff_shield_text" for SHIELD.
		if (description == null || description == string.Empty)
			description = localizationKey;
		
		// hack
		if (state != BuffState.BUY &&
		    state != BuffState.EQUIP &&
		    state != BuffState.EQUIPPED)
		{
			// This also runs for every new record, since its state starts as NONE, and turns USED
			// back into BUY.
			state = BuffState.BUY;
			SaveToPrefs();
		}
	}

	public void SetState(BuffState buff_state) {
		state = buff_state;
		SaveToPrefs();
	}
	
	public override string ToString() {
		if (type != BuffType.NONE) {
			// For example SHIELD, EQUIPPED and quantity 2 give "4|||2|||2".
			string values = string.Format("{0}|||{1}|||{2}",(int)type,(int)state,quantity);
			if (values != null && values.Length > 1) {
				return values;
			}
		}
		
		return string.Empty;
	}
	
	public void ClearPrefs() {
		if (type != BuffType.NONE) {
			string key = "Buff_" + type.ToString();
			if (PlayerPrefs.HasKey(key)) {
				PlayerPrefs.DeleteKey(key);
			}
		}
	}	

	public bool SaveToPrefs() {
		if (type != BuffType.NONE) {
			string values = ToString();
			if (values != null && values.Length > 1 ) {
				// For example SHIELD uses "Buff_SHIELD", the same key that LoadFromPrefs and
				// ClearPrefs build.
				string key = "Buff_" + type.ToString();
				PlayerPrefs.SetString(key,values);
				return true;	
			} 
		}
		return false;
	}
	
	public bool LoadFromPrefs() {
		if (type != BuffType.NONE) {
			string key = "Buff_" + type.ToString();
			if (PlayerPrefs.HasKey(key)) {
				string values = PlayerPrefs.GetString(key);
				string[] valuesArray = values.Split(new string[]{"|||"},System.StringSplitOptions.None);
				
				if (valuesArray != null && valuesArray.Length > 1) {
					// Type is taken from the stored record, not kept from the constructor
					// argument.
					type = (BuffType)Convert.ToInt32(valuesArray[0]);
					state = (BuffState)Convert.ToInt32(valuesArray[1]);
					quantity = Convert.ToInt32(valuesArray[2]);
					return true;	
				}
			} 
		}
		return false;
	}

	public void Console() {
		MonoBehaviour.print("##########################\n");
		MonoBehaviour.print("type       := "+type.ToString());
		MonoBehaviour.print("state      := "+state.ToString());
		MonoBehaviour.print("quantity   := "+quantity);
		MonoBehaviour.print("purchaseId := "+purchaseId);
		MonoBehaviour.print (ToString ());
		MonoBehaviour.print("##########################\n");
	}
}
