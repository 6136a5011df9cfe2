// Stands in for the game's Playblazer web server: a plain console program on 127.0.0.1 (HttpListener) that keeps its
// state in memory and answers each route PB_Request.UrlAndForm.cs builds with the JSON shape PB_Request.Parsing.cs parses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlayblazerServer
{
	public class Program
	{
		public static void Main(string[] args)
		{
			int port = 8400;
			string appId = Environment.GetEnvironmentVariable("APP_ID") ?? "robotboxing";
			string secretKey = Environment.GetEnvironmentVariable("SECRET_KEY") ?? "local-secret";
			long leagueSeconds = 0;
			for (int k = 0; k + 1 < args.Length; k += 2)
			{
				if (args[k] == "--port") port = int.Parse(args[k + 1]);
				else if (args[k] == "--app-id") appId = args[k + 1];
				else if (args[k] == "--secret-key") secretKey = args[k + 1];
				else if (args[k] == "--league-seconds") leagueSeconds = long.Parse(args[k + 1]);
			}
			Console.WriteLine("Playblazer stand-in listening at " + new Server(appId, secretKey, leagueSeconds).Start(port) + appId + "/");
			Thread.Sleep(Timeout.Infinite);
		}
	}

	class User
	{
		public string Mode, Id, Login = "offline";
		public Dictionary<string, string> Attribs = new Dictionary<string, string>();
		public Dictionary<string, Dictionary<string, string>> Records = new Dictionary<string, Dictionary<string, string>>();
		public int Level = 1, Played, Wins, Losses, GiftsSent;
		public double Xp, Hp = Server.MaxHp, Rp, Currency = Server.StartCurrency;
		public long RegenFrom, LoginAt, TimeSpent;
		public List<JObject> Notes = new List<JObject>();
	}

	class Session
	{
		public string Id;
		public User From, To, Winner;
		public double FromScore, ToScore;
		public JObject FromCustom, ToCustom;
		public int Bet;
		public long Start, End;
		public bool Closed, Idle; // Idle: the session is open between rounds; either player may start the next one
		public List<User> DeletedBy = new List<User>();
	}

	class Gift
	{
		public string Id;
		public User From, To;
		public int Amount;
		public long Sent;
	}

	public class Server
	{
		public const double MaxHp = 5, StartCurrency = 1000;
		const long RegenSeconds = 1200;
		readonly long Week = 7 * 86400, LeagueEpoch = 4 * 86400; // leagues run Monday to Monday (UTC), or leagueSeconds each from the start
		static readonly string[] Routes = {
			"POST profile/{m}/{i}/new", "GET profile/{m}/{i}", "POST profile/{m}/{i}", "POST profile/details",
			"POST profile/{m}/{i}/login", "POST profile/{m}/{i}/logout", "GET profile/{m}/{i}/stats", "POST profile/{m}/{i}/migrate",
			"POST social/graph/{m}/{i}/token", "POST social/graph/{m}/{i}", "POST social/publish/{m}/{i}/post",
			"POST notifications/{m}/{i}", "POST notifications/{m}/{i}/post", "POST notifications/push/{m}/{i}/register",
			"POST notifications/push/{m}/{i}/unregister", "POST lobby/{m}/{i}/random", "POST session/challenge/{m}/{i}/new",
			"POST session/challenge/{s}/{m}/{i}/reply", "POST session/challenge/{m}/{i}/check", "POST session/{s}/{m}/{i}/delete",
			"POST session/{m}/{i}/bulk_delete", "POST leaderboards/user/{m}/{i}", "POST scores/profile/{m}/{i}/set",
			"GET scores/profile/{m}/{i}", "GET timer/current_time", "GET leagues/current/time_remaining", "GET leagues/last/results/{m}/{i}",
			"GET energy/{m}/{i}/ttr", "POST energy/{m}/{i}/gift", "GET energy/{m}/{i}/list", "POST energy/{m}/{i}/redeem",
			"GET wallet/{m}/{i}", "POST wallet/{m}/{i}/credit", "POST wallet/{m}/{i}/debit" };

		readonly string appId, secretKey;
		readonly Dictionary<string, User> users = new Dictionary<string, User>();
		readonly List<Session> sessions = new List<Session>();
		readonly List<Gift> gifts = new List<Gift>();
		readonly Random random = new Random();
		HttpListener listener;
		long lastLeague, nextId;

		public Server(string appId = "robotboxing", string secretKey = "local-secret", long leagueSeconds = 0)
		{
			this.appId = appId;
			this.secretKey = secretKey;
			if (leagueSeconds > 0) { Week = leagueSeconds; LeagueEpoch = Now; }
			lastLeague = League(Now);
		}

		// 0 = a free port; returns the base URL "http://127.0.0.1:PORT/"
		public string Start(int port = 0)
		{
			if (port == 0)
			{
				TcpListener free = new TcpListener(IPAddress.Loopback, 0);
				free.Start();
				port = ((IPEndPoint)free.LocalEndpoint).Port;
				free.Stop();
			}
			string url = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
			return url;
		}

		public void Stop()
		{
			listener.Close();
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = listener.GetContext(); } catch (Exception) { return; }
				try
				{
					string json;
					try { json = Handle(c.Request).ToString(Formatting.None); }
					catch (Exception e) { json = Error(-10000, e.Message, "SERVER_ERROR").ToString(Formatting.None); }
					byte[] bytes = Encoding.UTF8.GetBytes(json);
					c.Response.ContentType = "application/json";
					c.Response.OutputStream.Write(bytes, 0, bytes.Length);
					c.Response.Close();
				}
				catch (Exception) { }
			}
		}

		JObject Handle(HttpListenerRequest req)
		{
			Dictionary<string, string> f = new Dictionary<string, string>();
			string[] raw = req.RawUrl.Split('?');
			if (req.HasEntityBody) Parse(new StreamReader(req.InputStream).ReadToEnd(), f);
			if (raw.Length > 1) Parse(raw[1], f);
			string[] segs = raw[0].Split('/', StringSplitOptions.RemoveEmptyEntries).Select(x => Uri.UnescapeDataString(x.Replace('+', ' '))).ToArray(); // WWW.EscapeURL writes a space as '+'
			if (segs.Length == 0 || segs[0] != appId) return Error(-10002, "unknown app id", "UNKNOWN_APP");
			if (!f.ContainsKey("secret_key") || f["secret_key"] != secretKey) return Error(-10001, "invalid secret key", "INVALID_SECRET_KEY");
			string route = null, m = null, i = null, s = null;
			foreach (string r in Routes)
			{
				string[] p = r.Split(' ', '/');
				if (p[0] != req.HttpMethod || p.Length != segs.Length) continue;
				bool ok = true;
				m = i = s = null;
				for (int k = 1; k < p.Length && ok; k++)
				{
					if (p[k] == "{m}") m = segs[k];
					else if (p[k] == "{i}") i = segs[k];
					else if (p[k] == "{s}") s = segs[k];
					else ok = p[k] == segs[k];
				}
				if (ok) { route = r; break; }
			}
			if (route == null) return Error(-10003, "unknown route", "UNKNOWN_ROUTE");

			long now = Now;
			if (League(now) != lastLeague)
			{
				foreach (User player in users.Values.Where(p => Results(p, lastLeague).Any()))
					Event(player, "league_completed", LeagueJson(lastLeague));
				lastLeague = League(now);
			}
			User u = m == null ? null : Find(m, i, now);
			if (u == null && m != null && route != "POST profile/{m}/{i}/new") return NoUser();
			JObject res = Ok();
			switch (route)
			{
			case "POST profile/{m}/{i}/new":
				if (u == null)
				{
					u = new User { Mode = m, Id = i };
					u.Attribs[m == "fb" ? "fbid" : "deviceid"] = i;
					u.Attribs["bodyPartsUnlocked"] = "0";
					users[m + "/" + i] = u;
				}
				SetAttribs(u, f);
				return res;
			case "GET profile/{m}/{i}":
				return Profile(u, true);
			case "POST profile/{m}/{i}":
				SetAttribs(u, f);
				res["attribs"] = Attribs(u);
				return res;
			case "POST profile/details":
				res["profiles"] = new JArray(JArray.Parse(f["users"]).Select(t => Find((string)t["mode"], (string)t["id"], now)).Where(p => p != null).Select(p => Profile(p, false)));
				return res;
			case "POST profile/{m}/{i}/login":
				u.Records[route] = f;
				u.Login = "online";
				u.LoginAt = now;
				return res;
			case "POST profile/{m}/{i}/logout":
				if (u.Login == "online") u.TimeSpent += now - u.LoginAt;
				u.Login = "offline";
				return res;
			case "GET profile/{m}/{i}/stats":
				List<double> times = sessions.Where(x => x.From == u && !x.Idle).Select(x => x.FromScore).Concat(sessions.Where(x => x.To == u && x.End > 0).Select(x => x.ToScore)).ToList();
				int robots;
				int.TryParse(Attr(u, "robotsUnlocked"), out robots);
				res["stats"] = new JObject { ["challenges_played"] = u.Played, ["challenges_won"] = u.Wins, ["challenges_lost"] = u.Losses,
					["win_loss_ratio"] = Ratio(u), ["robots_unlocked"] = robots, ["energy_gifts_sent"] = u.GiftsSent,
					["best_challenge_time"] = times.Where(t => t > 0).DefaultIfEmpty(0).Min(), ["fights_played"] = times.Count,
					["total_time_spent_in_seconds"] = u.TimeSpent + (u.Login == "online" ? now - u.LoginAt : 0) };
				return res;
			case "POST profile/{m}/{i}/migrate":
				if (Find(f["to:mode"], f["to:id"], now) == null)
				{
					users.Remove(m + "/" + i);
					u.Mode = f["to:mode"];
					u.Id = f["to:id"];
					u.Attribs[u.Mode == "fb" ? "fbid" : "deviceid"] = u.Id;
					users[u.Mode + "/" + u.Id] = u;
				}
				return res;
			case "POST social/graph/{m}/{i}/token":
			case "POST social/publish/{m}/{i}/post":
			case "POST notifications/{m}/{i}/post":
			case "POST notifications/push/{m}/{i}/register":
			case "POST notifications/push/{m}/{i}/unregister":
				u.Records[route] = f;
				return res;
			case "POST social/graph/{m}/{i}":
				res["friends"] = new JArray(Friends(u).Skip(Int(f, "start", 0)).Take(Int(f, "limit", int.MaxValue)).Select(x => Merge(new JObject { ["id"] = x.Id, ["status"] = x.Login }, Attribs(x))));
				return res;
			case "POST notifications/{m}/{i}":
				List<JObject> msgs = u.Notes.Take(Int(f, "limit", int.MaxValue)).ToList();
				u.Notes.RemoveRange(0, msgs.Count);
				res["notifications"] = new JObject { ["count"] = msgs.Count, ["msgs"] = new JArray(msgs) };
				return res;
			case "POST lobby/{m}/{i}/random":
				string compare = f.ContainsKey("compare") ? f["compare"] : "level";
				res["random"] = new JObject { ["data"] = new JArray(users.Values
					.Where(x => x != u && (Int(f, "exclude_friends", 0) == 0 || !Friends(u).Contains(x)) && (!f.ContainsKey("delta") || Math.Abs(Value(x, compare) - Value(u, compare)) <= Int(f, "delta", 0)))
					.OrderBy(x => random.Next()).Take(Int(f, "limit", int.MaxValue))
					.Select(x => Merge(new JObject { ["status"] = x.Login, ["mode"] = x.Mode, ["id"] = x.Id, ["profile_scores"] = Scores(x) }, Attribs(x)))) };
				return res;
			case "POST session/challenge/{m}/{i}/new":
			{
				User o = Find(f["oppn:mode"], f["oppn:id"], now);
				if (o == null) return NoUser();
				Session x = sessions.LastOrDefault(y => y.Idle && !y.Closed && (y.From == u && y.To == o || y.From == o && y.To == u));
				if (x == null) sessions.Add(x = new Session { Id = "s" + ++nextId });
				return NewRound(x, u, o, f, now, res);
			}
			case "POST session/challenge/{s}/{m}/{i}/reply":
			{
				Session x = sessions.LastOrDefault(y => y.Id == s);
				if (x == null || x.Closed || x.To != u || x.Idle) return Error(-40007, "opponent quit the challenge", "SESSION_CLOSED");
				x.ToScore = Num(f, "score");
				x.ToCustom = Custom(f);
				x.Closed = true;
				x.End = now;
				sessions.Add(new Session { Id = x.Id, From = u, To = x.From, Start = now, Idle = true });
				int won = Compare(x.ToScore, x.FromScore);
				x.Winner = won > 0 ? u : won < 0 ? x.From : null;
				Fought(u, won, now);
				Fought(x.From, -won, now);
				JObject c = (JObject)x.ToCustom.DeepClone();
				Merge(c, new JObject { ["sessid"] = x.Id, ["result"] = Result(-won), ["score"] = Pair(x.FromScore, x.ToScore), ["states"] = Pair("play", "waiting"),
					["sess_scores"] = Pair(Tally(x.From, u), Tally(u, x.From)), ["from"] = Person(u), ["wallet"] = Wallet(x.From), ["timestamp"] = now, ["time_str"] = Time(now) });
				x.From.Notes.Add(new JObject { ["msg"] = "challenge_reply", ["custom"] = c });
				Merge(res, new JObject { ["sess_id"] = x.Id, ["result"] = Result(won), ["score"] = Pair(x.ToScore, x.FromScore), ["states"] = Pair("play", "waiting"),
					["sess_scores"] = Pair(Tally(u, x.From), Tally(x.From, u)), ["your_profile_scores"] = Scores(u), ["wallet"] = Wallet(u), ["custom"] = x.ToCustom });
				return res;
			}
			case "POST session/challenge/{m}/{i}/check":
			{
				User o = Find(f["oppn:mode"], f["oppn:id"], now);
				if (o == null) return NoUser();
				Session x = sessions.LastOrDefault(y => !y.Closed && (y.From == u && y.To == o || y.From == o && y.To == u));
				if (x != null) res["sess_id"] = x.Id;
				res["can_challenge"] = x == null || x.To == u || x.Idle ? "True" : "False";
				if (x != null && !x.Idle) res["round_scores"] = new JArray(Round(x));
				return res;
			}
			case "POST session/{s}/{m}/{i}/delete":
				if (!Delete(s, u, now)) return Error(-40008, "session not found", "SESSION_NOT_FOUND");
				return res;
			case "POST session/{m}/{i}/bulk_delete":
				JArray failed = new JArray(JArray.Parse(f["sessions"]).Select(t => (string)t).Where(id => !Delete(id, u, now))
					.Select(id => new JObject { ["sess_id"] = id, ["error"] = Error(-40008, "session not found", "SESSION_NOT_FOUND")["error"] }));
				res["failed_count"] = failed.Count;
				res["failed_requests"] = failed;
				return res;
			case "POST leaderboards/user/{m}/{i}":
			{
				string type = f["type"];
				List<User> all = users.Values.OrderByDescending(x => Value(x, type)).ToList();
				List<User> friends = all.Where(x => x == u || Friends(u).Contains(x)).ToList();
				int start = Int(f, "start", 0), limit = Int(f, "limit", int.MaxValue);
				res["leaderboards"] = new JObject { [type] = new JObject {
					["you"] = Merge(new JObject { ["rank_global"] = all.IndexOf(u) + 1, ["rank_friends"] = friends.IndexOf(u) + 1 }, Board(u)),
					["global"] = new JArray(all.Skip(start).Take(limit).Select((x, k) => Merge(new JObject { ["rank"] = start + k + 1, ["user"] = new JObject { ["attribs"] = Attribs(x) } }, Board(x)))),
					["friends"] = new JArray(friends.Skip(start).Take(limit).Select((x, k) => Merge(Merge(new JObject { ["rank"] = start + k + 1 }, Board(x)), new JObject { ["fbid"] = Attr(x, "fbid"),
						["deviceid"] = Attr(x, "deviceid"), ["fname"] = Attr(x, "first_name"), ["lname"] = Attr(x, "last_name"), ["picture_url"] = Attr(x, "picture_url") }))) } };
				return res;
			}
			case "POST scores/profile/{m}/{i}/set":
				if (f.ContainsKey("xp")) SetXp(u, Num(f, "xp"), now);
				if (f.ContainsKey("hp")) u.Hp = Num(f, "hp");
				if (f.ContainsKey("rp")) u.Rp = Num(f, "rp");
				Regen(u, now);
				res["profile_scores"] = Scores(u);
				return res;
			case "GET scores/profile/{m}/{i}":
				res["profile_scores"] = Scores(u);
				return res;
			case "GET timer/current_time":
				res["timestamp"] = now;
				res["time_str"] = Time(now);
				return res;
			case "GET leagues/current/time_remaining":
				long left = LeagueEpoch + (League(now) + 1) * Week - now;
				res["league"] = LeagueJson(League(now));
				res["time_remaining"] = new JObject { ["days"] = left / 86400, ["hours"] = left % 86400 / 3600, ["minutes"] = left % 3600 / 60, ["seconds"] = left % 60, ["total_seconds"] = left };
				return res;
			case "GET leagues/last/results/{m}/{i}":
			{
				List<Session> played = Results(u, League(now) - 1).ToList();
				int wins = played.Count(x => x.Winner == u), losses = played.Count(x => x.Winner != u && x.Winner != null);
				var rivals = played.GroupBy(x => x.From == u ? x.To : x.From).Select(g => new { o = g.Key, w = g.Count(x => x.Winner == u), l = g.Count(x => x.Winner == g.Key) }).ToList();
				res["league_id"] = League(now) - 1;
				res["results"] = new JObject { ["total_played"] = played.Count, ["total_wins"] = wins, ["total_losses"] = losses, ["total_oppn"] = rivals.Count,
					["win_percentage"] = played.Count == 0 ? 0 : wins * 100.0 / played.Count,
					["win_list"] = new JArray(rivals.Where(r => r.w > r.l).Select(r => new JObject { ["wins"] = r.w, ["losses"] = r.l, ["user"] = Person(r.o) })),
					["loss_list"] = new JArray(rivals.Where(r => r.w < r.l).Select(r => new JObject { ["wins"] = r.w, ["losses"] = r.l, ["user"] = Person(r.o) })) };
				return res;
			}
			case "GET energy/{m}/{i}/ttr":
				res["seconds_to_regenerate"] = u.Hp < MaxHp ? RegenSeconds - (now - u.RegenFrom) : 0;
				return res;
			case "POST energy/{m}/{i}/gift":
			{
				User o = Find(f["to:mode"], f["to:id"], now);
				if (o == null) return NoUser();
				Gift g = new Gift { Id = "g" + ++nextId, From = u, To = o, Amount = 1, Sent = now };
				gifts.Add(g);
				u.GiftsSent++;
				Event(o, "energy_gifted", new JObject { ["amount"] = g.Amount, ["from"] = Attribs(u), ["id"] = g.Id });
				return res;
			}
			case "GET energy/{m}/{i}/list":
				List<Gift> mine = gifts.Where(g => g.To == u).ToList();
				res["req_count"] = mine.Count;
				res["requests"] = new JArray(mine.Select(g => new JObject { ["req_id"] = g.Id, ["sent_time"] = Time(g.Sent), ["amount"] = g.Amount, ["from"] = Merge(new JObject { ["mode"] = g.From.Mode }, Attribs(g.From)) }));
				return res;
			case "POST energy/{m}/{i}/redeem":
			{
				JArray failedGifts = new JArray();
				foreach (string id in JArray.Parse(f["requests"]).Select(t => (string)t))
				{
					Gift g = gifts.FirstOrDefault(x => x.Id == id && x.To == u);
					if (g == null) failedGifts.Add(new JObject { ["req_id"] = id, ["error"] = Error(-70008, "gift expired", "GIFT_EXPIRED")["error"] });
					else { u.Hp += g.Amount; gifts.Remove(g); }
				}
				Regen(u, now);
				res["profile_scores"] = Scores(u);
				res["failed_count"] = failedGifts.Count;
				res["failed_requests"] = failedGifts;
				return res;
			}
			case "GET wallet/{m}/{i}":
				res["wallet"] = Wallet(u);
				return res;
			case "POST wallet/{m}/{i}/credit":
				u.Currency += Num(f, "amount");
				res["updated_wallet"] = Wallet(u);
				return res;
			default: // "POST wallet/{m}/{i}/debit"
				if (Num(f, "amount") > u.Currency) return Error(-30001, "insufficient balance", "INSUFFICIENT_BALANCE");
				u.Currency -= Num(f, "amount");
				res["updated_wallet"] = Wallet(u);
				return res;
			}
		}

		// u starts a round of session x against o with the posted score; o is told of it
		JObject NewRound(Session x, User u, User o, Dictionary<string, string> f, long now, JObject res)
		{
			x.From = u;
			x.To = o;
			x.Idle = false;
			x.FromScore = Num(f, "score");
			x.FromCustom = Custom(f);
			x.Bet = Int(f, "bet_amount", 0);
			x.Start = now;
			JObject c = (JObject)x.FromCustom.DeepClone();
			Merge(c, new JObject { ["sessid"] = x.Id, ["score"] = x.FromScore, ["timestamp"] = now, ["time_str"] = Time(now), ["from"] = Person(u),
				["states"] = Pair("play", "waiting"), ["sess_scores"] = Pair(Tally(o, u), Tally(u, o)), ["wallet"] = Wallet(o) });
			if (x.Bet > 0) c["bet"] = new JObject { ["amount"] = x.Bet };
			o.Notes.Add(new JObject { ["msg"] = "new_challenge", ["custom"] = c });
			Merge(res, new JObject { ["sess_id"] = x.Id, ["states"] = Pair("waiting", "play"), ["to"] = Person(o), ["wallet"] = Wallet(u),
				["sess_scores"] = Pair(Tally(u, o), Tally(o, u)), ["your_profile_scores"] = Scores(u), ["custom"] = x.FromCustom });
			if (x.Bet > 0) res["bet"] = new JObject { ["amount"] = x.Bet };
			return res;
		}

		static void Parse(string text, Dictionary<string, string> f)
		{
			foreach (string kv in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int e = kv.IndexOf('=');
				f[WebUtility.UrlDecode(e < 0 ? kv : kv.Substring(0, e))] = e < 0 ? "" : WebUtility.UrlDecode(kv.Substring(e + 1));
			}
		}

		static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }
		long League(long t) { return (t - LeagueEpoch) / Week; }
		static string Time(long t) { return DateTimeOffset.FromUnixTimeSeconds(t).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
		static double Num(Dictionary<string, string> f, string key) { return double.Parse(f[key], CultureInfo.InvariantCulture); }
		static int Int(Dictionary<string, string> f, string key, int otherwise) { return f.ContainsKey(key) ? (int)Num(f, key) : otherwise; }
		static string Attr(User u, string key) { return u.Attribs.ContainsKey(key) ? u.Attribs[key] : null; }
		static double Ratio(User u) { return u.Played == 0 ? 0 : (double)u.Wins / u.Played; }		// the fraction of fights won
		static string Result(int won) { return won > 0 ? "win" : won < 0 ? "loss" : "tie"; }
		static JObject Ok() { return new JObject { ["status"] = "ok" }; }
		static JObject NoUser() { return Error(-20001, "user not found", "USER_NOT_FOUND"); }
		static JObject Pair(JToken you, JToken oppn) { return new JObject { ["you"] = you, ["oppn"] = oppn }; }
		static JObject Wallet(User u) { return new JObject { ["currency"] = u.Currency }; }

		static JObject Error(int code, string msg, string codeStr)
		{
			return new JObject { ["status"] = "error", ["error"] = new JObject { ["code"] = code, ["message"] = msg, ["code_str"] = codeStr } };
		}

		// adds b's keys to a, leaving out empty values (the parsers read only strings and numbers there)
		static JObject Merge(JObject a, JObject b)
		{
			foreach (JProperty p in b.Properties())
				if (!(p.Value is JValue v && v.Value == null)) a[p.Name] = p.Value;
			return a;
		}

		// a fight time above 0 beats one at or below 0 (a lost fight); of two, the lower time wins
		static int Compare(double a, double b)
		{
			if (a > 0 != b > 0) return a > 0 ? 1 : -1;
			return a <= 0 || a == b ? 0 : a < b ? 1 : -1;
		}

		static double Value(User u, string type)
		{
			return type == "rp" ? u.Rp : type == "wins" ? u.Wins : type == "played" ? u.Played : type == "ratio" ? Ratio(u) : u.Level;
		}

		User Find(string mode, string id, long now)
		{
			User u;
			if (!users.TryGetValue(mode + "/" + id, out u)) return null;
			Regen(u, now);
			return u;
		}

		// while hp is below the maximum, one power core comes back every RegenSeconds
		static void Regen(User u, long now)
		{
			if (u.Hp >= MaxHp) { u.RegenFrom = 0; return; }
			if (u.RegenFrom == 0) u.RegenFrom = now;
			long n = (now - u.RegenFrom) / RegenSeconds;
			u.Hp = Math.Min(MaxHp, u.Hp + n);
			u.RegenFrom = u.Hp >= MaxHp ? 0 : u.RegenFrom + n * RegenSeconds;
		}

		// a level per 100 xp; each level gained brings a power core
		static void SetXp(User u, double xp, long now)
		{
			int prevLevel = u.Level;
			double prevHp = u.Hp;
			u.Xp = xp;
			u.Level = Math.Max(1, 1 + (int)(xp / 100));
			if (u.Level == prevLevel) return;
			u.Hp += Math.Max(0, u.Level - prevLevel);
			Event(u, "level_changed", new JObject { ["profile_scores"] = Scores(u), ["timestamp"] = now, ["time_str"] = Time(now), ["new_hp"] = u.Hp, ["prev_hp"] = prevHp,
				["hp_difference"] = u.Hp - prevHp, ["new_level"] = u.Level, ["prev_level"] = prevLevel, ["level_difference"] = u.Level - prevLevel });
		}

		static void Fought(User u, int won, long now)
		{
			u.Played++;
			if (won > 0) u.Wins++;
			if (won < 0) u.Losses++;
			SetXp(u, u.Xp + (won > 0 ? 10 : 4), now);
		}

		static void Event(User u, string type, JObject ev)
		{
			u.Notes.Add(new JObject { ["event"] = new JObject { ["type"] = type, ["event"] = ev } });
		}

		static void SetAttribs(User u, Dictionary<string, string> f)
		{
			foreach (KeyValuePair<string, string> kv in f)
				if (kv.Key.StartsWith("attrib:")) u.Attribs[kv.Key.Substring(7)] = kv.Value;
		}

		static JObject Custom(Dictionary<string, string> f)
		{
			JObject c = new JObject();
			foreach (KeyValuePair<string, string> kv in f)
				if (kv.Key.StartsWith("custom:")) c[kv.Key.Substring(7)] = kv.Value;
			return c;
		}

		static JObject Attribs(User u)
		{
			JObject a = new JObject();
			foreach (KeyValuePair<string, string> kv in u.Attribs) a[kv.Key] = kv.Value;
			return a;
		}

		static JObject Scores(User u)
		{
			return new JObject { ["level"] = u.Level, ["played"] = u.Played, ["wins"] = u.Wins, ["losses"] = u.Losses,
				["xp"] = u.Xp, ["hp"] = u.Hp, ["rp"] = u.Rp, ["level_completion"] = u.Xp % 100 };
		}

		static JObject Board(User u)
		{
			return new JObject { ["level"] = u.Level, ["wins"] = u.Wins, ["played"] = u.Played, ["rp"] = u.Rp, ["ratio"] = Ratio(u) };
		}

		static JObject Person(User u)
		{
			return Merge(new JObject { ["mode"] = u.Mode, ["id"] = u.Id, ["profile_scores"] = Scores(u) }, Attribs(u));
		}

		JObject Profile(User u, bool withSessions)
		{
			JObject p = withSessions ? Ok() : new JObject();
			p["attribs"] = Attribs(u);
			p["profile_scores"] = Scores(u);
			p["wallet"] = Wallet(u);
			p["login_status"] = u.Login;
			if (withSessions)
				p["active_sessions"] = new JArray(sessions.Where(x => (!x.Closed || x.DeletedBy.Count > 0 && !x.DeletedBy.Contains(u)) && (x.From == u || x.To == u)).Select(x => new JObject {
					["sess_id"] = x.Id, ["has_rounds"] = true, ["start_time"] = Time(x.Start), ["start_time_timestamp"] = x.Start,
					["users"] = new JArray(new JObject { ["attribs"] = Attribs(x.From), ["profile_scores"] = Scores(x.From), ["state"] = x.Closed ? "game over" : x.Idle ? "play" : "waiting" },
						new JObject { ["attribs"] = Attribs(x.To), ["profile_scores"] = Scores(x.To), ["state"] = x.Closed ? "game over" : "play" }),
					["session_scores"] = new JArray(new JObject { ["user"] = Attribs(x.From), ["score"] = Tally(x.From, x.To) },
						new JObject { ["user"] = Attribs(x.To), ["score"] = Tally(x.To, x.From) }),
					["round_scores"] = x.Idle || x.Closed ? new JArray() : new JArray(Round(x)) }));
			return p;
		}

		static JObject Round(Session x)
		{
			JObject r = new JObject { ["user"] = new JObject { ["attribs"] = Attribs(x.From) }, ["score"] = x.FromScore, ["start_time"] = Time(x.Start),
				["extra"] = new JObject { ["custom"] = x.FromCustom } };
			if (x.Bet > 0) r["bet"] = new JObject { ["amount"] = x.Bet };
			return r;
		}

		// the wins of a over b in the sessions between them
		int Tally(User a, User b)
		{
			return sessions.Count(x => x.Winner == a && (x.From == b || x.To == b));
		}

		// the finished sessions of u that started in the given league
		IEnumerable<Session> Results(User u, long league)
		{
			return sessions.Where(x => x.End > 0 && (x.From == u || x.To == u) && League(x.Start) == league);
		}

		JObject LeagueJson(long id)
		{
			long start = LeagueEpoch + id * Week;
			return new JObject { ["league_id"] = id, ["start_time"] = Time(start), ["end_time"] = Time(start + Week - 1),
				["start_time_timestamp"] = start, ["end_time_timestamp"] = start + Week - 1 };
		}

		List<User> Friends(User u)
		{
			return users.Values.Where(x => x != u && u.Mode == "fb" && x.Mode == "fb").ToList();
		}

		// removes the session from u's list; an open one is closed and the other player told so
		bool Delete(string id, User u, long now)
		{
			Session x = sessions.LastOrDefault(y => y.Id == id && (y.From == u || y.To == u) && !y.DeletedBy.Contains(u));
			if (x == null) return false;
			x.DeletedBy.Add(u);
			if (!x.Closed) Event(x.From == u ? x.To : x.From, "session_closed", new JObject { ["sessid"] = x.Id, ["by_user"] = Attribs(u), ["time"] = now, ["time_str"] = Time(now) });
			x.Closed = true;
			return true;
		}
	}
}
