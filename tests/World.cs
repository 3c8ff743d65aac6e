using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// What the tests share: a fresh engine and data folder, the host's typed commands run on fixed 0.02 s
/// steps, and one server stand-in in-process (HTTP on 8080, where the scripts look for avatars).
/// </summary>
public static class World
{
	static bool registered;
	static FoxServer.Server server;

	/// <summary>
	/// What the scripts and the engine printed since the last Fresh (a script's exception among it).
	/// </summary>
	public static StringWriter Log = new StringWriter();

	[ModuleInitializer]
	internal static void Init()
	{
		PlayerPrefs.Folder = NewFolder();
		Program.FixedStep = 0.02f;
		// HTTP, the server and its answers run on pool threads: enough of them from the start.
		System.Threading.ThreadPool.SetMinThreads(32, 32);
		System.Console.SetOut(TextWriter.Synchronized(new LogWriter()));
	}

	class LogWriter : StringWriter
	{
		public override void Write(char value) { Log.Write(value); }
		public override void Write(string value) { Log.Write(value); }
		public override void WriteLine(string value) { Log.WriteLine(value); }
	}

	public static string NewFolder()
	{
		return Directory.CreateTempSubdirectory("hockey").FullName;
	}

	public static FoxServer.Server Server
	{
		get
		{
			if (server == null)
			{
				server = new FoxServer.Server(0, 8080, "1");
				server.Start();
				// The first HTTP request of a process is slow (hundreds of ms); made here, it holds up no scene.
				WWW warm = new WWW("http://" + Program.Server + ":" + server.HttpPort + "/version");
				while (!warm.isDone) System.Threading.Thread.Sleep(1);
				// So are the first connection and sign-in (near a second): one here too, refused, so no account stays.
				Sfs2X.SmartFox sfs = new Sfs2X.SmartFox();
				bool answered = false;
				sfs.AddEventListener(Sfs2X.Core.SFSEvent.CONNECTION, e =>
				{
					Sfs2X.Entities.Data.SFSObject data = new Sfs2X.Entities.Data.SFSObject();
					data.PutUtfString("evt", "login");
					sfs.Send(new Sfs2X.Requests.LoginRequest(string.Empty, string.Empty, Program.Zone, data));
				});
				sfs.AddEventListener(Sfs2X.Core.SFSEvent.LOGIN_ERROR, e => answered = true);
				sfs.Connect(new Sfs2X.Util.ConfigData { Host = Program.Server, Port = server.Port, Zone = Program.Zone });
				while (!answered)
				{
					sfs.ProcessEvents();
					System.Threading.Thread.Sleep(1);
				}
				sfs.Disconnect();
			}
			return server;
		}
	}

	/// <summary>
	/// A new start of the game: no objects, an empty data folder (or the one given), Fox pointed at the
	/// in-process server.
	/// </summary>
	public static void Fresh(string data = null)
	{
		EngineLoop.Reset();
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		Log.GetStringBuilder().Clear();
		PlayerPrefs.Folder = data ?? NewFolder();
		if (!registered)
		{
			Scenes.RegisterAll();
			registered = true;
		}
		Fox.Instance.server = Program.Server;
		Fox.Instance.zone = Program.Zone;
		Fox.Instance.port = Server.Port;
	}

	/// <summary>
	/// Typed commands, as the host takes them: scene, click, drag, type, wait.
	/// </summary>
	public static void Do(params string[] commands)
	{
		foreach (string c in commands)
		{
			// Answers of the server and of HTTP come in real time: each step of a wait leaves them a millisecond.
			if (c.StartsWith("wait "))
			{
				for (int i = (int)System.Math.Round(float.Parse(c.Substring(5), System.Globalization.CultureInfo.InvariantCulture) / Program.FixedStep); i > 0; i--)
				{
					EngineLoop.Step(Program.FixedStep);
					System.Threading.Thread.Sleep(1);
				}
				continue;
			}
			Program.Run(c);
		}
	}

	/// <summary>
	/// Frames of 0.02 s while the network runs, until the condition holds; false if it did not within
	/// the seconds.
	/// </summary>
	public static bool Until(System.Func<bool> done, float seconds = 20)
	{
		for (int i = 0; i < seconds / Program.FixedStep && !done(); i++)
		{
			Do("wait 0.02");
		}
		return done();
	}

	/// <summary>
	/// A first start from the scene given: once connected, Login shows the sign-in choices and the player
	/// picks one (the guest unless another button is named).
	/// </summary>
	public static void SignUp(string button = "GuestButton", string first = "Login")
	{
		Do("scene " + first);
		Xunit.Assert.True(Until(() =>
		{
			LoginSystem login = Object.FindObjectOfType<LoginSystem>();
			return login != null && login.mobileProviders.activeSelf;
		}, 30), "no sign-in choices");
		Do("click " + button);
	}

	/// <summary>
	/// The text of a UI Text or TextMesh found by name or path.
	/// </summary>
	public static string Text(string nameOrPath)
	{
		GameObject go = Program.Find(nameOrPath);
		UnityEngine.UI.Text t = go.GetComponent<UnityEngine.UI.Text>();
		return t != null ? t.text : go.GetComponent<TextMesh>().text;
	}
}
