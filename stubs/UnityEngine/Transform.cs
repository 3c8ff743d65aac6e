// Stand-in for the Unity engine: Transform (parent, children, position, rotation, scale) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Plain hierarchy: the world position is the parent's position plus the local position (no parent scale),
	// and rotations about z add up (the game is flat).
	public class Transform : Component, IEnumerable
	{
		Transform parent_;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform() { }

		public Transform parent { get { return parent_; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parent_ != null) t = t.parent_; return t; } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// A child by name, or a path of names separated by '/'.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 position
		{
			get { return parent_ == null ? localPosition : parent_.position + localPosition; }
			set { localPosition = parent_ == null ? value : value - parent_.position; }
		}

		public Quaternion rotation
		{
			get { return parent_ == null ? localRotation : Quaternion.Euler(0, 0, parent_.rotation.eulerAngles.z + localRotation.eulerAngles.z); }
			set { localRotation = parent_ == null ? value : Quaternion.Euler(0, 0, value.eulerAngles.z - parent_.rotation.eulerAngles.z); }
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, parent_)) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (parent_ != null) parent_.children.Remove(this);
			parent_ = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
			bool isActive = gameObject.activeInHierarchy;
			if (!destroyed && wasActive != isActive) ActivationChanged(isActive);
		}

		// The subtree's active state changed: Awake/OnEnable or OnDisable on its scripts (children that are
		// themselves inactive are left alone).
		internal void ActivationChanged(bool active)
		{
			foreach (Component c in gameObject.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (active) mb.Activate();
				else
				{
					if (mb.awoken && mb.enabled) mb.Call("OnDisable");
					EngineLoop.coroutines.RemoveAll(r => r.owner == mb);
				}
			}
			foreach (Transform child in children.ToArray())
				if (child.gameObject.activeSelf) child.ActivationChanged(active);
		}

		internal virtual void CopyLocal(Transform from)
		{
			localPosition = from.localPosition;
			localRotation = from.localRotation;
			localScale = from.localScale;
		}

		// A RectTransform replacing the plain Transform of the same object keeps its place in the tree.
		internal void TakeOver(Transform old)
		{
			CopyLocal(old);
			parent_ = old.parent_;
			if (parent_ != null) parent_.children[parent_.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform c in children) c.parent_ = this;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);

		public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }

		internal override void CopyLocal(Transform from)
		{
			base.CopyLocal(from);
			if (from is RectTransform r) sizeDelta = r.sizeDelta;
		}
	}
}
