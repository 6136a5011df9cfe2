using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The backend layer: PB_Request's parser and PlayblazerManager's queue against replies the test writes, then each
// family of PlayblazerManager's calls against the server stand-in.
[Collection("Game")]
public class BackendTests : IDisposable
{
	readonly PlayblazerServer.Server server = new PlayblazerServer.Server();

	public BackendTests()
	{
		EngineLoop.Reset();
		// A new temporary folder for each test keeps whatever the game saves in PlayerPrefs from
		// carrying over between tests.
		PlayerPrefs.UseFolder(Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid()));
		PlayblazerManager.BASE_URL = server.Start();
		PlayblazerManager.currentLeague = null;
	}

	public void Dispose()
	{
		server.Stop();
		// Static events are kept in private static delegate fields. Nulling each one drops every
		// handler added with +=, so a later test's waits are not set off by stale lambdas.
		foreach (FieldInfo f in typeof(PlayblazerManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
		{
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
			// FailuresReachTheirEventsWithTheServersCodeAndMessage leaves 2 pending here.
			// Resetting it keeps that count out of later tests.
			if (f.Name == "pendingEnergyCredit") f.SetValue(null, 0);
		}
	}

	static PlayblazerManager Manager { get { return PlayblazerManager.GetInstance(); } }

	static void Wait(Func<bool> done)
	{
		// If the flag is not set in time, RunUntil gives false. A failure path that never sets the
		// flag therefore ends in this assertion instead of a hang.
		Assert.True(EngineLoop.RunUntil(done), "no reply in time");
	}

	static void Login(string id)
	{
		bool done = false;
		// The first login with an id creates the guest profile with robot ambush. Logging in again
		// is how a test switches the user the manager acts for. The failure handler is empty, so a
		// failed login ends in Wait's timeout.
		Manager.GuestLogin(id, "ambush", () => done = true, r => { });
		Wait(() => done);
	}

	// selects the opponent and sends the score: a new challenge, or the reply to the challenge of that index
	static PB_Challenge Challenge(string oppnId, string score, int index = -1)
	{
		bool selected = false;
		PB_Notifications sent = null;
		Action onSelected = () => selected = true;
		Action<object> onSent = r => sent = (PB_Notifications)r;
		// Both handlers are removed before returning, so later notifications don't keep writing
		// into these locals.
		PlayblazerManager.oppnProfileLoadedSuccessfully += onSelected;
		PlayblazerManager.notificationUpdate += onSent;
		Manager.SelectOpponentProfile(oppnId, "guest");
		Wait(() => selected);
		// With index -1 this sends a new challenge. Otherwise the score replies to the challenge
		// at that index.
		Manager.SendChallenge(score, index, "panaromic_center", null, -1);
		Wait(() => sent != null);
		PlayblazerManager.oppnProfileLoadedSuccessfully -= onSelected;
		PlayblazerManager.notificationUpdate -= onSent;
		return PlayblazerManager.GetChallenge(sent.getData(PB_Notifications.PB_NotificationsType.CHALLENGE)[0]);
	}

	[Fact]
	public void ServerRepliesAreParsedIntoTheProfileTheListsAndTheErrors()
	{
		// The listener answers in order, whatever each request asked: profile, then notifications,
		// then the error for the profile creation.
		using (Listener listener = new Listener(
			"{\"status\":\"ok\",\"attribs\":{\"first_name\":\"Ann\",\"deviceid\":\"dev-a\",\"robot\":\"ambush\"},\"profile_scores\":{\"level\":3,\"xp\":250.5,\"hp\":4,\"rp\":20},\"wallet\":{\"currency\":250}}",
			"{\"status\":\"ok\",\"notifications\":{\"count\":2,\"msgs\":[{\"msg\":\"new_challenge\",\"custom\":{\"sessid\":\"s9\",\"score\":12.5,\"timestamp\":100," +
				"\"user_robot\":\"zeus\",\"from\":{\"mode\":\"guest\",\"id\":\"dev-b\",\"first_name\":\"Bo\"},\"states\":{\"you\":\"play\",\"oppn\":\"waiting\"}}}," +
				"{\"event\":{\"type\":\"energy_gifted\",\"event\":{\"amount\":1,\"from\":{\"deviceid\":\"dev-b\"},\"id\":\"g1\"}}}]}}",
			"{\"status\":\"error\",\"error\":{\"code\":-40005,\"message\":\"challenge limit reached\",\"code_str\":\"LIMIT\"}}"))
		{
			PlayblazerManager.BASE_URL = listener.Url;
			PlayblazerManager.USER_LOGIN_ID = "dev-a";
			PlayblazerManager.USER_LOGIN_MODE = "guest";
			PlayblazerManager.ResetEnergyGiftsBadge();

			PB_Profile profile = (PB_Profile)TestGame.Request(PlayblazerRequest.PB_GET_PROFILE, new Hashtable());
			// Level comes back as an int, while xp, hp, rp and the wallet currency become floats,
			// so 250 becomes 250f.
			Assert.Equal(new object[] { "dev-a", "guest", "Ann", "ambush", 3, 250.5f, 4f, 20f, 250f },
				new object[] { profile.userId, profile.mode, profile.first_name, profile.robot, profile.level, profile.xp, profile.hp, profile.rp, profile.currency });

			PB_Notifications notifications = (PB_Notifications)TestGame.Request(PlayblazerRequest.PB_GET_NOTIFICATIONS, new Hashtable());
			// getData gives entries that GetChallenge and GetEnergyGift resolve to stored objects.
			// Both userId and deviceId come from from.id, and oppnScore 12.5 comes from
			// custom.score.
			PB_Challenge challenge = PlayblazerManager.GetChallenge(notifications.getData(PB_Notifications.PB_NotificationsType.CHALLENGE).Single());
			Assert.Equal(new object[] { "s9", "dev-b", "guest", "dev-b", "Bo", "zeus", 12.5f, "play", "waiting" },
				new object[] { challenge.sessId, challenge.userId, challenge.mode, challenge.deviceId, challenge.first_name, challenge.robot, challenge.oppnScore, challenge.yourState, challenge.oppnState });
			PB_EnergyGift gift = PlayblazerManager.GetEnergyGift(notifications.getData(PB_Notifications.PB_NotificationsType.ENERGY_GIFT).Single());
			// The gift's userId comes from from.deviceid. Its mode is guest, though the reply
			// gives none.
			Assert.Equal(new object[] { "g1", 1, "dev-b", "guest" }, new object[] { gift.giftId, gift.amount, gift.userId, gift.mode });
			Assert.Equal(1, PlayblazerManager.GetEnergyGiftsBadge());

			// An error status becomes a Hashtable instead of a parsed object. It holds the
			// request, the type PB_REQUEST_RESPONSE_ERROR and the server's code and message as
			// they came.
			Hashtable error = (Hashtable)TestGame.Request(PlayblazerRequest.PB_CREATE_PROFILE, new Hashtable { { "robot", "ambush" } });
			Assert.Equal(new object[] { PlayblazerRequest.PB_CREATE_PROFILE, "error", PlayblazerRequestError.PB_REQUEST_RESPONSE_ERROR, -40005, "challenge limit reached" },
				new object[] { error["request"], error["status"], error["type"], error["code"], error["msg"] });
			// The path is APP_ID, then the resource, then the login mode and id.
			Assert.Equal("POST /robotboxing/profile/guest/dev-a/new", listener.Asked[2]);
		}
	}

	[Fact]
	public void AQueuedRequestFailsOnAnHttpErrorAndWhenNoAnswerComesInTime()
	{
		// The first request gets an HTTP 500. Each later request is received but never answered.
		using (Listener listener = new Listener("500", null, null))
		{
			PlayblazerManager.BASE_URL = listener.Url;
			PlayblazerManager.USER_LOGIN_ID = "dev-a";
			PlayblazerManager.USER_LOGIN_MODE = "guest";

			Hashtable failed = (Hashtable)TestGame.Request(PlayblazerRequest.PB_SET_USER_LOGOUT, new Hashtable());
			Assert.Equal(PlayblazerRequestError.PB_NETWORK_ERROR, failed["type"]);

			object reply = null;
			// Constructing a PB_Request queues and sends it. Neither handler fires until a reply
			// arrives or the timeout passes.
			new PB_Request(PlayblazerRequest.PB_GET_PROFILE_SCORES, new Hashtable(), r => reply = "success", r => reply = r);
			Wait(() => listener.Asked.Count == 2);
			EngineLoop.Run(1);
			Assert.Null(reply);
			// Skipping 46 s of real time passes the timeout. The request then reports the same
			// network error type as the HTTP 500.
			EngineLoop.SkipRealTime(46);
			Wait(() => reply != null);
			Assert.Equal(PlayblazerRequestError.PB_NETWORK_ERROR, ((Hashtable)reply)["type"]);
			// Reads carry the secret key as a query parameter. The POST above has no query.
			Assert.Equal("GET /robotboxing/scores/profile/guest/dev-a?secret_key=local-secret", listener.Asked[1]);

			// time spent paused is not counted, however often the timeout is checked after the resume
			reply = null;
			new PB_Request(PlayblazerRequest.PB_GET_PROFILE_SCORES, new Hashtable(), r => reply = "success", r => reply = r);
			Wait(() => listener.Asked.Count == 3);
			// The 50 s spent paused is more than the 46 s that sufficed above. Only the unpaused
			// 46 s that follow may end the request.
			EngineLoop.SetApplicationPause(true);
			EngineLoop.SkipRealTime(50);
			EngineLoop.SetApplicationPause(false);
			EngineLoop.Run(1);
			Assert.Null(reply);
			EngineLoop.SkipRealTime(46);
			Wait(() => reply != null);
			Assert.Equal(PlayblazerRequestError.PB_NETWORK_ERROR, ((Hashtable)reply)["type"]);
		}
	}

	[Fact]
	public void ALeagueCompletedNotificationFetchesTheWeeklyResults()
	{
		using (Listener listener = new Listener(
			"{\"status\":\"ok\",\"notifications\":{\"count\":1,\"msgs\":[{\"event\":{\"type\":\"league_completed\",\"event\":{\"league_id\":7}}}]}}",
			"{\"status\":\"ok\",\"league_id\":7,\"results\":{\"total_played\":3,\"total_wins\":2,\"win_list\":[],\"loss_list\":[]}}"))
		{
			PlayblazerManager.BASE_URL = listener.Url;
			PlayblazerManager.USER_LOGIN_ID = "dev-a";
			PlayblazerManager.USER_LOGIN_MODE = "guest";
			PlayblazerManager.weeklyResults = null;
			bool loaded = false;
			PlayblazerManager.weeklyResultsLoadedSuccessfully += () => loaded = true;
			// Turning polling on fetches notifications. On league_completed, the manager itself
			// asks for the last league's results, which is the second request.
			PlayblazerManager.setNotificationRequest(true);
			Wait(() => loaded);
			Assert.Equal(new[] { 7, 3, 2 }, new[] { PlayblazerManager.weeklyResults.league_id, PlayblazerManager.weeklyResults.total_played, PlayblazerManager.weeklyResults.total_wins });
			Assert.Equal("GET /robotboxing/leagues/last/results/guest/dev-a?secret_key=local-secret", listener.Asked[1]);
		}
	}

	[Fact]
	public void AnInviteIsPostedToTheFriend()
	{
		using (Listener listener = new Listener("{\"status\":\"ok\"}"))
		{
			PlayblazerManager.BASE_URL = listener.Url;
			PlayblazerManager.USER_LOGIN_ID = "fb-a";
			PlayblazerManager.USER_LOGIN_MODE = "fb";
			bool sent = false;
			PlayblazerManager.inviteSentSuccessfully += () => sent = true;
			Manager.InviteFriend(new PB_Friend { userId = "fb-b", mode = "fb" });
			Wait(() => sent);
			Assert.Equal("POST /robotboxing/social/publish/fb/fb-a/post", listener.Asked[0]);
			// The form is URL-encoded, so the colon in the to:id and to:mode keys arrives as %3A.
			Assert.Contains("to%3Aid=fb-b&to%3Amode=fb&", listener.Bodies[0]);
		}
	}

	[Fact]
	public void LoginCreatesTheProfileOnceAndTheScoresAndPowerCoresAreSetAndRead()
	{
		Login("dev-1");
		// A new profile starts at level 1 with 5 power cores (hp) and the robot passed to
		// GuestLogin.
		Assert.True(Manager.IsNewUser());
		Assert.Equal(PlayblazerLogin.GUEST_LOGIN, PlayblazerManager.GetLoginState());
		Assert.Equal(new object[] { 1, 5f, "ambush" }, new object[] { PlayblazerManager.userProfile.level, PlayblazerManager.userProfile.hp, PlayblazerManager.userProfile.robot });

		int updated = 0;
		PlayblazerManager.userScoreUpdatedSuccessfully += () => updated++;
		// SetUserEnergy adds its argument: 5 + (-1) leaves 4.
		Manager.SetUserEnergy(-1);
		Wait(() => updated == 1);
		Manager.SetUserRespectPoints(30);
		Wait(() => updated == 2);
		Assert.Equal(new[] { 4f, 30f }, new[] { PlayblazerManager.userProfile.hp, PlayblazerManager.userProfile.rp });

		Login("dev-1");
		Assert.False(Manager.IsNewUser());
		bool read = false;
		PlayblazerManager.userProfileScoreUpdatedSuccessfully += () => read = true;
		// Zeroing the local copy first shows that the 4 and 30 below were read from the server.
		PlayblazerManager.userProfile.hp = PlayblazerManager.userProfile.rp = 0;
		Manager.GetUserProfileScore();
		Wait(() => read);
		Assert.Equal(new[] { 4f, 30f }, new[] { PlayblazerManager.userProfile.hp, PlayblazerManager.userProfile.rp });
	}

	[Fact]
	public void TheWalletIsCreditedAndDebited()
	{
		Login("dev-w");
		float currency = 0;
		PlayblazerManager.walletCurrencyUpdated += c => currency = c;
		Manager.CreditWalletCurrency(500);
		Wait(() => currency != 0);
		// A new wallet holds 1000 here, so crediting 500 reports 1500.
		Assert.Equal(1500f, currency);
		Assert.Equal(1500, PlayblazerManager.GetWalletSteelCoins());

		Hashtable debited = (Hashtable)TestGame.Request(PlayblazerRequest.PB_DEBIT_WALLET_CURRENCY, new Hashtable { { "amount", 200 } });
		// The raw reply keeps the field as a string: 1500 - 200 gives "1300".
		Assert.Equal("1300", debited["currency"]);
	}

	[Fact]
	public void AChallengeSentAndRepliedBringsTheResultToBothUsers()
	{
		Login("dev-b");
		Login("dev-a");
		// dev-a, logged in last, sends 20.50 s to dev-b. The sender then waits and the opponent is
		// to play.
		PB_Challenge sent = Challenge("dev-b", "20.50");
		Assert.Equal(new[] { "waiting", "play" }, new[] { sent.yourState, sent.oppnState });

		Login("dev-b");
		PB_Challenge received = PlayblazerManager.GetNonDeletedChallenge("dev-a", "guest");
		Assert.Equal(new object[] { sent.sessId, 20.5f, "play" }, new object[] { received.sessId, received.oppnScore, received.yourState });
		string canSessId = null;
		PlayblazerManager.canChallenge += s => canSessId = s;
		Manager.CheckChallengePossibility("dev-a", "guest", received.sessId);
		Wait(() => canSessId != null);
		Assert.Equal(received.sessId, canSessId);
		// The same check as a raw request shows the state behind canChallenge: a reply is due, not
		// a new challenge.
		Hashtable check = (Hashtable)TestGame.Request(PlayblazerRequest.PB_CHECK_CHALLENGE_POSSIBLITY,
			new Hashtable { { "oppn_userId", "dev-a" }, { "oppn_mode", "guest" }, { "sessId", received.sessId } });
		Assert.Equal("challenge_reply", check["challenge_state"]);
		PB_Challenge replied = Challenge("dev-a", "18.00", received.index);
		// Replying updates the challenge already held instead of adding one. dev-b's 18 s beats
		// 20.5 s, so the lower time wins.
		Assert.Same(received, replied);
		Assert.True(replied.bIsResultPresent);
		Assert.Equal(new object[] { "win", PB_ChallengeResult.ResultState.NEW_RESULT }, new object[] { replied.challenge_result.result, replied.challenge_result.state });

		Login("dev-a");
		PB_Notifications polled = null;
		PlayblazerManager.notificationUpdate += r => polled = (PB_Notifications)r;
		PlayblazerManager.setNotificationRequest(true);
		Wait(() => polled != null);
		// dev-a gets the result by polling, with the scores seen from its side.
		PB_Challenge result = PlayblazerManager.GetChallenge(polled.getData(PB_Notifications.PB_NotificationsType.CHALLENGE).Single());
		Assert.Equal(new object[] { sent.sessId, "dev-b", "loss", 18f, 20.5f }, new object[] { result.sessId, result.userId, result.challenge_result.result,
			result.challenge_result.oppnScore, result.challenge_result.yourScore });
	}

	[Fact]
	public void RandomUsersAndTheLeaderboardAreLoaded()
	{
		Login("dev-r1");
		Login("dev-r2");
		bool scored = false, listed = false, ranked = false;
		PB_Profile one = null;
		PlayblazerManager.userScoreUpdatedSuccessfully += () => scored = true;
		PlayblazerManager.randomUsersLoadedSuccessfully += () => listed = true;
		PlayblazerManager.randomUserLoadedSuccessfully += p => one = p;
		PlayblazerManager.usersLeaderboardLoadedSuccessfully += () => ranked = true;
		Manager.SetUserRespectPoints(50);
		Wait(() => scored);

		// Three requests are in flight at once. With two profiles on this server and the caller
		// left out, every random pick can only be dev-r1.
		Manager.GetRandomUsers("level", 3);
		Manager.GetRandomUser("level", 3);
		Manager.GetUserLeaderboard("rp", 20);
		Wait(() => listed && one != null && ranked);
		Assert.Equal(new[] { "dev-r1" }, PlayblazerManager.randomUsers.random.Select(p => p.userId));
		Assert.Equal("dev-r1", one.userId);
		// Ranked by rp, dev-r2 with 50 comes before dev-r1 with 0. The you entry gives the
		// caller's own rank.
		Assert.Equal(new[] { "dev-r2", "dev-r1" }, PlayblazerManager.userLeaderboard.global.Select(s => s.userId));
		Assert.Equal(new object[] { 1, 50f }, new object[] { PlayblazerManager.userLeaderboard.you.rank_global, PlayblazerManager.userLeaderboard.you.rp });
	}

	[Fact]
	public void AGiftIsSentListedAndRedeemed()
	{
		Login("dev-g1");
		Login("dev-g2");
		bool gifted = false;
		PlayblazerManager.giftedSuccessfully += () => gifted = true;
		Manager.GiftEnergy("dev-g1", "guest");
		Wait(() => gifted);

		Login("dev-g1");
		PB_Notifications update = null;
		PlayblazerManager.notificationUpdate += r => update = (PB_Notifications)r;
		Manager.GetGiftsReceived();
		Wait(() => update != null);
		PB_EnergyGift gift = PlayblazerManager.GetEnergyGift(update.getData(PB_Notifications.PB_NotificationsType.ENERGY_GIFT).Single());
		Assert.Equal(new object[] { "dev-g2", 1, 1 }, new object[] { gift.userId, gift.amount, PlayblazerManager.GetEnergyGiftsBadge() });

		update = null;
		Manager.RedeemGifts(new List<string> { gift.giftId });
		Wait(() => update != null);
		Assert.True(gift.IsRedeemed());
		// Redeeming the one gift lifts hp from 5 to 6.
		Assert.Equal(6f, PlayblazerManager.userProfile.hp);
	}

	[Fact]
	public void OneSessionOrSeveralAreDeleted()
	{
		Login("dev-x");
		Login("dev-z");
		Login("dev-y");
		PB_Challenge first = Challenge("dev-x", "10.00"), second = Challenge("dev-z", "11.00");

		int deleted = -1;
		PB_Notifications update = null;
		PlayblazerManager.sessionDeleted += i => deleted = i;
		Manager.DeleteSession(first.sessId);
		Wait(() => deleted != -1);
		Assert.Equal(first.index, deleted);
		Assert.True(first.bDeleted);

		PlayblazerManager.notificationUpdate += r => update = (PB_Notifications)r;
		Manager.DeleteSessions(new List<string> { second.sessId });
		Wait(() => update != null);
		// Deleting several sessions reports their indexes through a SESSIONS_DELETED notification
		// instead of sessionDeleted. The sorted list then leaves out both deleted challenges.
		Assert.Equal(new[] { second.index }, update.getData(PB_Notifications.PB_NotificationsType.SESSIONS_DELETED));
		Assert.Empty(PlayblazerManager.GetSortedChallenges());
	}

	[Fact]
	public void TheLeagueTimeAndTheCurrentTimeComeFromTheServer()
	{
		Login("dev-t");
		PB_LeagueTime league = null;
		DateTime now = default(DateTime);
		PlayblazerManager.serverLeagueTime += l => league = l;
		PlayblazerManager.serverCurrentTime += d => now = d;
		Manager.GetLeagueTime();
		Manager.GetCurrentTime();
		Wait(() => league != null && now != default(DateTime));
		Assert.Same(league, PlayblazerManager.currentLeague);
		// The league must contain the present moment and last between 1 s and a week. The server
		// time must be within 5 s of the local clock.
		Assert.True(league.belongsToLeague(DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
		Assert.InRange(league.total_seconds, 1, 7 * 86400);
		Assert.InRange((DateTime.Now - now).TotalSeconds, -5, 5);
	}

	[Fact]
	public void PolledNotificationsBringAGiftAndALevelChange()
	{
		Login("dev-p");
		Login("dev-q");
		bool gifted = false;
		PlayblazerManager.giftedSuccessfully += () => gifted = true;
		Manager.GiftEnergy("dev-p", "guest");
		Wait(() => gifted);
		Login("dev-p");
		// The raw request bypasses the manager's handling, so 150 xp reaches the server while the
		// local level stays 1 until the poll below.
		TestGame.Request(PlayblazerRequest.PB_SET_PROFILE_SCORES, new Hashtable { { "xp", 150 } });
		Assert.Equal(1, PlayblazerManager.userProfile.level);

		PB_Notifications polled = null;
		PlayblazerManager.notificationUpdate += r => polled = (PB_Notifications)r;
		PlayblazerManager.setNotificationRequest(true);
		Wait(() => polled != null);
		Assert.Equal("dev-q", PlayblazerManager.GetEnergyGift(polled.getData(PB_Notifications.PB_NotificationsType.ENERGY_GIFT).Single()).userId);
		Assert.Equal(1, polled.getLevelChangedData().Single().level_difference);
		Assert.Equal(new[] { 2f, 6f }, new[] { PlayblazerManager.userProfile.level, PlayblazerManager.userProfile.hp });
	}

	[Fact]
	public void FailuresReachTheirEventsWithTheServersCodeAndMessage()
	{
		Login("dev-f");
		Hashtable giftFailed = null, failed = null, network = null;
		PlayblazerManager.giftSendingFailed += h => giftFailed = h;
		PlayblazerManager.serverRequestFailed += o => failed = (Hashtable)o;
		PlayblazerManager.networkErrorGenerated += h => network = h;
		// An unknown id gets a server error. The same Hashtable reaches both the gift's failure
		// event and the general one.
		Manager.GiftEnergy("nobody", "guest");
		Wait(() => giftFailed != null && failed != null);
		Assert.Equal(new object[] { PlayblazerRequest.PB_GIFT_ENERGY_TO_FRIEND, PlayblazerRequestError.PB_REQUEST_RESPONSE_ERROR, -20001, "user not found" },
			new object[] { Enum.Parse(typeof(PlayblazerRequest), failed["request"].ToString()), Enum.Parse(typeof(PlayblazerRequestError), failed["type"].ToString()),
				Convert.ToInt32(failed["code"].ToString()), failed["msg"].ToString() });
		Assert.Same(failed, giftFailed);
		Assert.Null(network);

		// without the server, power cores credited in vain stay pending for the next start
		server.Stop();
		Manager.SetUserEnergy(2);
		Wait(() => network != null);
		Assert.Equal(2, PlayblazerManager.GetPendingEnergyCredit());
	}

	// a local HTTP server that keeps what was asked and answers each request with the test's next reply ("500": an HTTP error, null: no answer)
	sealed class Listener : IDisposable
	{
		readonly HttpListener http = new HttpListener();
		public readonly List<string> Asked = new List<string>();
		public readonly List<string> Bodies = new List<string>();
		public readonly string Url;

		public Listener(params string[] replies)
		{
			// Binding port 0 lets the system pick a free port. The port is released at once so
			// HttpListener can take it.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
			free.Stop();
			http.Prefixes.Add(Url);
			http.Start();
			// A background thread answers one request per reply, in order. Dispose's Close makes a
			// waiting GetContext throw; the empty catch absorbs it and the thread ends.
			new Thread(() =>
			{
				try
				{
					foreach (string reply in replies)
					{
						HttpListenerContext c = http.GetContext();
						// Recording happens before any answer, so Asked.Count shows arrival even
						// when no reply follows.
						lock (Asked)
						{
							Asked.Add(c.Request.HttpMethod + " " + c.Request.RawUrl);
							Bodies.Add(new StreamReader(c.Request.InputStream).ReadToEnd());
						}
						// The response is neither written nor closed, so the client waits until
						// its own timeout.
						if (reply == null) continue;
						if (reply == "500") c.Response.StatusCode = 500;
						else c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply));
						c.Response.Close();
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			http.Close();
		}
	}
}
