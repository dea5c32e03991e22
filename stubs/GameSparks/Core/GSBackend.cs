// Stand-in for the GameSparks server: an in-process backend holding players, sessions, script data, leaderboards and the game's configuration from backend.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace GameSparks.Core
{
	public static class GSBackend
	{
		public const string FacebookAccessToken = "stand-in-facebook-token";

		private sealed class Player
		{
			public string id, userName, displayName, password, email, language, facebookId;
			public readonly List<string> deviceIds = new List<string>();
			public Dictionary<string, object> savedData;
		}

		private sealed class Entry
		{
			public readonly Dictionary<string, object> fields = new Dictionary<string, object>();
			public DateTime when;
			public long order;
		}

		private static readonly List<Player> players = new List<Player>();
		private static readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
		private static readonly Dictionary<string, Dictionary<string, Entry>> leaderboards = new Dictionary<string, Dictionary<string, Entry>>();
		private static readonly Dictionary<string, string> resetTokens = new Dictionary<string, string>();
		private static readonly Dictionary<string, string> lastResetTokenByEmail = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private static GSData config;
		private static long counter;
		private static long sequence;

		// Where backend.json is read from; null means GameSparks/backend.json beside the build output.
		public static string DataFilePath { get; set; }

		// Every LogEvent request the backend accepted, in order, as the game sent it.
		public static readonly List<GSData> HandledEvents = new List<GSData>();

		public static void Reset()
		{
			HandledEvents.Clear();
			players.Clear();
			sessions.Clear();
			leaderboards.Clear();
			resetTokens.Clear();
			lastResetTokenByEmail.Clear();
			counter = 0;
			sequence = 0;
			config = null;
			LoadConfig();
			GS.Instance.ResetClient();
		}

		// The token the recovery email would carry, for the last recovery asked for this email; null if none.
		public static string GetPasswordResetToken(string email)
		{
			return email != null && lastResetTokenByEmail.TryGetValue(email, out var token) && resetTokens.ContainsKey(token) ? token : null;
		}

		// What the "Save" event stored for the player with this user name, device id or user id; null if nothing.
		public static GSData GetSavedData(string player)
		{
			var p = players.FirstOrDefault(x => x.id == player || Same(x.userName, player) || x.deviceIds.Contains(player));
			return p?.savedData == null ? null : new GSData(GSJson.Copy(p.savedData));
		}

		private static void LoadConfig()
		{
			if (config != null) return;
			string path = DataFilePath;
			if (path == null)
			{
				path = Path.Combine(AppContext.BaseDirectory, "GameSparks", "backend.json");
				if (!File.Exists(path))
				{
					path = Path.Combine(Path.GetDirectoryName(typeof(GSBackend).Assembly.Location) ?? "", "GameSparks", "backend.json");
				}
			}

			if (File.Exists(path))
			{
				config = new GSData(GSJson.ReadObject(File.ReadAllText(path)));
			}
			else
			{
				Debug.LogError("GameSparks backend stand-in: no configuration at " + path);
				config = new GSData();
			}
		}

		private static GSData Section(string name) => config.GetGSData(name) ?? new GSData();

		private static bool Same(string a, string b) => a != null && b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

		private static string NewId() => (++counter).ToString("x24");

		private static string NewToken() => Guid.NewGuid().ToString("N");

		internal static Dictionary<string, object> Timeout(string json)
		{
			var req = GSJson.ReadObject(json);
			var resp = NewResponse(req);
			Error(resp, "error", "timeout");
			return resp;
		}

		private static Dictionary<string, object> NewResponse(Dictionary<string, object> req)
		{
			string type = (req.TryGetValue("@class", out var c) ? c as string : "")?.TrimStart('.') ?? "";
			string responseType = type == "DeviceAuthenticationRequest" || type == "FacebookConnectRequest" || type == "AuthenticationRequest"
				? "AuthenticationResponse"
				: type.EndsWith("Request", StringComparison.Ordinal) ? type.Substring(0, type.Length - 7) + "Response" : type;
			return new Dictionary<string, object> { ["@class"] = "." + responseType, ["requestId"] = req.TryGetValue("requestId", out var id) ? id : null };
		}

		private static void Error(Dictionary<string, object> resp, string key, object value)
		{
			if (!(resp.TryGetValue("error", out var e) && e is Dictionary<string, object> errors))
			{
				errors = new Dictionary<string, object>();
				resp["error"] = errors;
			}

			errors[key] = value;
		}

		private static bool HasError(Dictionary<string, object> resp) => resp.ContainsKey("error");

		internal static Dictionary<string, object> Handle(string json, string authToken)
		{
			LoadConfig();
			var req = new GSData(GSJson.ReadObject(json));
			var resp = NewResponse((Dictionary<string, object>)req.BaseData);
			string type = req.GetString("@class")?.TrimStart('.');
			Player current = authToken != null && sessions.TryGetValue(authToken, out var uid) ? players.FirstOrDefault(p => p.id == uid) : null;

			switch (type)
			{
				case "AuthenticationRequest": Authenticate(req, resp); return resp;
				case "RegistrationRequest": Register(req, resp); return resp;
				case "DeviceAuthenticationRequest": DeviceAuthenticate(req, resp); return resp;
				case "FacebookConnectRequest": FacebookConnect(req, resp, current); return resp;
			}

			if (current == null)
			{
				Error(resp, "authentication", "NOTAUTHORIZED");
				return resp;
			}

			switch (type)
			{
				case "LogEventRequest": LogEvent(req, resp, current); break;
				case "LogChallengeEventRequest": Error(resp, "challengeInstanceId", "INVALID"); break;
				case "ChangeUserDetailsRequest": ChangeUserDetails(req, resp, current); break;
				case "LeaderboardDataRequest": LeaderboardData(req, resp); break;
				case "GetLeaderboardEntriesRequest": GetLeaderboardEntries(req, resp, current); break;
				case "GetPropertyRequest": GetProperty(req, resp); break;
				case "GetPropertySetRequest": GetPropertySet(req, resp); break;
				case "ListVirtualGoodsRequest": ListVirtualGoods(req, resp); break;
				default: Error(resp, "@class", "UNSUPPORTED"); break;
			}

			return resp;
		}

		private static void SignIn(Dictionary<string, object> resp, Player p, bool newPlayer)
		{
			string token = NewToken();
			sessions[token] = p.id;
			resp["authToken"] = token;
			resp["userId"] = p.id;
			resp["displayName"] = p.displayName;
			resp["newPlayer"] = newPlayer;
		}

		private static Player Create(string displayName)
		{
			var p = new Player { id = NewId(), displayName = displayName };
			players.Add(p);
			return p;
		}

		private static void Authenticate(GSData req, Dictionary<string, object> resp)
		{
			var script = req.GetGSData("scriptData");
			string action = script?.GetString("action");
			if (action == "passwordRecoveryRequest")
			{
				var p = players.FirstOrDefault(x => Same(x.email, script.GetString("email")));
				if (p == null)
				{
					Error(resp, "EMAIL", "UNRECOGNISED");
					return;
				}

				string token = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
				resetTokens[token] = p.id;
				lastResetTokenByEmail[p.email] = token;
				resp["scriptData"] = new Dictionary<string, object> { ["action"] = "complete" };
				return;
			}

			if (action == "resetPassword")
			{
				string token = script.GetString("token");
				string password = script.GetString("password");
				if (token == null || !resetTokens.TryGetValue(token, out var id))
				{
					Error(resp, "TOKEN", "INVALID");
					return;
				}

				if (string.IsNullOrEmpty(password))
				{
					Error(resp, "PASSWORD", "REQUIRED");
					return;
				}

				players.First(x => x.id == id).password = password;
				resetTokens.Remove(token);
				resp["scriptData"] = new Dictionary<string, object> { ["action"] = "complete" };
				return;
			}

			string userName = req.GetString("userName");
			string pw = req.GetString("password");
			var player = players.FirstOrDefault(x => Same(x.userName, userName));
			if (player == null || string.IsNullOrEmpty(pw) || player.password != pw)
			{
				Error(resp, "DETAILS", "UNRECOGNISED");
				return;
			}

			SignIn(resp, player, false);
		}

		private static void Register(GSData req, Dictionary<string, object> resp)
		{
			string userName = req.GetString("userName");
			string password = req.GetString("password");
			if (string.IsNullOrEmpty(userName)) Error(resp, "USERNAME", "REQUIRED");
			else if (players.Any(x => Same(x.userName, userName))) Error(resp, "USERNAME", "TAKEN");
			if (string.IsNullOrEmpty(password)) Error(resp, "PASSWORD", "REQUIRED");
			if (HasError(resp)) return;

			string displayName = req.GetString("displayName");
			var p = Create(string.IsNullOrEmpty(displayName) ? userName : displayName);
			p.userName = userName;
			p.password = password;
			SignIn(resp, p, true);

			// The player is registered either way; a taken email is reported as an error beside the new session.
			string email = req.GetGSData("scriptData")?.GetString("email");
			if (!string.IsNullOrEmpty(email))
			{
				if (players.Any(x => x != p && Same(x.email, email))) Error(resp, "EMAIL", "TAKEN");
				else p.email = email;
			}
		}

		private static void DeviceAuthenticate(GSData req, Dictionary<string, object> resp)
		{
			string deviceId = req.GetString("deviceId");
			if (string.IsNullOrEmpty(deviceId))
			{
				Error(resp, "deviceId", "REQUIRED");
				return;
			}

			var p = players.FirstOrDefault(x => x.deviceIds.Contains(deviceId));
			bool isNew = p == null;
			if (isNew)
			{
				string displayName = req.GetString("displayName");
				p = Create(string.IsNullOrEmpty(displayName) ? "Guest" : displayName);
				p.deviceIds.Add(deviceId);
			}

			SignIn(resp, p, isNew);
		}

		private static void FacebookConnect(GSData req, Dictionary<string, object> resp, Player current)
		{
			var facebook = Section("facebook");
			string expected = facebook.GetString("accessToken") ?? FacebookAccessToken;
			if (req.GetString("accessToken") != expected)
			{
				Error(resp, "accessToken", "NOTAUTHENTICATED");
				return;
			}

			string facebookId = facebook.GetString("userId") ?? "stand-in-facebook-user";
			var p = players.FirstOrDefault(x => x.facebookId == facebookId);
			bool isNew = false;
			if (p == null && current != null && current.facebookId == null && req.GetBoolean("doNotLinkToCurrentPlayer") != true)
			{
				p = current;
				p.facebookId = facebookId;
			}

			if (p == null)
			{
				p = Create(facebook.GetString("name") ?? "Facebook Player");
				p.facebookId = facebookId;
				isNew = true;
			}

			SignIn(resp, p, isNew);
		}

		private static void ChangeUserDetails(GSData req, Dictionary<string, object> resp, Player p)
		{
			string oldPassword = req.GetString("oldPassword");
			string newPassword = req.GetString("newPassword");
			string userName = req.GetString("userName");
			string email = req.GetGSData("scriptData")?.GetString("email");

			if ((!string.IsNullOrEmpty(oldPassword) || !string.IsNullOrEmpty(newPassword)) && (p.password ?? "") != (oldPassword ?? ""))
				Error(resp, "DETAILS", "UNRECOGNISED");
			if (!string.IsNullOrEmpty(userName) && players.Any(x => x != p && Same(x.userName, userName)))
				Error(resp, "USERNAME", "TAKEN");
			if (!string.IsNullOrEmpty(email) && players.Any(x => x != p && Same(x.email, email)))
				Error(resp, "EMAIL", "TAKEN");
			if (HasError(resp)) return;

			string displayName = req.GetString("displayName");
			string language = req.GetString("language");
			if (!string.IsNullOrEmpty(displayName)) p.displayName = displayName;
			if (!string.IsNullOrEmpty(userName)) p.userName = userName;
			if (!string.IsNullOrEmpty(newPassword)) p.password = newPassword;
			if (!string.IsNullOrEmpty(email)) p.email = email;
			if (!string.IsNullOrEmpty(language)) p.language = language;
		}

		private static void LogEvent(GSData req, Dictionary<string, object> resp, Player p)
		{
			string eventKey = req.GetString("eventKey");
			var evt = eventKey == null ? null : Section("events").GetGSData(eventKey);
			if (evt == null)
			{
				Error(resp, "eventKey", "INVALID");
				return;
			}
			HandledEvents.Add(new GSData(GSJson.Copy(req.BaseData)));

			string save = evt.GetString("saveAttribute");
			if (save != null)
			{
				var value = req.GetGSData(save);
				if (value == null)
				{
					Error(resp, save, "REQUIRED");
					return;
				}

				p.savedData = GSJson.Copy(value.BaseData);
			}

			string load = evt.GetString("loadInto");
			if (load != null)
			{
				if (p.savedData == null)
				{
					Error(resp, load, "NOT_FOUND");
					return;
				}

				resp["scriptData"] = new Dictionary<string, object> { [load] = GSJson.Copy(p.savedData) };
			}

			string board = evt.GetString("leaderboard");
			var fields = evt.GetGSData("fields");
			if (board != null && fields != null) Post(board, fields, req, p);
		}

		private static void Post(string board, GSData fields, GSData req, Player p)
		{
			var definition = Section("leaderboards").GetGSData(board);
			if (definition == null) return;
			if (!leaderboards.TryGetValue(board, out var entries)) leaderboards[board] = entries = new Dictionary<string, Entry>();
			if (!entries.TryGetValue(p.id, out var entry))
			{
				entry = new Entry { order = ++sequence };
				foreach (var kv in definition.GetGSData("fields")?.BaseData ?? new Dictionary<string, object>()) entry.fields[kv.Key] = kv.Value;
				entries[p.id] = entry;
			}

			string sortBy = definition.GetString("sortBy");
			foreach (var kv in fields.BaseData)
			{
				var incoming = req.GetNumber(kv.Key);
				if (!incoming.HasValue) continue;
				entry.fields.TryGetValue(kv.Key, out var oldRaw);
				double old = GSJson.ToDouble(oldRaw) ?? 0;
				double v = incoming.Value;
				double result;
				switch ((kv.Value as string ?? "LAST").ToUpperInvariant())
				{
					case "MAX": result = oldRaw == null ? v : Math.Max(old, v); break;
					case "MIN": result = oldRaw == null ? v : Math.Min(old, v); break;
					case "SUM": result = old + v; break;
					default: result = v; break;
				}

				object stored = result == Math.Floor(result) && Math.Abs(result) < 9e15 ? (object)(long)result : result;
				if (kv.Key == sortBy && !Equals(stored, oldRaw)) entry.order = ++sequence;
				entry.fields[kv.Key] = stored;
			}

			entry.when = DateTime.UtcNow;
		}

		private static List<KeyValuePair<string, Entry>> Ranked(string board)
		{
			var definition = Section("leaderboards").GetGSData(board);
			string sortBy = definition?.GetString("sortBy");
			bool ascending = Same(definition?.GetString("order"), "ASC");
			if (!leaderboards.TryGetValue(board, out var entries)) return new List<KeyValuePair<string, Entry>>();
			Func<KeyValuePair<string, Entry>, double> key = kv => sortBy != null && kv.Value.fields.TryGetValue(sortBy, out var v) ? GSJson.ToDouble(v) ?? 0 : 0;
			var sorted = ascending ? entries.OrderBy(key) : entries.OrderByDescending(key);
			return sorted.ThenBy(kv => kv.Value.order).ToList();
		}

		private static Dictionary<string, object> EntryJson(string board, string playerId, Entry e, int rank)
		{
			var p = players.First(x => x.id == playerId);
			var d = new Dictionary<string, object>
			{
				["userId"] = p.id,
				["userName"] = p.displayName,
				["rank"] = (long)rank,
				["when"] = e.when.ToString("yyyy-MM-dd'T'HH:mm'Z'", CultureInfo.InvariantCulture),
				["city"] = null,
				["country"] = null,
				["externalIds"] = new Dictionary<string, object>(),
				["leaderboardShortCode"] = board
			};
			foreach (var kv in e.fields) d[kv.Key] = kv.Value;
			return d;
		}

		private static void LeaderboardData(GSData req, Dictionary<string, object> resp)
		{
			string board = req.GetString("leaderboardShortCode");
			if (board == null || Section("leaderboards").GetGSData(board) == null)
			{
				Error(resp, "leaderboardShortCode", "INVALID");
				return;
			}

			var ranked = Ranked(board);
			int offset = (int)Math.Max(0, req.GetLong("offset") ?? 0);
			int count = (int)Math.Max(0, req.GetLong("entryCount") ?? ranked.Count);
			resp["leaderboardShortCode"] = board;
			resp["data"] = ranked.Select((kv, i) => (object)EntryJson(board, kv.Key, kv.Value, i + 1)).Skip(offset).Take(count).ToList();
		}

		private static void GetLeaderboardEntries(GSData req, Dictionary<string, object> resp, Player current)
		{
			string playerId = req.GetString("player");
			var p = string.IsNullOrEmpty(playerId) ? current : players.FirstOrDefault(x => x.id == playerId);
			if (p == null)
			{
				Error(resp, "player", "INVALID");
				return;
			}

			foreach (var board in req.GetStringList("leaderboards") ?? new List<string>())
			{
				if (board == null || resp.ContainsKey(board)) continue;
				var ranked = Ranked(board);
				int index = ranked.FindIndex(kv => kv.Key == p.id);
				if (index >= 0) resp[board] = EntryJson(board, p.id, ranked[index].Value, index + 1);
			}
		}

		private static void GetProperty(GSData req, Dictionary<string, object> resp)
		{
			string code = req.GetString("propertyShortCode");
			var properties = Section("properties");
			if (code == null || !properties.ContainsKey(code))
			{
				Error(resp, "propertyShortCode", "INVALID");
				return;
			}

			resp["property"] = GSJson.Copy(properties.GetGSData(code)?.BaseData);
		}

		private static void GetPropertySet(GSData req, Dictionary<string, object> resp)
		{
			string code = req.GetString("propertySetShortCode");
			var set = code == null ? null : Section("propertySets").GetGSData(code);
			if (set == null)
			{
				Error(resp, "propertySetShortCode", "INVALID");
				return;
			}

			resp["propertySet"] = GSJson.Copy(set.BaseData);
		}

		private static void ListVirtualGoods(GSData req, Dictionary<string, object> resp)
		{
			bool includeDisabled = req.GetBoolean("includeDisabled") == true;
			var tags = req.GetStringList("tags");
			var goods = config.GetGSDataList("virtualGoods") ?? new List<GSData>();
			resp["virtualGoods"] = goods
				.Where(g => g != null && (includeDisabled || g.GetBoolean("disabled") != true))
				.Where(g => tags == null || tags.Count == 0 || (g.GetString("tags") ?? "").Split(',').Select(t => t.Trim()).Intersect(tags).Any())
				.Select(g => (object)GSJson.Copy(g.BaseData))
				.ToList();
		}
	}
}
