/// <summary>
/// The day's counters that DailyTask checks, kept in Prefs under "Daily*" keys. DailyTask calls
/// Reset on a new day and Load on the same day. A Row counter counts events in a row and drops to
/// 0 on the opposite event: a loss breaks both win rows, a conceded goal the goal row.
/// </summary>
public static class DailyStat
{
	public static int Coins;
	public static int Wins;
	public static int Goals;
	public static int Games;
	public static int FWins;
	public static int WinsRow;
	public static int GoalsRow;
	public static int FWinsRow;

	/// <summary>
	/// The dry-win row as it was before the last win. Game.SetWin reports every win (AddWin) first
	/// and only then a dry one (AddFWins), so AddWin breaks the row and AddFWins continues it.
	/// </summary>
	static int fWinsRowBeforeWin;

	static DailyStat()
	{
		Load();
	}

	public static void AddCoins(int count)
	{
		Coins = Put("DailyCoins", Coins + count);
	}

	public static void AddWin()
	{
		Wins = Put("DailyWins", Wins + 1);
		WinsRow = Put("DailyWinsRow", WinsRow + 1);
		fWinsRowBeforeWin = FWinsRow;
		FWinsRow = Put("DailyFWinsRow", 0);
	}

	public static void AddLoses()
	{
		WinsRow = Put("DailyWinsRow", 0);
		FWinsRow = Put("DailyFWinsRow", 0);
	}

	public static void AddGames()
	{
		Games = Put("DailyGames", Games + 1);
	}

	public static void AddGoals()
	{
		Goals = Put("DailyGoals", Goals + 1);
		GoalsRow = Put("DailyGoalsRow", GoalsRow + 1);
	}

	public static void AddGoalsLost()
	{
		GoalsRow = Put("DailyGoalsRow", 0);
	}

	/// <summary>
	/// A win with no goal conceded.
	/// </summary>
	public static void AddFWins()
	{
		FWins = Put("DailyFWins", FWins + 1);
		FWinsRow = Put("DailyFWinsRow", fWinsRowBeforeWin + 1);
	}

	public static void Reset()
	{
		Coins = Put("DailyCoins", 0);
		Wins = Put("DailyWins", 0);
		Goals = Put("DailyGoals", 0);
		Games = Put("DailyGames", 0);
		FWins = Put("DailyFWins", 0);
		WinsRow = Put("DailyWinsRow", 0);
		GoalsRow = Put("DailyGoalsRow", 0);
		FWinsRow = Put("DailyFWinsRow", 0);
	}

	public static void Load()
	{
		Coins = Prefs.GetInt("DailyCoins");
		Wins = Prefs.GetInt("DailyWins");
		Goals = Prefs.GetInt("DailyGoals");
		Games = Prefs.GetInt("DailyGames");
		FWins = Prefs.GetInt("DailyFWins");
		WinsRow = Prefs.GetInt("DailyWinsRow");
		GoalsRow = Prefs.GetInt("DailyGoalsRow");
		FWinsRow = Prefs.GetInt("DailyFWinsRow");
	}

	static int Put(string key, int value)
	{
		Prefs.SetInt(key, value);
		return value;
	}
}
