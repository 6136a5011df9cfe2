/*
 * Builds and refreshes the rows of the home screen's create-game list (friends and random players)
 * and its energy-gift lists, each row being an instance of the same profile_scroll_item prefab.
 * Rows are cached in hashtables keyed by friend userId, random-player userId or gift index, so a
 * rebuild reuses the GameObject for a key it has seen; random-player rows are destroyed and
 * rebuilt on every random build. Each update method places the row at the origin and moves child
 * parts to a z offset of -0.5 or -50 depending on state. It also labels the action button, binds
 * its handler, and writes type and index into the row's ItemData. The init methods clear or extend
 * a scroll list, apply playerFilter, and record each shown row's source index in FriendIndexList
 * or RandomPlayersIndexList; InitRemainingCreateGameList continues from the
 * LastIndexOfCreateGameList that InitCreateGameScrollList leaves behind. Loaded profile textures
 * are shared across lists through AsyncGlobals.ProfileImagesHash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayerHomeScreen : BaseScreen, IScreen
{
    /// <summary>
    /// Finds or builds the row for one friend and fits it to the friend's current challenge state,
    /// returning the row through a_container; the incoming value of a_container is never read.
    /// Because rows are cached in ProfileContainerHash by userId, a second call for the same friend
    /// updates the same GameObject, and the name label is written only when the row is first
    /// instantiated.
    /// </summary>
    private void UpdateProfileContainerCreateGame(ref GameObject a_container, PB_Friend a_friend)
    {
        UIListItemContainer list_container;

        Transform trans;
        Transform action_button;
        Transform accept_button;
        Transform waiting_button;
        Transform gameover_button;
        ItemData data;
        Transform child;
        // A cached row is reused as is, so any depth this call does not set again keeps the value
        // from the previous call.
        if (ProfileContainerHash.ContainsKey(a_friend.userId))
        {
            list_container = (UIListItemContainer)ProfileContainerHash[a_friend.userId];
            a_container = list_container.gameObject;
            trans = list_container.transform;
            data = AsyncUtility.FindTransform(trans, "data").GetComponent<ItemData>();
        }
        else
        {
            // First sight of this userId: a fresh prefab instance is stored in the cache before
            // any state is applied, so later calls take the branch above.
            a_container = (GameObject)GameObject.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/prefabs/profile_scroll_item.prefab", AssetBundles.abMenuPrefabs));
            list_container = a_container.GetComponent<UIListItemContainer>();
            ProfileContainerHash[a_friend.userId] = list_container;
            AsyncUtility.FindTransform(a_container.transform, "profile_name").GetComponent<SpriteText>().Text = AsyncUtility.FormatName(a_friend.first_name + " " + a_friend.last_name);
            trans = list_container.transform;
            data = AsyncUtility.FindTransform(trans, "data").GetComponent<ItemData>();
        }
        // data.index is the friend's own index field, not the row's position in the scroll list,
        // so a handler reading it gets a_friend.index even when the filter hides earlier friends.
        data.type = EScrollItemDataType.FRIEND;
        data.index = a_friend.index;
        // Putting the row at the origin makes trans.position.z zero, so each "z - 50" and "z -
        // 0.5" below comes out as -50 and -0.5.
        trans.position = new Vector3(0, 0, 0);

        action_button = AsyncUtility.FindTransform(trans,"action_button");
        accept_button = AsyncUtility.FindTransform(trans, "accept_button");
        waiting_button = AsyncUtility.FindTransform(trans, "waiting_button");
        gameover_button = AsyncUtility.FindTransform(trans, "gameover_button");
        
        Transform DeleteIcon = AsyncUtility.FindTransform(trans, "tick_button");

        child = AsyncUtility.FindTransform(trans, "new_bg");
        AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

        child = AsyncUtility.FindTransform(trans, "bg");
        AsyncUtility.SetTransformZ(ref child, trans.position.z);

        // The tick button is set to -50 for every friend row, before any status check.
        AsyncUtility.SetTransformZ(ref DeleteIcon, trans.position.z - 50.0f);

        // Only "online" and "offline" friends get the challenge-aware layout; any other status
        // leaves the four buttons, the score, the "me" label, the level badge and the action
        // handler as the prefab or an earlier call left them, while the steps after this block
        // still run.
        if (a_friend.status == "online" || a_friend.status == "offline")
        {
            AsyncUtility.FindTransform(trans, "action_button_text").GetComponent<SpriteText>().Text = "PLAY GAME";

            // A result of -1 means no non-deleted challenge exists with this user in the friend's
            // mode; the index otherwise feeds PlayblazerManager.GetChallenge.
            int index = GetNonDeletedChallengeIndexForUser(a_friend.userId,a_friend.mode);
            if (index != -1)
            {
                PB_Challenge challenge = PlayblazerManager.GetChallenge(index);
                // If an index is found but GetChallenge returns null, none of the four buttons is
                // moved and no score is written.
                if(challenge != null)
                {
                    // In both branches exactly one of the four buttons gets -0.5 and the other
                    // three get -50: the waiting button when yourState is "waiting", the action
                    // button for any other state.
                    if(challenge.yourState == "waiting")
                    {
                        AsyncUtility.FindTransform(trans, "waiting_button_text").GetComponent<SpriteText>().Text = "WAITING";
                        AsyncUtility.SetTransformZ(ref action_button, trans.position.z - 50.0f);
                        AsyncUtility.SetTransformZ(ref accept_button, trans.position.z - 50.0f);
                        AsyncUtility.SetTransformZ(ref waiting_button, trans.position.z - 0.5f);
                        AsyncUtility.SetTransformZ(ref gameover_button, trans.position.z - 50.0f);
                        
                    }
                    else
                    {
                        AsyncUtility.SetTransformZ(ref action_button, trans.position.z - 0.5f);
                        AsyncUtility.SetTransformZ(ref accept_button, trans.position.z - 50.0f);
                        AsyncUtility.SetTransformZ(ref waiting_button, trans.position.z - 50.0f);
                        AsyncUtility.SetTransformZ(ref gameover_button, trans.position.z - 50.0f);
                    }

                    Transform yourTransform = AsyncUtility.FindTransform(trans, "me");
                    yourTransform.GetComponent<SpriteText>().Text = "Me";
                    AsyncUtility.SetTransformZ(ref yourTransform, trans.position.z - 0.5f);
                    Transform score = AsyncUtility.FindTransform(trans, "score_text");
                    AsyncUtility.SetTransformZ(ref score, trans.position.z - 0.5f);
                    string compScore = "0";
                    string yourScore = "0";
                    // A session score of -1 is shown as 0, and the opponent's score comes first;
                    // oppnSessScore 3 with yourSessScore -1 gives "3 : 0".
                    if(challenge.oppnSessScore != -1)
                    {
                        compScore = challenge.oppnSessScore.ToString();        
                    }

                    if (challenge.yourSessScore != -1)
                    {
                        yourScore = challenge.yourSessScore.ToString();
                    }
                    AsyncUtility.FindTransform(trans, "score_text").GetComponent<SpriteText>().Text = compScore + " : " + yourScore;

                }
                
            }
            else
            {
                // With no challenge, the "me" label and score text go to -50 and only the action
                // button takes -0.5, the same depth it gets for a non-waiting challenge.
                Transform yourTransform = AsyncUtility.FindTransform(trans, "me");
                yourTransform.GetComponent<SpriteText>().Text = "Me";
                AsyncUtility.SetTransformZ(ref yourTransform, trans.position.z - 50.0f);
                Transform score = AsyncUtility.FindTransform(trans, "score_text");
                AsyncUtility.SetTransformZ(ref score, trans.position.z - 50.0f);

                AsyncUtility.SetTransformZ(ref action_button, trans.position.z - 0.5f);
                AsyncUtility.SetTransformZ(ref accept_button, trans.position.z - 50.0f);
                AsyncUtility.SetTransformZ(ref waiting_button, trans.position.z - 50.0f);
                AsyncUtility.SetTransformZ(ref gameover_button, trans.position.z - 50.0f);
            }

            // The action button is bound to CreateAndSendChallenge for every online or offline
            // friend, including when the waiting button is the one at -0.5.
            UIButton button = action_button.GetComponent<UIButton>();
            button.SetValueChangedDelegate(CreateAndSendChallenge);
            AsyncUtility.FindTransform(trans, "level_button_text").GetComponent<SpriteText>().Text = a_friend.level_count.ToString();
            
            child = AsyncUtility.FindTransform(trans, "level_button");
            // A level_count of -1 still writes "-1" into the level text above but sets the whole
            // level badge to -50; any other value places it at -0.5.
            if (a_friend.level_count == -1)
            {
                AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);
            }
            else
            {
                AsyncUtility.SetTransformZ(ref child, trans.position.z - 0.5f);
            }
            
        }
       
        // These four parts are set to -50 for every friend row whatever the status, so a cached
        // row that held them at another depth is reset here.
        child = AsyncUtility.FindTransform(trans, "trophy_button");
        AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);


        child = AsyncUtility.FindTransform(trans, "new_bg");
        AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

        child = AsyncUtility.FindTransform(trans, "delete_button");
        AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

        child = AsyncUtility.FindTransform(trans, "new_image");
        AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

       
        // A friend without a loaded picture keeps the icon texture the row already had and
        // IsImageUpdated is left unchanged. The global cache takes only the first picture stored
        // for a userId; later pictures are still applied to this row but are not written to the
        // cache.
        if (a_friend.picture != null)
        {
            AsyncUtility.FindTransform(trans, "profile_icon").renderer.material.mainTextureScale = new Vector2(1.7f, 1.7f);
            AsyncUtility.FindTransform(trans, "profile_icon").renderer.material.SetTexture("_MainTex", a_friend.picture);
            if (!AsyncGlobals.ProfileImagesHash.Contains(a_friend.userId))
            {
                AsyncGlobals.ProfileImagesHash[a_friend.userId] = a_friend.picture;
            }
            data.IsImageUpdated = true;
        }
    }

    /// <summary>
    /// Rebuilds the create-game list from the whole friend list under the current playerFilter. It
    /// clears FriendIndexList and the scroll list, then for every friend calls
    /// UpdateProfileContainerCreateGame, which builds or reuses a row even when the filter leaves
    /// it out, and adds only the matching rows. FriendIndexList gets the friend's list index in
    /// step with each AddItem, so scroll position k maps to friend_list[FriendIndexList[k]]; with
    /// statuses offline, online, online and the online filter it becomes [1, 2].
    /// </summary>
    private void InitCreateGameScrollList()
    {
        // The lists are created on first use; InitRemainingCreateGameList adds to FriendIndexList
        // without a null check, so it depends on this method having run first.
        if (FriendIndexList == null)
        {
            FriendIndexList = new List<int>();
        }

        if (FriendObjectList == null)
        {
            FriendObjectList = new List<IUIObject>();
        }
        // The counter is reset before the null check below, so a null friend list still leaves it
        // at 0.
        LastIndexOfCreateGameList = 0;
        GameObject profile_container = null;
        List<PB_Friend> friend_list = PlayblazerManager.GetFriendList();

        // A null friend list returns before the label, FriendIndexList or the scroll list is
        // touched, so the rows from the previous build stay in the list.
        if (friend_list == null)
        {
            return;
        }

        SpriteText noUserFound = AsyncUtility.FindTransform(m_trans_R_create_challenge_panel, "no_users_found").GetComponent<SpriteText>();
        if (friend_list.Count > 0)
        {
            noUserFound.Text = string.Empty;
        }
        else
        {
            noUserFound.Text = "NO PLAYERS FOUND";
        }
        
        // Both the index list and the scroll list are cleared together to keep their positions
        // matched.
        FriendIndexList.Clear();
        m_obj_scroll_CreateGame.ClearList(false);
        // Marks the create-game list as the one in use, so code working on m_currentScrollList
        // acts on these rows.
        m_currentScrollList = m_obj_scroll_CreateGame;

        int count = friend_list.Count;
        for (int i = 0; i < count; i++)
        {
            UpdateProfileContainerCreateGame(ref profile_container, friend_list[i]);
            // Statuses are compared as exact strings: All takes every friend, PLAYING_FRIENDS
            // takes "online" or "offline", and any other filter value, such as RANDOM_PLAYERS,
            // adds no row at all although every row is still built.
            if (playerFilter == EPlayerFilter.All)
            {
                FriendIndexList.Add(i);
                m_obj_scroll_CreateGame.AddItem(profile_container);
            }
            else if (playerFilter == EPlayerFilter.PLAYING_ONLINE_FRIENDS)
            {
                if (friend_list[i].status == "online")
                {
                    FriendIndexList.Add(i);
                    m_obj_scroll_CreateGame.AddItem(profile_container);
                }
            }
            else if (playerFilter == EPlayerFilter.PLAYING_OFFLINE_FRIENDS)
            {
                if (friend_list[i].status == "offline")
                {
                    FriendIndexList.Add(i);
                    m_obj_scroll_CreateGame.AddItem(profile_container);
                }
            }
            else if (playerFilter == EPlayerFilter.PLAYING_FRIENDS)
            {
                if (friend_list[i].status == "online" || friend_list[i].status == "offline")
                {
                    FriendIndexList.Add(i);
                    m_obj_scroll_CreateGame.AddItem(profile_container);
                }
            }
            LastIndexOfCreateGameList = i + 1;
        }
        
        // After the loop the counter equals count whatever the filter, marking every friend as
        // processed for InitRemainingCreateGameList.
        LastIndexOfCreateGameList = count;
      
    }



    /// <summary>
    /// Appends rows for friends that were added to friend_list after the last build, starting at
    /// LastIndexOfCreateGameList, without clearing the scroll list or FriendIndexList. For example,
    /// a first build over 10 friends leaves the counter at 10; if the list later holds 14, only
    /// indices 10 to 13 are processed and their indices are appended to FriendIndexList. Filter
    /// rules match InitCreateGameScrollList, and rows already in the list keep the filtering of the
    /// earlier build.
    /// </summary>
    private void InitRemainingCreateGameList()
    {
        GameObject profile_container = null;
        List<PB_Friend> friend_list = PlayblazerManager.GetFriendList();

        SpriteText noUserFound = AsyncUtility.FindTransform(m_trans_R_create_challenge_panel, "no_users_found").GetComponent<SpriteText>();
        // Unlike InitCreateGameScrollList, a null list sets the label to "NO PLAYERS FOUND" and
        // marks this list as current before returning.
        if (friend_list != null && friend_list.Count > 0)
        {
            noUserFound.Text = string.Empty;
        }
        else
        {
            noUserFound.Text = "NO PLAYERS FOUND";
        }

        m_currentScrollList = m_obj_scroll_CreateGame;

        if (friend_list == null)
        {
            return;
        }

        int count = friend_list.Count;
        // When no friends are new the loop is skipped, but RepositionItems still runs below.
        if (friend_list != null && LastIndexOfCreateGameList < count)
        {
            for (int i = LastIndexOfCreateGameList; i < count; i++)
            {
                UpdateProfileContainerCreateGame(ref profile_container, friend_list[i]);
                if (playerFilter == EPlayerFilter.All)
                {
                    FriendIndexList.Add(i);
                    m_obj_scroll_CreateGame.AddItem(profile_container);
                }
                else if (playerFilter == EPlayerFilter.PLAYING_ONLINE_FRIENDS)
                {
                    if (friend_list[i].status == "online")
                    {
                        FriendIndexList.Add(i);
                        m_obj_scroll_CreateGame.AddItem(profile_container);
                    }
                }
                else if (playerFilter == EPlayerFilter.PLAYING_OFFLINE_FRIENDS)
                {
                    if (friend_list[i].status == "offline")
                    {
                        FriendIndexList.Add(i);
                        m_obj_scroll_CreateGame.AddItem(profile_container);
                    }
                }
                else if (playerFilter == EPlayerFilter.PLAYING_FRIENDS)
                {
                    if (friend_list[i].status == "online" || friend_list[i].status == "offline")
                    {
                        FriendIndexList.Add(i);
                        m_obj_scroll_CreateGame.AddItem(profile_container);
                    }
                }
                // The counter advances per friend, including friends the filter left out, so they
                // are not visited again on the next call.
                LastIndexOfCreateGameList = i + 1;
            }
        }

        // The scroll list re-lays its items after the appended rows.
        m_obj_scroll_CreateGame.RepositionItems();



    }

    /// <summary>
    /// Rebuilds the create-game list from PlayblazerManager.randomUsers.random. Random rows are not
    /// kept between builds: every cached container is destroyed and the cache emptied first, so
    /// each call instantiates fresh rows, and a row is reused only when the same userId appears
    /// twice in one list. Rows are built for every random player, but they are added, together with
    /// their position in RandomPlayersIndexList, only when playerFilter is RANDOM_PLAYERS.
    /// </summary>
    private void InitCreateGameRandomScrollList()
    {
        if (Debug.isDebugBuild)
            Debug.Log("RANDOM InitCreateGameRandomScrollList");

        // The scroll list is emptied before the loop below destroys the cached random rows, so the
        // destroyed objects are no longer its entries.
        m_obj_scroll_CreateGame.ClearList(false);
        if (RandomPlayersIndexList == null)
        {
            RandomPlayersIndexList = new List<int>();
        }

        if (RandomProfileContainerHash == null)
        {
            RandomProfileContainerHash = new Hashtable();
        }
        else
        {
            // The hashtable is cleared after the loop rather than inside it, because changing a
            // Hashtable while enumerating it throws.
            foreach (DictionaryEntry de in RandomProfileContainerHash)
            {
                UIListItemContainer container = (UIListItemContainer)de.Value;
                GameObject.Destroy(container.gameObject);
            }
            RandomProfileContainerHash.Clear();
        }

        RandomPlayersIndexList.Clear();
        GameObject profile_container = null;
        List<PB_Profile> random_players = PlayblazerManager.randomUsers.random;
       
        m_currentScrollList = m_obj_scroll_CreateGame;

        // The label is set to "NO PLAYERS FOUND" first, so a null random list leaves that text; a
        // non-empty list clears it below. This is the only builder here that checks the label for
        // null.
        SpriteText noUserFound = AsyncUtility.FindTransform(m_trans_R_create_challenge_panel, "no_users_found").GetComponent<SpriteText>();

        if (noUserFound != null)
        {
            noUserFound.Text = "NO PLAYERS FOUND";
        }

        // A null random list returns with the list and the cache already emptied.
        if (random_players == null)
        {
            return;
        }

        if (noUserFound != null)
        {
            if (random_players.Count > 0)
            {
                noUserFound.Text = string.Empty;
            }
            else
            {
                noUserFound.Text = "NO PLAYERS FOUND";
            }

        }
        int count = random_players.Count;
        for (int i = 0; i < count; i++)
        {
            // The loop position i becomes the row's data.index, so a handler can look the player
            // up in the random list by that index.
            UpdateContainerCreateGameRandom(ref profile_container, random_players[i], i);
            if (playerFilter == EPlayerFilter.RANDOM_PLAYERS)
            {
                RandomPlayersIndexList.Add(i);
                m_obj_scroll_CreateGame.AddItem(profile_container);
            }
        }


      

        
    }

    /// <summary>
    /// Finds or builds the row for one random player, keyed by userId in
    /// RandomProfileContainerHash, and sets it up either as an invite row for unregistered users or
    /// as a play row showing any existing challenge. The row is returned through a_container, and
    /// a_index is stored as data.index.
    /// </summary>
    private void UpdateContainerCreateGameRandom(ref GameObject a_container, PB_Profile a_profile, int a_index)
    {
        UIListItemContainer list_container;
        Transform trans = null;
        Transform child;
        Transform action_button;
        Transform accept_button;
        Transform waiting_button;
        Transform gameover_button;
      
      
        ItemData data;


    
        if (RandomProfileContainerHash.ContainsKey(a_profile.userId))
        {
            if (Debug.isDebugBuild)
                Debug.Log(" USing old prefab : " + a_profile.userId);
            list_container = (UIListItemContainer)RandomProfileContainerHash[a_profile.userId];
            a_container = list_container.gameObject;
            trans = a_container.transform;
           
            data = AsyncUtility.FindTransform(trans, "data").GetComponent<ItemData>();

        }
        else
        {
            a_container = (GameObject)GameObject.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/prefabs/profile_scroll_item.prefab", AssetBundles.abMenuPrefabs));
            list_container = a_container.GetComponent<UIListItemContainer>();
           
            RandomProfileContainerHash[a_profile.userId] = list_container;
            trans = a_container.transform;
            AsyncUtility.FindTransform(a_container.transform, "profile_name").GetComponent<SpriteText>().Text = AsyncUtility.FormatName(a_profile.first_name + " " + a_profile.last_name);
         
            data = AsyncUtility.FindTransform(trans, "data").GetComponent<ItemData>();
            if (Debug.isDebugBuild)
            {
                Debug.Log("RANDOM Instantiation prefab : " + a_profile.userId + " Name : " + a_profile.first_name + " " + a_profile.last_name);
            }
        }

        data.type = EScrollItemDataType.RANDOM_PLAYER;
        data.index = a_index;

        // The image cache is checked with the id that ItemData reports after type and index are
        // written, while the download request below uses a_profile.userId.
        string userId = data.GetUserID();

        // On a cache hit the texture is applied at once and IsImageUpdated is set; on a miss a
        // request is queued and IsImageUpdated is left as it was.
        if ( AsyncGlobals.ProfileImagesHash.ContainsKey(userId))
        {
            AsyncUtility.FindTransform(trans, "profile_icon").renderer.material.mainTextureScale = new Vector2(1.7f, 1.7f);
            AsyncUtility.FindTransform(trans, "profile_icon").renderer.material.SetTexture("_MainTex", (Texture2D)AsyncGlobals.ProfileImagesHash[userId]);
            data.IsImageUpdated = true;
        }
        else
        {
            if (ProfileUserIdHash == null)
            {
                ProfileUserIdHash = new Hashtable();
            }
            AddProfileImageRequest(a_profile.userId, a_profile.icon_url);
        }

        // With the row at the origin trans.position.z is 0, so the offsets below give -50, 0 and
        // -0.5.
        trans.position = new Vector3(0, 0, 0);

        child = AsyncUtility.FindTransform(trans, "new_bg");
        AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

        child = AsyncUtility.FindTransform(trans, "bg");
        AsyncUtility.SetTransformZ(ref child, trans.position.z);

        child = AsyncUtility.FindTransform(trans, "new_image");
        AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);
       
        action_button = AsyncUtility.FindTransform(trans, "action_button");
        accept_button = AsyncUtility.FindTransform(trans, "accept_button");
        waiting_button = AsyncUtility.FindTransform(trans, "waiting_button");
        gameover_button = AsyncUtility.FindTransform(trans, "gameover_button");
       
        // Unregistered players get an INVITE action bound to InviteFriend, with the level badge,
        // score and "me" label at -50. The four buttons' depths are not set in this branch, so
        // they keep the values from the prefab or from a previous setup of a reused row.
        if (a_profile.login_status == "unregistered")
        {
            AsyncUtility.FindTransform(trans, "action_button_text").GetComponent<SpriteText>().Text = "INVITE";
            UIButton button = action_button.GetComponent<UIButton>();
            button.SetValueChangedDelegate(InviteFriend);

            
            child = AsyncUtility.FindTransform(trans, "level_button");
            AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

            child = AsyncUtility.FindTransform(trans, "score_text");
            AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

            child = AsyncUtility.FindTransform(trans, "me");
            AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);
           
        }
        else
        {
            // The default play layout puts the action button at -0.5 and the other three buttons
            // at -50; only a "waiting" challenge below overrides it.
            AsyncUtility.FindTransform(trans, "action_button_text").GetComponent<SpriteText>().Text = "PLAY GAME";
            AsyncUtility.SetTransformZ(ref action_button, trans.position.z - 0.5f);
            AsyncUtility.SetTransformZ(ref accept_button, trans.position.z - 50.0f);
            AsyncUtility.SetTransformZ(ref waiting_button, trans.position.z - 50.0f);
            AsyncUtility.SetTransformZ(ref gameover_button, trans.position.z - 50.0f);

            int index = GetNonDeletedChallengeIndexForUser(a_profile.userId, a_profile.mode);
            if (index != -1)
            {
                PB_Challenge challenge = PlayblazerManager.GetChallenge(index);
                if(challenge != null)
                {
                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("************************ " + challenge.yourState);
                    }
                    // For any state other than "waiting" the default above stands, with the action
                    // button at -0.5.
                    if (challenge.yourState == "waiting")
                    {
                        AsyncUtility.FindTransform(trans, "waiting_button_text").GetComponent<SpriteText>().Text = "WAITING";

                        AsyncUtility.SetTransformZ(ref action_button, trans.position.z - 50.0f);
                        AsyncUtility.SetTransformZ(ref accept_button, trans.position.z - 50.0f);
                        AsyncUtility.SetTransformZ(ref waiting_button, trans.position.z - 0.5f);
                        AsyncUtility.SetTransformZ(ref gameover_button, trans.position.z - 50.0f);
                        
                    }

                    Transform yourTransform = AsyncUtility.FindTransform(trans, "me");
                    yourTransform.GetComponent<SpriteText>().Text = "Me";
                    // These absolute -0.5 values match trans.position.z - 0.5 because the row was
                    // placed at z 0 above.
                    AsyncUtility.SetTransformZ(ref yourTransform, -0.5f);
                    Transform score = AsyncUtility.FindTransform(trans, "score_text");
                    AsyncUtility.SetTransformZ(ref score, -0.5f);
                    string compScore = "0";
                    string yourScore = "0";
                    if (challenge.oppnSessScore != -1)
                    {
                        compScore = challenge.oppnSessScore.ToString();
                    }

                    if (challenge.yourSessScore != -1)
                    {
                        yourScore = challenge.yourSessScore.ToString();
                    }
                    AsyncUtility.FindTransform(trans, "score_text").GetComponent<SpriteText>().Text = compScore + " : " + yourScore;
                }
                

                
            }
            else
            {
                Transform yourTransform = AsyncUtility.FindTransform(trans, "me");
                yourTransform.GetComponent<SpriteText>().Text = "Me";
                AsyncUtility.SetTransformZ(ref yourTransform, trans.position.z - 50.0f);
                Transform score = AsyncUtility.FindTransform(trans, "score_text");
                AsyncUtility.SetTransformZ(ref score, trans.position.z - 50.0f);
            }

            // Registered random players always show the level badge; unlike friend rows there is
            // no check for a level of -1.
            child = AsyncUtility.FindTransform(trans, "level_button");
            AsyncUtility.SetTransformZ(ref child, trans.position.z - 0.5f);
            AsyncUtility.FindTransform(trans, "level_button_text").GetComponent<SpriteText>().Text = a_profile.level.ToString();


            UIButton button = action_button.GetComponent<UIButton>();
            button.SetValueChangedDelegate(CreateAndSendChallenge);
           
        }

       
        // These parts are set to -50 for every random row, whether it is an invite or a play row.
        child = AsyncUtility.FindTransform(trans, "delete_button");
        AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

        child = AsyncUtility.FindTransform(trans, "trophy_button");
        AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

        child = AsyncUtility.FindTransform(trans, "new_bg");
        AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

        child = AsyncUtility.FindTransform(trans, "tick_button");
        AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

    }

    /// <summary>
    /// Re-applies pictures to friend rows that already exist, for friends whose picture has now
    /// loaded; friends without a picture or without a cached row are skipped. Unlike
    /// UpdateProfileContainerCreateGame, it does not write into AsyncGlobals.ProfileImagesHash, and
    /// it does not touch random-player or gift rows.
    /// </summary>
    private void UpdateProfileIconList()
    {
        List<PB_Friend> friend_list = PlayblazerManager.GetFriendList();
        UIListItemContainer list_container = null;
        if (friend_list != null)
        {
            for (int i = 0; i < friend_list.Count; i++)
            {
                if (friend_list[i].picture != null && ProfileContainerHash.ContainsKey(friend_list[i].userId))
                {
                    if (Debug.isDebugBuild)
                        Debug.Log("For Friend  " + friend_list[i].first_name);
                   
                    list_container = (UIListItemContainer)ProfileContainerHash[friend_list[i].userId];
                    Transform trans = list_container.transform;
                    ItemData data = AsyncUtility.FindTransform(trans, "data").GetComponent<ItemData>();
                    AsyncUtility.FindTransform(trans, "profile_icon").renderer.material.mainTextureScale = new Vector2(1.7f, 1.7f);
                    AsyncUtility.FindTransform(trans, "profile_icon").renderer.material.SetTexture("_MainTex", friend_list[i].picture);
                    data.IsImageUpdated = true;
                }
                else
                {
                    continue;
                }
             
            }
           
        }
       
    }

   


  
    



    /// <summary>
    /// Finds or builds the row for one received energy gift and returns it through a_container.
    /// Rows are cached in EnergyGiftContainerHash by the gift's index rather than by sender, so two
    /// gifts from one sender get two rows. a_bInit resets the row's position and the depth of every
    /// fixed part; without it only the image, data, handlers and redeem state are refreshed, and
    /// other parts keep their depths.
    /// </summary>
    private void UpdateContainerForReceivedGiftList(ref GameObject a_container, PB_EnergyGift a_Gift,bool a_bInit)
    {
        
        Transform trans = null;
        Transform child;
        UIListItemContainer list_container;
        ItemData data;
        if (EnergyGiftContainerHash.ContainsKey(a_Gift.index))
        {
            list_container = (UIListItemContainer)EnergyGiftContainerHash[a_Gift.index];
            a_container = list_container.gameObject;
            trans = a_container.transform;
            data = AsyncUtility.FindTransform(trans, "data").GetComponent<ItemData>();
        }
        else
        {
            a_container = (GameObject)GameObject.Instantiate(AssetBundles.LoadResource("AsyncMultiplayer/prefabs/profile_scroll_item.prefab", AssetBundles.abMenuPrefabs));
            list_container = a_container.GetComponent<UIListItemContainer>();
            EnergyGiftContainerHash[a_Gift.index] = list_container;
           
            AsyncUtility.FindTransform(a_container.transform, "profile_name").GetComponent<SpriteText>().Text = AsyncUtility.FormatName(a_Gift.first_name + " " + a_Gift.last_name);
            trans = a_container.transform;
            data = AsyncUtility.FindTransform(trans, "data").GetComponent<ItemData>();
        }

        Transform action_button = AsyncUtility.FindTransform(trans, "action_button");
        Transform accept_button = AsyncUtility.FindTransform(trans, "accept_button");
        Transform waiting_button = AsyncUtility.FindTransform(trans, "waiting_button");
        Transform gameover_button = AsyncUtility.FindTransform(trans, "gameover_button");

        // The init branch sets every part to -50 except bg at the row's z and the action button at
        // -0.5.
        if (a_bInit)
        {
            trans.position = new Vector3(0, 0, 0);
            child = AsyncUtility.FindTransform(trans, "score_text");

            AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

            child = AsyncUtility.FindTransform(trans, "new_image");
            AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

            child = AsyncUtility.FindTransform(trans, "me");
            AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

            child = AsyncUtility.FindTransform(trans, "level_button");
            AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

            child = AsyncUtility.FindTransform(trans, "new_bg");
            AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

            child = AsyncUtility.FindTransform(trans, "bg");
            AsyncUtility.SetTransformZ(ref child, trans.position.z);

            child = AsyncUtility.FindTransform(trans, "trophy_button");
            AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

            child = AsyncUtility.FindTransform(trans, "tick_button");
            AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);

            AsyncUtility.SetTransformZ(ref action_button, trans.position.z - 0.5f);
            AsyncUtility.SetTransformZ(ref accept_button, trans.position.z - 50.0f);
            AsyncUtility.SetTransformZ(ref gameover_button, trans.position.z - 50.0f);
            AsyncUtility.SetTransformZ(ref waiting_button, trans.position.z - 50.0f);
        }


        // Pictures are handled only when icon_url is non-empty. A sender already in the global
        // cache gets the cached texture, even if a_Gift.picture holds a newer one; a sender not
        // yet cached is shown and cached only once a_Gift.picture is loaded, and otherwise the
        // icon is left as it was.
        if (a_Gift.icon_url != null && a_Gift.icon_url.Length > 0)
        {
            if (!AsyncGlobals.ProfileImagesHash.Contains(a_Gift.userId))
            {
                if (a_Gift.picture != null)
                {
                    AsyncGlobals.ProfileImagesHash[a_Gift.userId] = a_Gift.picture;
                    AsyncUtility.FindTransform(trans, "profile_icon").renderer.material.mainTextureScale = new Vector2(1.7f, 1.7f);
                    AsyncUtility.FindTransform(trans, "profile_icon").renderer.material.SetTexture("_MainTex", a_Gift.picture);
                }

            }
            else
            {
                
                AsyncUtility.FindTransform(trans, "profile_icon").renderer.material.mainTextureScale = new Vector2(1.7f, 1.7f);
                AsyncUtility.FindTransform(trans, "profile_icon").renderer.material.SetTexture("_MainTex", (Texture2D)AsyncGlobals.ProfileImagesHash[a_Gift.userId]);
            }
        }

        // Gift rows carry the gift's index, which is also their cache key, so a handler can find
        // both the gift and its row from data.index.
        data.type = EScrollItemDataType.ENERGY_GIFT;
        data.index = a_Gift.index;
        
        // Both handlers are bound on every call, so a reused row always points at the gift-list
        // handlers.
        UIButton button1 = action_button.GetComponent<UIButton>();
        button1.SetValueChangedDelegate(SelectAcceptGiftButtonClicked);

       
        UIButton button2 = AsyncUtility.FindTransform(trans, "delete_button").GetComponent<UIButton>();
        button2.SetValueChangedDelegate(DeleteEnergyGiftList);

        // A redeemed gift brings the delete button to z - 1.5 and leaves the action button's depth
        // and text as they were; an unredeemed gift puts the action button at -0.5 labelled
        // "Redeem" and the delete button at -50. These offsets use the row's current z, which is
        // reset to 0 only when a_bInit is true.
        if (a_Gift.IsRedeemed())
        {
            child = AsyncUtility.FindTransform(trans, "delete_button");
            AsyncUtility.SetTransformZ(ref child, trans.position.z - 1.5f);
        }
        else
        {
            AsyncUtility.SetTransformZ(ref action_button, trans.position.z - 0.5f);
            child = AsyncUtility.FindTransform(trans, "delete_button");
            AsyncUtility.SetTransformZ(ref child, trans.position.z - 50.0f);
            AsyncUtility.FindTransform(trans, "action_button_text").GetComponent<SpriteText>().Text = "Redeem";
           
            
        }

       
       
        
        
       

      
    }

   

    /// <summary>
    /// Switches the gifts panel to the send view and fills m_obj_scroll_SendGifts with one row per
    /// friend, with no filter. obj is the control passed in; when the left gifts panel is active it
    /// must carry a UIRadioBtn.
    /// </summary>
    private void InitSendGiftScrollList(IUIObject obj)
    {
        // Colours and button states switch before the radio check, so they change even when the
        // method returns early below.
        UpdateColorForGiftPanel(true);

        if(m_trans_L_gifts_panel != null &&  m_trans_L_gifts_panel.gameObject.active == true)
        {
            // When the left gifts panel is active, a radio button whose Value is false stops the
            // method here; when the panel is inactive or null, obj is not inspected at all.
            if(obj.gameObject.GetComponent<UIRadioBtn>().Value == false)
            {
                return;
            }
        }
        

        // The empty message is cleared first and set again below only for a null or empty friend
        // list.
        AsyncUtility.FindTransform(m_trans_R_gifts_panel, "list_is_empty").GetComponent<SpriteText>().Text = string.Empty;
        // The flag is set before the list is cleared, so it is true even when the friend list
        // turns out to be null.
        bSendGift = true;
        // The list is cleared before the null check, so a null friend list leaves an empty list
        // showing "NO USERS FOUND".
        m_obj_scroll_SendGifts.ClearList(false);
        List<PB_Friend> friend_list = PlayblazerManager.GetFriendList();
        GameObject profile_container = null;
       
        m_currentScrollList = m_obj_scroll_SendGifts;

        AsyncUtility.FindTransform(m_trans_R_gifts_panel, "gift_powercores_header").GetComponent<SpriteText>().Text = "Send Power Cores:";
        if (friend_list == null)
        {
            AsyncUtility.FindTransform(m_trans_R_gifts_panel, "list_is_empty").GetComponent<SpriteText>().Text = "NO USERS FOUND";
            return;
        }

        // An empty list sets the message but does not return; the loop below simply adds nothing.
        if(friend_list.Count == 0)
        {
            AsyncUtility.FindTransform(m_trans_R_gifts_panel, "list_is_empty").GetComponent<SpriteText>().Text = "NO USERS FOUND";
        }


      
        // Each row is built with its init flag set to true and is added in friend-list order.
        for (int i = 0; i < friend_list.Count; i++)
        {
            
                UpdateContainerForSendGiftList(ref profile_container, friend_list[i], true);
                m_obj_scroll_SendGifts.AddItem(profile_container);
            


        }
      
    }

   

    /// <summary>
    /// Marks which of the two gift views is selected. The chosen view's label gets
    /// LeaderboardSelectedColor and the other gets LeaderboardDeselectedColor; in the send view
    /// only send_core is enabled, and in the receive view only redeem_core.
    /// </summary>
    private void UpdateColorForGiftPanel(bool bSendList)
    {
        if (bSendList == true)
        {
            AsyncUtility.FindTransform(m_trans_L_gifts_panel, "receive_gifts_text").GetComponent<SpriteText>().Color = LeaderboardDeselectedColor;
            AsyncUtility.FindTransform(m_trans_L_gifts_panel, "send_gifts_text").GetComponent<SpriteText>().Color = LeaderboardSelectedColor;
            AsyncUtility.FindTransform(m_trans_L_gifts_panel, "redeem_core").GetComponent<UIButton>().controlIsEnabled = false;
            AsyncUtility.FindTransform(m_trans_L_gifts_panel, "send_core").GetComponent<UIButton>().controlIsEnabled = true;
        }
        else
        {
            AsyncUtility.FindTransform(m_trans_L_gifts_panel, "receive_gifts_text").GetComponent<SpriteText>().Color = LeaderboardSelectedColor;
            AsyncUtility.FindTransform(m_trans_L_gifts_panel, "send_gifts_text").GetComponent<SpriteText>().Color = LeaderboardDeselectedColor;
            AsyncUtility.FindTransform(m_trans_L_gifts_panel, "redeem_core").GetComponent<UIButton>().controlIsEnabled = true;
            AsyncUtility.FindTransform(m_trans_L_gifts_panel, "send_core").GetComponent<UIButton>().controlIsEnabled = false;
        }


        
    }

}
