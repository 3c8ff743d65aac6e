using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host: does the engine's part. It builds the scenes, runs the frame loop in real time and turns
/// the commands typed on standard input (one a line) into input for the scripts.
/// </summary>
public static class Program
{
	/// <summary>
	/// The game server's host name (--server); the scenes build their URLs from it.
	/// </summary>
	public static string Server = "localhost";
	public const string Zone = "Hockey";

	static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double lastFrame;

	/// <summary>
	/// For tests: when above 0, each frame is a step of this many seconds, taken at once, and `wait`
	/// counts such steps instead of real time.
	/// </summary>
	public static float FixedStep;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		string data = "data", scene = "Loader";
		int port = 9933;
		for (int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i])
			{
				case "--server": Server = value; break;
				case "--port": port = int.Parse(value); break;
				case "--data": data = value; break;
				case "--scene": scene = value; break;
				case "--google": StandInSettings.GooglePlayer = value; break;
				case "--facebook": StandInSettings.FacebookPlayer = value; break;
				case "--width": Screen.width = int.Parse(value); break;
				case "--height": Screen.height = int.Parse(value); break;
				default:
					Console.Error.WriteLine("usage: [--server HOST] [--port PORT] [--data DIR] [--scene NAME] [--google \"id|name|photo.png\"] [--facebook \"id|name|photo.png\"] [--width W --height H]");
					return 2;
			}
			if (value == null)
			{
				Console.Error.WriteLine("missing value for " + args[i]);
				return 2;
			}
			i++;
		}

		PlayerPrefs.Folder = data;
		Fox.Instance.server = Server;
		Fox.Instance.zone = Zone;
		Fox.Instance.port = port;
		Scenes.RegisterAll();
		SceneManager.LoadScene(scene);
		Frame();

		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
			commands.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		while (!commands.IsCompleted)
		{
			string command;
			if (commands.TryTake(out command)) Run(command.Trim());
			else Frame();
		}
		Quit();
		return 0;
	}

	/// <summary>
	/// One frame with the real time since the last one (at most 0.1 s), about 60 frames a second.
	/// </summary>
	static void Frame()
	{
		if (FixedStep > 0)
		{
			EngineLoop.Step(FixedStep);
			return;
		}
		while (clock.Elapsed.TotalSeconds < lastFrame + 1.0 / 60) Thread.Sleep(1);
		double now = clock.Elapsed.TotalSeconds;
		float dt = (float)Math.Min(now - lastFrame, 0.1);
		lastFrame = now;
		try
		{
			EngineLoop.Step(dt);
		}
		catch (Exception ex)
		{
			Console.WriteLine("error: " + ex);
		}
		if (Application.quitRequested) Quit();
	}

	static void Wait(double seconds)
	{
		if (FixedStep > 0)
		{
			for (int i = 0; i < Math.Round(seconds / FixedStep); i++) Frame();
			return;
		}
		double end = clock.Elapsed.TotalSeconds + seconds;
		while (clock.Elapsed.TotalSeconds < end) Frame();
	}

	static void Quit()
	{
		Console.Out.Flush();
		Environment.Exit(0);
	}

	public static void Run(string line)
	{
		if (line == string.Empty) return;
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(words[0].Length).Trim();
		try
		{
			switch (words[0])
			{
				case "scene":
					// The scene is built at the end of the first frame; its scripts start in the second.
					SceneManager.LoadScene(rest);
					Frame();
					Frame();
					break;
				case "click":
					Click(Find(rest));
					break;
				case "drag":
					if (words.Length < 4) throw new ArgumentException("usage: drag OBJECT X Y");
					Drag(Find(string.Join(" ", words, 1, words.Length - 3)), Number(words[words.Length - 2]), Number(words[words.Length - 1]));
					break;
				case "type":
					if (words.Length < 2) throw new ArgumentException("usage: type OBJECT TEXT");
					TypeText(Find(words[1]), rest.Substring(words[1].Length).TrimStart());
					break;
				case "wait":
					Wait(Number(rest));
					break;
				case "show":
					Show();
					break;
				case "quit":
					Quit();
					break;
				default:
					Console.WriteLine("error: unknown command: " + line);
					break;
			}
		}
		catch (ArgumentException ex)
		{
			Console.WriteLine("error: " + ex.Message);
		}
	}

	static float Number(string text)
	{
		float value;
		if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			throw new ArgumentException("not a number: " + text);
		}
		return value;
	}

	/// <summary>
	/// An active object by its path from the root, or else by its name; the first one found.
	/// </summary>
	public static GameObject Find(string nameOrPath)
	{
		Transform byName = null;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (Path(t) == nameOrPath) return t.gameObject;
			if (byName == null && t.gameObject.name == nameOrPath) byName = t;
		}
		if (byName == null) throw new ArgumentException("no active object: " + nameOrPath);
		return byName.gameObject;
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;
	}

	static Vector3 ScreenPoint(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return new Vector3(p.x, p.y, 0);
	}

	/// <summary>
	/// A UI button is clicked through onClick, a toggle flips; a sprite button by pressing the mouse over it for one
	/// frame, then the frames run on while its push animation ends and sends MouseDown.
	/// </summary>
	static void Click(GameObject go)
	{
		UnityEngine.UI.Button ui = go.GetComponent<UnityEngine.UI.Button>();
		if (ui != null)
		{
			ui.Click();
			Frame();
			return;
		}
		UnityEngine.UI.Toggle toggle = go.GetComponent<UnityEngine.UI.Toggle>();
		if (toggle != null)
		{
			toggle.Click();
			Frame();
			return;
		}
		if (go.GetComponent<Collider2D>() == null) throw new ArgumentException("not a button: " + go.name);
		Vector3 p = ScreenPoint(go.transform.position);
		Input.SetMouse(p, false);
		Frame();
		Input.SetMouse(p, true);
		Frame();
		Input.SetMouse(p, false);
		Wait(0.3);
	}

	/// <summary>
	/// Press on the object, move to the world point over a few frames, release.
	/// </summary>
	static void Drag(GameObject go, float x, float y)
	{
		Vector3 from = ScreenPoint(go.transform.position);
		Vector3 to = ScreenPoint(new Vector3(x, y, 0));
		Input.SetMouse(from, false);
		Frame();
		const int steps = 10;
		for (int i = 0; i <= steps; i++)
		{
			Input.SetMouse(Vector3.Lerp(from, to, (float)i / steps), true);
			// A hold under 0.2 s is a tap, so the drag takes about a third of a second.
			Wait(0.03);
		}
		Input.SetMouse(to, false);
		Frame();
	}

	/// <summary>
	/// What a typing user does: the field's text changes (the scenes read it when a button is clicked;
	/// none listens to edit events).
	/// </summary>
	static void TypeText(GameObject go, string text)
	{
		UnityEngine.UI.InputField field = go.GetComponent<UnityEngine.UI.InputField>();
		if (field == null) throw new ArgumentException("not an input field: " + go.name);
		field.text = text;
		Frame();
	}

	/// <summary>
	/// Every active object with a UI Text or a TextMesh, in the order of the hierarchy, and its text.
	/// </summary>
	static void Show()
	{
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>()) if (t.parent == null) Show(t);
	}

	static void Show(Transform t)
	{
		UnityEngine.UI.Text text = t.GetComponent<UnityEngine.UI.Text>();
		if (text != null && text.enabled) Console.WriteLine(Path(t) + ": " + OneLine(text.text));
		TextMesh mesh = t.GetComponent<TextMesh>();
		if (mesh != null) Console.WriteLine(Path(t) + ": " + OneLine(mesh.text));
		foreach (Transform child in t) if (child.gameObject.activeSelf) Show(child);
	}

	static string OneLine(string text)
	{
		return text == null ? string.Empty : text.Replace("\r", string.Empty).Replace("\n", "\\n");
	}
}
