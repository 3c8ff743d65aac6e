// Stand-in for the game server: the network side (TCP for the SmartFox client stand-in, a tiny HTTP
// responder for avatars and the version), sessions, accounts and login/registration. The commands
// are in Commands.cs, rooms and invitations in Rooms.cs. Everything is kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace FoxServer
{
	public partial class Server
	{
		private class Account
		{
			public string Login, Password, Name, Zone = string.Empty;
			public byte[] Photo;
			/// <summary>Prefs by key, each {type, value} as GetPrefs answers them.</summary>
			public Dictionary<string, ISFSObject> Prefs = new Dictionary<string, ISFSObject>();
			public string ChampID;
		}

		private class Session
		{
			public int Id;
			public TcpClient Tcp;
			public NetworkStream Stream;
			public Account Account;
			public GameRoom Room;
			public string Login { get { return Account != null ? Account.Login : null; } }
			public User User { get { return new SFSUser(Id, Login); } }
		}

		/// <summary>Every handler runs under this lock, so the state needs no other locking.</summary>
		private readonly object gate = new object();
		private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		private readonly Dictionary<string, Session> online = new Dictionary<string, Session>();
		private readonly List<Session> sessions = new List<Session>();
		private readonly string version;
		private readonly Random random = new Random();
		private TcpListener listener, httpListener;
		private volatile bool running;
		private int nextSessionId;

		public int Port { get; private set; }
		public int HttpPort { get; private set; }

		/// <summary>Port 0 (either one) picks a free port; Port and HttpPort hold the real ones after Start.</summary>
		public Server(int port, int httpPort, string version)
		{
			Port = port;
			HttpPort = httpPort;
			this.version = version ?? "1";
		}

		public void Start()
		{
			listener = TcpListener.Create(Port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			httpListener = TcpListener.Create(HttpPort);
			httpListener.Start();
			HttpPort = ((IPEndPoint)httpListener.LocalEndpoint).Port;
			running = true;
			StartThread(AcceptLoop, "FoxServer accept");
			StartThread(HttpLoop, "FoxServer http");
		}

		public void Stop()
		{
			running = false;
			listener.Stop();
			httpListener.Stop();
			lock (gate)
			{
				foreach (Session s in sessions) s.Tcp.Dispose();
				foreach (Invite inv in invites.Values) inv.Timer.Dispose();
				invites.Clear();
			}
		}

		private static void StartThread(ThreadStart body, string name)
		{
			Thread t = new Thread(body);
			t.IsBackground = true;
			t.Name = name;
			t.Start();
		}

		#region TCP
		private void AcceptLoop()
		{
			while (running)
			{
				TcpClient tcp;
				try
				{
					tcp = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				tcp.NoDelay = true;
				// A client that stops reading cannot hold the server: its writes time out and it is dropped.
				tcp.SendTimeout = 5000;
				Session s = new Session { Tcp = tcp, Stream = tcp.GetStream() };
				lock (gate)
				{
					s.Id = ++nextSessionId;
					sessions.Add(s);
				}
				StartThread(() => ReadLoop(s), "FoxServer session " + s.Id);
			}
		}

		private void ReadLoop(Session s)
		{
			try
			{
				ISFSObject m;
				while ((m = Wire.Read(s.Stream)) != null)
				{
					lock (gate)
					{
						try
						{
							Dispatch(s, m);
						}
						catch (Exception e)
						{
							Console.Error.WriteLine("FoxServer: error in " + m.GetUtfString("c") + " " + m.GetUtfString("cmd") + ": " + e);
						}
					}
				}
			}
			catch (Exception)
			{
				// A broken socket ends the session like a closed one.
			}
			lock (gate)
			{
				Logout(s);
				sessions.Remove(s);
			}
			s.Tcp.Dispose();
		}

		private void Dispatch(Session s, ISFSObject m)
		{
			string kind = m.GetUtfString("c");
			if (kind == "login")
			{
				Login(s, m.GetUtfString("u") ?? string.Empty, m.GetUtfString("p") ?? string.Empty, m.GetUtfString("z") ?? string.Empty, m.GetSFSObject("d") ?? new SFSObject());
				return;
			}
			// Everything else needs a logged-in user.
			if (s.Account == null) return;
			switch (kind)
			{
				case "ext": Extension(s, m.GetUtfString("cmd"), m.GetSFSObject("p") ?? new SFSObject(), m.GetInt("r")); break;
				case "join": Join(s, m.GetUtfString("n")); break;
				case "leave": Leave(s, true); break;
				case "invite": InviteUsers(s, m.GetIntArray("ids") ?? new int[0], m.GetInt("s"), m.GetSFSObject("p")); break;
				case "reply": ReplyInvitation(s, m.GetInt("i"), m.GetInt("a")); break;
			}
		}

		private static ISFSObject Message(string kind)
		{
			SFSObject m = new SFSObject();
			m.PutUtfString("c", kind);
			return m;
		}

		private void Send(Session s, ISFSObject m)
		{
			try
			{
				Wire.Write(s.Stream, m);
			}
			catch (Exception)
			{
				// The session's reading thread sees the broken socket and cleans up.
				s.Tcp.Dispose();
			}
		}

		/// <summary>An extension response: cmd with its params.</summary>
		private void Reply(Session s, string cmd, ISFSObject data)
		{
			ISFSObject m = Message("ext");
			m.PutUtfString("cmd", cmd);
			m.PutSFSObject("p", data);
			Send(s, m);
		}

		private Session FindOnline(string login)
		{
			Session s;
			return login != null && online.TryGetValue(login, out s) ? s : null;
		}
		#endregion

		#region Login
		/// <summary>
		/// evt "reg": creates the account (an empty login or password gets a new one, an empty name a
		/// generated one); an existing login logs in when the password matches. evt "login": the
		/// password must match. Answers NewUser, Login, Name (and Password on "reg"), else LOGIN_ERROR.
		/// A second login of the same account drops the older connection.
		/// </summary>
		private void Login(Session s, string login, string requestPassword, string zone, ISFSObject data)
		{
			string evt = data.GetUtfString("evt");
			string password = data.GetUtfString("Password");
			if (string.IsNullOrEmpty(password)) password = requestPassword;
			Logout(s);

			Account acc;
			bool isNew = false;
			if (evt == "reg")
			{
				if (login == string.Empty) login = NewLogin();
				if (accounts.TryGetValue(login, out acc))
				{
					if (acc.Password != password)
					{
						LoginError(s, "Login " + login + " is taken");
						return;
					}
				}
				else
				{
					string name = (data.GetUtfString("Name") ?? string.Empty).Trim();
					acc = new Account
					{
						Login = login,
						Password = password != string.Empty ? password : NewCode("abcdefghijkmnpqrstuvwxyz23456789", 10),
						Name = name != string.Empty ? name : "Player" + NewCode("0123456789", 5)
					};
					accounts[login] = acc;
					isNew = true;
				}
				ByteArray photo = data.GetByteArray("Photo");
				if (photo != null && photo.Length > 0) acc.Photo = photo.Bytes;
			}
			else if (evt == "login")
			{
				if (!accounts.TryGetValue(login, out acc) || acc.Password != password)
				{
					LoginError(s, "Wrong login or password");
					return;
				}
			}
			else
			{
				LoginError(s, "Unknown login event " + evt);
				return;
			}

			Session older = FindOnline(login);
			if (older != null && older != s)
			{
				Logout(older);
				older.Tcp.Dispose();
			}
			acc.Zone = zone;
			s.Account = acc;
			online[login] = s;

			SFSObject answer = new SFSObject();
			answer.PutBool("NewUser", isNew);
			answer.PutUtfString("Login", acc.Login);
			answer.PutUtfString("Name", acc.Name);
			if (evt == "reg") answer.PutUtfString("Password", acc.Password);
			ISFSObject m = Message("login");
			m.PutSFSObject("u", Wire.UserToObject(s.User));
			m.PutSFSObject("d", answer);
			m.PutUtfString("z", zone);
			Send(s, m);
			Console.WriteLine("FoxServer: " + (isNew ? "registered " : "logged in ") + acc.Login + " (" + acc.Name + ")");
		}

		private void LoginError(Session s, string error)
		{
			ISFSObject m = Message("loginError");
			m.PutUtfString("e", error);
			m.PutInt("code", 2);
			Send(s, m);
		}

		/// <summary>Leaves rooms and the matchmaking queue and goes offline; the connection stays.</summary>
		private void Logout(Session s)
		{
			if (s.Account == null) return;
			Leave(s, false);
			DropWaiting(s);
			if (FindOnline(s.Login) == s) online.Remove(s.Login);
			s.Account = null;
		}

		private string NewLogin()
		{
			string login;
			do
			{
				login = "guest_" + NewCode("0123456789abcdef", 8);
			} while (accounts.ContainsKey(login));
			return login;
		}

		private string NewCode(string alphabet, int length)
		{
			char[] c = new char[length];
			for (int i = 0; i < length; i++) c[i] = alphabet[random.Next(alphabet.Length)];
			return new string(c);
		}
		#endregion

		#region HTTP
		/// <summary>GET /version: the version as text. GET /Avatars/{zone}/{login}.png: the photo, else 404.</summary>
		private void HttpLoop()
		{
			while (running)
			{
				TcpClient tcp;
				try
				{
					tcp = httpListener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => ServeHttp(tcp));
			}
		}

		private void ServeHttp(TcpClient tcp)
		{
			using (tcp)
			{
				try
				{
					tcp.ReceiveTimeout = 5000;
					NetworkStream stream = tcp.GetStream();
					StringBuilder head = new StringBuilder();
					int b;
					while (head.Length < 8192 && (b = stream.ReadByte()) >= 0)
					{
						head.Append((char)b);
						if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n") break;
					}
					string[] first = head.ToString().Split("\r\n")[0].Split(' ');
					string path = first.Length > 1 ? Uri.UnescapeDataString(first[1].Split('?')[0]) : string.Empty;
					byte[] body = null;
					string type = "text/plain";
					if (first[0] == "GET" && path == "/version")
					{
						body = Encoding.UTF8.GetBytes(version);
					}
					else if (first[0] == "GET" && path.StartsWith("/Avatars/") && path.EndsWith(".png"))
					{
						string[] parts = path.Substring("/Avatars/".Length).Split('/');
						if (parts.Length == 2)
						{
							string login = parts[1].Substring(0, parts[1].Length - 4);
							lock (gate)
							{
								Account acc;
								if (accounts.TryGetValue(login, out acc) && acc.Photo != null && acc.Photo.Length > 0 && (acc.Zone == parts[0] || acc.Zone == string.Empty))
								{
									body = acc.Photo;
								}
							}
							type = "image/png";
						}
					}
					string status = body != null ? "200 OK" : "404 Not Found";
					if (body == null)
					{
						body = Encoding.UTF8.GetBytes("Not found");
						type = "text/plain";
					}
					byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(header, 0, header.Length);
					stream.Write(body, 0, body.Length);
				}
				catch (Exception)
				{
					// A broken HTTP request gets no answer.
				}
			}
		}
		#endregion
	}
}
