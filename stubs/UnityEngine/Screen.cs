// Stand-in for the Unity engine: the screen size (settable by the host) and the sleep setting.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 800;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
