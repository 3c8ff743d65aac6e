// Stand-in for the Unity engine: the frame loop that the host and the tests drive (EngineLoop.Step, Reset).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal sealed class Invocation
		{
			internal MonoBehaviour target;
			internal string method;
			internal float time, repeat;
		}

		internal const float FixedStep = 0.02f;
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static int frame;
		static float fixedAccumulator;

		// A script's exception is printed and the loop goes on.
		internal static void Report(Exception ex) { Console.WriteLine(ex); }

		// Runs one frame of dt seconds.
		public static void Step(float dt)
		{
			frame++;
			Time.deltaTime = dt;
			Time.time += dt;
			fixedAccumulator += dt;
			StartNew();
			while (fixedAccumulator >= FixedStep - 1e-6f)
			{
				fixedAccumulator -= FixedStep;
				Time.deltaTime = FixedStep;
				foreach (MonoBehaviour mb in Running())
					if (mb.started && IsRunning(mb)) mb.Call("FixedUpdate");
				Physics2D.Step(FixedStep);
				Time.deltaTime = dt;
			}
			StartNew();
			foreach (MonoBehaviour mb in Running())
				if (mb.started && IsRunning(mb)) mb.Call("Update");
			RunInvokes();
			ResumeCoroutines(false);
			foreach (MonoBehaviour mb in Running())
				if (mb.started && IsRunning(mb)) mb.Call("LateUpdate");
			Animator.RunDueEvents();
			ResumeCoroutines(true);
			DestroyPending();
			SceneManager.LoadPending();
			Input.EndFrame();
		}

		// For tests: every object goes, with everything pending; time and input start over.
		public static void Reset()
		{
			// A script's OnDestroy may make a singleton anew (Fox.Instance): that one goes too, in the next pass.
			for (int pass = 0; pass < 3 && GameObject.all.Count > 0; pass++)
				foreach (GameObject go in GameObject.all.ToArray())
					if (go.transform.parent == null) go.DestroyNow();
			GameObject.all.Clear();
			toDestroy.Clear();
			invokes.Clear();
			coroutines.Clear();
			SceneManager.ResetState();
			Animator.ResetState();
			Physics2D.ResetState();
			Input.ResetState();
			Time.time = 0;
			Time.deltaTime = 0;
			fixedAccumulator = 0;
		}

		// Start runs once, before a behaviour's first FixedUpdate or Update.
		static void StartNew()
		{
			foreach (MonoBehaviour mb in Running())
				if (!mb.started && IsRunning(mb)) { mb.started = true; mb.Call("Start"); }
		}

		static bool IsRunning(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		// Active, enabled behaviours at this moment, in creation order.
		static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.all)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) list.Add(mb);
			}
			return list;
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv) || inv.time > Time.time) continue;
				if (inv.target.destroyed) { invokes.Remove(inv); continue; }
				if (inv.repeat > 0) inv.time += inv.repeat; else invokes.Remove(inv);
				if (MonoBehaviour.FindMethod(inv.target.GetType(), inv.method) == null)
					Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
				else inv.target.Call(inv.method);
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || !coroutines.Contains(c)) continue;
				if (c.owner.destroyed) { coroutines.Remove(c); continue; }
				if (!c.Ready(endOfFrame)) continue;
				c.Resume();
				if (c.done) coroutines.Remove(c);
			}
		}

		static void DestroyPending()
		{
			while (toDestroy.Count > 0)
			{
				Object[] batch = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in batch)
				{
					if (o is GameObject go) go.DestroyNow();
					else if (o is Component c && !c.destroyed) c.gameObject.RemoveComponent(c, c.gameObject.activeInHierarchy);
				}
			}
		}

		// A destroyed component leaves no pending work behind.
		internal static void Forget(Component c)
		{
			invokes.RemoveAll(i => i.target == (object)c);
			coroutines.RemoveAll(r => r.owner == (object)c);
		}
	}
}
