/*
 * Collects the updates returned by one notification poll. Each kind of update gets its own list of
 * integer indices, or of level-change objects, created on the first add, and a bit-flag field
 * records which kinds were added. Callers add entries through addIndex or addLevelChanged, test
 * them with isRequestPresent or isDataPresent, and read the lists back with getData or
 * getLevelChangedData. console looks up each stored index through PlayblazerManager and logs the
 * object it finds.
 */
using System.Collections.Generic;

public class PB_Notifications  
{
		/// <summary>
		/// Each member is a separate bit so several kinds can be OR-ed into one value. NONE is bit
		/// 1 (value 2), not zero, so it stays set after other kinds are OR-ed in.
		/// </summary>
		public enum PB_NotificationsType
		{
			NONE 			= 1 << 1,
			CHALLENGE 		= 1 << 2,
			FRIEND 			= 1 << 3,
			WEEKLY_RESULTS	= 1 << 4,
			ENERGY_GIFT		= 1 << 5,
			LEVEL_CHANGED	= 1 << 6,
			SESSIONS_DELETED= 1 << 7
		};
	
		/// <summary>
		/// Lists start null and are created on the first add of their kind, so a null list means
		/// nothing of that kind was added.
		/// </summary>
		public List<int> challenge_updates;
		public List<int> friend_updates;
		public List<int> energyGift_updates;
		public List<int> weeklyResults_updates;
		public List<int> sessionDeleted_updates;
		public List<PB_LevelChanged> levelChanged_updates;
	
		/// <summary>
		/// The combined flags of every kind added. They start as NONE and this class only ever
		/// widens them by OR, never clears them.
		/// </summary>
		public PB_NotificationsType notificationType = PB_NotificationsType.NONE;

		public PB_Notifications()
		{
			notificationType = PB_NotificationsType.NONE;
			challenge_updates = null;
			friend_updates = null;
			energyGift_updates = null;
			weeklyResults_updates = null;
			sessionDeleted_updates = null;
			levelChanged_updates = null;
		}
	
		/// <summary>
		/// Sums the sizes of all non-null lists, whatever flags are set. The early return fires
		/// only while the flags equal exactly NONE: after one challenge is added the flags are 2|4
		/// = 6, so counting goes ahead.
		/// </summary>
		public int getCount()
		{
			int count = 0;
		
			if (notificationType == PB_NotificationsType.NONE)
			{
				return 0;
			}
		
			if (challenge_updates != null)
			{
				count += challenge_updates.Count;
			}
			if (friend_updates != null)
			{
				count += friend_updates.Count;
		}
			if (energyGift_updates != null)
			{
				count += energyGift_updates.Count;
			}
			if (weeklyResults_updates != null)
			{
				count += weeklyResults_updates.Count;
		}
			if (sessionDeleted_updates != null)
			{
				count += sessionDeleted_updates.Count;
		}		
			if (levelChanged_updates != null)
			{
				count += levelChanged_updates.Count;
		}
			return count;
	}
	
		/// <summary>
		/// Marks a kind as present without storing an entry, so isRequestPresent can be true while
		/// isDataPresent stays false for that kind.
		/// </summary>
		public void setType( PB_NotificationsType notifyType)
		{
			notificationType = (notificationType | notifyType);
		}
	
		public void addIndex( PB_NotificationsType notifyType, int index)
		{
			PlayblazerManager.PB_DebugLog("addIndex " + notifyType.ToString() + " " + index);
		
			notificationType = (notificationType | notifyType);
		
			// The switch matches single flags only. LEVEL_CHANGED, NONE or a combined value still
			// sets the flag above but stores no index, and level changes are stored through
			// addLevelChanged.
			switch( notifyType )
			{
			case PB_NotificationsType.CHALLENGE:
			{
				if (challenge_updates == null)
				{
					challenge_updates = new List<int>();
				}
				challenge_updates.Add( index );
			}
				break;
			case PB_NotificationsType.FRIEND:
			{
				if (friend_updates == null)
				{
					friend_updates = new List<int>();
				}
				friend_updates.Add( index );
			}
				break;
			case PB_NotificationsType.WEEKLY_RESULTS:
			{
				if (weeklyResults_updates == null)
				{
					weeklyResults_updates = new List<int>();
				}
				weeklyResults_updates.Add( index );
			}
				break;
			case PB_NotificationsType.ENERGY_GIFT:
			{
				if (energyGift_updates == null)
				{
					energyGift_updates = new List<int>();					
				}
				energyGift_updates.Add( index );
			}
				break;
			case PB_NotificationsType.SESSIONS_DELETED:
			{
				if (sessionDeleted_updates == null)
				{
					sessionDeleted_updates = new List<int>();					
				}
				sessionDeleted_updates.Add( index );
			}
				break;
			}
		}
	
		public void addLevelChanged( PB_LevelChanged levelChanged)
		{
			// A null argument is ignored, leaving both the flags and the list unchanged.
			if (levelChanged != null)
			{
				PlayblazerManager.PB_DebugLog("addLevelChanged " + levelChanged.timestamp );
				
				notificationType = (notificationType | PB_NotificationsType.LEVEL_CHANGED);
			
				if (levelChanged_updates == null)
				{
					levelChanged_updates = new List<PB_LevelChanged>();
				}
				
				levelChanged_updates.Add( levelChanged );
			}
		}
	
		/// <summary>
		/// For NONE, returns true only when no other kind has been flagged, because the NONE bit
		/// itself is never cleared. For any other value, returns true if it shares any bit with the
		/// flags, so CHALLENGE|FRIEND matches when either one was set.
		/// </summary>
		public bool isRequestPresent( PB_NotificationsType notifyType )
		{
			if (notifyType == PB_NotificationsType.NONE)
			{
				return notificationType == notifyType;	
			}
			return ((notifyType & notificationType) != 0);
		}
	
		/// <summary>
		/// Returns true only when the kind is flagged and its list holds at least one entry. NONE
		/// or a combined value matches no case and returns false.
		/// </summary>
		public bool isDataPresent( PB_NotificationsType notifyType )
		{
			if ((notifyType & notificationType) != 0)
			{
				switch( notifyType )
				{
				case PB_NotificationsType.CHALLENGE:
				{
					return (challenge_updates != null && challenge_updates.Count > 0);
				}
				case PB_NotificationsType.FRIEND:
				{
					return (friend_updates != null && friend_updates.Count > 0);
				}
				case PB_NotificationsType.WEEKLY_RESULTS:
				{
					return (weeklyResults_updates != null && weeklyResults_updates.Count > 0);
				}
				case PB_NotificationsType.ENERGY_GIFT:
				{
					return (energyGift_updates != null && energyGift_updates.Count > 0);
				}
				case PB_NotificationsType.SESSIONS_DELETED:
				{
					return (sessionDeleted_updates != null && sessionDeleted_updates.Count > 0);					
				}
				case PB_NotificationsType.LEVEL_CHANGED:
				{
					return (levelChanged_updates != null && levelChanged_updates.Count > 0);
				}
				}
			}
			return false;
		}
	
		/// <summary>
		/// Returns the stored list itself, so changes the caller makes affect this object. The
		/// result is null when nothing of that kind was added, and always null for LEVEL_CHANGED,
		/// which is read through getLevelChangedData.
		/// </summary>
		public List<int> getData( PB_NotificationsType notifyType )
		{
			switch( notifyType )
			{
			case PB_NotificationsType.CHALLENGE:
			{
				return challenge_updates;
			}
			case PB_NotificationsType.FRIEND:
			{
				return friend_updates;
			}
			case PB_NotificationsType.WEEKLY_RESULTS:
			{
				return weeklyResults_updates;
			}
			case PB_NotificationsType.ENERGY_GIFT:
			{
				return energyGift_updates;
			}
			case PB_NotificationsType.SESSIONS_DELETED:
			{
				return sessionDeleted_updates;					
			}
			}
			return null;
		}
	
		public List<PB_LevelChanged> getLevelChangedData()
		{
			return levelChanged_updates;
		}
	
		/// <summary>
		/// Empties and drops every list but leaves the flags as they were. The finalizer calls it.
		/// </summary>
		void release()
		{
			if (challenge_updates != null)
			{
				challenge_updates.Clear();;
				challenge_updates = null;
			}
			if (friend_updates != null)
			{
				friend_updates.Clear();;
				friend_updates = null;
			}
			if (energyGift_updates != null)
			{
				energyGift_updates.Clear();
				energyGift_updates = null;
			}
		
			if (sessionDeleted_updates != null)
			{
				sessionDeleted_updates.Clear();
				sessionDeleted_updates = null;
			}
		
			if (weeklyResults_updates != null)
			{
				weeklyResults_updates.Clear();
				weeklyResults_updates = null;
			}
			if (levelChanged_updates != null)
			{
				levelChanged_updates.Clear();
				levelChanged_updates = null;
			}
		
		}
	
		/// <summary>
		/// Each index is looked up through the manager, and console is called on the result.
		/// Indices in the deleted-session list are looked up as challenges, and weekly-results
		/// entries are only logged as numbers.
		/// </summary>
		public void console()
		{
			if (challenge_updates != null)
			{
				foreach (int index in challenge_updates)
				{
					PlayblazerManager.PB_IMP_DebugLog("challenge index := " + index);
					PB_Challenge session = PlayblazerManager.GetChallenge( index );
					session.console();
				}
			}
			if (friend_updates != null)
			{
				foreach (int index in friend_updates)
				{
					PlayblazerManager.PB_IMP_DebugLog("friend index := " + index);
					PB_Friend friend = PlayblazerManager.GetFriend( index );
					friend.console();
				}
			}
			if (energyGift_updates != null)
			{
				foreach (int index in energyGift_updates)
				{
					PlayblazerManager.PB_IMP_DebugLog("energyGift index := " + index);
					PB_EnergyGift energy = PlayblazerManager.GetEnergyGift( index );
					energy.console();
				}
			}
			if (sessionDeleted_updates != null)
			{
				foreach (int index in sessionDeleted_updates)
				{
					PlayblazerManager.PB_IMP_DebugLog("challenge deleted index := " + index);
					PB_Challenge session = PlayblazerManager.GetChallenge( index );
					session.console();
				}
			}
			if (weeklyResults_updates != null)
			{
				foreach (int index in weeklyResults_updates)
				{
					PlayblazerManager.PB_IMP_DebugLog("weeklyResults_updates league_id := " + index);
				}
			}
			if (levelChanged_updates != null)
			{
				foreach (PB_LevelChanged levelChanged in levelChanged_updates )
				{
					levelChanged.console();
				}
			}
		
		}
		~PB_Notifications()
		{
			release();
		}
}
