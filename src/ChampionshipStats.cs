/// <summary>
/// The current championship match's results that Game reports with Fox.AddScore; cleared when a
/// match or a rematch starts.
/// </summary>
public static class ChampionshipStats
{
	public static int wins;
	public static int loses;
	public static int goals;
	public static int goalsLost;

	public static void Reset()
	{
		wins = 0;
		loses = 0;
		goals = 0;
		goalsLost = 0;
	}
}
