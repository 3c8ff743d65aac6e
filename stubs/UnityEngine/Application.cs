// Stand-in for the Unity engine: Application (language, OpenURL, Quit) and SystemLanguage.
using System;

namespace UnityEngine
{
	public enum SystemLanguage { Belarusian, English, Russian, Ukrainian }

	public static class Application
	{
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		// Host/test member: set by Quit; the host ends when it sees it.
		public static bool quitRequested;

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { quitRequested = true; }
	}
}
