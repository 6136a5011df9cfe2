/*
 * Holds one friend's profile: ids, names, login mode, icon texture, and its positions in a friend
 * list and a challenge list. Records are filled field by field, merged with copyFriend, and
 * resolved to a single userId and mode by setMode, which checks the current login in
 * PlayblazerManager. setPicture takes a texture and, when challengeIndex points at a PB_Challenge,
 * gives that challenge the same texture. So setChallengeIndex must run before setPicture for the
 * challenge to receive it.
 */
using UnityEngine;
using LitJson;

public class PB_Friend
{
	public string	status;
	public string	userId;
	public string mode;
	public string first_name;
	public string last_name;
	public string deviceId;
	public string fbId;

	public string icon_url;
	public Texture2D	picture;

	public bool is_silhouette;

    /// <summary>
    /// A value of -1 in index, challengeIndex or level_count means not set; copyFriend checks
    /// level_count against this, and setPicture checks challengeIndex.
    /// </summary>
    public int index = -1;
    public int challengeIndex = -1; 
    public int level_count = -1;
	

    public PB_Friend() {

        index = -1;  challengeIndex = -1;
        status = null;       userId = null;
        mode = null;   first_name = null;           last_name = null;
        deviceId = null;    fbId = null; icon_url = null;  picture = null;
        level_count = -1;
		is_silhouette = false;
	}

    /// <summary>
    /// Merges rather than replaces: a null string, a null picture or a negative level_count in obj
    /// keeps the current value, while is_silhouette is always taken from obj. index and
    /// challengeIndex are never copied.
    /// </summary>
    public void copyFriend(PB_Friend obj)
    {
        if (obj == null) return;
        if (obj.status != null) status = string.Empty + obj.status;
        if (obj.userId != null) userId = string.Empty + obj.userId;
        if (obj.mode != null) mode = string.Empty + obj.mode;
        if (obj.first_name != null) first_name = string.Empty + obj.first_name;
        if (obj.last_name != null) last_name = string.Empty + obj.last_name;
        if (obj.deviceId != null) deviceId = string.Empty + obj.deviceId;
        if (obj.fbId != null) fbId = string.Empty + obj.fbId;
        if (obj.icon_url != null) icon_url = string.Empty + obj.icon_url;
        if (obj.picture != null) picture = obj.picture;
        if (obj.level_count >= 0) level_count = obj.level_count;
		is_silhouette = obj.is_silhouette;
    }

    public void setIndex(int listIndex)
    {
        index = listIndex;
    }

    public void setChallengeIndex(int listIndex)
    {
        challengeIndex = listIndex;
    }

    public void setPicture ( Texture2D picTex )
    {
        if ( picTex == null ) return;

        // The old picture is dropped first. A texture under 30 pixels in either dimension, such as
        // 16x64, leaves picture null and marks the friend as a silhouette.
        picture = null;
		if ( picTex.width < 30 || picTex.height < 30 ) 
		{
            is_silhouette = true;
		} 
		else
		{
            picture          = picTex;
            is_silhouette    = false;
            // Only a full-size texture reaches the challenge, so a silhouette never replaces the
            // challenge's picture.
            if ( challengeIndex >= 0 ) {
                PB_Challenge c = PlayblazerManager.GetChallenge ( challengeIndex );
                if ( c != null ) {
                    c.picture = picTex;
                }
            }
        }
	}

    /// <summary>
    /// The device id wins only when it is the current guest login; otherwise any fbId wins, then
    /// any deviceId. With deviceId "d", fbId "f" and login "d"/"guest", the result is "d"/guest;
    /// with login "x", it is "f"/fb. When both ids are null, userId and mode keep their old values.
    /// </summary>
    public void setMode()
    {
        if ( deviceId != null && PlayblazerManager.USER_LOGIN_ID == deviceId && PlayblazerManager.USER_LOGIN_MODE == "guest" ) {
            userId = deviceId;
            mode   = "guest";
        } else if ( fbId != null && PlayblazerManager.USER_LOGIN_ID == fbId && PlayblazerManager.USER_LOGIN_MODE == "fb" ) {
            userId = fbId;
            mode   = "fb";
        } else if ( fbId != null ) {
            userId = fbId;
            mode   = "fb";
        } else if ( deviceId != null ) {
            userId = deviceId;
            mode   = "guest";
        }
    }

    private void release()
    {
        index = -1;  challengeIndex = -1;
        status = null;       userId = null;
        mode = null;   first_name = null;           last_name = null;
        deviceId = null;    fbId = null; icon_url = null;  picture = null;
        level_count = -1;
        is_silhouette = false;
    }

    /// <summary>
    /// The finalizer is the only caller of release, which resets every field to its constructor
    /// value.
    /// </summary>
    ~PB_Friend() {
        release();
    }

    /// <summary>
    /// Writes every field on its own line through PB_IMP_DebugLog.
    /// </summary>
    public void console()
    {
        PlayblazerManager.PB_IMP_DebugLog ( "class type\t\t:= " + this.GetType() );
        PlayblazerManager.PB_IMP_DebugLog ( "index \t\t\t:= " + index );
        PlayblazerManager.PB_IMP_DebugLog ( "challengeindex \t:= " + challengeIndex );
        PlayblazerManager.PB_IMP_DebugLog ( "userId \t\t\t:= " + userId );
        PlayblazerManager.PB_IMP_DebugLog ( "mode \t\t\t:= " + mode );
        PlayblazerManager.PB_IMP_DebugLog ( "first_name\t\t:= " + first_name );
        PlayblazerManager.PB_IMP_DebugLog ( "last_name\t\t:= " + last_name );
        PlayblazerManager.PB_IMP_DebugLog ( "deviceId\t\t    := " + deviceId );
        PlayblazerManager.PB_IMP_DebugLog ( "fbId\t\t        := " + fbId );
        PlayblazerManager.PB_IMP_DebugLog ( "icon_url \t\t:= " + icon_url );
        PlayblazerManager.PB_IMP_DebugLog ( "status \t\t\t:= " + status );
        PlayblazerManager.PB_IMP_DebugLog ( "picture \t\t\t:= " + picture );
        PlayblazerManager.PB_IMP_DebugLog ( "level_count \t\t:= " + level_count );
        PlayblazerManager.PB_IMP_DebugLog ( "is_silhouette \t:= " + is_silhouette );
    }

}
