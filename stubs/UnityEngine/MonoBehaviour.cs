// Stand-in for the Unity engine: MonoBehaviour (script callbacks, Invoke, coroutines, print).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// A parameterless instance method by name, private ones and those of base classes included.
		internal static MethodInfo FindMethod(Type type, string name)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length == 0) { found = m; break; }
					if (found != null) break;
				}
				methods[(type, name)] = found;
				return found;
			}
		}

		// Runs a callback; an exception inside the script is printed and does not stop the caller.
		internal void Call(string method)
		{
			MethodInfo m = FindMethod(GetType(), method);
			if (m == null) return;
			try
			{
				m.Invoke(this, null);
			}
			catch (TargetInvocationException ex) { EngineLoop.Report(ex.InnerException); }
		}

		internal override void OnAdded()
		{
			if (go.activeInHierarchy) Activate();
		}

		// Awake (once) then OnEnable, when the object is (or becomes) active.
		internal void Activate()
		{
			if (destroyed) return;
			if (!awoken) { awoken = true; Call("Awake"); }
			if (enabled && !destroyed && go.activeInHierarchy) Call("OnEnable");
		}

		public void Invoke(string methodName, float time) { EngineLoop.invokes.Add(new EngineLoop.Invocation { target = this, method = methodName, time = Time.time + time, repeat = -1f }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.invokes.Add(new EngineLoop.Invocation { target = this, method = methodName, time = Time.time + time, repeat = repeatRate }); }
		public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName); }

		// Runs the routine at once up to its first yield, then the loop resumes it (not on an inactive object).
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this };
			c.stack.Push(routine);
			EngineLoop.coroutines.Add(c);
			c.Resume();
			return c;
		}

		public static void print(object message) { Debug.Log(message); }

	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// A running coroutine: a stack of routines (a yielded IEnumerator runs nested) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal int frame;
		internal bool done;

		internal bool Ready(bool endOfFrame)
		{
			if (waitFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (frame == EngineLoop.frame) return false;
			if (waitFor is Coroutine inner) return inner.done;
			if (waitFor != null)
			{
				PropertyInfo p = waitFor.GetType().GetProperty("isDone");
				if (p != null && p.PropertyType == typeof(bool)) return (bool)p.GetValue(waitFor);
			}
			return true;
		}

		internal void Resume()
		{
			waitFor = null;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { EngineLoop.Report(ex); stack.Clear(); break; }
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waitFor = y;
				frame = EngineLoop.frame;
				return;
			}
			done = true;
		}
	}
}
