// Stand-in settings for the sign-in plug-ins (Google Play, Facebook): which player signs in, set by the host or tests.
using System.IO;

public static class StandInSettings
{
	/// <summary>"id|name|photoFilePath", or null: sign-in fails.</summary>
	public static string GooglePlayer, FacebookPlayer;

	/// <summary>id, name and a file:// URL of the photo (empty when no file is named); null when unset.</summary>
	internal static string[] Parse(string setting)
	{
		if (string.IsNullOrEmpty(setting))
		{
			return null;
		}
		string[] p = (setting + "||").Split('|');
		string url = p[2] == string.Empty ? string.Empty : "file://" + Path.GetFullPath(p[2]);
		return new string[] { p[0], p[1], url };
	}
}
