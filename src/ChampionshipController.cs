/// <summary>
/// Holds the championship that matches played for a score (Session.bidScore above 0) report to
/// through Fox.AddScore.
/// </summary>
public static class ChampionshipController
{
	public static string ChampIDSaver = "Main";
}
