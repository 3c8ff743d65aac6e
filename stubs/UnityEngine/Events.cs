// Stand-in for the Unity engine: UnityEngine.Events, UnityEvent and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction a in listeners.ToArray()) a();
		}

		/// <summary>
		/// For Instantiate: a copy whose listeners on objects of the cloned tree call the clones instead,
		/// as the listeners a scene stores are remapped in the engine.
		/// </summary>
		internal UnityEvent CloneRemapped(IDictionary<Object, Object> map)
		{
			UnityEvent copy = (UnityEvent)Activator.CreateInstance(GetType(), true);
			foreach (UnityAction a in listeners)
			{
				Object target = a.Target as Object, clone;
				copy.listeners.Add(!ReferenceEquals(target, null) && map.TryGetValue(target, out clone)
					? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), clone, a.Method) : a);
			}
			return copy;
		}
	}
}
