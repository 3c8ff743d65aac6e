// Stand-in for the game server: the extension commands the client sends (Fox.cs), each answered
// under its own name with the keys the client reads; prefs, chat, photos, online status and the
// championship tables.
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace FoxServer
{
	public partial class Server
	{
		private class ChampEntry
		{
			public string Login, Name, PushID;
			public int Score, Wins, Loses, Goals, GoalsLost;
		}

		private const int ChatHistory = 100;
		private readonly Dictionary<string, List<ISFSObject>> chats = new Dictionary<string, List<ISFSObject>>();
		private readonly Dictionary<string, Dictionary<string, ChampEntry>> champs = new Dictionary<string, Dictionary<string, ChampEntry>>();

		private void Extension(Session s, string cmd, ISFSObject p, int roomId)
		{
			Account acc = s.Account;
			SFSObject a = new SFSObject();
			switch (cmd)
			{
				case "Ping":
					a.PutFloat("Time", p.GetFloat("Time"));
					break;
				case "GetMyInfo":
					a.PutUtfString("Login", acc.Login);
					a.PutUtfString("Name", acc.Name);
					break;
				case "FindGame":
					FindGame(s, p.GetInt("layer"));
					return;
				case "UpdateRoomData":
					UpdateRoomData(s, p, roomId);
					return;
				case "CreateInviteRoom":
					CreateInviteRoom(s, p.GetUtfString("Opponent"));
					return;
				case "SetPrefs":
					SetPref(acc, p);
					a.PutInt("id", p.GetInt("id"));
					break;
				case "GetPrefs":
					foreach (KeyValuePair<string, ISFSObject> pref in acc.Prefs) a.PutSFSObject(pref.Key, pref.Value);
					break;
				case "Chat":
					Chat(s, p);
					return;
				case "GetLastMessagesChat":
					string id = p.GetUtfString("ID") ?? "Global";
					SFSArray messages = new SFSArray();
					List<ISFSObject> history;
					if (chats.TryGetValue(id, out history))
					{
						foreach (ISFSObject message in history) messages.AddSFSObject(message);
					}
					a.PutUtfString("ID", id);
					a.PutSFSArray("Messages", messages);
					break;
				case "GetPhoto":
					// The client reads Photo without a check, so a login with no photo gets no answer.
					Account owner;
					string login = p.GetUtfString("Login") ?? string.Empty;
					if (!accounts.TryGetValue(login, out owner) || owner.Photo == null || owner.Photo.Length == 0) return;
					a.PutUtfString("Login", login);
					a.PutByteArray("Photo", new ByteArray(owner.Photo));
					break;
				case "SetPhoto":
					ByteArray photo = p.GetByteArray("Photo");
					acc.Photo = photo != null && photo.Length > 0 ? photo.Bytes : null;
					a.PutUtfString("Login", acc.Login);
					break;
				case "SetNewName":
					string name = (p.GetUtfString("Name") ?? string.Empty).Trim();
					if (name != string.Empty) acc.Name = name;
					a.PutUtfString("Name", acc.Name);
					break;
				case "GetUsersCountOnlineLayer":
					a.PutInt("Layer", p.GetInt("Layer"));
					a.PutInt("Count", CountOnLayer(p.GetInt("Layer")));
					break;
				case "GetUserOnline":
					a = OnlineStatus(p.GetUtfString("Login"));
					break;
				case "GetUsersOnline":
					SFSArray logins = new SFSArray();
					foreach (string l in p.GetUtfStringArray("Logins") ?? new string[0]) logins.AddSFSObject(OnlineStatus(l));
					a.PutSFSArray("Logins", logins);
					break;
				case "ChampNewUser":
					string champId = p.GetUtfString("ChampID") ?? string.Empty;
					bool isStart = champId != string.Empty && !Champ(champId).ContainsKey(acc.Login);
					if (champId != string.Empty)
					{
						ChampEntry entry = Entry(acc, champId);
						string champName = (p.GetUtfString("Name") ?? string.Empty).Trim();
						entry.Name = champName != string.Empty ? champName : acc.Name;
						entry.PushID = p.GetUtfString("PushID");
						acc.ChampID = champId;
					}
					a.PutUtfString("ChampID", champId);
					a.PutBool("IsStart", isStart);
					break;
				case "ChampAddScore":
					// Each report holds one match (the game clears its counts when a match starts), so they add
					// up; the championship is remembered for ChampGetScore, which names none.
					acc.ChampID = p.GetUtfString("ChampID") ?? acc.ChampID ?? string.Empty;
					ChampEntry e = Entry(acc, acc.ChampID);
					e.Score += p.GetInt("Score");
					e.Wins += p.GetInt("Wins");
					e.Loses += p.GetInt("Loses");
					e.Goals += p.GetInt("Goals");
					e.GoalsLost += p.GetInt("GoalsLost");
					a = ChampRecord(acc.ChampID, acc.Login);
					break;
				case "ChampGetScore":
				case "ChampEndResult":
					a = ChampRecord(acc.ChampID ?? string.Empty, acc.Login);
					break;
				case "ChampGetTable":
					string table = p.GetUtfString("ChampID") ?? acc.ChampID ?? string.Empty;
					SFSArray users = new SFSArray();
					foreach (ChampEntry row in Ranked(table)) users.AddSFSObject(ChampRecord(table, row.Login));
					a.PutUtfString("ChampID", table);
					a.PutSFSArray("Users", users);
					break;
				default:
					System.Console.Error.WriteLine("FoxServer: unknown command " + cmd);
					return;
			}
			Reply(s, cmd, a);
		}

		/// <summary>A pref record {type, id, key, value} is kept by key as {type, value}.</summary>
		private static void SetPref(Account acc, ISFSObject p)
		{
			string key = p.GetUtfString("key");
			string type = p.GetUtfString("type");
			if (key == null) return;
			SFSObject pref = new SFSObject();
			pref.PutUtfString("type", type);
			if (type == "int") pref.PutInt("value", p.GetInt("value"));
			else if (type == "float") pref.PutFloat("value", p.GetFloat("value"));
			else if (type == "string") pref.PutUtfString("value", p.GetUtfString("value"));
			else return;
			acc.Prefs[key] = pref;
		}

		/// <summary>The message goes to every logged-in user, the sender too, under the sender's own login and name.</summary>
		private void Chat(Session s, ISFSObject p)
		{
			SFSObject m = new SFSObject();
			m.PutUtfString("id", p.GetUtfString("id") ?? "Global");
			m.PutUtfString("text", p.GetUtfString("text") ?? string.Empty);
			m.PutUtfString("lang", p.GetUtfString("lang") ?? string.Empty);
			m.PutUtfString("login", s.Account.Login);
			m.PutUtfString("name", s.Account.Name);
			foreach (string key in new[] { "level", "games", "wins", "goals" }) m.PutInt(key, p.GetInt(key));
			List<ISFSObject> history;
			if (!chats.TryGetValue(m.GetUtfString("id"), out history)) chats[m.GetUtfString("id")] = history = new List<ISFSObject>();
			history.Add(m);
			if (history.Count > ChatHistory) history.RemoveAt(0);
			foreach (Session u in online.Values) Reply(u, "Chat", m);
		}

		private SFSObject OnlineStatus(string login)
		{
			Session u = FindOnline(login);
			SFSObject o = new SFSObject();
			o.PutUtfString("Login", login ?? string.Empty);
			o.PutBool("Online", u != null);
			o.PutInt("Id", u != null ? u.Id : -1);
			return o;
		}

		private Dictionary<string, ChampEntry> Champ(string id)
		{
			Dictionary<string, ChampEntry> champ;
			if (!champs.TryGetValue(id, out champ)) champs[id] = champ = new Dictionary<string, ChampEntry>();
			return champ;
		}

		private ChampEntry Entry(Account acc, string champId)
		{
			Dictionary<string, ChampEntry> champ = Champ(champId);
			ChampEntry e;
			if (!champ.TryGetValue(acc.Login, out e)) champ[acc.Login] = e = new ChampEntry { Login = acc.Login, Name = acc.Name };
			return e;
		}

		/// <summary>Best score first, then more wins, then goal difference.</summary>
		private List<ChampEntry> Ranked(string champId)
		{
			List<ChampEntry> rows = new List<ChampEntry>(Champ(champId).Values);
			rows.Sort((x, y) => x.Score != y.Score ? y.Score - x.Score : x.Wins != y.Wins ? y.Wins - x.Wins : (y.Goals - y.GoalsLost) - (x.Goals - x.GoalsLost));
			return rows;
		}

		/// <summary>One user's row: Login, Name, Score, Wins, Loses, Goals, GoalsLost, Position (1 = best, 0 = not in it), Count.</summary>
		private SFSObject ChampRecord(string champId, string login)
		{
			List<ChampEntry> rows = Ranked(champId);
			int index = rows.FindIndex(r => r.Login == login);
			ChampEntry e = index >= 0 ? rows[index] : new ChampEntry { Login = login, Name = string.Empty };
			SFSObject o = new SFSObject();
			o.PutUtfString("ChampID", champId);
			o.PutUtfString("Login", e.Login);
			o.PutUtfString("Name", e.Name);
			o.PutInt("Score", e.Score);
			o.PutInt("Wins", e.Wins);
			o.PutInt("Loses", e.Loses);
			o.PutInt("Goals", e.Goals);
			o.PutInt("GoalsLost", e.GoalsLost);
			o.PutInt("Position", index + 1);
			o.PutInt("Count", rows.Count);
			return o;
		}
	}
}
