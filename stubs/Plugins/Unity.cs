// Stand-in for Unity's outside services: Analytics (UnityEngine.Analytics) and Ads (UnityEngine.Advertisements).
// Events are printed; an ad is always ready and is "watched" to the end at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			List<string> data = new List<string>();
			foreach (KeyValuePair<string, object> pair in eventData)
			{
				data.Add(pair.Key + "=" + pair.Value);
			}
			Console.WriteLine("[Analytics] " + customEventName + " " + string.Join(", ", data));
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Finished,
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool IsReady()
		{
			return true;
		}

		public static void Show()
		{
			Show("video", null);
		}

		public static void Show(string placementId, ShowOptions options)
		{
			Console.WriteLine("[Ads] show " + placementId);
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(ShowResult.Finished);
			}
		}
	}
}
