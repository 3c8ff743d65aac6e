// Stand-in for the SmartFox client library: the SmartFox client over TCP to the game server stand-in
// (stubs/FoxServer), its connection settings and the framing of the stand-in protocol.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Protocol;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X.Util
{
	public class ConfigData
	{
		public string Host { get; set; } = "localhost";
		public int Port { get; set; } = 9933;
		public string Zone { get; set; } = string.Empty;
	}

	public static class ClientDisconnectionReason
	{
		public const string MANUAL = "manual";
	}
}

namespace Sfs2X.Protocol
{
	/// <summary>
	/// One message is a 4-byte big-endian length and then the UTF-8 JSON of an SFSObject (its ToJson
	/// form) whose "c" names the kind of message. The server stand-in uses the same code.
	/// </summary>
	public static class Wire
	{
		private const int MaxLength = 64 * 1024 * 1024;

		public static void Write(Stream stream, ISFSObject message)
		{
			byte[] body = Encoding.UTF8.GetBytes(message.ToJson());
			byte[] frame = new byte[4 + body.Length];
			BinaryPrimitives.WriteInt32BigEndian(frame, body.Length);
			body.CopyTo(frame, 4);
			stream.Write(frame, 0, frame.Length);
			stream.Flush();
		}

		/// <summary>The next message, or null when the stream has ended.</summary>
		public static ISFSObject Read(Stream stream)
		{
			byte[] head = new byte[4];
			if (stream.ReadAtLeast(head, 4, false) < 4) return null;
			int length = BinaryPrimitives.ReadInt32BigEndian(head);
			if (length < 0 || length > MaxLength) throw new IOException("Bad message length " + length);
			byte[] body = new byte[length];
			if (stream.ReadAtLeast(body, length, false) < length) return null;
			return SFSObject.NewFromJsonData(Encoding.UTF8.GetString(body));
		}

		public static ISFSObject UserToObject(User user)
		{
			SFSObject o = new SFSObject();
			o.PutInt("i", user.Id);
			o.PutUtfString("n", user.Name);
			return o;
		}

		public static ISFSObject RoomToObject(Room room)
		{
			SFSObject o = new SFSObject();
			o.PutInt("i", room.Id);
			o.PutUtfString("n", room.Name);
			return o;
		}

		internal static User ToUser(ISFSObject o) { return new SFSUser(o.GetInt("i"), o.GetUtfString("n")); }
		internal static Room ToRoom(ISFSObject o) { return new SFSRoom(o.GetInt("i"), o.GetUtfString("n")); }
	}
}

namespace Sfs2X
{
	public class RoomManager
	{
		private readonly List<Room> rooms = new List<Room>();

		/// <summary>A copy of the rooms this client is in.</summary>
		public List<Room> GetJoinedRooms()
		{
			lock (rooms) return new List<Room>(rooms);
		}

		internal void Add(Room room)
		{
			lock (rooms) { Remove(room.Id); rooms.Add(room); }
		}

		internal void Remove(int id)
		{
			lock (rooms) rooms.RemoveAll(r => r.Id == id);
		}

		internal void Clear()
		{
			lock (rooms) rooms.Clear();
		}
	}

	/// <summary>
	/// The client. Connect opens the socket on a background thread, which reads the server's messages.
	/// With ThreadSafeMode each message waits in a queue and is raised as an event (and applied to the
	/// joined rooms) only in ProcessEvents, on the caller's thread; without it, on the socket thread.
	/// A socket that closes by itself raises CONNECTION_LOST; a deliberate Disconnect of an open socket raises
	/// it too, with the reason "manual", queued for whoever listens when ProcessEvents runs; messages still
	/// queued from the old socket are dropped.
	/// </summary>
	public class SmartFox
	{
		private readonly object sync = new object();
		private readonly Queue<Action> queue = new Queue<Action>();
		private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
		private TcpClient client;
		private NetworkStream stream;
		private int generation;
		private User mySelf;

		public bool ThreadSafeMode { get; set; } = true;
		public RoomManager RoomManager { get; private set; } = new RoomManager();
		public List<Room> JoinedRooms { get { return RoomManager.GetJoinedRooms(); } }

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			lock (listeners)
			{
				if (!listeners.TryGetValue(eventType, out List<EventListenerDelegate> list))
				{
					listeners[eventType] = list = new List<EventListenerDelegate>();
				}
				list.Add(listener);
			}
		}

		public void RemoveAllEventListeners()
		{
			lock (listeners) listeners.Clear();
		}

		public void Connect(ConfigData cfg)
		{
			Disconnect();
			int gen;
			lock (sync) gen = generation;
			string host = cfg.Host;
			int port = cfg.Port;
			Thread thread = new Thread(() => Run(host, port, gen));
			thread.IsBackground = true;
			thread.Name = "SmartFox " + host + ":" + port;
			thread.Start();
		}

		public void Disconnect()
		{
			TcpClient old;
			Action lost = null;
			lock (sync)
			{
				generation++;
				queue.Clear();
				old = client;
				client = null;
				stream = null;
				mySelf = null;
				if (old != null) lost = () => Raise(SFSEvent.CONNECTION_LOST, "reason", ClientDisconnectionReason.MANUAL);
				if (lost != null && ThreadSafeMode) queue.Enqueue(lost);
			}
			if (old != null) old.Dispose();
			RoomManager.Clear();
			if (lost != null && !ThreadSafeMode) lost();
		}

		public void Send(BaseRequest request)
		{
			ISFSObject message = request.Message();
			lock (sync)
			{
				if (stream == null) return;
				try
				{
					Wire.Write(stream, message);
				}
				catch (Exception)
				{
					// The reading thread sees the broken socket and reports the loss.
				}
			}
		}

		public void ProcessEvents()
		{
			List<Action> due;
			lock (sync)
			{
				due = new List<Action>(queue);
				queue.Clear();
			}
			foreach (Action a in due) a();
		}

		private void Run(string host, int port, int gen)
		{
			TcpClient tcp = new TcpClient();
			try
			{
				tcp.Connect(host, port);
			}
			catch (Exception e)
			{
				tcp.Dispose();
				Post(gen, () => Raise(SFSEvent.CONNECTION, "success", false, "errorMessage", e.Message));
				return;
			}
			NetworkStream s = tcp.GetStream();
			lock (sync)
			{
				if (gen != generation)
				{
					tcp.Dispose();
					return;
				}
				client = tcp;
				stream = s;
			}
			Post(gen, () => Raise(SFSEvent.CONNECTION, "success", true));
			try
			{
				ISFSObject message;
				while ((message = Wire.Read(s)) != null)
				{
					ISFSObject m = message;
					Post(gen, () => Handle(m));
				}
			}
			catch (Exception)
			{
				// A closed or broken socket ends the loop like the end of the stream.
			}
			lock (sync)
			{
				if (gen != generation) return;
				client = null;
				stream = null;
			}
			tcp.Dispose();
			Post(gen, () =>
			{
				RoomManager.Clear();
				Raise(SFSEvent.CONNECTION_LOST, "reason", "unknown");
			});
		}

		/// <summary>Queues (or, without ThreadSafeMode, runs) an action of connection gen; stale ones are dropped.</summary>
		private void Post(int gen, Action action)
		{
			Action checkedAction = () =>
			{
				bool current;
				lock (sync) current = gen == generation;
				if (current) action();
			};
			if (ThreadSafeMode)
			{
				lock (sync)
				{
					if (gen == generation) queue.Enqueue(checkedAction);
				}
			}
			else
			{
				checkedAction();
			}
		}

		private void Handle(ISFSObject m)
		{
			switch (m.GetUtfString("c"))
			{
				case "login":
					User me = Wire.ToUser(m.GetSFSObject("u"));
					lock (sync) mySelf = me;
					Raise(SFSEvent.LOGIN, "user", me, "data", m.GetSFSObject("d"), "zone", m.GetUtfString("z"));
					break;
				case "loginError":
					Raise(SFSEvent.LOGIN_ERROR, "errorMessage", m.GetUtfString("e"), "errorCode", (short)m.GetInt("code"));
					break;
				case "ext":
					Raise(SFSEvent.EXTENSION_RESPONSE, "cmd", m.GetUtfString("cmd"), "params", m.GetSFSObject("p"));
					break;
				case "join":
					Room room = Wire.ToRoom(m.GetSFSObject("r"));
					RoomManager.Add(room);
					Raise(SFSEvent.ROOM_JOIN, "room", room);
					break;
				case "joinError":
					Raise(SFSEvent.ROOM_JOIN_ERROR, "errorMessage", m.GetUtfString("e"));
					break;
				case "exit":
					User user = Wire.ToUser(m.GetSFSObject("u"));
					Room left = Wire.ToRoom(m.GetSFSObject("r"));
					User self;
					lock (sync) self = mySelf;
					if (self != null && self.Id == user.Id) RoomManager.Remove(left.Id);
					Raise(SFSEvent.USER_EXIT_ROOM, "user", user, "room", left);
					break;
				case "invitation":
					Invitation invitation = new SFSInvitation(m.GetInt("i"), m.GetSFSObject("p"));
					Raise(SFSEvent.INVITATION, "invitation", invitation);
					break;
				case "invReply":
					Raise(SFSEvent.INVITATION_REPLY, "invitee", Wire.ToUser(m.GetSFSObject("u")), "reply", (InvitationReply)m.GetInt("a"), "data", m.GetSFSObject("p") ?? new SFSObject());
					break;
				case "invReplyError":
					Raise(SFSEvent.INVITATION_REPLY_ERROR, "errorMessage", m.GetUtfString("e"), "errorCode", (short)0);
					break;
			}
		}

		/// <summary>Raises an event; pairs holds name, value, name, value...</summary>
		private void Raise(string type, params object[] pairs)
		{
			Hashtable p = new Hashtable();
			for (int i = 0; i + 1 < pairs.Length; i += 2) p[pairs[i]] = pairs[i + 1];
			SFSEvent evt = new SFSEvent(type, p);
			List<EventListenerDelegate> list;
			lock (listeners)
			{
				if (!listeners.TryGetValue(type, out list)) return;
				list = new List<EventListenerDelegate>(list);
			}
			foreach (EventListenerDelegate listener in list) listener(evt);
		}
	}
}
