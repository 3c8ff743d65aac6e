// Stand-in for the Unity engine: scenes built by code that the host registers, loaded at the end of a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, (string name, Action build)> scenes = new Dictionary<string, (string, Action)>(StringComparer.OrdinalIgnoreCase);
		static string active = "";
		static string pending;
		static AsyncOperation pendingOp;

		// Host/test member: the code that builds the named scene (names match ignoring case).
		public static void Register(string name, Action build) { scenes[name] = (name, build); }

		public static Scene GetActiveScene() { return new Scene { name = active }; }

		public static void LoadScene(string sceneName) { Request(sceneName, null); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation { progress = 0.9f };
			Request(sceneName, op);
			return op;
		}

		static void Request(string sceneName, AsyncOperation op)
		{
			if (!scenes.ContainsKey(sceneName ?? ""))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pending = sceneName;
			pendingOp = op;
		}

		// End of frame: every object not kept by DontDestroyOnLoad goes, then the scene is built.
		internal static void LoadPending()
		{
			if (pending == null || (pendingOp != null && !pendingOp.allowSceneActivation)) return;
			(string name, Action build) scene = scenes[pending];
			AsyncOperation op = pendingOp;
			pending = null;
			pendingOp = null;
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
			active = scene.name;
			try { scene.build(); }
			catch (Exception ex) { EngineLoop.Report(ex); }
			if (op != null) { op.progress = 1f; op.isDone = true; }
		}

		internal static void ResetState() { pending = null; pendingOp = null; active = ""; }
	}
}
