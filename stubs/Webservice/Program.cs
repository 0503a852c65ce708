/*
 * Plain stand-in for the game's web service (the server that OnlineDataCom posts to), for local
 * runs and tests. It listens on 127.0.0.1 (port from the first argument, default 8080), reads the
 * form url-encoded POST field "function" and answers in the JSON shapes the OnlineDataCom parsers
 * read (values as JSON strings). The catalogue and the starting balances come from catalogue.json
 * beside the program; accounts live in memory while it runs. `--maintenance` puts it in
 * maintenance for the run, and `key=value` sets a value of the catalogue's "server" entry (such as
 * gameVersion=1.15), or of its "newAccount" entry (xp=4000: level 20). The bundles listed there
 * are served at GET /bundles/<name>, on this port.
 * Purchases through the store are only acknowledged, never credited.
 * Failures answer {"error":"..."}. One line per request is printed on the console.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// One player's copy of a catalogue equipment entry. Give creates it with only the base colour,
/// already equipped. AccountJson reports it as owned once DeliveredAt is not after the current
/// time.
/// </summary>
class OwnedEquipment
{
	public bool Equiped;
	/// <summary>
	/// A time in the future means the item is still being delivered. BuyQuickDelivery moves it to
	/// the present; EquipItem refuses the item until then.
	/// </summary>
	public DateTime DeliveredAt;
	public Dictionary<int, bool> Colors = new Dictionary<int, bool>();     // colour id -> equipped
	public Dictionary<int, bool> Upgrades = new Dictionary<int, bool>();   // upgrade id -> equipped
	/// <summary>
	/// End times that have passed are dropped from this dictionary each time AccountJson builds the
	/// account's JSON.
	/// </summary>
	public Dictionary<int, DateTime> Mecano = new Dictionary<int, DateTime>(); // mecano id -> end
}

/// <summary>
/// Lives only in memory and is never removed. Its Id is the account count plus one at creation, so
/// ids run 1, 2, 3 in order of creation.
/// </summary>
class Account
{
	public int Id;
	public string Pseudo, Mail, Password, FacebookKey = "", RegistrationId;
	public bool Guest, Paintballer, NewBonus;
	public int Xfpd, Gold, Air, Level, Xp, RankId, TankId, BallId, Elo, K, Day = 1;
	public int Victory, Defeat, Hit, Out, TotalXfpd, TotalGold, TotalXp;
	/// <summary>
	/// AirStamp is the time from which the next air point is counted. RefreshAir advances it by
	/// whole steps, or sets it to the current time while air is full.
	/// </summary>
	public DateTime Inscription, LastConnection, AirStamp;
	public List<string> Friends = new List<string>();
	public List<int> Promos = new List<int>();
	public Dictionary<int, DateTime> Achievements = new Dictionary<int, DateTime>();
	public Dictionary<int, OwnedEquipment> Equipment = new Dictionary<int, OwnedEquipment>();
	/// <summary>
	/// Solo maps world id to map id to the best star count reached. SortedDictionary keeps the maps
	/// in id order in the JSON.
	/// </summary>
	public Dictionary<int, SortedDictionary<int, int>> Solo = new Dictionary<int, SortedDictionary<int, int>>();
	/// <summary>
	/// Holds the worlds whose completion reward has already been given, so SetSoloProgression hands
	/// it out once.
	/// </summary>
	public HashSet<int> SoloRewards = new HashSet<int>();
}

class WebserviceError : Exception
{
	public WebserviceError(string _message) : base(_message) { }
}

static class Program
{
	/// <summary>
	/// The whole parsed catalogue. GetDatas answers with a deep copy of it, without its server and
	/// newAccount entries.
	/// </summary>
	static JsonObject cat;
	/// <summary>
	/// The same node as the catalogue's "server" entry, not a copy, so overrides and the bundle URL
	/// written through it also change cat.
	/// </summary>
	static JsonObject server;
	static bool maintenance;
	/// <summary>
	/// Ids handed out by StartGame, counting up from 1 and reset on each run.
	/// </summary>
	static int nextGameId = 1;
	static List<Account> accounts = new List<Account>();
	/// <summary>
	/// Device key to the account last seen on it, filled by SeenOn. LinkToFacebook can reach an
	/// account only through this map.
	/// </summary>
	static Dictionary<string, Account> deviceOwner = new Dictionary<string, Account>();
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	/// <summary>
	/// Fields of the request being handled, replaced for every request before Handle runs. All the
	/// Get helpers read it, which works because the main loop serves one request at a time.
	/// </summary>
	static Dictionary<string, string> form;
	static Dictionary<string, string> overrides = new Dictionary<string, string>();

	static int Main(string[] args)
	{
		int port = 8080;
		foreach (string arg in args)
		{
			int value;
			// An integer argument is the port, and the last one given wins. A key=value argument
			// is split at its first '=', so a value may itself contain '='. Any other argument is
			// ignored.
			if (arg == "--maintenance")
				maintenance = true;
			else if (int.TryParse(arg, out value))
				port = value;
			else if (arg.Contains('='))
				overrides[arg.Substring(0, arg.IndexOf('='))] = arg.Substring(arg.IndexOf('=') + 1);
		}
		// The catalogue is looked for next to the program first, then in the current directory.
		string path = Path.Combine(AppContext.BaseDirectory, "catalogue.json");
		if (!File.Exists(path))
			path = "catalogue.json";
		cat = JsonNode.Parse(File.ReadAllText(path)).AsObject();
		server = cat["server"].AsObject();
		// A key that already exists in newAccount is set there, and any other key goes to server,
		// where it is added if absent. Values stay strings because every reader uses
		// GetValue<string>.
		foreach (KeyValuePair<string, string> setting in overrides)
			(cat["newAccount"][setting.Key] != null ? cat["newAccount"].AsObject() : server)[setting.Key] = setting.Value;
		// the bundles are served here, on this port
		server["bundlesParentURL"] = "http://127.0.0.1:" + port + "/bundles/";
		// Copied into infosData[0] so the data GetDatas sends carries the same local bundle URL.
		cat["infosData"][0]["bundlesParentURL"] = S(server, "bundlesParentURL");
		// The command-line flag cannot be undone by the catalogue; either the flag or a catalogue
		// value of "True" turns maintenance on.
		maintenance |= server["maintenance"].GetValue<string>() == "True";

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("Webservice stand-in listening on http://127.0.0.1:" + port + "/" + (maintenance ? " (maintenance)" : ""));
		while (true)
		{
			// GetContext blocks until a request arrives, and the next one is taken only after this
			// answer is written.
			HttpListenerContext ctx = listener.GetContext();
			string body;
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			// A GET for a bundle has an empty body, which gives an empty form, so fn is "" until
			// the bundle path replaces it in the log.
			form = ParseForm(body);
			string fn = Get("function");
			string answer;
			string outcome;
			try
			{
				// "/bundles/" is 9 characters long, so "/bundles/ui" gives the name "ui". Every
				// other path goes to Handle, whatever the path is.
				answer = ctx.Request.Url.AbsolutePath.StartsWith("/bundles/") ? Bundle(ctx.Request.Url.AbsolutePath.Substring(9), ctx.Response) : Handle(fn);
				fn = ctx.Request.Url.AbsolutePath.StartsWith("/bundles/") ? "GET " + ctx.Request.Url.AbsolutePath : fn;
				outcome = "ok";
			}
			catch (WebserviceError e)
			{
				// A WebserviceError message reaches the client word for word.
				answer = new JsonObject { ["error"] = e.Message }.ToJsonString(JsonOut);
				outcome = e.Message;
			}
			catch (Exception e)
			{
				// Any other exception, such as a missing catalogue key, a JSON number where a
				// string is read, or unparsable posted JSON, gives the client only "bad request".
				// The details go to the console.
				answer = new JsonObject { ["error"] = "bad request" }.ToJsonString(JsonOut);
				outcome = "bad request (" + e.GetType().Name + ": " + e.Message + ")";
			}
			Console.WriteLine(DateTime.Now.ToString("HH:mm:ss", Inv) + " " + (fn == "" ? "(no function)" : fn) + " -> " + outcome);
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			try
			{
				// Answers that are not JSON objects or arrays go out as plain text, for example
				// "1", an achievement id, the awaiting time or the 404 message.
				ctx.Response.ContentType = answer.StartsWith("{") || answer.StartsWith("[") ? "application/json" : "text/plain";
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.KeepAlive = false; // a connection a request: none is left idle for the listener to drop under the game
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
			catch (Exception e)
			{
				// A failure while writing, such as a client that has gone, is only logged, and the
				// loop goes on.
				Console.WriteLine("  (answer not sent: " + e.Message + ")");
			}
		}
	}

	// A bundle listed in the catalogue: its entry stands for its content (the engine stand-in's bundles hold no assets).
	static string Bundle(string _name, HttpListenerResponse _response)
	{
		// Bundles are found by a linear search on their name, and the first match wins.
		foreach (JsonNode bundle in server["bundles"].AsArray())
			if (S(bundle, "name") == _name)
				return bundle.ToJsonString(JsonOut);
		// The status is set here, before the main loop writes the body. The console still logs
		// this request as "ok".
		_response.StatusCode = 404;
		return "no bundle " + _name;
	}

	static Dictionary<string, string> ParseForm(string _body)
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		// Empty pieces from "&&" or a trailing '&' are skipped. A later duplicate key overwrites
		// an earlier one.
		foreach (string pair in _body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			// Key and value are decoded only after splitting, so an encoded '&' or '=' inside a
			// value survives. A pair without '=' becomes a key with an empty value, and '+'
			// decodes to a space.
			string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			result[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return result;
	}

	// ---------------------------------------------------------------- helpers

	static string Get(string _key)
	{
		// A missing field reads as "", so callers cannot tell an absent field from an empty one.
		string value;
		return form.TryGetValue(_key, out value) ? value : "";
	}

	/// <summary>
	/// A missing or non-integer field fails with "bad &lt;key&gt;". Handlers call this again for
	/// each use of a field, parsing it every time.
	/// </summary>
	static int GetInt(string _key)
	{
		int value;
		if (!int.TryParse(Get(_key), NumberStyles.Integer, Inv, out value))
			throw new WebserviceError("bad " + _key);
		return value;
	}

	static string S(JsonNode _node, string _key) { return _node[_key].GetValue<string>(); }
	static int I(JsonNode _node, string _key) { return int.Parse(S(_node, _key), Inv); }
	static double D(JsonNode _node, string _key) { return double.Parse(S(_node, _key), Inv); }
	/// <summary>
	/// Booleans go out as the strings "True" and "False", and incoming flags are compared against
	/// "True".
	/// </summary>
	static string B(bool _value) { return _value ? "True" : "False"; }
	static string Date(DateTime _date) { return _date.ToString("yyyy-MM-dd HH:mm:ss", Inv); }
	/// <summary>
	/// Rounds up to whole seconds and clamps at 0: 12.2 gives "13" and -5 gives "0".
	/// </summary>
	static string Secs(double _seconds) { return ((int)Math.Ceiling(Math.Max(0, _seconds))).ToString(Inv); }

	static JsonObject ById(string _list, int _id)
	{
		// Ids are compared as strings, so a catalogue id written "07" does not match 7. The first
		// match is taken.
		JsonNode found = cat[_list].AsArray().FirstOrDefault(n => S(n, "id") == _id.ToString(Inv));
		if (found == null)
			throw new WebserviceError("unknown item");
		return found.AsObject();
	}

	static bool ListHas(JsonNode _node, string _key, int _id)
	{
		return _node[_key].AsArray().Any(n => n.GetValue<string>() == _id.ToString(Inv));
	}

	/// <summary>
	/// Arguments come in name, value pairs. Each value is turned into an invariant string, so ints
	/// appear as "12" in the JSON.
	/// </summary>
	static string Answer(params object[] _pairs)
	{
		JsonObject obj = new JsonObject();
		for (int i = 0; i < _pairs.Length; i += 2)
			obj[(string)_pairs[i]] = Convert.ToString(_pairs[i + 1], Inv);
		return obj.ToJsonString(JsonOut);
	}

	/// Price of a catalogue entry: its xfpdCost when above 0, else its goldCost.
	static void Pay(Account _a, JsonNode _item)
	{
		// Only one currency is ever charged. With xfpdCost 50 and goldCost 30 the price is 50
		// xfpd; with xfpdCost 0 it is 30 gold.
		int xfpd = I(_item, "xfpdCost");
		Charge(_a, xfpd > 0 ? xfpd : 0, xfpd > 0 ? 0 : I(_item, "goldCost"));
	}

	static void Charge(Account _a, int _xfpd, int _gold)
	{
		// Both balances are checked before either is reduced, so a refused charge changes nothing.
		if (_a.Xfpd < _xfpd || _a.Gold < _gold)
			throw new WebserviceError("not enough money");
		_a.Xfpd -= _xfpd;
		_a.Gold -= _gold;
	}

	/// <summary>
	/// The lifetime totals grow along with the balances. Level and rank do not follow xp here; they
	/// change only in ChangeLevelReward.
	/// </summary>
	static void Earn(Account _a, int _xfpd, int _gold, int _xp)
	{
		_a.Xfpd += _xfpd;
		_a.Gold += _gold;
		_a.Xp += _xp;
		_a.TotalXfpd += _xfpd;
		_a.TotalGold += _gold;
		_a.TotalXp += _xp;
	}

	/// <summary>
	/// An empty key gives null instead of a match. FacebookKey defaults to "", so without this
	/// check every account with no key would match.
	/// </summary>
	static Account ByMail(string _mail) { return _mail == "" ? null : accounts.FirstOrDefault(a => a.Mail == _mail); }
	static Account ByFacebook(string _key) { return _key == "" ? null : accounts.FirstOrDefault(a => a.FacebookKey == _key); }

	// The player's count in a posted JSON object of counts by pseudo
	static int Mine(string _key, Account _a)
	{
		// The field is a JSON object of counts by pseudo. For example, hit={"Ann":3,"Bob":1} gives
		// 3 for Ann. A missing field or a pseudo that is not listed gives 0, and a count that is
		// not a JSON number throws.
		JsonNode count = Get(_key) == "" ? null : JsonNode.Parse(Get(_key))[_a.Pseudo];
		return count == null ? 0 : (int)count;
	}

	/// The account a request speaks for: by mail (or email), else facebookKey.
	static Account Find()
	{
		// "mail" is preferred over "email". Facebook is tried only when no account has that mail.
		Account a = ByMail(Get("mail") != "" ? Get("mail") : Get("email")) ?? ByFacebook(Get("facebookKey"));
		if (a == null)
			throw new WebserviceError("unknown account");
		// Every handler that finds its account through here works with air that is up to date.
		RefreshAir(a);
		return a;
	}

	static void SeenOn(Account _a, string _deviceKey)
	{
		// The last account seen on a device replaces any earlier one, and an empty device key is
		// not recorded.
		if (_deviceKey != "")
			deviceOwner[_deviceKey] = _a;
	}

	static OwnedEquipment Held(Account _a, int _equipmentId)
	{
		OwnedEquipment held;
		if (!_a.Equipment.TryGetValue(_equipmentId, out held))
			throw new WebserviceError("equipment not owned");
		return held;
	}

	/// <summary>
	/// Replaces any entry already held for this id, so callers that mean to keep an owned item
	/// check ContainsKey first. _delay is in seconds from the current time.
	/// </summary>
	static OwnedEquipment Give(Account _a, int _equipmentId, double _delay, bool _equip)
	{
		JsonObject eq = ById("equipment", _equipmentId);
		OwnedEquipment held = new OwnedEquipment { Equiped = _equip, DeliveredAt = DateTime.Now.AddSeconds(_delay) };
		held.Colors[I(eq, "baseColorId")] = true;
		_a.Equipment[_equipmentId] = held;
		return held;
	}

	/// <summary>
	/// In EquipItem, types starting with "Marker" and the types "0" and "1" all count as one slot.
	/// </summary>
	static bool IsMarker(string _type) { return _type.StartsWith("Marker") || _type == "0" || _type == "1"; }

	static JsonObject Tank(Account _a) { return ById("tank", _a.TankId); }
	/// <summary>
	/// Converts the catalogue's minutes into seconds.
	/// </summary>
	static double AirStep() { return I(cat["infosData"][0], "airUpdateDelayMin") * 60.0; }

	/// One air point comes back every airUpdateDelayMin minutes, up to the tank's maxAir.
	static void RefreshAir(Account _a)
	{
		// Example with airUpdateDelayMin 10 (600 s steps), Air 3, max 10 and a stamp 1500 s old: 2
		// points come back, Air becomes 5, and the stamp moves 1200 s so the remaining 300 s count
		// toward the next point. With max 5, Air stops at 5.
		int max = I(Tank(_a), "maxAir");
		DateTime now = DateTime.Now;
		if (_a.Air < max)
		{
			int points = (int)((now - _a.AirStamp).TotalSeconds / AirStep());
			_a.Air = Math.Min(max, _a.Air + points);
			_a.AirStamp = _a.AirStamp.AddSeconds(points * AirStep());
		}
		// While air is full the stamp follows the current time, so counting starts when air drops.
		// Air above the current tank's max, for example after a tank change, is kept.
		if (_a.Air >= max)
			_a.AirStamp = now;
	}

	static int RankForLevel(int _level)
	{
		// Ranks are taken in id order, each covering nbrLevel levels. With rank 1 covering 5 and
		// rank 2 covering 10, level 5 gives 1 and level 6 gives 2.
		int top = 0;
		foreach (JsonNode rank in cat["rank"].AsArray().OrderBy(r => I(r, "id")))
		{
			top += I(rank, "nbrLevel");
			if (_level <= top)
				return I(rank, "id");
		}
		// Levels beyond every rank get the last rank in catalogue order, which is not necessarily
		// the highest id.
		return I(cat["rank"].AsArray().Last(), "id");
	}

	static Account NewAccount(string _mail, string _pseudo, string _password)
	{
		JsonNode start = cat["newAccount"];
		// LastConnection starts at the current time, so the first GetDatas on the day of creation
		// credits no daily bonus.
		Account a = new Account
		{
			Id = accounts.Count + 1, Mail = _mail, Pseudo = _pseudo, Password = _password,
			Xfpd = I(start, "xfpd"), Gold = I(start, "gold"), Air = I(start, "airActual"),
			TankId = I(start, "currentTankId"), BallId = I(start, "currentBallId"), RankId = I(start, "currentRankId"),
			Level = I(start, "level"), Xp = I(start, "xp"), Elo = I(start, "elo"), K = I(start, "k"),
			Inscription = DateTime.Now, LastConnection = DateTime.Now, AirStamp = DateTime.Now
		};
		// Starting equipment is delivered at once and equipped.
		foreach (JsonNode id in start["equipment"].AsArray())
			Give(a, int.Parse(id.GetValue<string>(), Inv), 0, true);
		accounts.Add(a);
		return a;
	}

	/// First GetDatas of a day: the consecutive day goes on (or back to 1 after a missed day) and
	/// that day's bonus is credited.
	static void Login(Account _a)
	{
		// With days 1 to 7 in the catalogue: day 3 with a connection yesterday becomes day 4, and
		// day 7 yesterday becomes day 1. A gap of two days also resets to day 1. A day with no
		// entry still sets NewBonus but pays nothing.
		DateTime today = DateTime.Today;
		_a.NewBonus = false;
		if (_a.LastConnection.Date < today)
		{
			int lastDay = cat["dailyBonus"].AsArray().Max(d => I(d, "dayNumber"));
			_a.Day = _a.LastConnection.Date == today.AddDays(-1) && _a.Day < lastDay ? _a.Day + 1 : 1;
			JsonNode bonus = cat["dailyBonus"].AsArray().FirstOrDefault(d => I(d, "dayNumber") == _a.Day);
			if (bonus != null)
				Earn(_a, I(bonus, "xfpdReward"), I(bonus, "goldReward"), 0);
			_a.NewBonus = true;
		}
		_a.LastConnection = DateTime.Now;
	}

	// ---------------------------------------------------------------- account JSON

	static JsonObject AccountJson(Account _a)
	{
		DateTime now = DateTime.Now;
		JsonArray equipment = new JsonArray();
		foreach (KeyValuePair<int, OwnedEquipment> e in _a.Equipment)
		{
			OwnedEquipment held = e.Value;
			// The account's expired mecano entries are removed for good, not just left out of this
			// answer.
			held.Mecano = held.Mecano.Where(m => m.Value > now).ToDictionary(m => m.Key, m => m.Value);
			equipment.Add(new JsonObject
			{
				["id"] = e.Key.ToString(Inv),
				["owned"] = B(held.DeliveredAt <= now),
				["equiped"] = B(held.Equiped),
				["actualUpgrades"] = new JsonArray(held.Upgrades.Select(u => (JsonNode)new JsonObject { ["id"] = u.Key.ToString(Inv), ["owned"] = "True", ["equiped"] = B(u.Value), ["remainingTime"] = "0" }).ToArray()),
				["actualMecanoUpgrades"] = new JsonArray(held.Mecano.Select(m => (JsonNode)new JsonObject { ["id"] = m.Key.ToString(Inv), ["remainingTime"] = Secs((m.Value - now).TotalSeconds) }).ToArray()),
				["actualEquipmentColors"] = new JsonArray(held.Colors.Select(c => (JsonNode)new JsonObject { ["id"] = c.Key.ToString(Inv), ["owned"] = "True", ["equiped"] = B(c.Value) }).ToArray()),
				["remainingTime"] = Secs((held.DeliveredAt - now).TotalSeconds)
			});
		}
		JsonObject soloMaps = new JsonObject();
		foreach (KeyValuePair<int, SortedDictionary<int, int>> land in _a.Solo)
		{
			JsonObject levels = new JsonObject();
			foreach (KeyValuePair<int, int> level in land.Value)
				levels[level.Key.ToString(Inv)] = new JsonObject { ["starsCollected"] = level.Value.ToString(Inv) };
			soloMaps[land.Key.ToString(Inv)] = new JsonObject
			{
				["totalStarsCollected"] = land.Value.Values.Sum().ToString(Inv),
				["rewardObtained"] = B(_a.SoloRewards.Contains(land.Key)),
				["Levels"] = levels
			};
		}
		// With full air the client is shown one whole step. Otherwise it sees what remains of the
		// current step, which Secs clamps at 0.
		double airDelay = _a.Air >= I(Tank(_a), "maxAir") ? AirStep() : AirStep() - (now - _a.AirStamp).TotalSeconds;
		return new JsonObject
		{
			["id"] = _a.Id.ToString(Inv), ["pseudo"] = _a.Pseudo, ["mail"] = _a.Mail,
			["xfpd"] = _a.Xfpd.ToString(Inv), ["gold"] = _a.Gold.ToString(Inv),
			["currentRankId"] = _a.RankId.ToString(Inv), ["level"] = _a.Level.ToString(Inv), ["xp"] = _a.Xp.ToString(Inv),
			["consecutiveDay"] = _a.Day.ToString(Inv), ["newBonus"] = B(_a.NewBonus),
			["currentTankId"] = _a.TankId.ToString(Inv), ["currentBallId"] = _a.BallId.ToString(Inv),
			["airActual"] = _a.Air.ToString(Inv), ["delayBeforeAirUpdate"] = Secs(airDelay),
			["elo"] = _a.Elo.ToString(Inv), ["k"] = _a.K.ToString(Inv),
			["playTime"] = "0",
			["victoryNbr"] = _a.Victory.ToString(Inv), ["defeatNbr"] = _a.Defeat.ToString(Inv),
			["hitNbr"] = _a.Hit.ToString(Inv), ["outNbr"] = _a.Out.ToString(Inv),
			["totalXFPDEarned"] = _a.TotalXfpd.ToString(Inv), ["totalGoldEarned"] = _a.TotalGold.ToString(Inv), ["totalXPEarned"] = _a.TotalXp.ToString(Inv),
			["inscriptionDate"] = Date(_a.Inscription), ["lastConnectionDate"] = Date(_a.LastConnection),
			["registrationID"] = _a.RegistrationId,
			["friends"] = FriendsJson(_a),
			["boostXP"] = "1",
			["promo"] = new JsonArray(_a.Promos.Select(p => (JsonNode)p.ToString(Inv)).ToArray()),
			["playerAchievements"] = new JsonArray(_a.Achievements.Select(x => (JsonNode)new JsonObject { ["id"] = x.Key.ToString(Inv), ["unlockDate"] = Date(x.Value) }).ToArray()),
			["playerEquipment"] = equipment,
			["soloMaps"] = soloMaps
		};
	}

	static JsonArray FriendsJson(Account _a) { return new JsonArray(_a.Friends.Select(f => (JsonNode)f).ToArray()); }

	// ---------------------------------------------------------------- functions

	static string Handle(string _function)
	{
		Account a;
		JsonObject item;
		OwnedEquipment held;
		// Each case reads its own form fields and returns the answer text. A WebserviceError
		// thrown here becomes the {"error":...} answer.
		switch (_function)
		{
			// Answers "0" for no account, "2" for a wrong password (mail only, as a Facebook key
			// skips the password) and "1" for success. A posted facebookKey takes precedence over
			// mail.
			case "GetConnectionInfos":
				if (Get("facebookKey") != "")
					a = ByFacebook(Get("facebookKey"));
				else
					a = ByMail(Get("mail"));
				if (a == null)
					return Answer("r", "0");
				if (Get("facebookKey") == "" && a.Password != Get("password"))
					return Answer("r", "2");
				SeenOn(a, Get("deviceKey"));
				return Answer("r", "1");

			case "CreateAccount":
				if (Get("mail") == "")
					throw new WebserviceError("missing mail");
				a = ByMail(Get("mail"));
				// An existing mail is accepted only when the posted facebookKey matches that
				// account's key. The account is then left unchanged and the answer is "1".
				if (a != null && (Get("facebookKey") == "" || a.FacebookKey != Get("facebookKey")))
					throw new WebserviceError("mail already used");
				if (a == null && ByFacebook(Get("facebookKey")) != null)
					throw new WebserviceError("facebook key already used");
				if (a == null)
				{
					string pseudo = Get("pseudo") != "" ? Get("pseudo") : Get("mail").Split('@')[0];
					a = NewAccount(Get("mail"), pseudo, Get("password"));
					a.FacebookKey = Get("facebookKey");
					a.Paintballer = Get("paintballer") == "True";
				}
				SeenOn(a, Get("deviceKey"));
				return Answer("r", "1");

			case "DoesFacebookKeyExist":
				// The answer is a one-element array, unlike most answers, which are single
				// objects.
				return new JsonArray(new JsonObject { ["r"] = B(ByFacebook(Get("facebookKey")) != null) }).ToJsonString(JsonOut);

			case "LinkToFacebook":
				if (!deviceOwner.TryGetValue(Get("deviceKey"), out a))
					throw new WebserviceError("unknown account");
				// An empty key is refused, and so is a key held by another account. Linking again
				// a key the account already holds succeeds.
				if (Get("facebookKey") == "" || (ByFacebook(Get("facebookKey")) != null && ByFacebook(Get("facebookKey")) != a))
					throw new WebserviceError("facebook key already used");
				a.FacebookKey = Get("facebookKey");
				return Answer("r", "1");

			case "AddDeviceToAccount":
				a = ByFacebook(Get("facebookKey"));
				if (a == null)
					throw new WebserviceError("unknown account");
				SeenOn(a, Get("deviceKey"));
				return Answer("r", "1");

			case "GetDatas":
				if (Get("guest") == "True")
				{
					// The guest's key is the device key, or else the posted mail without its
					// "guest_" prefix. Device "abc" gives the account mail "guest_abc". With
					// neither, the key is "", and all such requests share the account "guest_".
					string key = Get("deviceKey") != "" ? Get("deviceKey") : Get("mail").StartsWith("guest_") ? Get("mail").Substring(6) : "";
					a = ByMail("guest_" + key);
					if (a == null)
					{
						// The count is read before NewAccount adds the account, so the pseudo
						// number equals the new Id.
						a = NewAccount("guest_" + key, "Guest" + (accounts.Count + 1), "");
						a.Guest = true;
					}
				}
				else if (Get("logWithFacebook") == "True")
					a = ByFacebook(Get("facebookKey"));
				else
				{
					a = ByMail(Get("mail"));
					// A wrong password is answered like an unknown mail.
					if (a != null && a.Password != Get("password"))
						a = null;
				}
				if (a == null)
					throw new WebserviceError("unknown account");
				SeenOn(a, Get("deviceKey"));
				if (Get("GCMRegistrationId") != "")
					a.RegistrationId = Get("GCMRegistrationId");
				Login(a);
				RefreshAir(a);
				// The deep copy lets this request set the maintenance flag and add the account
				// without touching cat.
				JsonObject datas = cat.DeepClone().AsObject();
				datas.Remove("server");
				datas.Remove("newAccount");
				datas["infosData"][0]["maintenance"] = B(maintenance);
				datas["account"] = new JsonArray(AccountJson(a));
				return datas.ToJsonString(JsonOut);

			case "GetDisconnectedDatas":
				// Needs no account and reads only the server entry, so the client can check
				// version and maintenance before logging in.
				return new JsonObject
				{
					["bundles"] = server["bundles"].DeepClone(),
					["gameVersion"] = S(server, "gameVersion"),
					["bundlesParentURL"] = S(server, "bundlesParentURL"),
					["maintenance"] = B(maintenance),
					["maintenanceMessage"] = S(server, "maintenanceMessage")
				}.ToJsonString(JsonOut);

			case "StartGame":
				return Answer("id", nextGameId++);

			case "CouldJoinGame":
				a = Find();
				// The checks run in this order: account, maintenance, exact version string, then
				// air unless the tank is unlimited. Air is only checked here, not spent.
				if (maintenance)
					throw new WebserviceError("maintenance");
				if (Get("version") != S(server, "gameVersion"))
					throw new WebserviceError("update");
				if (S(Tank(a), "unlimited") != "True" && a.Air < I(server, "airPerGame"))
					throw new WebserviceError("not enought air");
				return Answer("r", "1");

			case "JoinGame":
			case "LeaveQueueWhenGameFound":
				a = Find();
				// Tanks marked unlimited neither need nor spend air.
				if (S(Tank(a), "unlimited") != "True")
				{
					if (a.Air < I(server, "airPerGame"))
						throw new WebserviceError("not enought air");
					a.Air -= I(server, "airPerGame");
				}
				return Answer("remainingAir", a.Air);

			case "EndGame":
				a = Find();
				bool won = Get("winner") == "True";
				if (won)
					a.Victory++;
				else
					a.Defeat++;
				// The game type's rates on the player's own hits and decisive actions (the lists by pseudo), and its victory
				item = ById("gameType", GetInt("gameType"));
				int hits = Mine("hit", a), actions = Mine("decisivesActions", a);
				// With xfpdBase 10, xfpdHit 2, xfpdObjective 5 and xfpdVictory 20, a win with 3
				// hits and 1 action earns 10+6+5+20 = 41 xfpd. Gold and xp follow the same formula
				// with their own rates.
				int[] earned = new[] { "xfpd", "gold", "xp" }.Select(c => I(item, c + "Base") + hits * I(item, c + "Hit") + actions * I(item, c + "Objective") + (won ? I(item, c + "Victory") : 0)).ToArray();
				Earn(a, earned[0], earned[1], earned[2]);
				a.Hit += hits;
				a.Out += Mine("out", a);
				return Answer("r", "1");

			case "SetSoloProgression":
				a = Find();
				item = ById("soloLands", GetInt("idWorld"));
				// Levels are keyed by map id as a string. A map not listed for that world is
				// "unknown item".
				JsonNode level = item["Levels"][GetInt("idMap").ToString(Inv)];
				if (level == null)
					throw new WebserviceError("unknown item");
				SortedDictionary<int, int> land;
				if (!a.Solo.TryGetValue(GetInt("idWorld"), out land))
					a.Solo[GetInt("idWorld")] = land = new SortedDictionary<int, int>();
				int old;
				land.TryGetValue(GetInt("idMap"), out old);
				// Stars never go down. With 1 star saved and 3 posted, 2 new stars are paid at
				// starXFP and starXP each; posting fewer stars keeps the old count and pays
				// nothing.
				int stars = Math.Max(old, GetInt("stars"));
				land[GetInt("idMap")] = stars;
				Earn(a, (stars - old) * I(level, "starXFP"), 0, (stars - old) * I(level, "starXP"));
				// Add returns false for a world already rewarded, so the reward is given once. It
				// is checked only when the world total reaches starsToFinishWorld.
				if (land.Values.Sum() >= I(item, "starsToFinishWorld") && a.SoloRewards.Add(GetInt("idWorld")))
				{
					// Reward items already owned are skipped. New ones arrive at once and are not
					// equipped.
					foreach (JsonNode reward in item["rewardItems"].AsArray())
						if (!a.Equipment.ContainsKey(int.Parse(reward.GetValue<string>(), Inv)))
							Give(a, int.Parse(reward.GetValue<string>(), Inv), 0, false);
				}
				return Answer("idWorld", GetInt("idWorld"), "idMap", GetInt("idMap"), "stars", stars, "totalStarsCollected", land.Values.Sum(),
					"rewardObtained", B(a.SoloRewards.Contains(GetInt("idWorld"))), "xfpd", a.Xfpd, "xp", a.Xp);

			case "BuyTankUpgrade":
				a = Find();
				item = ById("tank", GetInt("tankId"));
				Pay(a, item);
				a.TankId = GetInt("tankId");
				// Refreshed after the change so the new tank's maxAir applies at once; the stamp
				// restarts if air is now full.
				RefreshAir(a);
				return Answer("idTank", a.TankId, "xfpd", a.Xfpd, "gold", a.Gold);

			case "BuyBalls":
				a = Find();
				item = ById("ball", GetInt("ballsId"));
				Pay(a, item);
				// Buying sets the current ball. Balls are not kept as owned items; an account
				// holds only the current ball id.
				a.BallId = GetInt("ballsId");
				return Answer("ballId", a.BallId, "xfpd", a.Xfpd, "gold", a.Gold);

			case "BuyQuickReloadBalls":
				a = Find();
				item = ById("ball", GetInt("ballsId"));
				// quickBuyCost may be fractional and is rounded, and it is always paid in xfpd.
				// The current ball does not change.
				Charge(a, (int)Math.Round(D(item, "quickBuyCost")), 0);
				return Answer("ballId", GetInt("ballsId"), "xfpd", a.Xfpd, "gold", a.Gold);

			case "BuyEquipment":
				a = Find();
				item = ById("equipment", GetInt("equipmentId"));
				if (a.Equipment.ContainsKey(GetInt("equipmentId")))
					throw new WebserviceError("already owned");
				Pay(a, item);
				// The item is delivered deliveryDelay seconds later and is not equipped.
				Give(a, GetInt("equipmentId"), I(item, "deliveryDelay"), false);
				return Answer("equipmentId", GetInt("equipmentId"), "xfpd", a.Xfpd, "gold", a.Gold, "deliveryDelay", I(item, "deliveryDelay"));

			case "BuyColor":
				a = Find();
				item = ById("equipment", GetInt("equipmentId"));
				// The colour must be one of this equipment's usableEquipmentColor entries, whose
				// own costs are paid. The catalogue is checked before ownership.
				JsonNode color = item["usableEquipmentColor"].AsArray().FirstOrDefault(c => I(c, "id") == GetInt("colorId"));
				if (color == null)
					throw new WebserviceError("unknown item");
				held = Held(a, GetInt("equipmentId"));
				if (held.Colors.ContainsKey(GetInt("colorId")))
					throw new WebserviceError("already owned");
				Pay(a, color);
				held.Colors[GetInt("colorId")] = false;
				return Answer("equipmentId", GetInt("equipmentId"), "colorId", GetInt("colorId"), "xfpd", a.Xfpd, "gold", a.Gold);

			case "BuyEquipmentUpgrade":
				a = Find();
				item = ById("equipment", GetInt("equipmentId"));
				JsonObject upgrade = ById("equipmentUpgrade", GetInt("equipmentUpgradeId"));
				// The upgrade must exist in the equipmentUpgrade list and also be listed for this
				// equipment.
				if (!ListHas(item, "usableUpgrades", GetInt("equipmentUpgradeId")))
					throw new WebserviceError("unknown item");
				held = Held(a, GetInt("equipmentId"));
				if (held.Upgrades.ContainsKey(GetInt("equipmentUpgradeId")))
					throw new WebserviceError("already owned");
				Pay(a, upgrade);
				// The bought upgrade is equipped, and any owned upgrade of the same type is
				// unequipped, leaving one per type.
				foreach (int other in held.Upgrades.Keys.ToList())
					if (S(ById("equipmentUpgrade", other), "type") == S(upgrade, "type"))
						held.Upgrades[other] = false;
				held.Upgrades[GetInt("equipmentUpgradeId")] = true;
				return Answer("equipmentId", GetInt("equipmentId"), "equipmentUpgradeId", GetInt("equipmentUpgradeId"), "xfpd", a.Xfpd, "gold", a.Gold);

			case "BuyMecanoUpgrade":
				a = Find();
				item = ById("equipment", GetInt("equipmentId"));
				JsonObject mecano = ById("mecanoUpgrade", GetInt("mecanoUpgradeId"));
				if (!ListHas(item, "usableMecanoUpgrades", GetInt("mecanoUpgradeId")))
					throw new WebserviceError("unknown item");
				held = Held(a, GetInt("equipmentId"));
				Pay(a, mecano);
				// Buying a mecano upgrade again restarts its duration from the current time
				// instead of adding to what remains.
				held.Mecano[GetInt("mecanoUpgradeId")] = DateTime.Now.AddSeconds(D(mecano, "duration"));
				return Answer("idEquipment", GetInt("equipmentId"), "idMecanoUpgrade", GetInt("mecanoUpgradeId"), "xfpd", a.Xfpd, "gold", a.Gold);

			case "BuyPackage":
				a = Find();
				item = ById("equipmentPack", GetInt("package"));
				// The full package price is charged even when some of its items are already owned.
				// Only the missing ones are given, all with the package's delay.
				Pay(a, item);
				foreach (JsonNode id in item["equipments"].AsArray())
					if (!a.Equipment.ContainsKey(int.Parse(id.GetValue<string>(), Inv)))
						Give(a, int.Parse(id.GetValue<string>(), Inv), D(item, "deliveryDelay"), false);
				return Answer("package", GetInt("package"), "xfpd", a.Xfpd, "gold", a.Gold, "deliveryDelay", Secs(D(item, "deliveryDelay")));

			case "BuyQuickDelivery":
				a = Find();
				held = Held(a, GetInt("equipmentId"));
				double minutes = (held.DeliveredAt - DateTime.Now).TotalMinutes;
				if (minutes <= 0)
					throw new WebserviceError("already delivered");
				// The gold cost is the minutes left divided by 5, rounded, and at least 1: 23
				// minutes costs round(4.6) = 5, and 4 minutes costs 1. Math.Round sends halves to
				// even, so 12.5 minutes costs 2.
				Charge(a, 0, minutes > 5 ? (int)Math.Round(minutes / 5) : 1);
				held.DeliveredAt = DateTime.Now;
				return Answer("equipmentId", GetInt("equipmentId"), "gold", a.Gold);

			case "BuyFillInAir":
				a = Find();
				// With air already full, nothing is charged and the current values are returned.
				if (a.Air < I(Tank(a), "maxAir"))
				{
					Charge(a, 0, I(server, "fillAirGoldCost"));
					a.Air = I(Tank(a), "maxAir");
					a.AirStamp = DateTime.Now;
				}
				return Answer("airActual", a.Air, "gold", a.Gold);

			case "EquipItem":
				a = Find();
				item = ById("equipment", GetInt("equipmentId"));
				held = Held(a, GetInt("equipmentId"));
				if (held.DeliveredAt > DateTime.Now)
					throw new WebserviceError("equipment not delivered");
				// oldId starts as the posted value and is replaced by the last item unequipped
				// below, if any.
				int oldId = GetInt("oldId");
				foreach (KeyValuePair<int, OwnedEquipment> other in a.Equipment)
				{
					string type = S(ById("equipment", other.Key), "type");
					// Another equipped item is unequipped when it has the same type or when both
					// are markers, so each slot keeps one item.
					if (other.Value.Equiped && other.Key != GetInt("equipmentId") && (type == S(item, "type") || (IsMarker(type) && IsMarker(S(item, "type")))))
					{
						other.Value.Equiped = false;
						oldId = other.Key;
					}
				}
				held.Equiped = true;
				// A colour the player does not own is ignored, and the current colours stay as
				// they are. An owned colour becomes the only equipped one.
				if (held.Colors.ContainsKey(GetInt("colorId")))
					foreach (int c in held.Colors.Keys.ToList())
						held.Colors[c] = c == GetInt("colorId");
				// There is always an equipped colour, because Give equips the base colour and the
				// switch above keeps exactly one equipped, so First finds one.
				return Answer("equipmentId", GetInt("equipmentId"), "colorId", held.Colors.First(c => c.Value).Key, "oldId", oldId);

			case "EquipBalls":
				a = Find();
				// Only checks that the ball exists in the catalogue.
				ById("ball", GetInt("ballId"));
				a.BallId = GetInt("ballId");
				return Answer("ballId", a.BallId);

			case "SavePurchase":
			case "ValidPurchase":
				Find();
				// Needs a known account; the answer echoes the posted key.
				return Answer("purchaseKey", Get("purchaseKey"), "state", "pending");

			case "DoAchievment":
				a = Find();
				item = ById("achievement", GetInt("idAchievment"));
				// The reward is paid only the first time; a repeat still answers with the id.
				if (!a.Achievements.ContainsKey(GetInt("idAchievment")))
				{
					a.Achievements[GetInt("idAchievment")] = DateTime.Now;
					Earn(a, I(item, "xfpdReward"), I(item, "goldReward"), I(item, "xpReward"));
				}
				// The answer is the achievement id as plain text, not JSON.
				return GetInt("idAchievment").ToString(Inv);

			case "SaveElo":
				a = Find();
				a.Elo = GetInt("elo");
				return Answer("r", "1");

			case "GetAwaitingTime":
				return S(server, "awaitingTime");

			case "SendAchat":
				// These store calls need no account and only echo the posted fields.
				return Answer("productName", Get("productName"), "productType", Get("productType"), "state", "pending");
			case "UpdateAchatState":
				return Answer("orderId", Get("orderId"), "productName", Get("productName"), "state", Get("state"));
			case "GetSku":
			case "GetPendingPurchase":
				return Answer("mail", Get("mail"), "state", "pending");

			case "UpdateLocalisationPlayer":
			case "SendEndLocalisationPlayer":
				Find();
				// Only checks that the account exists.
				return Answer("r", "1");

			case "SaveViewedPromo":
				a = Find();
				// The promo must exist in the catalogue, and each viewed promo is stored once.
				ById("promos", GetInt("idPromo"));
				if (!a.Promos.Contains(GetInt("idPromo")))
					a.Promos.Add(GetInt("idPromo"));
				return Answer("r", "1");

			case "GetActu":
				return cat["actus"].ToJsonString(JsonOut);

			case "SaveIosRegistrationId":
				a = Find();
				a.RegistrationId = Get("registrationId");
				return "1";

			case "SendUsedInstantRespawn":
				a = Find();
				// The posted totalCost is charged in xfpd.
				Charge(a, GetInt("totalCost"), 0);
				return Answer("xfpd", a.Xfpd);

			case "SendEndGameDeathmatch":
				a = Find();
				// The xfpd, xp, hit and out values come straight from the posted fields, not from
				// the game-type rates used by EndGame.
				Earn(a, GetInt("xfpd"), 0, GetInt("xp"));
				a.Hit += GetInt("hit");
				a.Out += GetInt("out");
				return Answer("xfpd", a.Xfpd, "xp", a.Xp);

			case "AddFriend":
				a = Find();
				// Matches the first non-guest account with that exact pseudo. Adding oneself
				// counts as an unknown player, and a friend already listed is not added twice.
				Account friend = accounts.FirstOrDefault(x => x.Pseudo == Get("friend") && !x.Guest);
				if (friend == null || friend == a)
					throw new WebserviceError("unknown player");
				if (!a.Friends.Contains(friend.Pseudo))
					a.Friends.Add(friend.Pseudo);
				return FriendsJson(a).ToJsonString(JsonOut);

			case "DeleteFriend":
				a = Find();
				// Removes the first entry equal to the posted pseudo. A pseudo that is not listed
				// is no error, and the list is returned either way.
				a.Friends.Remove(Get("friend"));
				return FriendsJson(a).ToJsonString(JsonOut);

			case "ChangeLevelReward":
				a = Find();
				// The level never goes down, and the rank is recomputed from it.
				a.Level = Math.Max(a.Level, GetInt("level"));
				a.RankId = RankForLevel(a.Level);
				// An equipment id missing from the catalogue is ignored here instead of failing,
				// and owned equipment is not given again.
				bool known = cat["equipment"].AsArray().Any(e => I(e, "id") == GetInt("idEquipment"));
				if (known && !a.Equipment.ContainsKey(GetInt("idEquipment")))
					Give(a, GetInt("idEquipment"), 0, false);
				return Answer("idEquipment", GetInt("idEquipment"), "level", a.Level);

			default:
				// Any other function name, including none at all, is answered with this error.
				throw new WebserviceError("unknown function");
		}
	}
}
