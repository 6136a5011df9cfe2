/*
 * Turns a request kind and a Hashtable of parameters into an endpoint URL and, for most kinds, a
 * WWWForm body, and stores them on this PB_Request for a later send. PrepareRequest first clears
 * bIsValid, index and status. It then reads the logged-in id and mode from PlayblazerManager, and
 * almost every case refuses to build without them. Each case builds a path from mode and the
 * escaped user id and joins it to BASE_URL and APP_ID. It attaches the secret key as a form field
 * or in the query string, copies known reqData keys into prefixed form fields, and sets bIsValid
 * true on success. Several cases also store a value in extraInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public partial class PB_Request
{
	/// <summary>
	/// Builds url, form and extraInfo for this.request from reqData, and sets bIsValid to report
	/// whether they are ready. Required keys are read with reqData[key].ToString(), so a missing
	/// key yields null and throws NullReferenceException. Numeric keys go through Convert.ToInt32,
	/// which throws FormatException on non-numeric text. Optional keys are guarded by ContainsKey.
	/// A request kind with no matching case leaves bIsValid false from the reset below.
	/// </summary>
	public void PrepareRequest(Hashtable reqData)
	{
	    // Logged before the reset, so it shows the state the request was in when preparation
	    // began.
	    PlayblazerManager.PB_DebugLog ("PrepareRequest " + request.ToString () + " " + status.ToString ());
		// Reset first so that every early return or thrown exception below leaves the request
		// marked invalid. url and form are not cleared here and keep whatever an earlier
		// preparation left in them.
		bIsValid = false;
		index = -1;
		status = PB_requestState.NONE;

		string mode = null;
		string userId = null;
		// Both login values must be non-null and non-empty. Otherwise userId and mode stay null,
		// and every case that checks them returns with bIsValid false.
		if (PlayblazerManager.USER_LOGIN_ID != null && PlayblazerManager.USER_LOGIN_ID.Length > 0 && PlayblazerManager.USER_LOGIN_MODE != null && PlayblazerManager.USER_LOGIN_MODE.Length > 0) {
			// Read once per call, so all cases below use the login values current at this moment.
			userId = string.Empty + PlayblazerManager.USER_LOGIN_ID;
			mode = string.Empty + PlayblazerManager.USER_LOGIN_MODE;
		}
		else {
			// Only logs here. PB_LIST_PROFILES, PB_GET_CURRENT_TIME and PB_MIGRATE_PROFILE do not
			// test these values and still build without a login.
			PlayblazerManager.PB_IMP_DebugLog ("****************** Login Details Not Present " + request.ToString () + " " + userId + " " + mode);
		}
		
		switch (this.request) {
		case PlayblazerRequest.PB_CREATE_PROFILE:
			// Same guard as most cases: a null or empty login id or mode ends preparation with
			// bIsValid false before url or form are touched.
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			// Required: a missing robot key makes reqData["robot"] null, and ToString throws.
			string robot = reqData ["robot"].ToString ();
			
			
			// The user id is URL-escaped because it becomes a path segment; mode is inserted as
			// given.
			string requestUrl = string.Format ("profile/{0}/{1}/new", mode, WWW.EscapeURL (userId));
			
			// BASE_URL and APP_ID are joined with no separator, and a slash goes before the path.
			// So BASE_URL "B/", APP_ID "A", mode "m" and userId "u" give "B/A/profile/m/u/new".
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl);
			// A fresh form is built for each preparation, so no fields from an earlier request
			// carry over.
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			form.AddField ("attrib:robot", robot);
			
			if (reqData.ContainsKey ("bodyPartsUnlocked")) {
				// Converted to int before sending: "3" works, while "x" throws FormatException.
				int bodyPartsUnlocked0 = Convert.ToInt32 (reqData ["bodyPartsUnlocked"].ToString ());
				form.AddField ("attrib:bodyPartsUnlocked", bodyPartsUnlocked0);
			}
			
			
			if (reqData.ContainsKey ("robotsUnlocked")) {
				int robotsUnlocked0 = Convert.ToInt32 (reqData ["robotsUnlocked"].ToString ());
				form.AddField ("attrib:robotsUnlocked", robotsUnlocked0);
			}
			
			if (reqData.ContainsKey ("missionsUnlocked")) {
				// missionsUnlocked is sent as text, with no conversion.
				string missionsUnlocked0 = reqData ["missionsUnlocked"].ToString ();
				form.AddField ("attrib:missionsUnlocked", missionsUnlocked0);
			}
			
			bIsValid = true;
			
			break;

		case PlayblazerRequest.PB_GET_PROFILE:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string requestUrl1 = string.Format ("profile/{0}/{1}", mode, WWW.EscapeURL (userId));
			
			// No body here; the secret key rides in the query string, e.g.
			// "B/A/profile/m/u?secret_key=K" for the values in the create example.
			url = string.Format ("{0}{1}/{2}?secret_key={3}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl1, PlayblazerManager.SECRET_KEY);
			form = null;
			
			bIsValid = true;
			
			break;


		case PlayblazerRequest.PB_LIST_PROFILES:

			// Builds one Hashtable per reqData entry. The keys of reqData are ignored and only the
			// values matter.
			List<Hashtable> users = new List<Hashtable> ();

			foreach (DictionaryEntry userDetails in reqData)
			{
				Hashtable user = new Hashtable();

				// Each value is expected as an id and a mode joined by "|||". For example, "abc
				// ||| guest" splits into ["abc ", " guest"], giving id "abc" and mode "guest"
				// after Trim.
				string value = userDetails.Value.ToString ();
				string[] delimiter = { "|||" };

				string[] strArr = value.Split (delimiter, StringSplitOptions.None);

				// A value without the delimiter yields one element, so its map stays empty but is
				// still added to the list. Segments after the second are ignored.
				if (strArr != null && strArr.Length >= 2)
				{
					user.Add ("mode", strArr [1].Trim ());
					user.Add ("id", strArr [0].Trim ());
				}

				// Hashtable enumeration order is not defined, so the list order need not match the
				// order in which entries were added to reqData.
				users.Add (user);
			}

			// LitJson serialises the list to a JSON array with one object per entry, each holding
			// mode and id when the split succeeded.
			string jsonString = JsonMapper.ToJson (users);
			PlayblazerManager.PB_DebugLog ("users := " + jsonString);
			if (jsonString != null)
			{
				// This path takes no mode or id; the users to look up travel in the body.
				string requestUrl51 = string.Format ("profile/details");
				
				url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl51);

				form = null;
				form = new WWWForm ();
				form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
				
				// input_fmt "json" is sent together with the JSON users field.
				form.AddField ("input_fmt", "json");
				form.AddField ("users", jsonString);
				
				bIsValid = true;
			}
			else
			{
				bIsValid = false;
			}
			
			break;


		case PlayblazerRequest.PB_SET_FB_TOKEN:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}

			string requestUrl2 = string.Format ("social/graph/{0}/{1}", mode, WWW.EscapeURL (userId));

			// The path ends in social/graph/{mode}/{id}/token, the same base as PB_GET_FRIEND_LIST
			// with "/token" appended.
			url = string.Format ("{0}{1}/{2}/token", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl2);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			// Logs a fixed marker rather than the token value itself.
			PlayblazerManager.PB_DebugLog ("FB TOKEN := [set]");
			// token is required; a missing key throws.
			form.AddField ("token", reqData ["token"].ToString ());

			if (reqData.ContainsKey ("delayed")) {
				// delayed is optional but must parse as an integer when present.
				form.AddField ("delayed",System.Convert.ToInt32(reqData ["delayed"].ToString ()));
			}
			
			bIsValid = true;

			break;


		case PlayblazerRequest.PB_UPDATE_PROFILE:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}

			// Each optional attribute starts at a sentinel: null for strings, -1 for counts. Only
			// supplied values are sent, so a supplied 0 is sent but a supplied negative count is
			// dropped.
			string robot1 = null;
			string firstName = null;
			int bodyPartsUnlocked = -1;
			int robotsUnlocked = -1;
			string missionsUnlocked = null;

			if (reqData.ContainsKey ("robot")) {
				robot1 = reqData ["robot"].ToString ();
				// robot always overwrites extraInfo. The later keys fill it only while it is still
				// null, so extraInfo ends up as the first supplied of robot, bodyPartsUnlocked,
				// robotsUnlocked and missionsUnlocked. The exception is when robot is absent and
				// extraInfo already held a value from earlier use of this object.
				extraInfo = string.Empty+robot1;
			}
			if (reqData.ContainsKey ("bodyPartsUnlocked")) {
				bodyPartsUnlocked = Convert.ToInt32 (reqData ["bodyPartsUnlocked"].ToString ());

				if (extraInfo == null)
					extraInfo = string.Empty+bodyPartsUnlocked;
			}
			if (reqData.ContainsKey ("robotsUnlocked")) {
				robotsUnlocked = Convert.ToInt32 (reqData ["robotsUnlocked"].ToString ());

				if (extraInfo == null)
					extraInfo = string.Empty+robotsUnlocked;
			}
			if (reqData.ContainsKey ("missionsUnlocked")) {
				missionsUnlocked = reqData ["missionsUnlocked"].ToString ();

				if (extraInfo == null)
					extraInfo = string.Empty+missionsUnlocked;
			}
			if (reqData.ContainsKey ("first_name")) {
				// first_name is sent but never affects extraInfo.
				firstName = reqData ["first_name"].ToString ();
			}
			
			string requestUrl3 = string.Format ("profile/{0}/{1}", mode, WWW.EscapeURL (userId));
			
			// Same path as PB_GET_PROFILE, but with a form body instead of the query-string key.
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl3);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			if (robot1 != null)
				form.AddField ("attrib:robot", robot1);
			if (bodyPartsUnlocked >= 0)
				form.AddField ("attrib:bodyPartsUnlocked", bodyPartsUnlocked);
			if (robotsUnlocked >= 0)
				form.AddField ("attrib:robotsUnlocked", robotsUnlocked);
			if (missionsUnlocked != null)
				form.AddField ("attrib:missionsUnlocked", missionsUnlocked);
			if (firstName != null)
				form.AddField ("attrib:first_name", firstName);
			
			bIsValid = true;
			
			break;



		case PlayblazerRequest.PB_SET_USER_LOGIN:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}

			// The optional ua: fields describe the client's platform, versions, screen resolution,
			// device id and oem string. Each is sent only when its key exists.
			string requestUrl4 = string.Format ("profile/{0}/{1}/login", mode, WWW.EscapeURL (userId));

			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl4);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);

			if (reqData.ContainsKey ("platform")) {
				form.AddField ("ua:platform", reqData ["platform"].ToString ());
			}
			if (reqData.ContainsKey ("plat_ver")) {
				form.AddField ("ua:plat_ver", reqData ["plat_ver"].ToString ());
			}
			if (reqData.ContainsKey ("app_ver")) {
				form.AddField ("ua:app_ver", reqData ["app_ver"].ToString ());
			}
			if (reqData.ContainsKey ("app_ver")) {
				form.AddField ("ua:app_ver", reqData ["app_ver"].ToString ());
			}
			if (reqData.ContainsKey ("screen_resolution")) {
				form.AddField ("ua:screen_resolution", reqData ["screen_resolution"].ToString ());
			}
			if (reqData.ContainsKey ("device_id")) {
				form.AddField ("ua:device_id", reqData ["device_id"].ToString ());
			}
			if (reqData.ContainsKey ("oem_str")) {
				form.AddField ("ua:oem_str", reqData ["oem_str"].ToString ());
			}

			bIsValid = true;
			
			break;



		case PlayblazerRequest.PB_SET_USER_LOGOUT:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			// Logout carries nothing but the secret key.
			string requestUrl5 = string.Format ("profile/{0}/{1}/logout",mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl5);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			bIsValid = true;

			
			break;




		case PlayblazerRequest.PB_GET_NOTIFICATIONS:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string requestUrl6 = string.Format ("notifications/{0}/{1}", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl6);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			// limit is optional and must parse as an integer.
			if (reqData.ContainsKey ("limit")) {
				int limit = Convert.ToInt32 (reqData ["limit"].ToString ());
				form.AddField ("limit", limit);
			}
			
			bIsValid = true;
			
			break;
			
			
			

		case PlayblazerRequest.PB_GET_FRIEND_LIST:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			// Same path as PB_SET_FB_TOKEN without the /token suffix. start and limit must be
			// integers, while show is passed through as text.
			string requestUrl7 = string.Format ("social/graph/{0}/{1}", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl7);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			if (reqData.ContainsKey ("limit")) {
				int limit = Convert.ToInt32 (reqData ["limit"].ToString ());
				form.AddField ("limit", limit);
			}
			
			if (reqData.ContainsKey ("start")) {
				int start = Convert.ToInt32 (reqData ["start"].ToString ());
				form.AddField ("start", start);
			}
			
			if (reqData.ContainsKey ("show")) {
				form.AddField ("show", reqData ["show"].ToString ());
			}
			
			bIsValid = true;

			break;

			
			
		case PlayblazerRequest.PB_GET_RANDOM_PROFILES:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			// exclude_friends, limit, delta and epsilon are converted to int before sending, while
			// compare is sent as text. Each one is optional.
			string requestUrl8 = string.Format ("lobby/{0}/{1}/random", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl8);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			if (reqData.ContainsKey ("exclude_friends")) {
				int exclude_friends = Convert.ToInt32 (reqData ["exclude_friends"].ToString ());
				form.AddField ("exclude_friends", exclude_friends);
			}
			
			if (reqData.ContainsKey ("limit")) {
				int limit = Convert.ToInt32 (reqData ["limit"].ToString ());
				form.AddField ("limit", limit);
			}

			if (reqData.ContainsKey ("compare")) {
				string compare = reqData ["compare"].ToString ();
				form.AddField ("compare", compare);
			}
			
			if (reqData.ContainsKey ("delta")) {
				int delta = Convert.ToInt32 (reqData ["delta"].ToString ());
				form.AddField ("delta", delta);
			}
			
			if (reqData.ContainsKey ("epsilon")) {
				int epsilon = Convert.ToInt32 (reqData ["epsilon"].ToString ());
				form.AddField ("epsilon", epsilon);
			}
			
			bIsValid = true;
			
			break;
			
			
			
		case PlayblazerRequest.PB_SEND_NEW_CHALLENGE:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			// Every value from oppn_mode to oppn_level is required. An absent key throws before
			// url or form change, leaving bIsValid false from the reset.
			string oppn_mode = reqData ["oppn_mode"].ToString ();
			string oppn_userId = reqData ["oppn_userId"].ToString ();
			string score = reqData ["score"].ToString ();
			
			string user_robot = reqData ["user_robot"].ToString ();
			string oppn_robot = reqData ["oppn_robot"].ToString ();
			string user_rp = reqData ["user_rp"].ToString ();
			string user_level = reqData ["user_level"].ToString ();
			string oppn_rp = reqData ["oppn_rp"].ToString ();
			string oppn_level = reqData ["oppn_level"].ToString ();
			string arena = null;
			if (reqData.ContainsKey ("arena")) {
				arena = reqData ["arena"].ToString ();
			}
			// The whole reqData is logged between the banner lines.
			PlayblazerManager.PB_IMP_DebugLog ("**************** PB_SEND_NEW_CHALLENGE ****************");
			PlayblazerManager.PB_IMP_DebugLog (reqData);
			PlayblazerManager.PB_IMP_DebugLog ("*******************************************************");
			
			string requestUrl9 = string.Format ("session/challenge/{0}/{1}/new", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl9);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			// oppn: fields name the opponent, and custom: fields carry both sides' robot, rp and
			// level. send_notification is always 1.
			form.AddField ("oppn:id", oppn_userId);
			form.AddField ("oppn:mode", oppn_mode);
			form.AddField ("score", score);
			form.AddField ("send_notification", 1);
			
			form.AddField ("custom:user_robot", user_robot);
			form.AddField ("custom:oppn_robot", oppn_robot);
			form.AddField ("custom:user_rp", user_rp);
			form.AddField ("custom:user_level", user_level);
			form.AddField ("custom:oppn_rp", oppn_rp);
			form.AddField ("custom:oppn_level", oppn_level);
			if (arena != null)
				form.AddField ("custom:arena", arena);
			
			if (reqData.ContainsKey ("buff_used")) {
				form.AddField ("custom:buff_used", reqData ["buff_used"].ToString ());
			}
			
			// The presence of bet_amount alone turns betting on: bet is sent as 1 and the amount
			// is passed through as text.
			if (reqData.ContainsKey ("bet_amount")) {
				form.AddField ("bet", 1);
				form.AddField ("bet_amount", reqData ["bet_amount"].ToString ());
			}
			
			bIsValid = true;

			break;
			
			
			
		case PlayblazerRequest.PB_SEND_CHALLENGE_REPLY:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			// sessId and every value up to oppn_level are required. Unlike a new challenge, no
			// opponent id or mode is read.
			string sessId = reqData ["sessId"].ToString ();
			string score1 = reqData ["score"].ToString ();
			string user_robot1 = reqData ["user_robot"].ToString ();
			string oppn_robot1 = reqData ["oppn_robot"].ToString ();
			string user_rp1 = reqData ["user_rp"].ToString ();
			string user_level1 = reqData ["user_level"].ToString ();
			string oppn_rp1 = reqData ["oppn_rp"].ToString ();
			string oppn_level1 = reqData ["oppn_level"].ToString ();
			string arena1 = null;
			if (reqData.ContainsKey ("arena")) {
				arena1 = reqData ["arena"].ToString ();
			}
			PlayblazerManager.PB_IMP_DebugLog ("**************** PB_SEND_CHALLENGE_REPLY ****************");
			PlayblazerManager.PB_IMP_DebugLog (reqData);
			PlayblazerManager.PB_IMP_DebugLog ("*******************************************************");
			
			// The session id leads the path and is not escaped. For example, sessId "s1" with mode
			// "m" and user "u" gives session/challenge/s1/m/u/reply.
			string requestUrl10 = string.Format ("session/challenge/{0}/{1}/{2}/reply", sessId, mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl10);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			form.AddField ("score", score1);
			// The reply mirrors the new-challenge fields except oppn:id and oppn:mode.
			form.AddField ("send_notification", 1);
			
			form.AddField ("custom:user_robot", user_robot1);
			form.AddField ("custom:oppn_robot", oppn_robot1);
			form.AddField ("custom:user_rp", user_rp1);
			form.AddField ("custom:user_level", user_level1);
			form.AddField ("custom:oppn_rp", oppn_rp1);
			form.AddField ("custom:oppn_level", oppn_level1);
			if (arena1 != null)
				form.AddField ("custom:arena", arena1);
			
			if (reqData.ContainsKey ("buff_used")) {
				form.AddField ("custom:buff_used", reqData ["buff_used"].ToString ());
			}
			
			if (reqData.ContainsKey ("bet_amount")) {
				form.AddField ("bet", 1);
				form.AddField ("bet_amount", reqData ["bet_amount"].ToString ());
			}
			
			bIsValid = true;

			break;
			
			
			
		case PlayblazerRequest.PB_CHECK_CHALLENGE_POSSIBLITY:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string oppn_mode1 = reqData ["oppn_mode"].ToString ();
			string oppn_userId1 = reqData ["oppn_userId"].ToString ();
			
			// extraInfo takes sessId only when it is supplied. Otherwise it keeps its earlier
			// value, which the log line below then shows.
			if (reqData.ContainsKey ("sessId")) {
				extraInfo = reqData ["sessId"].ToString ();
			}
			PlayblazerManager.PB_IMP_DebugLog ("extraInfo := " + extraInfo);
			
			string requestUrl11 = string.Format ("session/challenge/{0}/{1}/check", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl11);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			// The check sends only the opponent's id and mode; both are required keys.
			form.AddField ("oppn:id", oppn_userId1);
			form.AddField ("oppn:mode", oppn_mode1);
			
			bIsValid = true;

			break;
			
			
			
		case PlayblazerRequest.PB_GET_USER_LEADERBOARD:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			// type is required and sent as text; start and limit are optional integers.
			string type = reqData ["type"].ToString ();
			
			string requestUrl12 = string.Format ("leaderboards/user/{0}/{1}", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl12);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			form.AddField ("type", type);
			if (reqData.ContainsKey ("start")) {
				int start = Convert.ToInt32 (reqData ["start"].ToString ());
				form.AddField ("start", start);
			}
			
			if (reqData.ContainsKey ("limit")) {
				int limit = Convert.ToInt32 (reqData ["limit"].ToString ());
				form.AddField ("limit", limit);
			}
			
			bIsValid = true;
			
			break;
			
			
			
		case PlayblazerRequest.PB_INVITE_FRIEND:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string oppn_mode2 = reqData ["oppn_mode"].ToString ();
			string oppn_userId2 = reqData ["oppn_userId"].ToString ();
			
			string requestUrl13 = string.Format ("social/publish/{0}/{1}/post", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl13);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			// Unlike PB_SHARE_SCORE, the target is the opponent taken from reqData.
			form.AddField ("to:id", oppn_userId2);
			form.AddField ("to:mode", oppn_mode2);
			if (reqData.ContainsKey ("message")) {
				form.AddField ("message", reqData ["message"].ToString ());
			}
			// Only the exact value "pic-description" selects the picture template and its optional
			// picture, description, link, name and caption fields. Any other value, or no template
			// key, sends "single-line".
			if (reqData.ContainsKey ("template")) {
				if (reqData ["template"].ToString () == "pic-description") {
					form.AddField ("template", "pic-description");
					if (reqData.ContainsKey ("picture"))
						form.AddField ("picture", reqData ["picture"].ToString ());
					if (reqData.ContainsKey ("description"))
						form.AddField ("description", reqData ["description"].ToString ());
					if (reqData.ContainsKey ("link"))
						form.AddField ("link", reqData ["link"].ToString ());
					if (reqData.ContainsKey ("name"))
						form.AddField ("name", reqData ["name"].ToString ());
					if (reqData.ContainsKey ("caption"))
						form.AddField ("caption", reqData ["caption"].ToString ());
				} else {
					form.AddField ("template", "single-line");
				}
			} else {
				form.AddField ("template", "single-line");
			}
			
			bIsValid = true;

			break;
			
			
			
		case PlayblazerRequest.PB_SHARE_SCORE:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string requestUrl14 = string.Format ("social/publish/{0}/{1}/post", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl14);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			// Posts to the user's own id and mode, so the share targets the sender. The id is used
			// unescaped here because it is a form value, not a path segment.
			form.AddField ("to:id", userId);
			form.AddField ("to:mode", mode);
			if (reqData.ContainsKey ("message")) {
				form.AddField ("message", reqData ["message"].ToString ());
			}
			// Same template rule as PB_INVITE_FRIEND.
			if (reqData.ContainsKey ("template")) {
				if (reqData ["template"].ToString () == "pic-description") {
					form.AddField ("template", "pic-description");
					if (reqData.ContainsKey ("picture"))
						form.AddField ("picture", reqData ["picture"].ToString ());
					if (reqData.ContainsKey ("description"))
						form.AddField ("description", reqData ["description"].ToString ());
					if (reqData.ContainsKey ("link"))
						form.AddField ("link", reqData ["link"].ToString ());
					if (reqData.ContainsKey ("name"))
						form.AddField ("name", reqData ["name"].ToString ());
					if (reqData.ContainsKey ("caption"))
						form.AddField ("caption", reqData ["caption"].ToString ());
				} else {
					form.AddField ("template", "single-line");
				}
			} else {
				form.AddField ("template", "single-line");
			}
			
			bIsValid = true;

			break;
			
			
			
		case PlayblazerRequest.PB_SET_PROFILE_SCORES:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string requestUrl15 = string.Format ("scores/profile/{0}/{1}/set", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl15);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			// extraInfo ends as the last of xp, hp and rp present, so a request with xp and rp
			// yields "rp". An extraInfo key overrides all three. With none of these keys,
			// extraInfo keeps its earlier value.
			if (reqData.ContainsKey ("xp")) {
				form.AddField ("xp", reqData ["xp"].ToString ());
				extraInfo = "xp";
			}
			if (reqData.ContainsKey ("hp")) {
				form.AddField ("hp", reqData ["hp"].ToString ());
				extraInfo = "hp";
			}
			if (reqData.ContainsKey ("rp")) {
				form.AddField ("rp", reqData ["rp"].ToString ());
				extraInfo = "rp";
			}
			if (reqData.ContainsKey("extraInfo")) {
				extraInfo = reqData["extraInfo"].ToString ();
			}
			
			bIsValid = true;

			break;
			
			
			
		case PlayblazerRequest.PB_REGISTER_DEVICE_TOKEN:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string device_id = reqData ["device_id"].ToString ();
			
			string requestUrl16 = string.Format ("notifications/push/{0}/{1}/register", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl16);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);

			// os is fixed to "android" here and in the unregister case.
			form.AddField("os", "android");
			form.AddField ("device_id", device_id);
			
			bIsValid = true;
			
			break;      
			
			
			
		case PlayblazerRequest.PB_UN_REGISTER_DEVICE_TOKEN:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string requestUrl17 = string.Format ("notifications/push/{0}/{1}/unregister", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl17);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);

			form.AddField("os", "android");
			
			bIsValid = true;
			
			break;
			
			
			
		// Needs no login, so it has no guard and can be built before any user is known.
		case PlayblazerRequest.PB_GET_CURRENT_TIME:			
			string requestUrl18 = string.Format ("timer/current_time");
			
			url = string.Format ("{0}{1}/{2}?secret_key={3}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl18, PlayblazerManager.SECRET_KEY);
			form = null;
			
			bIsValid = true;

			break;
			
			
			
		case PlayblazerRequest.PB_GET_PROFILE_SCORES:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string requestUrl19 = string.Format ("scores/profile/{0}/{1}", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}?secret_key={3}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl19, PlayblazerManager.SECRET_KEY);
			form = null;
			
			bIsValid = true;

			break;
			
			
			
		case PlayblazerRequest.PB_POST_NOTIFICATION:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string requestUrl20 = string.Format ("notifications/{0}/{1}/post", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl20);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			form.AddField ("msg", reqData ["msg"].ToString ());
			// msg and push are both required, and push must parse as an integer.
			int push = Convert.ToInt32 (reqData ["push"].ToString ());
			form.AddField ("push", push);
			
			bIsValid = true;
			
			break;
			

		case PlayblazerRequest.PB_GET_LEAGUE_TIME:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			// Guarded by login like the others, although the path contains no mode or user id.
			string requestUrl21 = string.Format ("leagues/current/time_remaining");
			
			url = string.Format ("{0}{1}/{2}?secret_key={3}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl21, PlayblazerManager.SECRET_KEY);
			form = null;
			
			bIsValid = true;
			
			break;
			
			
			
		case PlayblazerRequest.PB_GET_ENERGY_REGEN_TIME:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string requestUrl22 = string.Format ("energy/{0}/{1}/ttr", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}?secret_key={3}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl22, PlayblazerManager.SECRET_KEY);
			form = null;
			
			bIsValid = true;
			
			break;




		case PlayblazerRequest.PB_GET_WALLET_CURRENCY:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			// The balance read puts the key in the query string; credit and debit below post a
			// form instead.
			string requestUrl2001 = string.Format ("wallet/{0}/{1}", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}?secret_key={3}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl2001, PlayblazerManager.SECRET_KEY);
			form = null;
			
			bIsValid = true;
			
			break;


		case PlayblazerRequest.PB_CREDIT_WALLET_CURRENCY:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string requestUrl2002 = string.Format ("wallet/{0}/{1}/credit", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl2002);
			form = null;
			form = new WWWForm ();
			
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			

			// amount is optional for the form. However, the else branch below reads amount
			// unguarded, so a request with neither amount nor extraInfo throws
			// NullReferenceException after the form is built.
			if (reqData.ContainsKey ("amount")) {
				form.AddField ("amount", reqData ["amount"].ToString ());
			}


			// extraInfo records the extraInfo key when given, else the amount. For example, amount
			// "50" with no extraInfo leaves extraInfo "50".
			if (reqData.ContainsKey ("extraInfo")) {
				extraInfo = reqData["extraInfo"].ToString ();
			}else {
				extraInfo = reqData ["amount"].ToString ();
			}

			bIsValid = true;
			
			break;
			

		case PlayblazerRequest.PB_DEBIT_WALLET_CURRENCY:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string requestUrl2003 = string.Format ("wallet/{0}/{1}/debit", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl2003);
			form = null;
			form = new WWWForm ();
			
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);

			 

			if (reqData.ContainsKey ("amount")) {
				form.AddField ("amount", reqData ["amount"].ToString ());
			}
			
			
			// Same extraInfo rule as credit, including the throw when both amount and extraInfo
			// are absent.
			if (reqData.ContainsKey ("extraInfo")) {
				extraInfo = reqData["extraInfo"].ToString ();
			}else {
				extraInfo = reqData ["amount"].ToString ();
			}
			
			bIsValid = true;
			
			break;

			
		

		case PlayblazerRequest.PB_GET_WEEKLY_RESULTS:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string requestUrl23 = string.Format ("leagues/last/results/{0}/{1}", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}?secret_key={3}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl23, PlayblazerManager.SECRET_KEY);
			form = null;
			
			bIsValid = true;
			
			break;



		case PlayblazerRequest.PB_GET_USER_STATS:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string requestUrl24 = string.Format ("profile/{0}/{1}/stats", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}?secret_key={3}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl24, PlayblazerManager.SECRET_KEY);
			form = null;
			
			bIsValid = true;
			
			break;



		case PlayblazerRequest.PB_DELETE_SESSION:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			// sessId is required. It is stored in extraInfo and placed unescaped at the start of
			// the path, as in the challenge reply.
			string sessionId = reqData ["sessId"].ToString ();
			
			extraInfo = string.Empty+sessionId;
			PlayblazerManager.PB_IMP_DebugLog ("extraInfo := " + extraInfo);
			
			string requestUrl25 = string.Format ("session/{0}/{1}/{2}/delete", sessionId, mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl25);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			bIsValid = true;
			
			break;

			
			
		case PlayblazerRequest.PB_BULK_DELETE_SESSIONS:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			// sessions is required and passed through as one text field; its format is not checked
			// here.
			String sessions = reqData["sessions"].ToString();
			
			extraInfo = string.Empty+sessions;
			PlayblazerManager.PB_IMP_DebugLog ("extraInfo := " + extraInfo);
			
			string requestUrl26 = string.Format ("session/{0}/{1}/bulk_delete", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl26);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			form.AddField ("sessions", sessions);
			
			bIsValid = true;
			
			break;


		case PlayblazerRequest.PB_GIFT_ENERGY_TO_FRIEND:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			// The recipient's id and mode are both required and go into to: fields.
			string to_userId = reqData ["to_userId"].ToString ();
			string to_mode = reqData ["to_mode"].ToString ();
			string requestUrl27 = string.Format ("energy/{0}/{1}/gift", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl27);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			form.AddField ("to:id", to_userId);
			form.AddField ("to:mode", to_mode);
			
			
			bIsValid = true;
			
			break;


		case PlayblazerRequest.PB_GET_GIFTS_RECEIVED_LIST:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			string requestUrl28 = string.Format ("energy/{0}/{1}/list", mode, WWW.EscapeURL (userId));
			
			// The gift list is read with the key in the query string and no form.
			url = string.Format ("{0}{1}/{2}?secret_key={3}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl28, PlayblazerManager.SECRET_KEY);
			form = null;
			
			bIsValid = true;
			
			break;


		case PlayblazerRequest.PB_REDEEM_GIFTS:
			if (userId == null || userId == string.Empty || mode == null || mode == string.Empty)
			{
				bIsValid = false;
				return;
			}
			
			// requests is required. It is logged, copied to extraInfo and sent unchanged.
			string requests = reqData ["requests"].ToString ();
			PlayblazerManager.PB_IMP_DebugLog ("requests := " + requests);
			
			extraInfo = string.Empty+requests;
			
			string requestUrl29 = string.Format ("energy/{0}/{1}/redeem", mode, WWW.EscapeURL (userId));
			
			url = string.Format ("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl29);
			form = null;
			form = new WWWForm ();
			form.AddField ("secret_key", PlayblazerManager.SECRET_KEY);
			
			form.AddField ("requests", requests);
			
			
			bIsValid = true;
			
			break;
	        
		case PlayblazerRequest.PB_MIGRATE_PROFILE:
			// The source mode and id come from reqData rather than the login values, so this case
			// builds without a login. All four keys are required, and a missing one throws before
			// the empty checks run.
			string modeM = reqData["mode"].ToString();
		    string userIdM = reqData["userId"].ToString();
		    // to_userId and to_mode are the locals declared in the PB_GIFT_ENERGY_TO_FRIEND case.
		    // Switch sections share one scope, and both are assigned here before use.
		    to_userId = reqData["to_userId"].ToString();
	        to_mode = reqData["to_mode"].ToString();
		    // An empty source id or mode aborts with bIsValid false; the target values are not
		    // checked.
		    if (userIdM == null || userIdM == string.Empty || modeM == null || modeM == string.Empty)
		    {
		        bIsValid = false;
		        return;
		    }
			
	        string requestUrl30 = string.Format("profile/{0}/{1}/migrate", modeM, WWW.EscapeURL(userIdM));
			
	        url = string.Format("{0}{1}/{2}", PlayblazerManager.BASE_URL, PlayblazerManager.APP_ID, requestUrl30);
	        form = null;
	        form = new WWWForm();
			
	        form.AddField("secret_key", PlayblazerManager.SECRET_KEY);
			
	        // The target id and mode are sent as to: fields, matching the gift and invite
	        // requests.
	        form.AddField("to:id", to_userId);
	        form.AddField("to:mode", to_mode);
			
			
		    bIsValid = true;
			
		    break;
		}   
	}

}
