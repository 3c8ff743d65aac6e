// Stand-in for the Google Play services plug-in: sign-in (GooglePlayConnection), the signed-in player and
// achievements (GooglePlayManager). The player is the one StandInSettings.GooglePlayer names.
using System;
using SA.Common.Pattern;

public enum GP_ConnectionResultCode
{
	SUCCESS,
	SIGN_IN_FAILED,
}

public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code;
}

public class GooglePlayerTemplate
{
	public string playerId;
	public string name;
	public string hiResImageUrl;
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
	/// <summary>Raised on the frame after Connect, as the service answers later.</summary>
	public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };

	GooglePlayConnectionResult pending;

	public void Connect()
	{
		string[] p = StandInSettings.Parse(StandInSettings.GooglePlayer);
		GooglePlayManager.Instance.player = p == null ? null : new GooglePlayerTemplate { playerId = p[0], name = p[1], hiResImageUrl = p[2] };
		pending = new GooglePlayConnectionResult { code = p == null ? GP_ConnectionResultCode.SIGN_IN_FAILED : GP_ConnectionResultCode.SUCCESS };
		Console.WriteLine("[GooglePlay] connect: " + (p == null ? "failed, no player set" : p[1]));
		Invoke("Report", 0f);
	}

	void Report()
	{
		ActionConnectionResultReceived(pending);
	}

	public void Disconnect()
	{
		GooglePlayManager.Instance.player = null;
		Console.WriteLine("[GooglePlay] disconnect");
	}
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
	/// <summary>The signed-in player; null until a connection succeeds.</summary>
	public GooglePlayerTemplate player { get; internal set; }

	public void UnlockAchievementById(string id)
	{
		Console.WriteLine("[GooglePlay] unlock achievement " + id);
	}
}
