// Stand-in for the Unity engine: UnityEngine.UI's Button, Toggle, InputField and ScrollRect.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>Stand-in member for the host and tests: a click, heard only when interactable, enabled and active in the hierarchy.</summary>
		public void Click()
		{
			if (interactable && enabled && gameObject.activeInHierarchy) onClick.Invoke();
		}
	}

	public class Toggle : MonoBehaviour
	{
		public bool isOn;
		public UnityEvent onValueChanged = new UnityEvent();

		/// <summary>Stand-in member for the host and tests: a click flips the toggle, then its listeners hear it.</summary>
		public void Click()
		{
			if (enabled && gameObject.activeInHierarchy)
			{
				isOn = !isOn;
				onValueChanged.Invoke();
			}
		}
	}

	public class InputField : MonoBehaviour
	{
		public string text = "";
	}

	public enum CanvasUpdate { PostLayout }

	public class ScrollRect : MonoBehaviour
	{
		public float verticalNormalizedPosition;

		/// <summary>No layout is computed here, so there is nothing to rebuild.</summary>
		public void Rebuild(CanvasUpdate executing) { }
	}
}
