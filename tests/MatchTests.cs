/*
 * Plays matches inside the Game and Tutorial scenes by scripting the engine loop: World.Do runs
 * commands such as scene, wait, click and drag, while Hold and Release move the Input mouse frame
 * by frame. The tests then read the static Session, Config, Stats and DailyStat state,
 * Game.Instance and the pieces' Player components. Most tests start with Match, which resets the
 * device through World.Fresh and configures the session before the scene is loaded. A test that
 * changes the team or prefs afterwards loads the Game scene again so that the change is read.
 * Achievement and share checks look for lines in World.Log, and those tests call GoogleSignIn
 * before Match.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Matches on one device: turns, aiming and shooting, shot options, the held puck, goals and fouls, the end
// screen and the tutorial.
public class MatchTests
{
	// The one full-power shot of the line-up that knocks the puck into goal 2.
	const string Scoring = "drag P1_3 -3.15 2.16";

	static Player P(string name) { return Program.Find(name).GetComponent<Player>(); }
	/// <summary>
	/// The Vector3 position becomes a Vector2 through the implicit conversion, which drops z, so
	/// positions compare in the plane.
	/// </summary>
	static Vector2 Pos(string name) { return Program.Find(name).transform.position; }
	static string DragBy(string piece, float dx, float dy)
	{
		Vector2 p = Pos(piece);
		// InvariantCulture keeps '.' as the decimal mark in the command, even after a test has
		// switched the current culture to one that writes a decimal comma.
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2}", piece, p.x + dx, p.y + dy);
	}

	static bool Logged(string text) { return World.Log.ToString().Contains(text); }

	// A match as a menu card configures it, opened straight in the Game scene.
	static void Match(Session.eType mode, int bid = 0, int energy = 0)
	{
		World.Fresh();
		Loc.DefaultLanguage = SystemLanguage.English;
		Users.User1.Name = "Ann";
		// The team's third number is the shot force, as the impulse theory shows; tests that try
		// other teams replace this one and reload the scene.
		Users.User1.Team = new Team("Star Blue", 1, 1, 1);
		Users.User2 = new Users.User("Player 2");
		Stats.coins = 500;
		Stats.energy = 5;
		Session.ConfigSession(mode, bid, 3, 0, energy, 0);
		World.Do("scene Game", "wait 0.1");
	}

	// The Google sign-in stand-in answers once, so that achievements are reported to it.
	static void GoogleSignIn()
	{
		World.Fresh();
		StandInSettings.GooglePlayer = "g7|Gamer|";
		World.Do("scene Login", "wait 0.2");
		StandInSettings.GooglePlayer = null;
	}

	// Press on the piece and hold the pointer at the world point (a drag not yet released).
	static void Hold(string piece, float x, float y)
	{
		// The piece's world position is turned into screen coordinates with the main camera, as a
		// real pointer would report them.
		Vector3 from = Camera.main.WorldToScreenPoint(Pos(piece));
		// One frame with the button up at the piece, so that the press which follows starts from a
		// released state.
		Input.SetMouse(from, false);
		World.Do("wait 0.02");
		Input.SetMouse(from, true);
		World.Do("wait 0.1");
		// The pointer then moves while still pressed; the 0.3 s lets the sight update before the
		// test reads it.
		Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)), true);
		World.Do("wait 0.3");
	}

	static void Release()
	{
		// The pointer stays where Hold left it and only the button is lifted, which fires the
		// shot.
		Input.SetMouse(Input.mousePosition, false);
		World.Do("wait 0.02");
	}

	[Fact]
	public void TrainingFromTheMenuPassesTheTurnWhenTheShotSettlesAndWhenTheTimerRunsOut()
	{
		World.Fresh();
		Loc.DefaultLanguage = SystemLanguage.English;
		Prefs.SetInt("Tutorial", 1);
		World.Do("scene MainMenu", "wait 1");
		Users.User1.Team = new Team("Star Blue", 1, 3, 1);
		World.Do("click PlayTraining", "wait 1");
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Equal(Session.eType.trening, Session.InstanceType);
		Assert.Equal("3", World.Text("Goals"));
		Assert.Equal(Player.eType.Player1, Session.CurrentPlayer);
		Assert.True(P("P1_0").flare.activeSelf && P("P1_0").activeCircle.activeSelf);
		Assert.False(P("P2_0").flare.activeSelf);
		// The turn bar is time1's x scale: at most 1, and shrinking as the turn runs.
		float bar = Game.Instance.time1.localScale.x;
		World.Do("wait 1");
		Assert.True(Game.Instance.time1.localScale.x < bar && bar <= 1);

		World.Do("drag P1_4 -2 -0.5", "wait 0.5");
		Assert.True(Config.isKicked);
		Assert.Equal(Player.eType.Player1, Session.CurrentPlayer);
		// The turn passes only once the shot has settled, so by then every rigid body has zero
		// velocity.
		Assert.True(World.Until(() => Session.CurrentPlayer == Player.eType.Player2, 5));
		foreach (Rigidbody2D body in Game.Instance.rigidBodys) Assert.Equal(Vector2.zero, body.velocity);
		Assert.True(P("P2_0").flare.activeSelf);
		Assert.False(P("P1_0").flare.activeSelf || P("P2_0").activeCircle.activeSelf);

		// Player 2 has 10 s; Player 1's team adds 4 s to its 10.
		World.Do("wait 9.5");
		Assert.Equal(Player.eType.Player2, Session.CurrentPlayer);
		// With 0.5 s of 10 left the scale is 0.05, inside 0.01 to 0.1.
		Assert.InRange(Game.Instance.time2.localScale.x, 0.01f, 0.1f);
		World.Do("wait 1");
		Assert.Equal(Player.eType.Player1, Session.CurrentPlayer);
		// Player 1's turn lasts 14 s: it is still running at 12.8 s and over by 14.3 s, with "End
		// Turn Exit Time" logged.
		World.Do("wait 12.8");
		Assert.Equal(Player.eType.Player1, Session.CurrentPlayer);
		World.Do("wait 1.5");
		Assert.Equal(Player.eType.Player2, Session.CurrentPlayer);
		Assert.Contains("End Turn Exit Time", World.Log.ToString());
	}

	[Fact]
	public void SwitchPlayerCyclesTheSidesAndGivesEachItsTurnTime()
	{
		Match(Session.eType.vs2players);
		Users.User2.timeTurn = 3;
		// From None, SwitchPlayer gives Player1 first and then Player2.
		Session.CurrentPlayer = Player.eType.None;
		Session.SwitchPlayer();
		Assert.Equal(Player.eType.Player1, Session.CurrentPlayer);
		Session.SwitchPlayer();
		Assert.Equal(Player.eType.Player2, Session.CurrentPlayer);
		// Player 2's timeTurn of 3 s ends the turn between 2.9 s and 3.1 s, and the turn goes back
		// to Player 1.
		World.Do("wait 2.9");
		Assert.Equal(Player.eType.Player2, Session.CurrentPlayer);
		World.Do("wait 0.2");
		Assert.Equal(Player.eType.Player1, Session.CurrentPlayer);
	}

	[Fact]
	public void TheSightFollowsTheDragAndTheReleaseShootsThePiece()
	{
		Match(Session.eType.trening);
		// The team changes after Match has loaded the scene, so the scene is loaded again for the
		// new team to apply.
		Users.User1.Team = new Team("Star Blue", 3, 1, 1);
		World.Do("scene Game", "wait 0.1");
		Player p = P("P1_4");
		// With the pointer held to the left of P1_4, the sight appears on the far side, to the
		// right of the piece, with a y scale of 0.48 and a green of 0.9.
		Hold("P1_4", -2.7f, -1.2f);
		Assert.True(p.pricel.activeSelf);
		Assert.Equal(0.48f, p.pricel.transform.localScale.y, 2);
		Assert.Equal(0.9f, p.pricelSpr.color.g, 0.01);
		Assert.True(p.pricel.transform.position.x > Pos("P1_4").x);
		// A longer pull doubles the scale to 0.96 and takes green to 0; the release then shoots at
		// the 12.8 cap.
		Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(-3.6f, -1.2f, 0)), true);
		World.Do("wait 0.04");
		Assert.Equal(0.96f, p.pricel.transform.localScale.y, 2);
		Assert.Equal(0f, p.pricelSpr.color.g, 0.01);
		Release();
		Assert.Equal(12.8f, p.rig.velocity.x, 1);
		// It runs into the opposite piece (a spark and a sound) and everything comes to rest.
		World.Do("wait 0.4");
		// The hit leaves a Player child under Sound and moves the Flare past x = 1.
		Assert.NotNull(Sound.Instance.transform.Find("Player"));
		Assert.True(Flare.Instance.transform.position.x > 1);
		Assert.True(World.Until(() => Session.CurrentPlayer == Player.eType.Player2));
	}

	// Drag length to the left of P1_4 and the speed it is shot with: dead zone, short-flick boost, the
	// curve, the cap, the team's force.
	[Theory]
	[InlineData(0.3f, 1, 0f)]
	[InlineData(0.45f, 1, 0.165f)]
	[InlineData(0.7f, 1, 1.760f)]
	[InlineData(1.4f, 1, 12.8f)]
	[InlineData(3f, 1, 12.8f)]
	[InlineData(1.4f, 3, 14.72f)]
	public void TheImpulseComesFromTheDragTheCurveAndTheTeam(float length, int force, float speed)
	{
		// Traced cases: a 0.3 pull falls in the dead zone (no shot, isKicked false), 0.45 gives
		// 0.165 and 0.7 gives 1.76, while 1.4 and 3 both reach the 12.8 cap; a force of 3 raises
		// the 1.4 shot to 14.72, which is 1.15 times the cap.
		Match(Session.eType.trening);
		Users.User1.Team = new Team("Star Blue", 1, 1, force);
		// DragBy reads P1_4's position after the scene load, so each pull is measured from where
		// the piece actually stands.
		World.Do("scene Game", "wait 0.1", DragBy("P1_4", -length, 0));
		Assert.Equal(speed, P("P1_4").rig.velocity.x, 0.01);
		Assert.Equal(speed > 0, Config.isKicked);
	}

	[Fact]
	public void ATapOpensTheShotMenuForAReverseShotAndAPowerShot()
	{
		Match(Session.eType.vs2players);
		TouchMenu menu = Object.FindObjectOfType<TouchMenu>();
		// A click with no drag opens the TouchMenu on the piece, turns layer 0 off and disables
		// other pieces' colliders such as P1_1's; the menu shows 3 power shots.
		World.Do("click P1_0");
		Assert.True(menu.isRegistered);
		Assert.Equal(Pos("P1_0"), (Vector2)menu.transform.position);
		Assert.False(Config.GetActiveLayer(0));
		Assert.False(P("P1_1").GetComponent<Collider2D>().enabled);
		Assert.Equal("3", World.Text("PowerCount"));
		// The reverse shot turns layer 0 and the colliders back on, and the drag then sends the
		// piece the other way, with a positive x velocity.
		World.Do("click ReverseShot");
		Assert.True(P("P1_0").isRevertShot);
		Assert.True(Config.GetActiveLayer(0) && P("P1_1").GetComponent<Collider2D>().enabled);
		World.Do("drag P1_0 -5.3 0");
		Assert.True(P("P1_0").rig.velocity.x > 0);
		Assert.True(World.Until(() => Session.CurrentPlayer == Player.eType.Player2));

		// Player 2's power shot leaves at 16.8 rather than the plain 12.8 cap and uses one of that
		// side's three, leaving count2 at 2.
		World.Do("click P2_0", "click PowerShot", "drag P2_0 7.7 0");
		Assert.Equal(-16.8f, P("P2_0").rig.velocity.x, 1);
		Assert.Equal(2, menu.count2);
		Assert.True(World.Until(() => Session.CurrentPlayer == Player.eType.Player1));
		// With Player 1's count at 0, the menu hides the power shot.
		menu.count1 = 0;
		World.Do("click P1_1");
		Assert.False(menu.forceObj.activeSelf);
		// The menu's layer is kept by Config until the menu closes.
		World.Do("click ReverseShot");
		Assert.True(Config.GetActiveLayer(0));
	}

	[Fact]
	public void APieceWithThePuckInItsZoneHoldsItAndShootsAtFullPower()
	{
		Match(Session.eType.trening);
		World.Do("drag P1_4 -2 -0.5");
		Assert.True(World.Until(() => Session.CurrentPlayer == Player.eType.Player2));
		// The puck is placed by P1_0 during Player 2's turn; when the turn comes back, the piece
		// holds it and its zone gets the Show trigger.
		Program.Find("Puck").transform.position = new Vector3(-5.3f, 0.3f, 0);
		Assert.True(World.Until(() => Session.CurrentPlayer == Player.eType.Player1));
		Player p = P("P1_0");
		Assert.True(p.isShaibaInZone);
		Assert.Contains("Show", p.zoneShaiba.anim.triggers);
		Hold("P1_0", -6.5f, -0.2f);
		// While held, the puck sits 0.8 units ahead of the piece along the aim, which is the
		// direction from the pointer to the piece.
		Vector2 aim = (Pos("P1_0") - new Vector2(-6.5f, -0.2f)).normalized;
		Assert.True((Pos("Puck") - (Pos("P1_0") + aim * 0.8f)).magnitude < 0.01f);
		Release();
		// Holding the puck makes this a full-power shot of 12.8; 0.06 s later the puck moves
		// roughly along the aim, within 0.4 of it.
		Assert.Equal(12.8f, p.rig.velocity.magnitude, 1);
		World.Do("wait 0.06");
		Vector2 puck = Program.Find("Puck").GetComponent<Rigidbody2D>().velocity;
		Assert.True((puck.normalized - aim).magnitude < 0.4f);
	}

	// The puck in a piece's zone counts only with no other piece near and no wall or goal in the zone.
	[Theory]
	[InlineData(-3.5f, 0, -2.7f, 0.3f, false, true)]
	[InlineData(-3.5f, 0, -2.7f, 0.3f, true, false)]
	[InlineData(-4.5f, -2.6f, -4.5f, -1.7f, false, false)]
	public void ThePuckIsInAZoneOnlyWhenNothingElseIs(float px, float py, float x, float y, bool near, bool inZone)
	{
		Match(Session.eType.trening);
		// Case 1 puts the puck 0.8 right of and 0.3 above the piece with nothing else near, so it
		// is in the zone; case 2 adds P1_1 1.2 above the piece, so it is out; case 3 has no piece
		// near yet is out, so the wall-or-goal rule decides it.
		P("P1_2").transform.position = new Vector3(px, py, 0);
		Program.Find("Puck").transform.position = new Vector3(x, y, 0);
		if (near) P("P1_1").transform.position = new Vector3(px, py + 1.2f, 0);
		// The 0.1 s lets the zone see the moved objects before IsShaibaInZone is read.
		World.Do("wait 0.1");
		Assert.Equal(inZone, P("P1_2").zoneShaiba.IsShaibaInZone());
	}

	[Fact]
	public void AGoalScoresShowsTheBannerAndPutsEveryoneBackWithTheConcedingSideToStart()
	{
		Match(Session.eType.trening);
		World.Do(Scoring);
		// Right after the goal for Player 1, the score reads 1, GoalObj2 shows and neither side
		// has the turn.
		Assert.True(World.Until(() => Game.Instance.isGoal, 5));
		Assert.Equal("1", World.Text("Score1"));
		Assert.True(Game.Instance.GoalObj2.activeSelf);
		Assert.Equal(Player.eType.None, Session.CurrentPlayer);
		// The goal banner is up after 1.1 s; at 5.6 s the pieces are back in the line-up and the
		// puck at the centre while isGoal still holds; at 6.1 s it clears and Player 2, the side
		// that conceded, starts.
		World.Do("wait 1.1");
		Assert.True(Game.Instance.GoalObj.activeSelf);
		World.Do("wait 4.5");
		Assert.Equal(new Vector2(-2, 1.2f), Pos("P1_3"));
		Assert.Equal(Vector2.zero, Pos("Puck"));
		Assert.True(Game.Instance.isGoal);
		World.Do("wait 0.5");
		Assert.False(Game.Instance.isGoal || Game.Instance.GoalObj.activeSelf);
		Assert.Equal(Player.eType.Player2, Session.CurrentPlayer);
	}

	[Fact]
	public void APieceInAGoalIsTeleportedOutAndAParkedOneComesBackAfterThreeKicks()
	{
		Match(Session.eType.trening);
		// P1_2 is put inside a goal and P1_1 given 3 fouls; Parking returns the spot (-3.2,
		// -4.45), and the piece is there half a second later.
		P("P1_2").transform.position = new Vector3(7.5f, 0.2f, 0);
		Player parked = P("P1_1");
		parked.isFoul = 3;
		Assert.Equal(new Vector3(-3.2f, -4.45f, 0), ParkingFines.Instance.Parking(parked));
		World.Do("wait 0.5");
		Assert.Equal(new Vector2(-3.2f, -4.45f), Pos("P1_1"));
		Assert.True(P("P1_2").inVorota);
		// Each of three short kicks of P1_4 counts the foul down to 2, 1 and 0; the first one
		// already has P1_2 out of the goal, at (6.8, -2.5) in the end, and at 0 the parked piece
		// returns to (-6.8, -2.5).
		for (int kick = 2; kick >= 0; kick--)
		{
			World.Do(DragBy("P1_4", 0.7f, 0));
			Assert.True(World.Until(() => Session.CurrentPlayer == Player.eType.Player2));
			Assert.Equal(kick, parked.isFoul);
			Assert.False(P("P1_2").inVorota);
			Assert.True(World.Until(() => Session.CurrentPlayer == Player.eType.Player1));
		}
		Assert.Equal(new Vector2(6.8f, -2.5f), Pos("P1_2"));
		Assert.Equal(new Vector2(-6.8f, -2.5f), Pos("P1_1"));
		// No teleport is left pending.
		Assert.Empty(Game.Instance.teleportPositions);
	}

	// Player 1 stands in the line-up chosen in the shop (0 when the choice is out of range), Player 2 in
	// line-up 0 turned round the centre; the file is read the same where the culture writes a decimal comma.
	[Theory]
	[InlineData(2, -1.5f, 0, "ru-RU")]
	[InlineData(7, -2, -1.2f, "")]
	public void TheLineUpIsTheSelectedOneAndMirroredForPlayer2(int selected, float x4, float y4, string culture)
	{
		Match(Session.eType.trening);
		// Set before the Game scene is loaded again, so the line-up file is read under this
		// culture; "" is the invariant culture.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(culture);
		// Line-up 2 puts P1_4 at (-1.5, 0); 7 is out of range and falls back to line-up 0, which
		// puts P1_4 at (-2, -1.2).
		Prefs.SetInt("selectedPosition", selected);
		World.Do("scene Game", "wait 0.1");
		Assert.Equal(new Vector2(x4, y4), Pos("P1_4"));
		// In both cases Player 2 uses line-up 0 turned round the centre, so (-2, -1.2) becomes (2,
		// 1.2).
		Assert.Equal(new Vector2(2, 1.2f), Pos("P2_4"));
		Assert.Equal(new Vector2(4.5f, -1.5f), Pos("P2_1"));
	}

	[Fact]
	public void TheWinningGoalEndsTheMatchWithTheEndScreenRematchAndLeave()
	{
		GoogleSignIn();
		Match(Session.eType.trening, 100, 1);
		int exp = Stats.totalExp, games = DailyStat.Games, wins = DailyStat.Wins, dailyCoins = DailyStat.Coins;
		// With Score1 at 2, the scoring shot ends the match 3:0, as the share text shows later.
		Game.Instance.Score1 = 2;
		World.Do(Scoring);
		Assert.True(World.Until(() => Game.Instance.isGoal, 5));
		World.Do("wait 5.1");
		Assert.Equal("You won! :)", World.Text("WinText"));
		Assert.Equal("Ann", World.Text("EndName1"));
		Assert.Equal("Player 2", World.Text("EndName2"));
		// With a bid of 100 the end screen shows 200 and coins go from 500 to 600; the energy of 1
		// is not taken on a win, exp rises by 13, and the daily games, wins and coins (+100) count
		// up.
		Assert.Equal("200", World.Text("EndBid"));
		Assert.Equal(600, Stats.coins);
		Assert.Equal(5, Stats.energy);
		Assert.Equal(exp + 13, Stats.totalExp);
		Assert.Equal(1, Stats.countWins);
		Assert.Equal(new[] { games + 1, wins + 1, dailyCoins + 100 }, new[] { DailyStat.Games, DailyStat.Wins, DailyStat.Coins });
		// A win with no goal conceded unlocks both the first-win and the clean-sheet achievements
		// through the Google sign-in made first.
		Assert.True(Logged("unlock achievement YOUR_ACHIEVEMENT_ID_FIRST_WIN") && Logged("unlock achievement YOUR_ACHIEVEMENT_ID_CLEAN_SHEET"));
		Assert.False(Config.GetActiveLayer(0));
		// 2.2 s later the versus panel and a reward of +50 appear; the reward button brings the
		// coins to 650.
		World.Do("wait 2.2");
		Assert.True(Program.Find("EndVS") != null && Program.Find("RewardButton") != null);
		Assert.Equal("+50", World.Text("RewardCoins"));
		World.Do("click ShareGoogle", "click ShareFacebook", "click RewardButton");
		Assert.True(Logged("[Share] com.google.android.apps.plus \"Table hockey\": I beat Player 2 3:0"));
		Assert.True(Logged("[Facebook] share https://games.example/soccer"));
		Assert.Equal(650, Stats.coins);

		// The rematch hides the end screen, resets the score and gives Player 2 the first turn.
		World.Do("click RevanchButton");
		Assert.False(Object.FindObjectOfType<EndLevel>().content.activeSelf);
		Assert.Equal("0", World.Text("Score1"));
		Assert.Equal(Player.eType.Player2, Session.CurrentPlayer);
		World.Do("click ChatButton", "click Chat_1");
		Assert.Equal("Great shot!", World.Text("Message1"));
		Assert.Contains("show", Program.Find("Balloon1").GetComponent<Animator>().triggers);

		// Leaving the rematch counts as a loss: the bid comes off (650 to 550), energy drops from
		// 5 to 4, and two games are now counted.
		World.Do("click LeaveButton", "click LeaveYes");
		Assert.Equal("You lost! :(", World.Text("WinText"));
		Assert.Equal(new[] { 550, 4, 2 }, new[] { Stats.coins, Stats.energy, Stats.countGames });
		World.Do("click ExitButton", "wait 0.5");
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	// Payouts: a win adds the bid, a loss takes the bid (never below 0) and the energy and ends the row
	// of wins; three wins in a row unlock an achievement.
	[Theory]
	[InlineData(true, 500, 600, 5, 3)]
	[InlineData(false, 500, 400, 4, 0)]
	[InlineData(false, 60, 0, 4, 0)]
	public void AWinPaysTheBidAndALossCostsTheBidAndEnergy(bool win, int coins, int after, int energy, int row)
	{
		GoogleSignIn();
		Match(Session.eType.vs2players, 100, 1);
		// With 60 coins, losing the bid of 100 stops at 0.
		Stats.coins = coins;
		// WinTimes starts at 2: a win makes it 3 and unlocks the three-wins achievement, while a
		// loss resets it to 0.
		Prefs.SetInt("WinTimes", 2);
		if (win) Game.Instance.SetWin(); else Game.Instance.SetLose();
		Assert.Equal(new[] { after, energy, row }, new[] { Stats.coins, Stats.energy, Prefs.GetInt("WinTimes") });
		Assert.Equal(win, Logged("YOUR_ACHIEVEMENT_ID_WINS_3"));
		// Either way the match is over and no move may be tried.
		Assert.True(Session.isEndGame);
		Assert.False(Session.GetTryMove());
	}

	[Fact]
	public void TheTutorialTakesThreeGoalsShowsTheHintAgainAndGoesOn()
	{
		GoogleSignIn();
		World.Do("scene Tutorial", "wait 0.1");
		Tutorial tutorial = Object.FindObjectOfType<Tutorial>();
		// At step 1/3 the hand hint is shown.
		Assert.Equal("1/3", World.Text("TutorialStep"));
		Assert.True(tutorial.hand.gameObject.activeSelf);
		// Each shot is set to score from where P1_0 starts at that step.
		string[] shots = { "drag P1_0 0.87 -0.96", "drag P1_0 0.11 -2.36", "drag P1_0 1.41 1.10" };
		for (int step = 0; step < 3; step++)
		{
			if (step == 1)
			{
				// A drag inside the dead zone hides the hint; ten seconds without a touch bring it back.
				World.Do("drag P1_0 1.6 -1.8");
				Assert.False(tutorial.hand.gameObject.activeSelf);
				// The hint comes back between 9.5 s and 10.1 s after the touch.
				World.Do("wait 9.5");
				Assert.False(tutorial.hand.gameObject.activeSelf);
				World.Do("wait 0.6");
				Assert.True(tutorial.hand.gameObject.activeSelf);
			}
			// At the third step the puck starts in P1_0's zone.
			if (step == 2) Assert.True(tutorial.player.isShaibaInZone);
			World.Do(shots[step]);
			Assert.True(World.Until(() => tutorial.isGoal, 5));
			// After the third goal the loop stops, so the last wait leads to the MainMenu rather
			// than a fourth step.
			if (step == 2) break;
			World.Do("wait 5.1");
			// 5.1 s after each goal the step counter goes up and P1_0 stands at the start of that
			// step, playerPos[step + 1].
			Assert.Equal(step + 2 + "/3", World.Text("TutorialStep"));
			Assert.Equal(tutorial.playerPos[step + 1], Pos("P1_0"));
		}
		World.Do("wait 5.1");
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		// Finishing the tutorial unlocks its achievement through the Google sign-in made at the
		// start.
		Assert.True(Logged("unlock achievement ACHIEVEMENT_ID"));
	}

	[Fact]
	public void TheTutorialSetsTheStepUpAgainOnlyOnceANearlyStraightShotHasStopped()
	{
		World.Fresh();
		World.Do("scene Tutorial", "wait 0.1");
		Tutorial tutorial = Object.FindObjectOfType<Tutorial>();
		// A shot from P1_0 that goes nearly straight down: 0.05 across and 1.3 down.
		World.Do(DragBy("P1_0", 0.05f, -1.3f));
		float last = 0;
		// On each frame before isShow, the faster of the two bodies' speeds is recorded, so last
		// is the speed on the frame just before the step was set up again.
		Assert.True(World.Until(() =>
		{
			if (tutorial.isShow) return true;
			last = System.Math.Max(tutorial.rigs[0].velocity.magnitude, tutorial.rigs[1].velocity.magnitude);
			return false;
		}, 15));
		// That speed is under 0.015, so the tutorial waits for the bodies to stop rather than for
		// a fixed time.
		Assert.True(last < 0.015f, "still moving at " + last);
	}
}
