// Stand-in for the Unity engine: GameObject (components, active state, tag, SendMessage) and its cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		bool activeSelf_ = true;
		Transform transform_;

		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			transform_ = new Transform();
			Attach(transform_);
			all.Add(this);
		}

		public Transform transform { get { return transform_; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelf_; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform_; t != null; t = t.parent)
					if (!t.gameObject.activeSelf_) return false;
				return true;
			}
		}

		// Activating runs Awake (first time) and OnEnable in the subtree that becomes active; deactivating runs OnDisable.
		public void SetActive(bool value)
		{
			if (activeSelf_ == value) return;
			bool before = activeInHierarchy;
			activeSelf_ = value;
			if (before != activeInHierarchy) transform_.ActivationChanged(value);
		}

		internal void SetActiveSilently(bool value) { activeSelf_ = value; }

		void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type.IsInstanceOfType(transform_)) return transform_;
			Component c = (Component)Activator.CreateInstance(type, true);
			if (c is Transform t)
			{
				// A RectTransform takes the place of the plain Transform.
				t.TakeOver(transform_);
				components[components.IndexOf(transform_)] = t;
				c.go = this;
				transform_ = t;
				return c;
			}
			Attach(c);
			c.OnAdded();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, found, includeInactive);
			return found.ToArray();
		}
		static void Collect<T>(GameObject g, List<T> found, bool includeInactive)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (Component c in g.components)
				if (c is T t && !c.destroyed) found.Add(t);
			foreach (Transform child in g.transform.children.ToArray())
				Collect(child.gameObject, found, includeInactive);
		}

		public void SendMessage(string methodName) { Send(methodName, null, false, true); }
		public void SendMessage(string methodName, object value) { Send(methodName, value, true, true); }

		// Calls the named method (any access, 0 or 1 parameter) on every MonoBehaviour of this object.
		internal void Send(string methodName, object value, bool hasValue, bool require)
		{
			bool received = false;
			// Inactive objects get the message here too, as nothing checks activeInHierarchy;
			// Unity sends no messages to inactive objects.
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = FindMessageMethod(c.GetType(), methodName, hasValue);
				if (m == null) continue;
				received = true;
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
				try { m.Invoke(c, args); }
				catch (TargetInvocationException ex) { EngineLoop.Report(ex.InnerException); }
				catch (ArgumentException ex) { EngineLoop.Report(ex); }
			}
			if (!received && require) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo> messageMethods = new Dictionary<(Type, string, bool), MethodInfo>();
		static MethodInfo FindMessageMethod(Type type, string name, bool hasValue)
		{
			lock (messageMethods)
			{
				if (messageMethods.TryGetValue((type, name, hasValue), out MethodInfo found)) return found;
				MethodInfo zero = null, one = null;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != name) continue;
						int n = m.GetParameters().Length;
						if (n == 0 && zero == null) zero = m;
						if (n == 1 && one == null) one = m;
					}
				found = hasValue ? (one ?? zero) : (zero ?? one);
				messageMethods[(type, name, hasValue)] = found;
				return found;
			}
		}

		// Removes this object now: OnDisable/OnDestroy on its components, then its children.
		internal void DestroyNow()
		{
			if (destroyed) return;
			foreach (Transform child in transform_.children.ToArray()) child.gameObject.DestroyNow();
			bool active = activeInHierarchy;
			foreach (Component c in components.ToArray()) RemoveComponent(c, active);
			destroyed = true;
			transform_.SetParent(null, true);
			all.Remove(this);
		}

		internal void RemoveComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && mb.awoken)
			{
				if (active && mb.enabled) mb.Call("OnDisable");
				mb.Call("OnDestroy");
			}
			c.destroyed = true;
			EngineLoop.Forget(c);
			if (!(c is Transform)) components.Remove(c);
		}
	}

	// Instantiate: copies a GameObject tree, shallow-copying component fields and pointing references
	// into the original tree at their copies.
	static class GameObjectCloner
	{
		// Returns each original object and component with its copy.
		internal static Dictionary<Object, Object> Clone(GameObject src, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			copy.transform.SetParent(parent, false);
			if (parent == null && !place) { copy.transform.position = src.transform.position; copy.transform.rotation = src.transform.rotation; }
			if (place) { copy.transform.position = position; copy.transform.rotation = rotation; }
			if (copy.activeInHierarchy) copy.transform.ActivationChanged(true);
			return map;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(map.Count == 0 ? src.name + "(Clone)" : src.name);
			map[src] = copy;
			copy.tag = src.tag;
			copy.SetActiveSilently(src.activeSelf);
			foreach (Component c in src.components)
			{
				if (c.destroyed) continue;
				Component cc;
				if (c is Transform t)
				{
					if (c.GetType() != typeof(Transform)) copy.AddComponent(c.GetType());
					cc = copy.transform;
					((Transform)cc).CopyLocal(t);
				}
				else
				{
					cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.go = copy;
					copy.components.Add(cc);
					if (c is Behaviour b) ((Behaviour)cc).SetEnabledSilently(b.enabled);
				}
				map[c] = cc;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cg = CopyTree(child.gameObject, map);
				cg.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		// Copies what the engine would serialize: public and [SerializeField] fields, not delegates or [NonSerialized].
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = f.IsPublic || f.GetCustomAttributes(false).Any(a => a.GetType().Name == "SerializeField");
					// Readonly fields are copied too, unlike Unity, which never serializes them. A
					// public field of a type Unity does not serialize, such as a Dictionary, is
					// copied as well, and the clone then shares that same instance.
					if (!serialized || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		// Object references into the cloned tree point at the copies; lists and arrays of them are copied too.
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object c) ? c : value;
			if (value is UnityEngine.Events.UnityEvent e) return e.CloneRemapped(map);
			// A [Serializable] class of the scripts is a value of its component: each clone gets its own copy.
			if (value != null && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false)
				&& value.GetType().Assembly != typeof(object).Assembly && !(value is IList))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
				CopyFields(value, copy, map);
				return copy;
			}
			if (value is Array arr)
			{
				Array copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
