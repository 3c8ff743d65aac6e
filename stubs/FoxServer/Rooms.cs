// Stand-in for the game server: match rooms (FindGame pairing per layer, joins and leaves) and
// invitations between two online users (with their answer time) that end in an invite room.
using System.Collections.Generic;
using System.Threading;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Protocol;

namespace FoxServer
{
	public partial class Server
	{
		private class GameRoom : Room
		{
			public int Id { get; set; }
			public string Name { get; set; }
			public int Layer;
			/// <summary>Waiting for a second player of its layer.</summary>
			public bool Open;
			/// <summary>ActiveRoom has been sent.</summary>
			public bool Active;
			/// <summary>Logins allowed to join: the creator, then the one paired with it.</summary>
			public HashSet<string> Expected = new HashSet<string>();
			public List<Session> Users = new List<Session>();
		}

		private class Invite
		{
			public int Id;
			public Session From, To;
			public string FromLogin, ToLogin;
			public bool Accepted;
			public Timer Timer;
		}

		private readonly List<GameRoom> rooms = new List<GameRoom>();
		private readonly Dictionary<int, Invite> invites = new Dictionary<int, Invite>();
		private int nextRoomId, nextInviteId;

		private GameRoom NewRoom(string prefix, int layer, bool open, params string[] logins)
		{
			GameRoom room = new GameRoom { Id = ++nextRoomId, Layer = layer, Open = open };
			room.Name = prefix + room.Id;
			room.Expected.UnionWith(logins);
			rooms.Add(room);
			return room;
		}

		/// <summary>
		/// Pairs with a user waiting on the same layer (State "Found": the room is theirs), else opens a
		/// room and waits in it (State "Create"). The client joins the named room itself.
		/// </summary>
		private void FindGame(Session s, int layer)
		{
			Leave(s, true);
			DropWaiting(s);
			GameRoom room = rooms.Find(r => r.Open && r.Layer == layer && !r.Expected.Contains(s.Login));
			string state = "Found";
			if (room != null)
			{
				room.Open = false;
				room.Expected.Add(s.Login);
			}
			else
			{
				room = NewRoom("Game_", layer, true, s.Login);
				state = "Create";
			}
			SFSObject data = new SFSObject();
			data.PutUtfString("RoomName", room.Name);
			data.PutUtfString("State", state);
			data.PutInt("Layer", layer);
			Reply(s, "CreatedRoom", data);
		}

		/// <summary>Takes the user out of rooms it was promised but has not joined; a room left with its creator alone waits again.</summary>
		private void DropWaiting(Session s)
		{
			foreach (GameRoom room in rooms.ToArray())
			{
				if (!room.Expected.Contains(s.Login) || room.Users.Contains(s)) continue;
				room.Expected.Remove(s.Login);
				if (room.Expected.Count == 0 && room.Users.Count == 0) rooms.Remove(room);
				else if (!room.Active && room.Layer >= 0 && room.Users.Count == 1) room.Open = true;
			}
		}

		/// <summary>ROOM_JOIN to the joiner (after leaving its old room); ActiveRoom to both once both are in.</summary>
		private void Join(Session s, string name)
		{
			GameRoom room = rooms.Find(r => r.Name == name);
			if (room != null && room.Users.Contains(s)) return;
			string error = room == null ? "No room " + name : room.Users.Count >= 2 || !room.Expected.Contains(s.Login) ? "Room " + name + " is not open to " + s.Login : null;
			if (error != null)
			{
				ISFSObject m = Message("joinError");
				m.PutUtfString("e", error);
				Send(s, m);
				return;
			}
			Leave(s, true);
			room.Users.Add(s);
			s.Room = room;
			ISFSObject joined = Message("join");
			joined.PutSFSObject("r", Wire.RoomToObject(room));
			Send(s, joined);
			if (room.Users.Count == 2 && !room.Active)
			{
				room.Active = true;
				room.Open = false;
				foreach (Session u in room.Users)
				{
					SFSObject data = new SFSObject();
					data.PutUtfString("RoomName", room.Name);
					Reply(u, "ActiveRoom", data);
				}
			}
		}

		/// <summary>USER_EXIT_ROOM to the users left in the room, and to the leaver when asked; an empty room goes.</summary>
		private void Leave(Session s, bool tellLeaver)
		{
			GameRoom room = s.Room;
			if (room == null) return;
			room.Users.Remove(s);
			room.Expected.Remove(s.Login);
			s.Room = null;
			ISFSObject m = Message("exit");
			m.PutSFSObject("u", Wire.UserToObject(s.User));
			m.PutSFSObject("r", Wire.RoomToObject(room));
			foreach (Session u in room.Users) Send(u, m);
			if (tellLeaver) Send(s, m);
			if (room.Users.Count == 0) rooms.Remove(room);
		}

		/// <summary>Relays dataBytes/dataText to the other user of the sender's room.</summary>
		private void UpdateRoomData(Session s, ISFSObject data, int roomId)
		{
			GameRoom room = s.Room;
			if (room == null || (roomId >= 0 && roomId != room.Id)) return;
			foreach (Session u in room.Users)
			{
				if (u != s) Reply(u, "UpdateRoomData", data);
			}
		}

		/// <summary>Users of the layer's rooms, searching or playing.</summary>
		private int CountOnLayer(int layer)
		{
			HashSet<string> logins = new HashSet<string>();
			foreach (GameRoom room in rooms)
			{
				if (room.Layer == layer) logins.UnionWith(room.Expected);
			}
			return logins.Count;
		}

		/// <summary>INVITATION to each invited online user; no answer in time sends EXPIRED to the inviter.</summary>
		private void InviteUsers(Session s, int[] ids, int seconds, ISFSObject data)
		{
			foreach (int id in ids)
			{
				Session to = sessions.Find(u => u.Id == id && u.Account != null && u != s);
				if (to == null)
				{
					InvitationError(s, "User " + id + " is not online");
					continue;
				}
				Invite inv = new Invite { Id = ++nextInviteId, From = s, To = to, FromLogin = s.Login, ToLogin = to.Login };
				invites[inv.Id] = inv;
				inv.Timer = new Timer(_ => { lock (gate) Expire(inv); }, null, System.Math.Max(1, seconds) * 1000, Timeout.Infinite);
				ISFSObject m = Message("invitation");
				m.PutInt("i", inv.Id);
				m.PutSFSObject("u", Wire.UserToObject(s.User));
				m.PutInt("s", seconds);
				m.PutSFSObject("p", data ?? new SFSObject());
				Send(to, m);
			}
		}

		private void Expire(Invite inv)
		{
			Invite current;
			if (!invites.TryGetValue(inv.Id, out current) || current != inv) return;
			invites.Remove(inv.Id);
			inv.Timer.Dispose();
			// An accepted invitation that never became a room just goes.
			if (!inv.Accepted && inv.From.Login == inv.FromLogin)
			{
				InvitationReplyTo(inv.From, new SFSUser(inv.To.Id, inv.ToLogin), InvitationReply.EXPIRED);
			}
		}

		/// <summary>INVITATION_REPLY to the inviter; an accepted invitation waits a minute for CreateInviteRoom.</summary>
		private void ReplyInvitation(Session s, int id, int answer)
		{
			Invite inv;
			if (!invites.TryGetValue(id, out inv) || inv.To != s || inv.Accepted)
			{
				InvitationError(s, "Invitation " + id + " is no longer open");
				return;
			}
			InvitationReply reply = answer == (int)InvitationReply.ACCEPT ? InvitationReply.ACCEPT : InvitationReply.REFUSE;
			if (reply == InvitationReply.ACCEPT)
			{
				inv.Accepted = true;
				inv.Timer.Change(60000, Timeout.Infinite);
			}
			else
			{
				invites.Remove(id);
				inv.Timer.Dispose();
			}
			if (inv.From.Login == inv.FromLogin) InvitationReplyTo(inv.From, s.User, reply);
		}

		private void InvitationReplyTo(Session inviter, User invitee, InvitationReply reply)
		{
			ISFSObject m = Message("invReply");
			m.PutSFSObject("u", Wire.UserToObject(invitee));
			m.PutInt("a", (int)reply);
			Send(inviter, m);
		}

		private void InvitationError(Session s, string error)
		{
			ISFSObject m = Message("invReplyError");
			m.PutUtfString("e", error);
			Send(s, m);
		}

		/// <summary>After Opponent accepted the sender's invitation: a room for both, CreatedRoomInvite to each.</summary>
		private void CreateInviteRoom(Session s, string opponent)
		{
			Invite inv = null;
			foreach (Invite i in invites.Values)
			{
				if (i.Accepted && i.FromLogin == s.Login && i.ToLogin == opponent) inv = i;
			}
			Session other = FindOnline(opponent);
			if (inv == null || other == null) return;
			invites.Remove(inv.Id);
			inv.Timer.Dispose();
			DropWaiting(s);
			DropWaiting(other);
			GameRoom room = NewRoom("Invite_", -1, false, s.Login, opponent);
			foreach (Session u in new[] { s, other })
			{
				SFSObject data = new SFSObject();
				data.PutUtfString("RoomName", room.Name);
				data.PutUtfString("State", u == s ? "Create" : "Found");
				data.PutUtfString("Opponent", u == s ? opponent : s.Login);
				Reply(u, "CreatedRoomInvite", data);
			}
		}
	}
}
