// Stand-in for the Android native plug-ins: Google Analytics (AndroidGoogleAnalytics) and the share intent
// (AndroidSocialGate). They print what they are asked to send.
using System;
using SA.Common.Pattern;

public class AndroidGoogleAnalytics : Singleton<AndroidGoogleAnalytics>
{
	public void StartTracking()
	{
		Console.WriteLine("[GoogleAnalytics] start tracking");
	}

	public void SendEvent(string category, string action, string label)
	{
		Console.WriteLine("[GoogleAnalytics] event " + category + " / " + action + " / " + label);
	}

	public void SendView(string screen)
	{
		Console.WriteLine("[GoogleAnalytics] view " + screen);
	}
}

public static class AndroidSocialGate
{
	/// <summary>(shared, package) after the share sheet closes.</summary>
	public static Action<bool, string> OnShareIntentCallback = delegate { };

	public static void StartShareIntent(string caption, string message, string packageNamePattern)
	{
		Console.WriteLine("[Share] " + packageNamePattern + " \"" + caption + "\": " + message);
		OnShareIntentCallback(true, packageNamePattern);
	}
}
