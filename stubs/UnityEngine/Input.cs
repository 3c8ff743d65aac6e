// Stand-in for the Unity engine: mouse input that the host or a test sets with Input.SetMouse.
namespace UnityEngine
{
	public struct Touch { }

	public static class Input
	{
		static bool pressed, down, up;

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get { return new Touch[0]; } }

		public static bool GetMouseButton(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		// Host/test member: moves the pointer and presses or releases the button; the next frame sees the change.
		public static void SetMouse(Vector3 screenPosition, bool isPressed)
		{
			mousePosition = screenPosition;
			if (isPressed && !pressed) down = true;
			if (!isPressed && pressed) up = true;
			pressed = isPressed;
		}

		internal static void EndFrame() { down = false; up = false; }
		internal static void ResetState() { pressed = down = up = false; mousePosition = Vector3.zero; }
	}
}
