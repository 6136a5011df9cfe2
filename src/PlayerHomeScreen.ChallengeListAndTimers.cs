/*
 * Builds and refreshes the home screen's scroll lists: redeemable power-core gifts, friend rows
 * for sending gifts and the rows for current challenges. It also runs the league countdown and the
 * power-core regeneration countdown. Row containers are instantiated from one prefab and cached,
 * by user id in ProfileContainerHash and by challenge index in ChallengeContainerHash, so later
 * refreshes reuse and re-lay out the same objects. Within a row the code picks which child shows
 * by its z offset from the row: −0.5 marks the child for the current state and −50 marks the ones
 * set aside. ChallengeScroll_CIndexList records which challenge rows the current list already
 * holds, which decides whether a row's layout is reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayerHomeScreen : BaseScreen, IScreen
{
	/// <summary>
	/// Rebuilds the received-gift list from scratch whenever the receive button is toggled on or a
	/// gift is deleted.
	/// </summary>
	private void InitReceivedGiftScrollList(IUIObject obj)
	{
		UpdateColorForGiftPanel(false);
		// When the receive toggle is off, only the panel colour update above happens and the list
		// keeps its old rows.
		if (!m_obj_receive_gifts_button.Value)
		{
			return;
		}
		bSendGift = false;
		m_obj_scroll_SendGifts.ClearList(false);
		GameObject a_container = null;
		// The list is shared with the send-gift view, so it is emptied and marked as the current
		// scroll list before refilling.
		m_currentScrollList = m_obj_scroll_SendGifts;
		List<PB_EnergyGift> energyGiftList = PlayblazerManager.GetEnergyGiftList();
		int giftCount = 0;
		// A null list and a list with nothing redeemable both end with the same empty-list
		// message, but only the non-null path sets the header.
		if (energyGiftList == null)
		{
			AsyncUtility.FindTransform(m_trans_R_gifts_panel, "list_is_empty").GetComponent<SpriteText>().Text = "NO GIFTS TO REDEEM";
			if (Debug.isDebugBuild)
			{
				Debug.Log("PHS : Empty Received Gift List");
			}
		}
		else
		{
			AsyncUtility.FindTransform(m_trans_R_gifts_panel, "gift_powercores_header").GetComponent<SpriteText>().Text = "Redeem Power Cores:";
			for (int i = 0; i < energyGiftList.Count; i++)
			{
				// Redeemed or expired gifts are skipped and do not count toward giftCount, so a
				// list of only such gifts still shows the empty message.
				if (energyGiftList[i].IsRedeemed() || energyGiftList[i].IsExpired())
				{
					continue;
				}
				giftCount++;
				// a_container is passed by ref so the callee can hand back the row that AddItem
				// then appends.
				UpdateContainerForReceivedGiftList(ref a_container, energyGiftList[i], true);
				m_obj_scroll_SendGifts.AddItem(a_container);
			}
			if (giftCount == 0)
			{
				AsyncUtility.FindTransform(m_trans_R_gifts_panel, "list_is_empty").GetComponent<SpriteText>().Text = "NO GIFTS TO REDEEM";
			}
			else
			{
				AsyncUtility.FindTransform(m_trans_R_gifts_panel, "list_is_empty").GetComponent<SpriteText>().Text = string.Empty;
			}
		}
	}

	private void DeleteEnergyGiftList(IUIObject obj)
	{
		// The clicked button's parent holds a "data" child whose ItemData records which gift this
		// row shows.
		ItemData itemData = AsyncUtility.FindTransform(obj.transform.parent, "data").GetComponent<ItemData>();
		if (itemData != null && itemData.type == EScrollItemDataType.ENERGY_GIFT)
		{
			// The gift index is recorded in a global list rather than removed from the source
			// list, and the list is then rebuilt from the manager's data.
			AsyncGlobals.DeletedGiftIndexList.Add(itemData.index);
		}
		InitReceivedGiftScrollList(m_obj_receive_gifts_button);
	}

	/// <summary>
	/// Fills or refreshes one friend row in the send-gift list; a_container returns the row so the
	/// caller can add it.
	/// </summary>
	private void UpdateContainerForSendGiftList(ref GameObject a_container, PB_Friend a_friend, bool a_bInit)
	{
		Transform transform = null;
		Transform pos_trans = null;
		ItemData itemData;
		// Rows are keyed by userId, so a friend seen before reuses the same container and its name
		// text is only written when the row is first made.
		if (ProfileContainerHash.ContainsKey(a_friend.userId))
		{
			UIListItemContainer listContainer = (UIListItemContainer)ProfileContainerHash[a_friend.userId];
			a_container = listContainer.gameObject;
			transform = a_container.transform;
			itemData = AsyncUtility.FindTransform(transform, "data").GetComponent<ItemData>();
		}
		else
		{
			a_container = (UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/prefabs/profile_scroll_item.prefab", AssetBundles.abMenuPrefabs)) as GameObject);
			UIListItemContainer listContainer = a_container.GetComponent<UIListItemContainer>();
			ProfileContainerHash[a_friend.userId] = listContainer;
			AsyncUtility.FindTransform(a_container.transform, "profile_name").GetComponent<SpriteText>().Text = AsyncUtility.FormatName(a_friend.first_name + " " + a_friend.last_name);
			transform = a_container.transform;
			itemData = AsyncUtility.FindTransform(transform, "data").GetComponent<ItemData>();
		}
		Transform action_button = AsyncUtility.FindTransform(transform, "action_button");
		Transform accept_button = AsyncUtility.FindTransform(transform, "accept_button");
		Transform waiting_button = AsyncUtility.FindTransform(transform, "waiting_button");
		Transform gameover_button = AsyncUtility.FindTransform(transform, "gameover_button");
		// With a_bInit the row is moved to the origin and each child gets its default depth: the
		// action button at −0.5 in front and every other state button at −50, with "bg" level with
		// the row.
		if (a_bInit)
		{
			transform.position = new Vector3(0f, 0f, 0f);
			pos_trans = AsyncUtility.FindTransform(transform, "score_text");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
			pos_trans = AsyncUtility.FindTransform(transform, "me");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
			pos_trans = AsyncUtility.FindTransform(transform, "level_button");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
			pos_trans = AsyncUtility.FindTransform(transform, "new_bg");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
			pos_trans = AsyncUtility.FindTransform(transform, "bg");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z);
			pos_trans = AsyncUtility.FindTransform(transform, "delete_button");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
			pos_trans = AsyncUtility.FindTransform(transform, "trophy_button");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
			pos_trans = AsyncUtility.FindTransform(transform, "new_image");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
			AsyncUtility.SetTransformZ(ref action_button, transform.position.z - 0.5f);
			AsyncUtility.SetTransformZ(ref accept_button, transform.position.z - 50f);
			AsyncUtility.SetTransformZ(ref waiting_button, transform.position.z - 50f);
			AsyncUtility.SetTransformZ(ref gameover_button, transform.position.z - 50f);
		}
		// A friend with no picture keeps whatever texture the icon already had.
		if (a_friend.picture != null)
		{
			AsyncUtility.FindTransform(transform, "profile_icon").renderer.material.mainTextureScale = new Vector2(1.7f, 1.7f);
			AsyncUtility.FindTransform(transform, "profile_icon").renderer.material.SetTexture("_MainTex", a_friend.picture);
			// The first picture stored for a user is kept; later pictures for the same id do not
			// replace the cached entry.
			if (!AsyncGlobals.ProfileImagesHash.Contains(a_friend.userId))
			{
				AsyncGlobals.ProfileImagesHash[a_friend.userId] = a_friend.picture;
			}
			itemData.IsImageUpdated = true;
		}
		itemData.type = EScrollItemDataType.FRIEND;
		itemData.index = a_friend.index;
		UIButton button = AsyncUtility.FindTransform(transform, "action_button").GetComponent<UIButton>();
		float z = transform.position.z;
		// A friend already gifted shows the tick in place of the action button; otherwise the
		// button is enabled and labelled SEND.
		if (AsyncGlobals.GiftedFriendIndexList.Contains(a_friend.index))
		{
			pos_trans = AsyncUtility.FindTransform(transform, "tick_button");
			AsyncUtility.SetTransformZ(ref pos_trans, z - 0.5f);
			AsyncUtility.SetTransformZ(ref action_button, z - 50f);
		}
		else
		{
			pos_trans = AsyncUtility.FindTransform(transform, "tick_button");
			AsyncUtility.SetTransformZ(ref pos_trans, z - 50f);
			AsyncUtility.SetTransformZ(ref action_button, z - 0.5f);
			button.controlIsEnabled = true;
			AsyncUtility.FindTransform(transform, "action_button_text").GetComponent<SpriteText>().Text = "SEND";
		}
		// The delegate is set on every refresh, whether the row is new or reused.
		button.SetValueChangedDelegate(SelectGiftButtonClicked);
	}

	/// <summary>
	/// Fills or refreshes one challenge row: profile image, level, trophies, score and the state
	/// button, then syncs the player's pending selection with this challenge.
	/// </summary>
	private void UpdateContainerForCurrentStatus(ref GameObject a_container, PB_Challenge a_challenge)
	{
		Transform transform;
		// Rows are keyed by challenge index, so the same opponent in two challenges gets two rows.
		if (ChallengeContainerHash.ContainsKey(a_challenge.index))
		{
			UIListItemContainer listContainer = (UIListItemContainer)ChallengeContainerHash[a_challenge.index];
			a_container = listContainer.gameObject;
			transform = a_container.transform;
		}
		else
		{
			a_container = (UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/prefabs/profile_scroll_item.prefab", AssetBundles.abMenuPrefabs)) as GameObject);
			transform = a_container.transform;
			UIListItemContainer listContainer = transform.GetComponent<UIListItemContainer>();
			ChallengeContainerHash[a_challenge.index] = listContainer;
			AsyncUtility.FindTransform(transform, "profile_name").GetComponent<SpriteText>().Text = AsyncUtility.FormatName(a_challenge.first_name + " " + a_challenge.last_name);
		}
		ItemData itemData = AsyncUtility.FindTransform(transform, "data").GetComponent<ItemData>();
		if (itemData != null)
		{
			itemData.ChallengeIndex = a_challenge.index;
			itemData.type = EScrollItemDataType.CHALLENGE;
		}
		string userID = itemData.GetUserID();
		if (ProfileUserIdHash == null)
		{
			ProfileUserIdHash = new Hashtable();
		}
		// A picture carried on the challenge replaces any cached image for that user; without one,
		// a cached image is used, and only when neither exists is a download requested from
		// icon_url.
		if (a_challenge.picture != null)
		{
			AsyncGlobals.ProfileImagesHash[userID] = a_challenge.picture;
		}
		if (AsyncGlobals.ProfileImagesHash.ContainsKey(userID))
		{
			AsyncUtility.FindTransform(transform, "profile_icon").renderer.material.mainTextureScale = new Vector2(1.7f, 1.7f);
			AsyncUtility.FindTransform(transform, "profile_icon").renderer.material.SetTexture("_MainTex", (Texture2D)AsyncGlobals.ProfileImagesHash[userID]);
			itemData.IsImageUpdated = true;
		}
		else
		{
			AddProfileImageRequest(userID, a_challenge.icon_url);
		}
		// The layout is reset only while this challenge is not yet in ChallengeScroll_CIndexList,
		// so rows already placed in the current list keep their position.
		if (!ChallengeScroll_CIndexList.Contains(a_challenge.index))
		{
			transform.position = new Vector3(0f, 0f, 0f);
			Transform pos_trans = AsyncUtility.FindTransform(transform, "level_button");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 0.5f);
			pos_trans = AsyncUtility.FindTransform(transform, "action_button");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 0.5f);
			pos_trans = AsyncUtility.FindTransform(transform, "new_bg");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
			pos_trans = AsyncUtility.FindTransform(transform, "delete_button");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 1.5f);
			pos_trans = AsyncUtility.FindTransform(transform, "trophy_button");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
			pos_trans = AsyncUtility.FindTransform(transform, "tick_button");
			AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
		}
		Transform child = AsyncUtility.FindTransform(transform, "me");
		child.GetComponent<SpriteText>().Text = "Me";
		AsyncUtility.SetTransformZ(ref child, transform.position.z - 0.5f);
		child = AsyncUtility.FindTransform(transform, "new_image");
		AsyncUtility.SetTransformZ(ref child, transform.position.z - 50f);
		child = AsyncUtility.FindTransform(transform, "score_text");
		AsyncUtility.SetTransformZ(ref child, transform.position.z - 0.5f);
		AsyncUtility.FindTransform(transform, "action_button_text").GetComponent<SpriteText>().Text = a_challenge.yourState;
		AsyncUtility.FindTransform(transform, "level_button_text").GetComponent<SpriteText>().Text = a_challenge.oppn_level.ToString();
		AsyncUtility.FindTransform(transform, "trophy_button_text").GetComponent<SpriteText>().Text = a_challenge.oppn_rp.ToString();
		// A session score of −1 is shown as 0, for example −1 and 250 give "0 : 250".
		string oppnScore = "0";
		string yourScore = "0";
		if (a_challenge.oppnSessScore != -1)
		{
			oppnScore = a_challenge.oppnSessScore.ToString();
		}
		if (a_challenge.yourSessScore != -1)
		{
			yourScore = a_challenge.yourSessScore.ToString();
		}
		AsyncUtility.FindTransform(transform, "score_text").GetComponent<SpriteText>().Text = oppnScore + " : " + yourScore;
		Transform action_button = AsyncUtility.FindTransform(transform, "action_button");
		Transform accept_button = AsyncUtility.FindTransform(transform, "accept_button");
		Transform waiting_button = AsyncUtility.FindTransform(transform, "waiting_button");
		Transform gameover_button = AsyncUtility.FindTransform(transform, "gameover_button");
		child = AsyncUtility.FindTransform(transform, "new_bg");
		AsyncUtility.SetTransformZ(ref child, transform.position.z - 50f);
		child = AsyncUtility.FindTransform(transform, "bg");
		AsyncUtility.SetTransformZ(ref child, transform.position.z);
		// yourState picks the visible button: "game over" and "waiting" show their own buttons
		// with fixed labels, and any other state shows either accept or play.
		if (a_challenge.yourState == "game over")
		{
			AsyncUtility.SetTransformZ(ref action_button, transform.position.z - 50f);
			AsyncUtility.SetTransformZ(ref accept_button, transform.position.z - 50f);
			AsyncUtility.SetTransformZ(ref waiting_button, transform.position.z - 50f);
			AsyncUtility.SetTransformZ(ref gameover_button, transform.position.z - 0.5f);
			AsyncUtility.FindTransform(transform, "gameover_button_text").GetComponent<SpriteText>().Text = "GAME OVER";
		}
		else if (a_challenge.yourState == "waiting")
		{
			AsyncUtility.SetTransformZ(ref action_button, transform.position.z - 50f);
			AsyncUtility.SetTransformZ(ref accept_button, transform.position.z - 50f);
			AsyncUtility.SetTransformZ(ref waiting_button, transform.position.z - 0.5f);
			AsyncUtility.SetTransformZ(ref gameover_button, transform.position.z - 50f);
			AsyncUtility.FindTransform(transform, "waiting_button_text").GetComponent<SpriteText>().Text = "WAITING";
		}
		else
		{
			AsyncUtility.SetTransformZ(ref waiting_button, transform.position.z - 50f);
			AsyncUtility.SetTransformZ(ref gameover_button, transform.position.z - 50f);
			// Both session scores at 0 with an opponent score other than −1 shows the accept
			// button and the "new" image and background, and sets the score, "me", "bg" and level
			// button to −50.
			if (a_challenge.yourSessScore == 0 && a_challenge.oppnSessScore == 0 && a_challenge.oppnScore != -1f)
			{
				AsyncUtility.SetTransformZ(ref action_button, transform.position.z - 50f);
				AsyncUtility.SetTransformZ(ref accept_button, transform.position.z - 0.5f);
				child = AsyncUtility.FindTransform(transform, "score_text");
				AsyncUtility.SetTransformZ(ref child, transform.position.z - 50f);
				AsyncUtility.SetTransformZ(ref accept_button, transform.position.z - 0.5f);
				AsyncUtility.SetTransformZ(ref action_button, transform.position.z - 50f);
				child = AsyncUtility.FindTransform(transform, "me");
				child.GetComponent<SpriteText>().Text = "Me";
				AsyncUtility.SetTransformZ(ref child, transform.position.z - 50f);
				child = AsyncUtility.FindTransform(transform, "new_image");
				AsyncUtility.SetTransformZ(ref child, transform.position.z - 2f);
				child = AsyncUtility.FindTransform(transform, "new_bg");
				AsyncUtility.SetTransformZ(ref child, transform.position.z);
				child = AsyncUtility.FindTransform(transform, "bg");
				AsyncUtility.SetTransformZ(ref child, transform.position.z - 50f);
				child = AsyncUtility.FindTransform(transform, "level_button");
				AsyncUtility.SetTransformZ(ref child, transform.position.z - 50f);
			}
			else
			{
				// In the play case the action button text is overwritten with PLAY, replacing the
				// yourState text set above.
				AsyncUtility.FindTransform(transform, "action_button_text").GetComponent<SpriteText>().Text = "PLAY";
				AsyncUtility.SetTransformZ(ref action_button, transform.position.z - 0.5f);
				AsyncUtility.SetTransformZ(ref accept_button, transform.position.z - 50f);
			}
		}
		// The sync below only applies when the selected item refers to this challenge's user, the
		// challenge is not deleted and no challenge send is pending.
		if (!a_challenge.bDeleted && !bSendingChallengePending && AsyncGlobals.currentItemData != null && AsyncGlobals.currentItemData.type != EScrollItemDataType.NONE && AsyncGlobals.currentItemData.GetUserID() == a_challenge.userId)
		{
			// A ChallengeIndex of −1 on the selected item means no particular challenge was
			// chosen, so the match is by user only.
			if (AsyncGlobals.currentItemData.ChallengeIndex == -1)
			{
				// Once the opponent is to play, the selection is cleared and the loading screen
				// hidden; challenging a higher-level opponent also advances the CHALLENGER mission
				// by one.
				if (a_challenge.yourState == "waiting" && a_challenge.oppnState == "play")
				{
					AsyncGlobals.currentItemData.type = EScrollItemDataType.NONE;
					HideLoadingScreen(null);
					if (Debug.isDebugBuild)
					{
						Debug.Log("TEST_CHALLENGE Challenge (Y)Waiting === (O)PLAY");
					}
					AsyncGlobals.bBackFromFight = false;
					if (a_challenge.user_level < a_challenge.oppn_level)
					{
						MissionsController.SetMissionProgress(MISSION.CHALLENGER, 1);
					}
				}
			}
			else if (AsyncGlobals.currentItemData.ChallengeIndex == itemData.ChallengeIndex)
			{
				if (a_challenge.bIsResultPresent)
				{
					if (a_challenge.yourState == "play" && a_challenge.oppnState == "waiting")
					{
						if (Debug.isDebugBuild)
						{
							Debug.Log("TEST_CHALLENGE Challenge (Y)Play == (O)Waiting");
						}
						// The pending-result flag takes the back-from-fight value before that flag
						// is cleared, so the order of these two lines matters.
						AsyncGlobals.bResultSendPending = AsyncGlobals.bBackFromFight;
						AsyncGlobals.bBackFromFight = false;
						AsyncGlobals.fAsyncOpponentScore = -1f;
						bShowIntermediatedRobotSelection = true;
						if (Debug.isDebugBuild)
						{
							Debug.Log("TESTTEST SET VARIABLE RESULT PRTESNT UPDATE CURRENT STATUS");
						}
						UpdateUserAndOpponentProfile();
					}
				}
				else if (a_challenge.yourState == "waiting" && a_challenge.oppnState == "play")
				{
					AsyncGlobals.currentItemData.type = EScrollItemDataType.NONE;
					HideLoadingScreen(null);
					if (Debug.isDebugBuild)
					{
						Debug.Log("TEST_CHALLENGE Challenge (Y)Waiting === (O)PLAY");
					}
					AsyncGlobals.currentItemData.type = EScrollItemDataType.NONE;
					AsyncGlobals.bBackFromFight = false;
				}
			}
			else if (AsyncGlobals.currentItemData != null && itemData != null && AsyncGlobals.currentItemData.ChallengeIndex != -1 && itemData.ChallengeIndex != -1 && AsyncGlobals.currentItemData.ChallengeIndex != itemData.ChallengeIndex)
			{
				if (Debug.isDebugBuild)
				{
					Debug.Log("PHS : Challenge index mismatch. ");
				}
				AsyncGlobals.currentItemData.type = EScrollItemDataType.NONE;
				AsyncGlobals.bBackFromFight = false;
				HideLoadingScreen(null);
			}
		}
		child = AsyncUtility.FindTransform(transform, "delete_button");
		child.GetComponent<UIButton>().SetValueChangedDelegate(DeleteChallenge);
		// Accept and action both route to CreateAndSendChallenge, which tells them apart by the
		// row's state.
		action_button.GetComponent<UIButton>().SetValueChangedDelegate(CreateAndSendChallenge);
		accept_button.GetComponent<UIButton>().SetValueChangedDelegate(CreateAndSendChallenge);
	}

	/// <summary>
	/// Shows the empty-list message from the manager's challenge count minus the deleted indices;
	/// for example 3 challenges with 3 deleted gives 0 and shows "NO ACTIVE CHALLENGES".
	/// </summary>
	private void SetTextForNoChallenges()
	{
		SpriteText noChallengesText = AsyncUtility.FindTransform(m_trans_R_status_panel, "no_challenges_exists").GetComponent<SpriteText>();
		List<PB_Challenge> challengeList = PlayblazerManager.GetChallengeList();
		if (challengeList != null)
		{
			int activeChallenges = challengeList.Count - AsyncGlobals.DeletedChallengeIndexList.Count;
			if (Debug.isDebugBuild)
			{
				Debug.Log("UpdateCurrentStatus - totalChallenges :" + activeChallenges);
			}
			if (activeChallenges < 1)
			{
				noChallengesText.Text = "NO ACTIVE CHALLENGES";
			}
			else
			{
				noChallengesText.Text = string.Empty;
			}
		}
		else
		{
			noChallengesText.Text = "NO ACTIVE CHALLENGES";
		}
	}

	/// <summary>
	/// Rebuilds the whole challenge list in the manager's sorted order, skipping deleted
	/// challenges.
	/// </summary>
	private void InitCurrentStatus()
	{
		m_obj_scroll_CurrentStatus.ClearList(false);
		List<PB_Challenge> sortedChallenges = PlayblazerManager.GetSortedChallenges();
		if (ProfileContainerHash == null)
		{
			ProfileContainerHash = new Hashtable();
		}
		m_currentScrollList = m_obj_scroll_CurrentStatus;
		GameObject a_container = null;
		// The index list is emptied before the loop so every row passed to
		// UpdateContainerForCurrentStatus gets its layout reset.
		if (ChallengeScroll_CIndexList == null)
		{
			ChallengeScroll_CIndexList = new List<int>();
		}
		else
		{
			ChallengeScroll_CIndexList.Clear();
		}
		if (sortedChallenges == null)
		{
			// A null sorted list leaves the scroll list empty, with the index list cleared.
			return;
		}
		int position = 0;
		for (int i = 0; i < sortedChallenges.Count; i++)
		{
			PB_Challenge challenge = sortedChallenges[i];
			if (!AsyncGlobals.DeletedChallengeIndexList.Contains(challenge.index))
			{
				UpdateContainerForCurrentStatus(ref a_container, challenge);
				// The row is moved back to the origin after the update, whether or not its layout
				// was reset.
				a_container.transform.position = new Vector3(0f, 0f, 0f);
				UIListItemContainer itemToAdd = (UIListItemContainer)ChallengeContainerHash[challenge.index];
				// Inserting at a rising position keeps the sorted order; deleted challenges do not
				// advance position, so no gaps appear.
				m_obj_scroll_CurrentStatus.InsertItem(itemToAdd, position);
				ChallengeScroll_CIndexList.Add(challenge.index);
				position++;
			}
		}
		m_obj_scroll_CurrentStatus.ScrollToItem(0, 0.5f);
	}

	/// <summary>
	/// Counts the league timer down from the last server value using real time since that value
	/// arrived.
	/// </summary>
	private void TimeUpdate()
	{
		if (LeagueTimeStartRetrieved > 0f)
		{
			// For example, 3600 s retrieved at 100 s and now 160 s gives 3540 s left.
			fLeagueTime = fLeagueTimeRetrieved - (Time.realtimeSinceStartup - LeagueTimeStartRetrieved);
		}
		// After the countdown passes zero, a new request is sent at most once every 30 s, measured
		// from the last request.
		if (fLeagueTime < 0f && Time.realtimeSinceStartup - fLeagueTimeRequested > 30f)
		{
			RequestLeagueTime();
		}
		UpdateLeagueText();
	}

	/// <summary>
	/// Marks the retrieved value as −1 and records the request time that TimeUpdate uses for its 30
	/// s spacing.
	/// </summary>
	private void RequestLeagueTime()
	{
		fLeagueTimeRetrieved = -1f;
		fLeagueTimeRequested = Time.realtimeSinceStartup;
		PlayblazerManager.GetInstance().GetLeagueTime();
	}

	private void UpdateLeagueText()
	{
		// Text is only written while the status panel exists and is active.
		if (!(m_trans_R_status_panel == null) && m_trans_R_status_panel.gameObject.active)
		{
			// The details are read as days, hours, minutes and seconds, and "01" days gives the
			// singular label.
			string[] timeDetails = AsyncUtility.GetTimeDetails(fLeagueTime);
			if (timeDetails != null)
			{
				weekly_timer_days.Text = timeDetails[0];
				if (timeDetails[0] != "01")
				{
					weekly_timer_days_text.Text = "Days";
				}
				else
				{
					weekly_timer_days_text.Text = "Day";
				}
				weekly_timer_hrs.Text = timeDetails[1];
				weekly_timer_mins.Text = timeDetails[2];
				weekly_timer_secs.Text = timeDetails[3];
			}
		}
	}

	/// <summary>
	/// Counts the power-core regeneration timer down; a negative regenTimer means no countdown is
	/// running and clears the timer text.
	/// </summary>
	private void RegenTimeUpdate()
	{
		if (regenTimer < 0f)
		{
			power_cores_regen_timer.Text = string.Empty;
			return;
		}
		float mins = 0f;
		float secs = 0f;
		if (regenTimer >= 0f)
		{
			// Elapsed real time since the previous call is subtracted, so the countdown holds no
			// matter how often this runs, provided prevRegenTimeStamp was set when the timer
			// started.
			float elapsed = Time.realtimeSinceStartup - prevRegenTimeStamp;
			regenTimer -= elapsed;
			// Minutes and seconds come from the remainder within the hour, for example 125.4 s
			// gives 2 minutes and 5.4 seconds, shown as "02:05".
			mins = (float)Math.Floor(regenTimer % 86400f % 3600f / 60f);
			secs = regenTimer % 86400f % 3600f % 60f;
			prevRegenTimeStamp = Time.realtimeSinceStartup;
			if (regenTimer <= 0f)
			{
				UpdateTextForRegenTimer(0f, 0f);
				// Setting −1 stops the countdown; if the player is still below the power-core
				// maximum, UpdatePowercores is invoked after 5 s.
				regenTimer = -1f;
				if (PlayblazerManager.userProfile.hp < AsyncGlobals.max_Powercores)
				{
					Invoke("UpdatePowercores", 5f);
					power_cores_regen_timer.Text = string.Empty;
				}
			}
			else
			{
				UpdateTextForRegenTimer(mins, secs);
			}
		}
	}

	/// <summary>
	/// Writes the regen countdown and, when the power-core panel texts exist, the counts and refill
	/// messages that depend on whether a countdown is running.
	/// </summary>
	private void UpdateTextForRegenTimer(float mins, float secs)
	{
		regenTimeText = mins.ToString("00") + ":" + secs.ToString("00");
		if (power_cores_regen_timer != null)
		{
			// At full power cores the countdown text is blanked even while a countdown runs.
			if (PlayblazerManager.userProfile.hp < AsyncGlobals.max_Powercores)
			{
				power_cores_regen_timer.Text = regenTimeText;
			}
			else
			{
				power_cores_regen_timer.Text = string.Empty;
			}
		}
		if (auto_refilling_text != null)
		{
			power_cores_cnt.Text = PlayblazerManager.userProfile.hp.ToString("000");
			current_coins_cnt.Text = PlayblazerManager.GetWalletSteelCoins().ToString();
			// With no countdown running, the messages offer an instant refill when the player is
			// below the maximum and "Add Cores" when full, both quoting instantRefillQuantity and
			// instantRefillPrice.
			if (regenTimer >= 0f)
			{
				if (PlayblazerManager.userProfile.hp < AsyncGlobals.max_Powercores)
				{
					auto_refilling_text.Text = "Auto Refilling Power Cores in " + mins.ToString("00") + ":" + secs.ToString("00");
				}
				else
				{
					auto_refilling_text.Text = string.Empty;
				}
			}
			else if (PlayblazerManager.userProfile.hp < AsyncGlobals.max_Powercores)
			{
				auto_refilling_text.Text = string.Empty;
				get_more_power_cores_text.Text = "You are low on Power Cores. Refill now to play further!";
				required_coins_text.Text = "Instant Refill will give you " + instantRefillQuantity + " Power Cores for " + instantRefillPrice + "!";
				instand_refill_text.Text = "Instant Refill";
			}
			else
			{
				auto_refilling_text.Text = string.Empty;
				get_more_power_cores_text.Text = "You can get more Power Cores by asking friends or by purchasing them.";
				required_coins_text.Text = "Clicking Add Cores will give you " + instantRefillQuantity + " Power Cores for " + instantRefillPrice + "!";
				instand_refill_text.Text = "Add Cores";
			}
		}
	}

	/// <summary>
	/// Refreshes only the challenges whose indices are given, and adds any not yet in the list at
	/// the top.
	/// </summary>
	private void UpdateCurrentStatus(List<int> _challengeData)
	{
		if (ProfileContainerHash == null)
		{
			ProfileContainerHash = new Hashtable();
		}
		SetTextForNoChallenges();
		GameObject a_container = null;
		PB_Challenge challenge = null;
		// ChallengeScroll_CIndexList must already exist here, as InitCurrentStatus creates it.
		for (int i = 0; i < _challengeData.Count; i++)
		{
			challenge = PlayblazerManager.GetChallenge(_challengeData[i]);
			UpdateContainerForCurrentStatus(ref a_container, challenge);
			// While the scroll list is inactive the rows are refreshed but not inserted, and their
			// indices are not recorded.
			if (m_obj_scroll_CurrentStatus.gameObject.active && !ChallengeScroll_CIndexList.Contains(challenge.index))
			{
				ChallengeScroll_CIndexList.Add(challenge.index);
				UIListItemContainer itemToAdd = (UIListItemContainer)ChallengeContainerHash[challenge.index];
				m_obj_scroll_CurrentStatus.InsertItem(itemToAdd, 0);
			}
		}
		m_obj_scroll_CurrentStatus.ScrollToItem(0, 0.5f);
		ShowFTUEAfterChallenge();
	}

	/// <summary>
	/// Shows the home-screen tutorial popups in sequence, only when the current panel is exactly
	/// the home status panel and no "SendChallenge" or "Loading" load is running.
	/// </summary>
	private void ShowFTUEAfterChallenge()
	{
		if (!(m_strCurrentPanel != "player_character_panel,home_panel,current_status_right_panel") && m_curr_loading_type != "SendChallenge" && !(m_curr_loading_type == "Loading"))
		{
			int index = 0;
			if (AsyncGlobals.currentItemData != null)
			{
				PB_Challenge challenge = PlayblazerManager.GetNonDeletedChallenge(AsyncGlobals.currentItemData.GetUserID(), AsyncGlobals.currentItemData.GetUserMode());
				if (challenge != null)
				{
					index = challenge.index;
					// If the selected user's challenge already has a result waiting, no tutorial
					// is shown.
					if (challenge.bIsResultPresent)
					{
						return;
					}
				}
			}
			// Below 5 power cores the refill tutorial is queued ahead of the others.
			if (PlayblazerManager.userProfile.hp < 5f)
			{
				FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_REFRESH_POWERCORES);
			}
			FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_SELECT_ROBOT);
			FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_CREATE_CHALLENGE);
			FTUE_POPUP.ShowFTUE(FTUE_POPUP.FTUE_POPUP_EVENTS.FTUE_HS_CHALLENGE_SENT);
		}
	}

	/// <summary>
	/// Returns null and strings of 20 or more characters unchanged, and passes shorter strings to
	/// GetStringEncodedRobotCustomization.
	/// </summary>
	private string CheckForEncoding(string robot)
	{
		if (robot == null || robot.Length >= 20)
		{
			return robot;
		}
		return OpponentAvtarController.GetStringEncodedRobotCustomization(robot);
	}
}
