// Stand-in for the Facebook plug-ins: sign-in and user data (SPFacebook) and link sharing (Facebook.Unity.FB).
// The user is the one StandInSettings.FacebookPlayer names.
using System;
using SA.Common.Models;
using SA.Common.Pattern;

public enum FB_ProfileImageSize
{
	large,
}

public class FB_Result : Result
{
	public FB_Result(bool succeeded) : base(succeeded) { }
}

public class FB_LoginResult : FB_Result
{
	public FB_LoginResult(bool succeeded) : base(succeeded) { }
}

public class FB_UserInfo
{
	public string FirstName;
	internal string photoUrl;

	public string GetProfileUrl(FB_ProfileImageSize size)
	{
		return photoUrl;
	}
}

/// <summary>Answers come on the frame after each request, as the service answers later.</summary>
public class SPFacebook : Singleton<SPFacebook>
{
	public static Action OnInitCompleteAction = delegate { };
	public static Action<FB_LoginResult> OnAuthCompleteAction = delegate { };
	public static Action<FB_Result> OnUserDataRequestCompleteAction = delegate { };

	public bool IsInited { get; private set; }
	public bool IsLoggedIn { get; private set; }
	public string UserId { get; private set; }
	public FB_UserInfo userInfo { get; private set; }

	bool loginOk, dataOk;

	public void Init()
	{
		IsInited = true;
		Console.WriteLine("[Facebook] init");
		Invoke("ReportInit", 0f);
	}

	public void Login()
	{
		loginOk = IsLoggedIn = StandInSettings.Parse(StandInSettings.FacebookPlayer) != null;
		Console.WriteLine("[Facebook] login: " + (loginOk ? "ok" : "failed, no player set"));
		Invoke("ReportLogin", 0f);
	}

	public void LoadUserData()
	{
		string[] p = IsLoggedIn ? StandInSettings.Parse(StandInSettings.FacebookPlayer) : null;
		dataOk = p != null;
		if (dataOk)
		{
			UserId = p[0];
			userInfo = new FB_UserInfo { FirstName = p[1], photoUrl = p[2] };
		}
		Console.WriteLine("[Facebook] load user data: " + (dataOk ? p[1] : "failed"));
		Invoke("ReportData", 0f);
	}

	public void Logout()
	{
		IsLoggedIn = false;
		Console.WriteLine("[Facebook] logout");
	}

	void ReportInit()
	{
		OnInitCompleteAction();
	}

	void ReportLogin()
	{
		OnAuthCompleteAction(new FB_LoginResult(loginOk));
	}

	void ReportData()
	{
		OnUserDataRequestCompleteAction(new FB_Result(dataOk));
	}
}

namespace Facebook.Unity
{
	/// <summary>
	/// Facebook's SDK derives IShareResult from IResult, which adds Error and Cancelled; this stub
	/// gives only PostId, so a cancelled share shows only as an empty id.
	/// </summary>
	public interface IShareResult
	{
		string PostId { get; }
	}

	public static class FB
	{
		class ShareResult : IShareResult
		{
			public string PostId { get; set; }
		}

		/// <summary>Posts for the signed-in user (a new post id); with no user the share is cancelled (empty id).</summary>
		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, Action<IShareResult> callback)
		{
			bool ok = StandInSettings.Parse(StandInSettings.FacebookPlayer) != null;
			Console.WriteLine("[Facebook] share " + contentURL + " \"" + contentTitle + "\": " + contentDescription + (ok ? "" : " (cancelled, no player set)"));
			// The callback runs before ShareLink returns, whereas Facebook's SDK calls it later,
			// once the share dialog closes.
			if (callback != null) callback(new ShareResult { PostId = ok ? Guid.NewGuid().ToString("N") : string.Empty });
		}
	}
}
