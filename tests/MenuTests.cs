/*
 * Drives the menu scenes through World's scripted commands (scene, wait, click, drag, type) and
 * checks what the player sees: texts found by their hierarchy path, image sprite names, and the
 * prefs and static stats behind them. Most tests start with Menu, which resets the world and loads
 * MainMenu with English labels. They then call Menu again with the returned prefs folder to check
 * what a relaunch keeps. Time rules for energy timers, the daily bonus and the daily task are
 * driven by rewriting stored timer values or dates to earlier ones. The settings test goes through
 * LogIn instead, which waits on a real server connection.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The main menu and the player's economy: profile, energy timers, daily bonus and task, fortune wheel, shop,
// settings, statistics and the ways between the scenes.
public class MenuTests
{
	// An active object by the end of its path (or its name), its text, its image's sprite.
	static GameObject Obj(string path)
	{
		// Walks every active transform and builds its full path by prepending parent names. The
		// first match found wins: an exact path, or one ending in "/" plus the argument. So
		// "Content/Cost" matches "Gold/Content/Cost" but not "GoldContent/Cost".
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			string p = t.name;
			for (Transform u = t.parent; u != null; u = u.parent) p = u.name + "/" + p;
			if (p == path || p.EndsWith("/" + path)) return t.gameObject;
		}
		// Null when no active object matches; Shown turns that into false.
		return null;
	}

	static bool Shown(string path) { return Obj(path) != null; }

	static string Text(string path)
	{
		GameObject go = Obj(path);
		// Fails with the path in the message when the object is hidden or absent, rather than
		// failing later on a null.
		Assert.True(go != null, "not shown: " + path);
		UnityEngine.UI.Text t = go.GetComponent<UnityEngine.UI.Text>();
		// Prefers a UI Text and falls back to a world-space TextMesh.
		return t != null ? t.text : go.GetComponent<TextMesh>().text;
	}

	/// <summary>
	/// Name of the sprite on the object's Image; the tests compare skin and icon names with it.
	/// </summary>
	static string Sprite(string path) { return Obj(path).GetComponent<UnityEngine.UI.Image>().sprite.name; }

	/// <summary>
	/// A date some days before today, as month/day/year in the invariant culture; this is the form
	/// the tests write into the daily bonus and daily task date prefs. Day(1) gives yesterday.
	/// </summary>
	static string Day(int ago) { return DateTime.Now.AddDays(-ago).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture); }

	// A fresh start in the menu: the prefs seeded by StatInMainMenu, the tutorial seen, English labels.
	static string Menu(string data = null)
	{
		// data is a prefs folder returned by an earlier call, so passing it back reopens the menu
		// over the same saved state; null starts from empty prefs.
		World.Fresh(data);
		Loc.DefaultLanguage = SystemLanguage.English;
		Users.User1.Level = 0;
		// Only a first start marks the tutorial as seen; a restart keeps what the saved prefs
		// hold.
		if (data == null) Prefs.SetInt("Tutorial", 1);
		// The 1.1 s wait gives time-driven labels such as the energy countdown a tick before the
		// caller reads them.
		World.Do("scene MainMenu", "wait 1.1");
		return PlayerPrefs.Folder;
	}

	// A guest signs up (or, on a later start, in) to the server; the menu opens once the prefs are synced
	// (real time: a socket).
	static void LogIn(bool first = true)
	{
		// A first start registers a new user; a later one reopens the Login scene over the prefs
		// kept from the first run.
		if (first) World.SignUp(); else World.Do("scene Login");
		// Up to 500 rounds of 20 ms real sleep plus 0.02 s of game time, so the socket can answer;
		// about 10 s of real time before giving up.
		for (int i = 0; i < 500 && SceneManager.GetActiveScene().name != "MainMenu"; i++)
		{
			System.Threading.Thread.Sleep(20);
			World.Do("wait 0.02");
		}
		World.Do("wait 0.5");
		// On failure the world log is the message, showing how far the login got.
		Assert.True(Shown("PlayerName"), World.Log.ToString());
	}

	[Fact]
	public void FirstStartSeedsTheProfileOnceAndTheMenuShowsIt()
	{
		string data = Menu();
		// A fresh profile starts with 3000 coins, shown with a space between the thousands.
		Assert.Equal("3 000", Text("Coins"));
		Assert.Equal("0", Text("Crystals"));
		Assert.Equal("5/5", Text("Energy"));
		Assert.Equal(Users.User1.Name, Text("PlayerName"));
		Assert.Equal("0", Text("Level"));
		Assert.Equal("0 / 50 XP", Text("Exp"));
		Assert.Equal("Star Blue", Sprite("TeamImage"));
		// Coins are set directly; experience goes through AddExp so the level is computed from it.
		Stats.coins = 120;
		// 80 XP from level 0, whose level costs 50, leaves level 1 with 30 of the next 60 XP. The
		// bar's x scale is then 30 / 60 = 0.5.
		Stats.AddExp(80);
		// A restart over the same prefs keeps the changed coins and experience instead of seeding
		// them again.
		Menu(data);
		Assert.Equal("120", Text("Coins"));
		Assert.Equal("1", Text("Level"));
		Assert.Equal("30 / 60 XP", Text("Exp"));
		Assert.Equal(0.5f, Program.Find("ExpLine").transform.localScale.x, 3);
		// Back from another scene the skin is drawn again.
		World.Do("scene Stats", "scene MainMenu", "wait 0.1");
		Assert.Equal("Star Blue", Sprite("TeamImage"));
	}

	[Fact]
	public void SpentEnergyRefillsOnTimersThatSurviveARestart()
	{
		string data = Menu();
		// Spending two energy starts two refill timers; the countdown reads under two minutes.
		Stats.energy -= 2;
		World.Do("wait 1.1");
		Assert.Equal("3/5", Text("Energy"));
		Assert.Matches("^0[01]:[0-9]{2}$", Text("EnergyTime"));
		// The host is closed for 31 seconds: the first timer has ended, the second goes on.
		string timers = Regex.Replace(PlayerPrefs.GetString("TimersListBinary"), @"<time>([0-9.]+)</time>",
			m => "<time>" + (double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) - 31).ToString(System.Globalization.CultureInfo.InvariantCulture) + "</time>");
		PlayerPrefs.SetString("TimersListBinary", timers);
		Menu(data);
		Assert.Equal("4/5", Text("Energy"));
		Assert.Matches("^00:(2[0-9]|30)$", Text("EnergyTime"));
	}

	// A later timer is queued 30 s after the last running one (two running: 30 and 60 s, the third at 90).
	[Theory]
	[InlineData(1, 0, 0, "^00:(29|30)$")]
	[InlineData(1, 1, 3695, "^01:02:3[0-5]$")]
	[InlineData(2, 1, 0, "^01:(2[5-9]|30)$")]
	public void EnergyTimersQueueOneAfterAnotherAndShowMinutesOrHours(int first, int second, int later, string pattern)
	{
		Menu();
		Stats.energy -= first;
		Stats.energy -= second;
		// Each spent point of energy adds one timer whose id starts with Energy_.
		Assert.Equal(first + second, Timer.Instance.GetTimers().FindAll(t => t.id.StartsWith("Energy_")).Count);
		// The patterns show that the label follows the last queued timer. One spent gives 30 s.
		// One plus one pushed 3695 s later gives 60 + 3695 = 3755 s, that is 01:02:35 less the
		// wait. Two plus one gives the third timer at 90 s, 01:30.
		foreach (Timer.timer t in Timer.Instance.GetTimers()) t.time += later;
		World.Do("wait 1.1");
		Assert.Matches(pattern, Text("EnergyTime"));
		Assert.Equal(0, EnergyTab.CheckTimers());
	}

	[Fact]
	public void DailyBonusShowsOnceADayAndPaysTheDay()
	{
		string data = Menu();
		Assert.True(Shown("DailyBonus/Content/Day1/Check"));
		Assert.False(Shown("DailyBonus/Content/Day2/Check"));
		// Day 1 pays 100 coins, 3000 becoming 3100, and the claim closes the window.
		World.Do("click DailyBonusClaim", "wait 0.1");
		Assert.Equal(3100, Stats.coins);
		Assert.False(Shown("DailyBonus"));
		Menu(data);
		Assert.False(Shown("DailyBonus"));
		// The next day the streak goes on: day 2 pays two energy.
		Prefs.SetString("daySevenDays", Day(1));
		Menu(data);
		Assert.True(Shown("DailyBonus/Content/Day2/Check"));
		// Day 2 adds two energy on top of the full five, and the label then reads just 7.
		World.Do("click DailyBonusClaim", "wait 1.1");
		Assert.Equal("7", Text("Energy"));
	}

	// The stored date reads the same on a device whose culture puts the day first.
	[Theory]
	[InlineData(1, 2, 3, "en-GB")]
	[InlineData(1, 6, 0, "")]
	[InlineData(3, 4, 0, "")]
	[InlineData(0, 4, -1, "")]
	public void DailyBonusStreakFollowsTheCalendar(int daysAgo, int lastDay, int expected, string culture)
	{
		World.Fresh();
		Prefs.SetString("daySevenDays", Day(daysAgo));
		Prefs.SetInt("numDayFromSevenDays", lastDay);
		// An empty culture name selects the invariant culture; en-GB puts the day before the
		// month, so a stored month-first date must not be read with the device culture.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(culture);
		// Rows: yesterday after day 2 gives day 3; yesterday after day 6 starts over at 0; three
		// days ago breaks the streak back to 0; today gives -1, nothing to pay.
		Assert.Equal(expected, DailyBonus.GetDay());
		// A second call on the same day returns -1, so the first call itself records today as
		// taken.
		Assert.Equal(-1, DailyBonus.GetDay());
	}

	[Fact]
	public void DailyTaskIsPaidOnceAndKeptOverARestart()
	{
		string data = Menu();
		Assert.Equal("TaskNormal", Sprite("TaskIcon"));
		// The first start stores today's date as the task's date.
		Assert.Equal(DailyTask.NowDate, Prefs.GetString("DateDailyTask"));
		// Today's task, as saved: play two games for 75 coins.
		Prefs.SetString("templateTaskType", "Games");
		Prefs.SetInt("templateTaskCount", 2);
		Prefs.SetString("templateTaskBonusType", "coins");
		Prefs.SetInt("templateTaskBonusCount", 75);
		// Two games meet the saved count of 2, so after the restart the icon shows the task
		// complete.
		DailyStat.AddGames();
		DailyStat.AddGames();
		Menu(data);
		Assert.Equal("TaskComplete", Sprite("TaskIcon"));
		World.Do("click DailyTaskButton");
		Assert.Equal("2 / 2", Text("DailyTaskWindow/Progress"));
		// Two claims pay 75 only once: 3000 + 75 = 3075.
		World.Do("click DailyTaskClaim", "click DailyTaskClaim");
		Assert.Equal(3075, Stats.coins);
		Assert.Equal("TaskDone", Sprite("TaskIcon"));
		Assert.True(Shown("DailyTaskWindow/Completed"));
		Menu(data);
		Assert.Equal("TaskDone", Sprite("TaskIcon"));
		// A new day: a new task for the level and the counters start again.
		Prefs.SetString("DateDailyTask", Day(1));
		Menu(data);
		Assert.Equal(0, DailyStat.Games);
		Assert.Equal("False", Prefs.GetString("templateTaskGetBonus"));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(3)]
	[InlineData(7)]
	public void DailyTasksArePickedForTheLevel(int level)
	{
		TaskTemplates templates = new TaskTemplates();
		// Fifty random draws must all stay at or below the level, and each tested level must have
		// at least one template of exactly that level.
		for (int i = 0; i < 50; i++) Assert.True(templates.GetRandom(level).Level <= level);
		Assert.Contains(templates.Templates, t => t.Level == level);
	}

	[Fact]
	public void FortuneSpinPaysTheSectorItStopsOn()
	{
		Menu();
		Stats.crystals = 1;
		// One crystal pays for a spin.
		World.Do("click FortuneButton", "wait 0.5", "click SpinButton");
		Assert.Equal(0, Stats.crystals);
		int coins = Stats.coins, energy = Stats.energy;
		// 20 s lets the wheel stop. Its z angle is wrapped into 0 to 360 and cut into 45° sectors
		// to find the prize that should have been paid. For example, -100° wraps to 260°, which is
		// sector 5.
		World.Do("wait 20.1");
		FortuneSpin wheel = UnityEngine.Object.FindObjectOfType<FortuneSpin>();
		int sector = (int)((wheel.spin.transform.rotation.eulerAngles.z % 360 + 360) % 360 / 45);
		FortuneSpin.bonus prize = wheel.bonuses.Find(b => b.id == sector);
		Assert.Equal(prize.type == FortuneSpin.bonus.etype.coins ? coins + prize.count : coins, Stats.coins);
		// Crystals were 0 after paying for the spin, so only a crystal prize leaves any.
		Assert.Equal(prize.type == FortuneSpin.bonus.etype.crystal ? prize.count : 0, Stats.crystals);
		Assert.Equal(prize.type == FortuneSpin.bonus.etype.energy ? energy + prize.count : energy, Stats.energy);
		// No crystals, no spin.
		Stats.crystals = 0;
		World.Do("click SpinButton", "wait 1");
		Assert.Equal(1, wheel.curvePoint);
	}

	[Fact]
	public void FortunePlayerPrizeUnlocksOnlyLockedSkins()
	{
		World.Fresh();
		World.Do("scene Fortune");
		// With those four bought, 30 draws must only ever give one of the two skins left locked.
		foreach (string n in new string[] { "Russia", "Canada", "Sweden", "Gold" }) Prefs.SetInt("buyTeam_" + n, 1);
		for (int i = 0; i < 30; i++) Assert.Contains(SkinCache.instance.GetLockedRandomSkin().name, new string[] { "Finland", "Dragons" });
	}

	[Fact]
	public void ShopSellsTeamsAndLineUps()
	{
		string data = Menu();
		// 6000 coins: Star Green costs 5500, which leaves 500.
		Stats.coins = 6000;
		World.Do("click ShopButton", "wait 0.5");
		Assert.Equal("Selected", Text("Star Blue/Content/ButtonText"));
		Assert.True(Shown("Gold/Content/Locked"));
		Assert.False(Shown("Russia/Content/Locked"));
		World.Do("click Star Green", "wait 0.1");
		Assert.Equal(500, Stats.coins);
		Assert.Equal("Star Green", Prefs.GetString("selectedTeam"));
		Assert.Equal("Star Green", Users.User1.Team.Name);
		// The Locked mark follows the balance: Russia was open at 6000 coins and is locked at 500.
		Assert.True(Shown("Russia/Content/Locked"));
		World.Do("click Star Red", "wait 0.1");
		// Selecting Star Red, which is free, turns Star Green's button back to Select.
		Assert.Equal("Select", Text("Star Green/Content/ButtonText"));
		float x = Program.Find("Finland").transform.position.x;
		// An 8-unit drag to the left scrolls the team list; Finland must move more than 5 units.
		World.Do("drag Finland -8 0", "wait 1");
		Assert.True(Program.Find("Finland").transform.position.x < x - 5);
		World.Do("click PositionsTab", "click Position_Wall");
		// Without crystals the wall line-up is neither bought nor selected.
		Assert.NotEqual(3, Prefs.GetInt("selectedPosition"));
		Stats.crystals = 5;
		// Five crystals buy it and select position 3; the positions tab hides the team cards.
		World.Do("click Position_Wall", "wait 0.1");
		Assert.Equal(0, Stats.crystals);
		Assert.Equal(3, Prefs.GetInt("selectedPosition"));
		Assert.False(Shown("Star Green"));
		World.Do("click TeamsTab", "click Star Green");
		// Star Green is already owned, so selecting it again costs nothing.
		Assert.Equal(500, Stats.coins);
		Assert.Equal("Star Green", Prefs.GetString("selectedTeam"));
	}

	[Theory]
	[InlineData("Star Green", "5 500")]
	[InlineData("Sweden", "8 000")]
	[InlineData("Finland", "7 500")]
	[InlineData("Gold", "44")]
	[InlineData("Dragons", "53")]
	[InlineData("Star Red", "Free")]
	public void TeamPricesComeFromTheirStats(string team, string price)
	{
		World.Fresh();
		Loc.DefaultLanguage = SystemLanguage.English;
		World.Do("scene Shop");
		// Coin prices use a space between thousands; Star Red reads Free.
		Assert.Equal(price, Text(team + "/Content/Cost"));
	}

	[Theory]
	[InlineData(false, 1000, 999, 0, false)]
	[InlineData(false, 1000, 1000, 0, true)]
	[InlineData(true, 5, 9999, 4, false)]
	[InlineData(true, 5, 0, 5, true)]
	public void CardsAreAffordableInTheirOwnCurrency(bool crystals, int cost, int coins, int crystalCount, bool expected)
	{
		World.Fresh();
		Stats.coins = coins;
		Stats.crystals = crystalCount;
		CardShop card = new GameObject("Card").AddComponent<CardShop>();
		card.isCrystals = crystals;
		card.cost = cost;
		// 999 coins miss a 1000 price and 1000 meets it exactly. 4 crystals miss a 5 crystal price
		// even with 9999 coins, and 5 crystals meet it with no coins at all.
		Assert.Equal(expected, card.GetBuyAvilable());
		card.isBuy = true;
		// A card already bought counts as available whatever the balance.
		Assert.True(card.GetBuyAvilable());
	}

	[Fact]
	public void SettingsChangeNameLanguageAndSound()
	{
		World.Fresh();
		Loc.DefaultLanguage = SystemLanguage.English;
		LogIn();
		string data = PlayerPrefs.Folder;
		// Typing x* must not leave the name as x.
		World.Do("type NameInput x*", "click ChangeNameButton");
		Assert.NotEqual("x", Text("PlayerName"));
		// Brackets, the colon and quotes are dropped: [Ice]: "Wolf" becomes Ice Wolf.
		World.Do("type NameInput [Ice]: \"Wolf\"", "click ChangeNameButton", "wait 1");
		Assert.Equal("Ice Wolf", Text("PlayerName"));
		Assert.Equal("Shop", Text("ShopButton/Label"));
		// One click switches the labels from English to Russian; the next switches them back.
		World.Do("click LanguageButton", "wait 0.1");
		Assert.Equal("Магазин", Text("ShopButton/Label"));
		Assert.Equal("Русский", Text("LanguageButton/Language"));
		World.Do("click LanguageButton", "click SoundToggle");
		Assert.False(Config.sound);
		// Sound off also sets the global listener volume to 0.
		Assert.Equal(0, AudioListener.volume);
		// A new start: the server gives the new name back; the sound stays off.
		World.Fresh(data);
		LogIn(false);
		Assert.Equal("Ice Wolf", Text("PlayerName"));
		Assert.False(Program.Find("SoundToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
		World.Do("click SoundToggle");
		Assert.True(Config.sound);
	}

	[Theory]
	[InlineData(0, 0, "0")]
	[InlineData(10, 6, "6 (60%) Beginner")]
	[InlineData(9, 7, "7 (77%) Strong")]
	[InlineData(20, 20, "20 (100%) Invincible")]
	public void StatsShowWinsWithPercentAndRank(int games, int wins, string text)
	{
		World.Fresh();
		Loc.DefaultLanguage = SystemLanguage.English;
		Stats.countGames = games;
		Stats.countWins = wins;
		Stats.countGoals = 1234;
		Stats.totalExp = 60;
		World.Do("scene Stats");
		// No games shows 0 with no percent or rank. 7 of 9 is 77.7%, shown as 77; the rank word
		// changes with the percent.
		Assert.Equal(text, Text("Wins"));
		Assert.Equal(games.ToString(), Text("Games"));
		Assert.Equal("1 234", Text("Goals"));
		Assert.Equal("1", Text("Level"));
		// 60 total XP is level 1 with 10 of 60, the first level having taken 50.
		Assert.Equal("10 / 60 XP", Text("Exp"));
	}

	[Fact]
	public void MenuButtonsOpenScenesWindowsAndLinks()
	{
		World.Fresh();
		World.Do("scene MainMenu", "wait 0.1");
		// Without the tutorial flag, which only Menu sets, the play card is hidden; the tutorial
		// button opens the Tutorial scene and sets the flag.
		Assert.False(Shown("PlayOneOnOne"));
		World.Do("click TutorialButton", "wait 0.1");
		Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
		Assert.Equal(1, Prefs.GetInt("Tutorial"));
		Menu();
		World.Do("click RulesButton");
		// Clicking the shop while the rules window is open leaves the scene unchanged; closing the
		// rules removes its clone.
		World.Do("click ShopButton", "click CloseRules", "wait 0.1");
		Assert.False(Shown("RulesWindow(Clone)"));
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		WindowUI.Instance.Show("Title", "Info");
		Assert.True(Shown("WindowUI/Content"));
		World.Do("click WindowClose", "wait 0.5");
		Assert.False(Shown("WindowUI/Content"));
		// The link buttons log their URLs, and Quit sets Application.quitRequested, which is reset
		// so the later steps go on.
		World.Do("click GroupLink", "click RateLink", "click QuitButton");
		Assert.Contains("OpenURL: https://vk.com/", World.Log.ToString());
		Assert.Contains("OpenURL: https://play.google.com/store/apps", World.Log.ToString());
		Assert.True(Application.quitRequested);
		Application.quitRequested = false;
		// Calling MouseDown directly starts the scene load; the progress label shows a percent
		// with one decimal, such as 42.5%.
		Obj("StatsButton").GetComponent<OpenScene>().MouseDown();
		Assert.Matches(@"^[0-9]+\.[0-9]%$", Text("LoadProgress"));
		World.Do("wait 0.1", "click Back", "wait 0.1", "click FortuneButton");
		// Back returns to the scene pushed here and empties the list; the log must also record an
		// ad video.
		Back.scenes.Add("Stats");
		World.Do("click Back", "wait 0.1");
		Assert.Equal("Stats", SceneManager.GetActiveScene().name);
		Assert.Contains("[Ads] show video", World.Log.ToString());
		Assert.Empty(Back.scenes);
		// The rate-me prompt comes once, after the first win.
		Stats.countWins = 1;
		// After the first win, choosing later on the rate prompt sets RateMeDialog to 1, and the
		// next menu load shows no prompt.
		World.Do("scene MainMenu", "click RateLater", "scene MainMenu");
		Assert.False(Shown("RateMePrompt(Clone)"));
		Assert.Equal(1, Prefs.GetInt("RateMeDialog"));
	}

	[Theory]
	[InlineData("PlayTraining", 0, 0, 0, true)]
	[InlineData("PlayBlitz", 100, 1, 0, true)]
	[InlineData("PlayBlitz", 99, 5, 0, false)]
	[InlineData("PlayBlitz", 3000, 0, 0, false)]
	[InlineData("PlayChamp", 3000, 5, 0, false)]
	[InlineData("PlayChamp", 200, 2, 50, true)]
	public void GameCardsNeedCoinsEnergyAndLevel(string card, int coins, int energy, int exp, bool open)
	{
		Menu();
		Stats.coins = coins;
		Stats.energy = energy;
		Stats.totalExp = exp;
		// The menu is reloaded so the cards are built from the values just set.
		World.Do("scene MainMenu", "wait 0.1");
		Assert.Equal(energy + "/5", Text("Energy"));
		Assert.Equal(open, Obj(card).GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.Equal(!open, Shown(card + "/Unavailable"));
	}

	[Theory]
	[InlineData(0, "Game", Session.eType.blitz)]
	[InlineData(110, "MainMenu", Session.eType.none)]
	public void PlayStartsABlitzBelowLevelTwo(int exp, string scene, Session.eType type)
	{
		Menu();
		Stats.totalExp = exp;
		Session.SetInstanceType(Session.eType.none);
		// At 0 XP Play starts a blitz game. At 110 XP, which is level 2 (50 + 60), the player
		// stays in the menu with no session type.
		World.Do("click PlayOneOnOne", "wait 0.5");
		Assert.Equal(scene, SceneManager.GetActiveScene().name);
		Assert.Equal(type, Session.InstanceType);
	}
}
