// Stand-in for the Unity engine: Component (a part of a GameObject) and Behaviour (a component that can be enabled).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		// Called by the engine when the component has been added to its object.
		internal virtual void OnAdded() { }
	}

	public class Behaviour : Component
	{
		bool enabled_ = true;

		public bool enabled
		{
			get { return enabled_; }
			set
			{
				if (enabled_ == value) return;
				enabled_ = value;
				if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy)
				{
					if (value) mb.Call("OnEnable"); else mb.Call("OnDisable");
				}
			}
		}
		internal void SetEnabledSilently(bool value) { enabled_ = value; }
	}
}
