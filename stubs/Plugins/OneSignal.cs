// Stand-in for the OneSignal push plug-in: initialisation and the device's push user id (a new id per run).
using System;

public class OSNotificationOpenedResult
{
}

public static class OneSignal
{
	public delegate void NotificationOpened(OSNotificationOpenedResult result);
	public delegate void IdsAvailableCallback(string userId, string pushToken);

	static readonly string userId = Guid.NewGuid().ToString();

	public class Builder
	{
		public Builder HandleNotificationOpened(NotificationOpened handler)
		{
			return this;
		}

		public void EndInit()
		{
		}
	}

	public static Builder StartInit(string appId, string googleProjectNumber)
	{
		Console.WriteLine("[OneSignal] init " + appId);
		return new Builder();
	}

	public static void IdsAvailable(IdsAvailableCallback callback)
	{
		callback(userId, string.Empty);
	}
}
