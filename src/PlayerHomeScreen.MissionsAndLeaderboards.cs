/*
 * Fills the home screen's scroll lists for missions, leaderboards, weekly results and friends from
 * data held by MissionsController and PlayblazerManager, building each row from a prefab loaded
 * through AssetBundles. Leaderboard, weekly-result and friend rows are registered by user id in
 * hashtables (LeaderboardContainerHash, WeeklyResultContainerHash, ProfileContainerHash) so later
 * code can find them. Weekly-result and friend rows are reused from those tables instead of being
 * instantiated again. Profile pictures come from AsyncGlobals.ProfileImagesHash when cached,
 * otherwise AddProfileImageRequest is called. Button callbacks (ClaimReward,
 * UpdateLeaderboardScrollList, WR_WinLossButtonPressed) just rebuild their list. Which of several
 * overlapping row elements is in front is chosen by moving them between small and large z offsets
 * rather than by activating them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayerHomeScreen : BaseScreen, IScreen
{
	private void InitMissionsScrollList()
	{
		// When the missions panel is inactive, the list is cleared and every row is instantiated
		// fresh; when it is active, the rows already in the list are reused by position, so row i
		// must still belong to mission i.
		bool createItems = !this.m_trans_R_missions_panel.active;
		if (createItems)
		{
			this.m_obj_scroll_missions.ClearList(true);
		}
		// The loop index is cast straight to MISSION, so mission ids are assumed to run from 0 to
		// missions.Count - 1 in list order.
		for (int i = 0; i < MissionsController.missions.Count; i++)
		{
			Mission missionInfo = MissionsController.GetMissionInfo((MISSION)i);
			GameObject gameObject = null;
			if (createItems)
			{
				gameObject = (UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/prefabs/mission_scroll_item.prefab", AssetBundles.abMenuPrefabs)) as GameObject);
			}
			else
			{
				gameObject = this.m_obj_scroll_missions.GetItem(i).gameObject;
			}
			if (gameObject != null)
			{
				Utility.FindTransform(gameObject.transform, "mission_name").GetComponent<SpriteText>().Text = missionInfo.name.Replace('_', ' ');
				// Level whose text and reward are shown: a pending reward wins; otherwise the
				// level after curlevel, capped at 2, or 0 when curlevel is NONE. For example,
				// pendingReward 1 gives 1 whatever curlevel is, while pendingReward -1 with
				// curlevel cast to 2 gives 3, capped to 2.
				int shownLevel = 0;
				if (missionInfo.pendingReward == -1)
				{
					if (missionInfo.curlevel != LEVEL.NONE)
					{
						shownLevel = (int)(missionInfo.curlevel + 1);
						if (shownLevel > 2)
						{
							shownLevel = 2;
						}
					}
					else
					{
						shownLevel = 0;
					}
				}
				else
				{
					shownLevel = missionInfo.pendingReward;
				}
				Debug.Log(string.Concat(new object[]
				{
					"Name : ",
					missionInfo.name,
					" Current Level : ",
					missionInfo.curlevel,
					" Pending Reward : ",
					missionInfo.pendingReward
				}));
				bool completed = MissionsController.IsMissionCompleted(missionInfo.missionId);
				// Localization key is the lowercased mission name plus "_text_" plus the level,
				// e.g. a mission named "Win_Fights" at level 1 looks up "win_fights_text_1".
				string key = missionInfo.name.ToLower() + "_text_" + shownLevel;
				Utility.FindTransform(gameObject.transform, "mission_info").GetComponent<SpriteText>().Text = Globals.GetLocalizedText(key);
				UIButton claimButton = Utility.FindTransform(gameObject.transform, "reward_claim").GetComponent<UIButton>();
				UIButton completedButton = Utility.FindTransform(gameObject.transform, "mission_completed").GetComponent<UIButton>();
				UIButton coinButton = Utility.FindTransform(gameObject.transform, "reward_coin").GetComponent<UIButton>();
				if (!completed)
				{
					Utility.FindTransform(gameObject.transform, "reward_text").GetComponent<SpriteText>().Text = string.Empty;
					// shownLevel indexes levelRewards directly and pendingReward is not clamped,
					// so levelRewards must cover every value pendingReward can take as well as
					// 0..2.
					Utility.FindTransform(gameObject.transform, "reward_amount").GetComponent<SpriteText>().Text = "+" + missionInfo.levelRewards[shownLevel];
					// Unlike shownLevel, the target ignores pendingReward, so progress is always
					// measured against the level after curlevel (capped at 2, or level 0 when
					// curlevel is NONE).
					int targetLevel = 0;
					if (missionInfo.curlevel != LEVEL.NONE)
					{
						targetLevel = (int)(missionInfo.curlevel + 1);
					}
					if (targetLevel > 2)
					{
						targetLevel = 2;
					}
					Utility.FindTransform(gameObject.transform, "level_completion").GetComponent<SpriteText>().Text = string.Format("{0}/{1}", missionInfo.curProgress, missionInfo.levelTargets[targetLevel]);
					coinButton.controlIsEnabled = true;
					// The mission id rides on the button's methodIndex so the shared ClaimReward
					// callback knows which mission was pressed.
					claimButton.methodIndex = (int)missionInfo.missionId;
					claimButton.SetValueChangedDelegate(new EZValueChangedDelegate(this.ClaimReward));
					// The claim button is only live while a reward is waiting; otherwise it is
					// disabled and its label blanked.
					if (missionInfo.pendingReward != -1)
					{
						claimButton.controlIsEnabled = true;
						claimButton.Text = "Claim Reward";
					}
					else
					{
						claimButton.controlIsEnabled = false;
						claimButton.Text = string.Empty;
					}
					completedButton.controlIsEnabled = false;
				}
				else
				{
					// A completed mission shows no reward or progress text, disables the coin and
					// claim buttons and enables only the completed marker.
					Utility.FindTransform(gameObject.transform, "reward_text").GetComponent<SpriteText>().Text = string.Empty;
					Utility.FindTransform(gameObject.transform, "reward_amount").GetComponent<SpriteText>().Text = string.Empty;
					Utility.FindTransform(gameObject.transform, "level_completion").GetComponent<SpriteText>().Text = string.Empty;
					coinButton.controlIsEnabled = false;
					claimButton.controlIsEnabled = false;
					claimButton.Text = string.Empty;
					completedButton.controlIsEnabled = true;
				}
				// Highest level icon to light up: the pending reward level, or curlevel when
				// nothing is pending. With pendingReward 1, level_0 and level_1 are enabled and
				// level_2 disabled.
				int lastLevel = missionInfo.pendingReward;
				if (lastLevel == -1)
				{
					lastLevel = (int)missionInfo.curlevel;
				}
				for (int j = 0; j <= 2; j++)
				{
					if (j <= lastLevel)
					{
						Utility.FindTransform(gameObject.transform, "level_" + j).GetComponent<UIButton>().controlIsEnabled = true;
					}
					else
					{
						Utility.FindTransform(gameObject.transform, "level_" + j).GetComponent<UIButton>().controlIsEnabled = false;
					}
				}
				// Reused rows are already in the list; only freshly created ones are added.
				if (createItems)
				{
					this.m_obj_scroll_missions.AddItem(gameObject);
				}
			}
		}
		// The panels are shown after the loop, so createItems on this call was decided from the
		// panel state before showing.
		this.ShowPanel("player_character_panel,home_panel,missions_right_panel");
	}
	public void ClaimReward(IUIObject obj)
	{
		// methodIndex was set to the mission id in InitMissionsScrollList; the rebuild afterwards
		// refreshes the rows so the claimed reward and new level text appear.
		UIButton button = (UIButton)obj;
		MissionsController.ClaimReward((MISSION)button.methodIndex);
		this.InitMissionsScrollList();
	}
	private void InitLeaderboardScrollList()
	{
		// Marks the leaderboard as the current scroll list, then rebuilds it from scratch on every
		// call.
		this.m_currentScrollList = this.m_obj_scroll_leaderboard;
		this.m_obj_scroll_leaderboard.ClearList(true);
		Transform transform;
		List<PB_Score> list;
		// The global toggle picks the global list; the friends list instead shows the login panel
		// for guest logins, on top of whatever is visible, and hides it otherwise.
		if (this.m_obj_Leaderboard_global_button.Value)
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("Showing Leaderboard : GLOBAL ");
			}
			list = PlayblazerManager.userLeaderboard.global;
			this.HidePanel("fb_login_right_panel");
		}
		else
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("Showing Leaderboard : FRIENDS ");
			}
			list = PlayblazerManager.userLeaderboard.friends;
			if (PlayblazerManager.GetLoginState() == PlayblazerLogin.GUEST_LOGIN)
			{
				this.ShowPanelWithouthide("fb_login_right_panel");
			}
			else
			{
				this.HidePanel("fb_login_right_panel");
			}
		}
		// The container table is emptied before the null check, so a missing list leaves it empty
		// rather than holding rows from the previous build.
		if (this.LeaderboardContainerHash == null)
		{
			this.LeaderboardContainerHash = new Hashtable();
		}
		else
		{
			this.LeaderboardContainerHash.Clear();
		}
		this.UpdateColorForLeaderboardPanel();
		// With no list, the rows stay cleared and the "you" row below is not updated.
		if (list == null)
		{
			return;
		}
		Transform iconButton = null;
		for (int i = 0; i < list.Count; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/prefabs/leaderboard_scroll_item.prefab", AssetBundles.abMenuPrefabs)) as GameObject;
			transform = gameObject.transform;
			AsyncUtility.FindTransform(transform, "profile_name").GetComponent<SpriteText>().Text = AsyncUtility.FormatName(list[i].first_name + " " + list[i].last_name);
			// In "level" mode the row shows the player's level and the trophy icon is the one
			// moved to -50; in any other mode it shows rp and the level icon is moved.
			if (this.sLeaderboard_val == "level")
			{
				AsyncUtility.FindTransform(transform, "value_text").GetComponent<SpriteText>().Text = list[i].level.ToString();
				iconButton = AsyncUtility.FindTransform(transform, "trophy_button");
			}
			else
			{
				AsyncUtility.FindTransform(transform, "value_text").GetComponent<SpriteText>().Text = list[i].rp.ToString();
				iconButton = AsyncUtility.FindTransform(transform, "level_button");
			}
			// A cached picture is applied at once with a 1.7 texture scale; otherwise a request is
			// queued for the user's icon_url.
			if (AsyncGlobals.ProfileImagesHash.ContainsKey(list[i].userId))
			{
				AsyncUtility.FindTransform(transform, "profile_icon").renderer.material.mainTextureScale = new Vector2(1.7f, 1.7f);
				AsyncUtility.FindTransform(transform, "profile_icon").renderer.material.SetTexture("_MainTex", (Texture2D)AsyncGlobals.ProfileImagesHash[list[i].userId]);
			}
			else
			{
				this.AddProfileImageRequest(list[i].userId, list[i].icon_url);
			}
			AsyncUtility.SetTransformZ(ref iconButton, -50f);
			// In both views the rank comes from the list entry itself.
			if (this.m_obj_Leaderboard_global_button.Value)
			{
				AsyncUtility.FindTransform(transform, "rank_text").GetComponent<SpriteText>().Text = list[i].rank.ToString();
			}
			else
			{
				AsyncUtility.FindTransform(transform, "rank_text").GetComponent<SpriteText>().Text = list[i].rank.ToString();
			}
			if (Debug.isDebugBuild)
			{
				Debug.Log(string.Concat(new object[]
				{
					"Score Details : ",
					i,
					" ",
					list[i].first_name,
					" ",
					list[i].level
				}));
			}
			// Keyed by userId; a duplicate id in the list overwrites the earlier entry's
			// container.
			this.LeaderboardContainerHash[list[i].userId] = transform.GetComponent<UIListItemContainer>();
			this.m_obj_scroll_leaderboard.AddItem(gameObject);
		}
		// The player's own row is a fixed item inside the panel, not a scroll-list row. Its two
		// icons swap between the item's z minus 0.5 and minus 50 depending on the metric, and its
		// rank reads rank_global or rank_friends to match the toggle.
		transform = AsyncUtility.FindTransform(this.m_trans_R_leaderboard_panel, "leaderboard_you_item");
		if (this.sLeaderboard_val == "level")
		{
			AsyncUtility.FindTransform(transform, "value_text").GetComponent<SpriteText>().Text = PlayblazerManager.userLeaderboard.you.level.ToString();
			iconButton = AsyncUtility.FindTransform(transform, "level_button");
			AsyncUtility.SetTransformZ(ref iconButton, transform.position.z - 0.5f);
			iconButton = AsyncUtility.FindTransform(transform, "trophy_button");
			AsyncUtility.SetTransformZ(ref iconButton, transform.position.z - 50f);
		}
		else
		{
			AsyncUtility.FindTransform(transform, "value_text").GetComponent<SpriteText>().Text = PlayblazerManager.userLeaderboard.you.rp.ToString();
			iconButton = AsyncUtility.FindTransform(transform, "level_button");
			AsyncUtility.SetTransformZ(ref iconButton, transform.position.z - 50f);
			iconButton = AsyncUtility.FindTransform(transform, "trophy_button");
			AsyncUtility.SetTransformZ(ref iconButton, transform.position.z - 0.5f);
		}
		if (this.m_obj_Leaderboard_global_button.Value)
		{
			AsyncUtility.FindTransform(transform, "rank_text").GetComponent<SpriteText>().Text = PlayblazerManager.userLeaderboard.you.rank_global.ToString();
		}
		else
		{
			AsyncUtility.FindTransform(transform, "rank_text").GetComponent<SpriteText>().Text = PlayblazerManager.userLeaderboard.you.rank_friends.ToString();
		}
	}
	/// <summary>
	/// Event hook that ignores the sender and simply rebuilds the leaderboard.
	/// </summary>
	private void UpdateLeaderboardScrollList(IUIObject obj)
	{
		this.InitLeaderboardScrollList();
	}
	/// <summary>
	/// Finds or creates the row for a_user and returns it through a_container. A row cached in
	/// WeeklyResultContainerHash is reused and keeps its name; a new one is instantiated,
	/// registered by userId and named. Either way its data, picture, depth layout, challenge state
	/// and scores are refreshed.
	/// </summary>
	private void UpdateContainerForWeeklyResult(ref GameObject a_container, PB_User a_user, int a_index, bool a_bIsWinList)
	{
		Transform transform;
		ItemData itemData;
		if (this.WeeklyResultContainerHash.ContainsKey(a_user.userId))
		{
			UIListItemContainer listContainer = (UIListItemContainer)this.WeeklyResultContainerHash[a_user.userId];
			a_container = listContainer.gameObject;
			transform = a_container.transform;
			itemData = AsyncUtility.FindTransform(transform, "data").GetComponent<ItemData>();
		}
		else
		{
			a_container = UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/prefabs/profile_scroll_item.prefab", AssetBundles.abMenuPrefabs)) as GameObject;
			transform = a_container.transform;
			UIListItemContainer listContainer = transform.GetComponent<UIListItemContainer>();
			this.WeeklyResultContainerHash[a_user.userId] = listContainer;
			AsyncUtility.FindTransform(transform, "profile_name").GetComponent<SpriteText>().Text = AsyncUtility.FormatName(a_user.first_name + " " + a_user.last_name);
			itemData = AsyncUtility.FindTransform(transform, "data").GetComponent<ItemData>();
		}
		// The win/loss type and list index are stored on the row's ItemData, and the user id is
		// then read back from that ItemData, not taken from a_user.
		if (itemData != null)
		{
			if (a_bIsWinList)
			{
				itemData.type = EScrollItemDataType.WEEKLY_RESULT_WIN;
			}
			else
			{
				itemData.type = EScrollItemDataType.WEEKLY_RESULT_LOSS;
			}
			itemData.index = a_index;
		}
		string userID = itemData.GetUserID();
		if (this.ProfileUserIdHash == null)
		{
			this.ProfileUserIdHash = new Hashtable();
		}
		// IsImageUpdated is set only when a cached picture is applied; otherwise a download is
		// requested for the icon_url.
		if (AsyncGlobals.ProfileImagesHash.ContainsKey(userID))
		{
			AsyncUtility.FindTransform(transform, "profile_icon").renderer.material.mainTextureScale = new Vector2(1.7f, 1.7f);
			AsyncUtility.FindTransform(transform, "profile_icon").renderer.material.SetTexture("_MainTex", (Texture2D)AsyncGlobals.ProfileImagesHash[userID]);
			itemData.IsImageUpdated = true;
		}
		else
		{
			this.AddProfileImageRequest(userID, a_user.icon_url);
		}
		// The row is moved to the origin first, so every transform.position.z below is 0 and the
		// offsets work out to -0.5, -1 or -50.
		transform.position = new Vector3(0f, 0f, 0f);
		UIButton actionButton = AsyncUtility.FindTransform(transform, "action_button").GetComponent<UIButton>();
		Transform pos_trans = AsyncUtility.FindTransform(transform, "score_text");
		AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 0.5f);
		pos_trans = AsyncUtility.FindTransform(transform, "me");
		pos_trans.GetComponent<SpriteText>().Text = "Me";
		AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 0.5f);
		pos_trans = AsyncUtility.FindTransform(transform, "level_button");
		AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 0.5f);
		pos_trans = AsyncUtility.FindTransform(transform, "trophy_button");
		AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 0.5f);
		pos_trans = AsyncUtility.FindTransform(transform, "new_bg");
		AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
		pos_trans = AsyncUtility.FindTransform(transform, "delete_button");
		AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
		pos_trans = AsyncUtility.FindTransform(transform, "tick_button");
		AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
		pos_trans = AsyncUtility.FindTransform(transform, "new_image");
		AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
		// Default layout: the "PLAY GAME" action button at -0.5, with the accept, waiting and
		// game-over buttons at -50.
		AsyncUtility.FindTransform(transform, "action_button_text").GetComponent<SpriteText>().Text = "PLAY GAME";
		Transform action_button = AsyncUtility.FindTransform(transform, "action_button");
		Transform accept_button = AsyncUtility.FindTransform(transform, "accept_button");
		Transform waiting_button = AsyncUtility.FindTransform(transform, "waiting_button");
		Transform gameover_button = AsyncUtility.FindTransform(transform, "gameover_button");
		AsyncUtility.SetTransformZ(ref action_button, transform.position.z - 0.5f);
		AsyncUtility.SetTransformZ(ref accept_button, transform.position.z - 50f);
		AsyncUtility.SetTransformZ(ref waiting_button, transform.position.z - 50f);
		AsyncUtility.SetTransformZ(ref gameover_button, transform.position.z - 50f);
		// -1 means no non-deleted challenge exists for this user in a_user.mode, and the default
		// layout stays.
		int challengeIndex = this.GetNonDeletedChallengeIndexForUser(userID, a_user.mode);
		if (challengeIndex != -1)
		{
			PB_Challenge challenge = PlayblazerManager.GetChallenge(challengeIndex);
			if (challenge != null)
			{
				// When your state is "waiting", the waiting button takes the action button's
				// depth. Otherwise, once the opponent has a score (not -1), the accept button and
				// the new image and background come forward while the plain background goes to
				// -50.
				if (challenge.yourState == "waiting")
				{
					AsyncUtility.SetTransformZ(ref action_button, transform.position.z - 50f);
					AsyncUtility.SetTransformZ(ref waiting_button, transform.position.z - 0.5f);
					AsyncUtility.FindTransform(transform, "waiting_button_text").GetComponent<SpriteText>().Text = "WAITING";
				}
				else if (challenge.oppnScore != -1f)
				{
					AsyncUtility.SetTransformZ(ref accept_button, transform.position.z - 0.5f);
					AsyncUtility.SetTransformZ(ref action_button, transform.position.z - 50f);
					pos_trans = AsyncUtility.FindTransform(transform, "new_image");
					AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 1f);
					pos_trans = AsyncUtility.FindTransform(transform, "new_bg");
					AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z);
					pos_trans = AsyncUtility.FindTransform(transform, "bg");
					AsyncUtility.SetTransformZ(ref pos_trans, transform.position.z - 50f);
				}
			}
		}
		AsyncUtility.FindTransform(transform, "level_button_text").GetComponent<SpriteText>().Text = a_user.level.ToString();
		AsyncUtility.FindTransform(transform, "trophy_button_text").GetComponent<SpriteText>().Text = a_user.rp.ToString();
		// A session score of -1 is shown as 0; the text reads opponent then you, e.g.
		// session_score 12 and yourSessScore -1 give "12 : 0".
		string oppnScore = "0";
		string yourScore = "0";
		if (a_user.session_score != -1)
		{
			oppnScore = a_user.session_score.ToString();
		}
		if (a_user.yourSessScore != -1)
		{
			yourScore = a_user.yourSessScore.ToString();
		}
		AsyncUtility.FindTransform(transform, "score_text").GetComponent<SpriteText>().Text = oppnScore + " : " + yourScore;
		// Both the play and accept buttons go to CreateAndSendChallenge.
		actionButton.SetValueChangedDelegate(new EZValueChangedDelegate(this.CreateAndSendChallenge));
		accept_button.GetComponent<UIButton>().SetValueChangedDelegate(new EZValueChangedDelegate(this.CreateAndSendChallenge));
	}
	private void UpdateWeeklyResultScreen()
	{
		// Win percentage is printed with two decimals, e.g. 66.666 becomes "66.67% Wins".
		AsyncUtility.FindTransform(this.m_trans_L_weekly_result_panel, "win_percent_text").GetComponent<SpriteText>().Text = string.Format("{0}% Wins", PlayblazerManager.weeklyResults.win_percentage.ToString("F2"));
		AsyncUtility.FindTransform(this.m_trans_L_weekly_result_panel, "total_fight_val_text").GetComponent<SpriteText>().Text = PlayblazerManager.weeklyResults.total_played.ToString();
		AsyncUtility.FindTransform(this.m_trans_L_weekly_result_panel, "total_fight_win_val_text").GetComponent<SpriteText>().Text = PlayblazerManager.weeklyResults.total_wins.ToString();
		AsyncUtility.FindTransform(this.m_trans_L_weekly_result_panel, "total_fight_lost_val_text").GetComponent<SpriteText>().Text = PlayblazerManager.weeklyResults.total_losses.ToString();
		Transform playerImage = AsyncUtility.FindTransform(this.m_trans_L_weekly_result_panel, "player_image");
		Texture2D robotImage = null;
		// The robot customization string is decoded only once and cached in userRobotData; element
		// 3 is used as the name and element 4 equal to "1" marks a custom robot.
		if (this.userRobotData == null)
		{
			this.userRobotData = OpponentAvtarController.GetStringDecodedRobotCustomization(PlayblazerManager.userProfile.robot);
		}
		string robotName = this.userRobotData[3].ToUpper();
		AsyncUtility.FindTransform(this.m_trans_L_weekly_result_panel, "pc_name_text").GetComponent<SpriteText>().Text = robotName;
		bool isCustom = this.userRobotData[4] == "1";
		// A non-custom robot loads an image named after its uppercased name and falls back to the
		// generic robot_image.png when none is found; custom robots always use the generic image.
		if (!isCustom)
		{
			Texture2D robotTexture = AssetBundles.LoadResource("AsyncMultiplayer/robot_images/" + robotName + "_image.png", AssetBundles.abMenuPrefabs) as Texture2D;
			if (robotTexture != null)
			{
				robotImage = (UnityEngine.Object.Instantiate(robotTexture) as Texture2D);
			}
			else
			{
				robotImage = (UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/robot_images/robot_image.png", AssetBundles.abMenuPrefabs)) as Texture2D);
			}
		}
		else
		{
			robotImage = (UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/robot_images/robot_image.png", AssetBundles.abMenuPrefabs)) as Texture2D);
		}
		// The texture is applied with a 2.44 by 1.729 scale, and the new copy is passed to
		// KeepRobotImage along with the weeklyRobotImage field.
		playerImage.renderer.material.mainTextureScale = new Vector2(2.44f, 1.729f);
		playerImage.renderer.material.SetTexture("_MainTex", robotImage);
		this.KeepRobotImage(ref this.weeklyRobotImage, robotImage);
	}
	private void InitWeeklyResultScrollList()
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("Inside InitWeeklyResultScrollList");
		}
		if (this.WeeklyResultContainerHash == null)
		{
			this.WeeklyResultContainerHash = new Hashtable();
		}
		// This list is cleared with false, unlike the others, which fits reusing the rows cached
		// in WeeklyResultContainerHash.
		this.m_obj_scroll_WeeklyResult.ClearList(false);
		// Set through ref by UpdateContainerForWeeklyResult on each pass, then added to the list.
		GameObject a_container = null;
		SpriteText header = AsyncUtility.FindTransform(this.m_trans_R_weekly_result_panel, "weekly_result_header").GetComponent<SpriteText>();
		SpriteText noChallengesText = AsyncUtility.FindTransform(this.m_trans_R_weekly_result_panel, "no_challenges_played").GetComponent<SpriteText>();
		// Win and loss views differ only in header, source list, ItemData type and empty message.
		// With neither toggle set, the list is just cleared.
		if (this.m_obj_wr_win_button.Value)
		{
			header.Text = "Won Against:";
			// A null list shows the "none" message, while an empty non-null list shows a blank
			// message and no rows.
			if (PlayblazerManager.weeklyResults.win_list != null)
			{
				noChallengesText.Text = string.Empty;
				if (Debug.isDebugBuild)
				{
					Debug.Log("PlayblazerManager.weeklyResults.win_list.Count " + PlayblazerManager.weeklyResults.win_list.Count);
				}
				for (int i = 0; i < PlayblazerManager.weeklyResults.win_list.Count; i++)
				{
					this.UpdateContainerForWeeklyResult(ref a_container, PlayblazerManager.weeklyResults.win_list[i], i, true);
					this.m_obj_scroll_WeeklyResult.AddItem(a_container);
				}
			}
			else
			{
				noChallengesText.Text = "NO CHALLENGES WON";
			}
		}
		else if (this.m_obj_wr_lost_button.Value)
		{
			header.Text = "Lost Against:";
			if (PlayblazerManager.weeklyResults.loss_list != null)
			{
				noChallengesText.Text = string.Empty;
				if (Debug.isDebugBuild)
				{
					Debug.Log("PlayblazerManager.weeklyResults.loss_list.Count " + PlayblazerManager.weeklyResults.loss_list.Count);
				}
				for (int j = 0; j < PlayblazerManager.weeklyResults.loss_list.Count; j++)
				{
					this.UpdateContainerForWeeklyResult(ref a_container, PlayblazerManager.weeklyResults.loss_list[j], j, false);
					this.m_obj_scroll_WeeklyResult.AddItem(a_container);
				}
			}
			else
			{
				noChallengesText.Text = "NO CHALLENGES LOST";
			}
		}
	}
	/// <summary>
	/// Event hook that rebuilds the weekly list for whichever win/loss toggle is now set.
	/// </summary>
	private void WR_WinLossButtonPressed(IUIObject obj)
	{
		this.InitWeeklyResultScrollList();
	}
	private void InitFriendList()
	{
		// The tables and FriendUserIDList are created only when missing and never cleared here, so
		// rows and ids build up across calls.
		if (this.ProfileContainerHash == null)
		{
			this.ProfileContainerHash = new Hashtable();
		}
		if (this.ChallengeContainerHash == null)
		{
			this.ChallengeContainerHash = new Hashtable();
		}
		if (this.FriendUserIDList == null)
		{
			this.FriendUserIDList = new List<string>();
		}
		List<PB_Friend> friendList = PlayblazerManager.GetFriendList();
		SpriteText noUsersFound = AsyncUtility.FindTransform(this.m_trans_R_create_challenge_panel, "no_users_found").GetComponent<SpriteText>();
		// The "no players" message is the default and stays if the list is null; it is cleared
		// only when at least one friend exists.
		noUsersFound.Text = "NO PLAYERS FOUND";
		if (friendList == null)
		{
			return;
		}
		if (friendList.Count > 0)
		{
			noUsersFound.Text = string.Empty;
		}
		else
		{
			noUsersFound.Text = "NO PLAYERS FOUND";
		}
		if (friendList != null)
		{
			for (int i = 0; i < friendList.Count; i++)
			{
				this.AddToFriendList(friendList[i]);
			}
		}
	}
	/// <summary>
	/// Looks up each friend by index through PlayblazerManager.GetFriend and passes it to the
	/// PB_Friend overload; a null list adds nothing.
	/// </summary>
	private void AddToFriendList(List<int> a_AddFriends)
	{
		if (this.ProfileContainerHash == null)
		{
			this.ProfileContainerHash = new Hashtable();
		}
		if (a_AddFriends != null)
		{
			for (int i = 0; i < a_AddFriends.Count; i++)
			{
				if (Debug.isDebugBuild)
				{
					Debug.Log(" Adding Friend index:: " + a_AddFriends[i]);
				}
				this.AddToFriendList(PlayblazerManager.GetFriend(a_AddFriends[i]));
			}
		}
	}
	/// <summary>
	/// FriendUserIDList must already exist (InitFriendList creates it); this overload only creates
	/// ProfileContainerHash.
	/// </summary>
	private void AddToFriendList(PB_Friend a_friend)
	{
		if (this.ProfileContainerHash == null)
		{
			this.ProfileContainerHash = new Hashtable();
		}
		if (a_friend != null)
		{
			// The id is appended before the duplicate check, so adding a friend twice lists the id
			// twice while making only one row.
			this.FriendUserIDList.Add(a_friend.userId);
			if (!this.ProfileContainerHash.ContainsKey(a_friend.userId))
			{
				// The row is built once per userId, tagged FRIEND with the friend's index, and
				// left inactive; it is not added to any scroll list here.
				GameObject gameObject = UnityEngine.Object.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/prefabs/profile_scroll_item.prefab", AssetBundles.abMenuPrefabs)) as GameObject;
				UIListItemContainer listContainer = gameObject.GetComponent<UIListItemContainer>();
				this.ProfileContainerHash[a_friend.userId] = listContainer;
				AsyncUtility.FindTransform(gameObject.transform, "profile_name").GetComponent<SpriteText>().Text = AsyncUtility.FormatName(a_friend.first_name + " " + a_friend.last_name);
				ItemData itemData = AsyncUtility.FindTransform(gameObject.transform, "data").GetComponent<ItemData>();
				itemData.type = EScrollItemDataType.FRIEND;
				itemData.index = a_friend.index;
				gameObject.SetActiveRecursively(false);
			}
		}
	}
}
