/*
 * Runs a two-side turn-based match: each frame it snaps nearly stopped 2D bodies to rest and
 * detects when a kick's motion has settled. Once it settles, Update counts down fouls, teleports
 * players out of parking or goal areas, and only then passes the turn. Goal updates scores and
 * stats and, 5 s later, GoalEnd resets positions and decides win or loss; EndTurnOnGoal follows 1
 * s after that to restart play. Turn state is shared through the static Config flags and Session,
 * and each change is mirrored to the other side with Net.AddSystemData messages.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Sfs2X.Entities.Data;

public class Game : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake so other scripts (for example LeaveGame) can reach the active Game through
	/// it.
	/// </summary>
	public static Game Instance;
	/// <summary>
	/// Filled once in Start with every Rigidbody2D in the scene, so bodies created later are not
	/// tracked; Update uses it for the motion test and Teleport for the free-spot test.
	/// </summary>
	public List<Rigidbody2D> rigidBodys;
	public List<Player> players;
    /// <summary>
    /// Target positions of teleports. While this list has any entry, Update treats the board as
    /// busy and will not pass the turn or start another release teleport.
    /// </summary>
    public List<Vector2> teleportPositions = new List<Vector2>();
	public Shaiba shaiba;

	public TextMesh namePlayer1;
	public TextMesh namePlayer2;
	public TextMesh levelPlayer1;
	public TextMesh levelPlayer2;
	public SpriteRenderer photoPlayer1;
	public SpriteRenderer photoPlayer2;

	public TextMesh score1;
	public TextMesh score2;

    private int score1Num;
    /// <summary>
    /// The setter also rewrites the score text, so assign through the property rather than
    /// score1Num to keep the display in step.
    /// </summary>
    public int Score1
    {
        get
        {
            return score1Num;
        }
        set
        {
            score1Num = value;
            score1.text = score1Num.ToString();
        }
    }
    private int score2Num;
    public int Score2
    {
        get
        {
            return score2Num;
        }
        set
        {
            score2Num = value;
            score2.text = score2Num.ToString();
        }
    }

	public TextMesh bidText;
	public TextMesh goalText;
	public bool isGoal;

	public GameObject GoalObj;
	public GameObject GoalObj1;
	public GameObject GoalObj2;

	public SpriteRenderer skin1;
	public SpriteRenderer skin2;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Scans a grid over the field (x from -6.8 to 6.8, y from -2.5 to 2.5, step radius/2) for a
	/// point at least radius away from every tracked body. left scans columns from the left edge
	/// rightwards and right scans from the right edge leftwards; both can run in one call. Example:
	/// radius 1.2 gives a step of 0.6, so columns at -6.8, -6.2, -5.6 and so on.
	/// </summary>
	public void Teleport(Player player,float radius, bool left, bool right) {

		float top = 2.5f;
		float bottom = -2.5f;

		float left_x = -6.8f;
		float right_x = 6.8f;

		if (left) {
			for (float x =  left_x; x <= right_x; x += radius / 2) {
				for (float y = bottom; y <= top; y += radius / 2) {
					
					bool isFreeTeleport = true;

					foreach (Rigidbody2D rigidbody in rigidBodys) {
						// The Vector3 becomes a Vector2 here, so only x and y count toward the
						// distance.
						if (Vector2.Distance(rigidbody.transform.localPosition, new Vector3 (x, y, player.transform.localPosition.z)) < radius) {
							isFreeTeleport = false;
						}
					}

					if (isFreeTeleport) {

                            // isAnimTeleportCheck is set on the first hit. The break below only
                            // leaves the y loop, so free cells in later columns reach this check
                            // and are skipped, and at most one teleport starts per call. If the
                            // flag is already set on entry, nothing is sent.
                            if (!player.isAnimTeleportCheck)
                            {
                                player.GetComponent<Animator>().SetTrigger("teleport");
                                player.isAnimTeleportCheck = true;
                                Vector3 pos = new Vector3(x, y, player.transform.localPosition.z);
                                player.teleportPos = pos;
                                teleportPositions.Add(pos);

                                SFSObject sfs = new SFSObject();
                                sfs.PutUtfString("CMD", "Teleport");
                                sfs.PutUtfString("ID", player.GetComponent<NetObject>().SendID);
                                sfs.PutFloat("Pos_X", pos.x);
                                sfs.PutFloat("Pos_Y", pos.y);

                                Net.AddSystemData(sfs);
                            }

						break;
					}

				}
			}
		}

		// When left also ran and found a spot, the flag is already set, so this pass sends
		// nothing.
		if (right) {
			for (float x = right_x; x >= left_x; x -= radius / 2) {
				for (float y = bottom; y <= top; y += radius / 2) {

					bool isFreeTeleport = true;

					foreach (Rigidbody2D rigidbody in rigidBodys) {
						if (Vector2.Distance(rigidbody.transform.localPosition, new Vector3 (x, y, player.transform.localPosition.z)) < radius) {
							isFreeTeleport = false;
						}
					}

					if (isFreeTeleport) {

                            if (!player.isAnimTeleportCheck)
                            {
                                player.GetComponent<Animator>().SetTrigger("teleport");
                                player.isAnimTeleportCheck = true;
                                Vector3 pos = new Vector3(x, y, player.transform.localPosition.z);
                                player.teleportPos = pos;
                                teleportPositions.Add(pos);

                                SFSObject sfs = new SFSObject();
                                sfs.PutUtfString("CMD", "Teleport");
                                sfs.PutUtfString("ID", player.GetComponent<NetObject>().SendID);
                                sfs.PutFloat("Pos_X", pos.x);
                                sfs.PutFloat("Pos_Y", pos.y);

                                Net.AddSystemData(sfs);
                            }

						break;
					}

				}
			}
		}
        
	}

	private float timeTurn;
	private float timeFixedTurn;
	public Transform time1;
	public Transform time2;

	/// <summary>
	/// timeTurn is the absolute deadline and timeFixedTurn the full length that normalises the bar
	/// in Update; both bars start empty and Update refills the active one.
	/// </summary>
	public void SetTime(float time) {
		timeTurn = Time.time + time;
		timeFixedTurn = time;

		time1.localScale = new Vector3(0f, time1.localScale.y, time1.localScale.z);
		time2.localScale = new Vector3(0f, time2.localScale.y, time2.localScale.z);
	}

	public float timeTurnToResest;
	/// <summary>
	/// Reads timeTurn, so call it after SetTime. Example: SetTime(30) at time 100 gives a deadline
	/// of 130 and a reset time of 150.
	/// </summary>
	public void SetTimeToResetTurn() {
		timeTurnToResest = timeTurn + 20f;
	}

	/// <summary>
	/// Reads Users and Session directly, so they must already hold the match setup.
	/// </summary>
	void Start () {

		rigidBodys = FindObjectsOfType<Rigidbody2D> ().ToList ();
		players = FindObjectsOfType<Player> ().ToList ();
		shaiba = FindObjectOfType<Shaiba> ();

		namePlayer1.text = Users.User1.Name;
		namePlayer2.text = Users.User2.Name;

		if (isDebug) {
			Session.ConfigSession(Session.eType.trening, 100, 2, 0, 1, 0); //For Debug Mode
		}

		Session.Instance.CreateGame(Session.layer, Session.bidCoins, Session.goals, Session.bidScore);

		// blitz and invite matches wait in the lobby for an opponent; vs2players and trening start
		// at once with Player1 to move.
		if (Session.InstanceType == Session.eType.blitz) {
			Lobby.instance.Show ();
		}

		if (Session.InstanceType == Session.eType.invite) {
			Lobby.instance.Show ();
		}

		if (Session.InstanceType == Session.eType.vs2players || Session.InstanceType == Session.eType.trening) {
			Session.StartGame (Player.eType.Player1);
            Sound.Instance.PlaySound("Stadion", 0.18f, true);
            Users.User2.IsOrganic = false;

			if (isDebug) {
				Users.User2.timeTurn = 2000f; //For Debug Mode
				Session.StartGame (Player.eType.Player2); //For Debug Mode
			}
				
		}

		foreach (Player player in players) {
			player.SetTeam ();
		}

		SetSkins ();

		// Shows the whole pot, twice the stake: a bidCoins of 100 shows 200.
		bidText.text = (Session.bidCoins * 2).ToString();
		goalText.text = Session.goals.ToString();

		// Removed again in OnDestroy, so the handler does not outlive this object.
		Users.User2.OnEditUser += OnUser2EditInfo;

		// Only player 1's photo is requested here; player 2's is requested in OnUser2EditInfo once
		// User2's info changes.
		PhotoCache.ImageWWW (Users.User1.Login, photoPlayer1);

        // Config is static, so flags from an earlier match would carry over without this reset.
        Config.isKicked = false;
        Config.isMotion = false;
        Config.isResetFouls = false;

        ChampionshipStats.Reset();
	}

	void OnDestroy() {
		Users.User2.OnEditUser -= OnUser2EditInfo;
	}

	void OnUser2EditInfo() {
		namePlayer2.text = Users.User2.Name;
		PhotoCache.ImageWWW (Users.User2.Login, photoPlayer2);
	}

	//Для дебага
	public bool isMotionConfig;
	public bool iskickedConfig;
	public bool isFindVelConfig;

    public Player.eType isPlayerCurrent;
    public bool isPlayerInVorota;

	public bool isDebug;
	public TextMesh debuText;

    public int countStepKick;

    private Player.eType currentPlayer;
    private Player.eType nextPlayer;

	void Update () {

		bool isRigidbodyMotion = false; 

        // A body slower than 0.1 on both axes is stopped outright, so motion that is dying away
        // still ends and the settle test can pass. Example: (0.05, -0.08) becomes zero; (0.05,
        // 0.2) keeps moving.
        foreach (Rigidbody2D rigidbody in rigidBodys)
        {
            if (Mathf.Abs(rigidbody.velocity.x) < 0.1f)
            {
                if (Mathf.Abs(rigidbody.velocity.y) < 0.1f)
                {
                    rigidbody.velocity = Vector2.zero;
                }
            }

            // Config.isMotion stays true after the bodies stop; this method only clears it in the
            // timed check at the end.
            if (Mathf.Abs(rigidbody.velocity.x) > 0f || Mathf.Abs(rigidbody.velocity.y) > 0f)
            {
                isRigidbodyMotion = true;
                Config.isMotion = true;
            }
		}
            
		// Mirrors the flags into serialized fields for inspection while debugging.
		isMotionConfig = Config.isMotion;
		iskickedConfig = Config.isKicked;
		isFindVelConfig = isRigidbodyMotion;
		isPlayerCurrent = Session.CurrentPlayer;

		// True while a teleport is pending or needed; it blocks the turn switch and the flag
		// resets below.
		bool isVorota = false;

		//Штраф
		if (Config.isMotion && !isRigidbodyMotion && Config.isKicked && Session.GetTryMove() && !isGoal) {

                // isResetFouls limits the foul countdown to one pass until the flag is cleared
                // again.
                if (!Config.isResetFouls) {
                    Config.isResetFouls = true;
                    foreach (Player player in players) {
                        // Each fouled player who is not mid-teleport loses one count. Reaching
                        // zero marks the player for release, and the new count goes to the other
                        // side.
                        if (player.isFoul > 0 && !player.isAnimTeleportCheck) {

                            player.isFoul--;

                            if (player.isFoul == 0) {
                                player.isUnParking = true;
                            }

                            SFSObject sfs = new SFSObject ();
                            sfs.PutUtfString ("CMD", "IsFoulCount");
                            sfs.PutUtfString ("ID", player.GetComponent<NetObject> ().SendID);
                            sfs.PutInt ("isFoul", player.isFoul);
                            Net.AddSystemData (sfs);
                        }
                    }
                }

                foreach (Player player in players) {

                    // A released player leaves parking and teleports to the first free spot,
                    // scanning from its own side (Player1 from the left, Player2 from the right).
                    // This happens only when no teleport is pending.
                    if (teleportPositions.Count == 0 && player.isUnParking && player.isFoul == 0 && !player.isAnimTeleportCheck) {
                        isVorota = true;

                        if (player.type == Player.eType.Player1) {
                            ParkingFines.Instance.UnParking(player);
                            Teleport(player, 1.2f, true, false);
                            player.isUnParking = false;
                        }
				
                        if (player.type == Player.eType.Player2) {
                            ParkingFines.Instance.UnParking(player);
                            Teleport (player, 1.2f, false, true);
                            player.isUnParking = false;
					    }

                    }


                }

            // A pending teleport keeps the turn from passing until teleportPositions is emptied.
            if (teleportPositions.Count > 0)
            {
                isVorota = true;
            }

		}

		if (Config.isMotion && !isRigidbodyMotion && Config.isKicked && Session.GetTryMove () && !isGoal) {
			foreach (Player player in players) {
				// A player inside a goal area, or animating a teleport, holds the turn. It is
				// moved out toward the sides given by leftVorota and rightVorota.
				if (player.inVorota || player.isAnimTeleport) {
					isVorota = true;

                        if (teleportPositions.Count == 0 && !player.isAnimTeleportCheck)
                        {
                            Teleport(player, 1.2f, player.leftVorota, player.rightVorota);
                        }
				}
			}
		}

		// The turn passes only once motion has settled and no teleport is pending or needed.
		if (Config.isMotion && !isRigidbodyMotion && Config.isKicked && Session.GetTryMove () && !isGoal && !isVorota) {
			SwitchPlayer ();
		}

		// The active bar shrinks toward the deadline until a kick is made. Example: a 30 s turn
		// with 12 s left gives 0.4, and the clamps keep it within 0 to 1.
		if (timeTurn >= Time.time && !Config.isKicked) {
			float timeBar = (timeTurn - Time.time) / timeFixedTurn;

			if (timeBar < 0f) {
				timeBar = 0f;
			}

			if (timeBar > 1f) {
				timeBar = 1f;
			}

			if (Session.CurrentPlayer == Player.eType.Player1) {
				time1.localScale = new Vector3 (timeBar, time1.localScale.y, time1.localScale.z);
			}

			if (Session.CurrentPlayer == Player.eType.Player2) {
				time2.localScale = new Vector3 (timeBar, time2.localScale.y, time2.localScale.z);
			}
		}

		// Time ran out with no kick and no motion, so the turn ends.
		if (!Config.isKicked && Session.GetTryMove() && !isGoal && !isVorota && !Config.isMotion && Time.time > timeTurn) {
			print ("End Turn Exit Time");
			SwitchPlayer ();
		}

		// Fallback: isKicked is still set, but nothing moved and the reset time has passed.
		if (Config.isKicked && Session.GetTryMove() && !isGoal && !isVorota && !Config.isMotion && !isRigidbodyMotion && Time.time > timeTurnToResest) {
			Config.isKicked = false;
		}

		// Fallback: isMotion is stuck after the bodies stopped, so it is cleared once the reset
		// time has passed.
		if (!Config.isKicked && Session.GetTryMove() && !isGoal && !isVorota && Config.isMotion && !isRigidbodyMotion && Time.time > timeTurnToResest) {
			Config.isMotion = false;
		}

	}

	public void SetShaibaToRigidbody() {
		shaiba.SetRigidBody ();
	}

	/// <summary>
	/// Resets turn flags, puts the puck back under physics and deselects every player, locally and
	/// on the other side. Each player not on the moving side is marked if the puck is in its zone.
	/// The zone check reads Session.CurrentPlayer, so it must run before Session.SwitchPlayer
	/// changes it.
	/// </summary>
	public void SwitchPlayer() {

		Config.ResetTurnParams ();

		SetShaibaToRigidbody ();

		foreach (Player player in players) {
			player.Deselect ();
		}
            
		SFSObject sfsObject = new SFSObject ();
		sfsObject.PutUtfString ("CMD", "DeselectPlayers");
		Net.AddSystemData (sfsObject);

		foreach (Player player in players) {
			if (player.type != Session.CurrentPlayer) {
				if (player.zoneShaiba.IsShaibaInZone()) {
					player.isShaibaInZone = true; 
					player.zoneShaiba.Show();

					sfsObject = new SFSObject ();
					sfsObject.PutUtfString ("CMD", "ShaibaInZone");
					sfsObject.PutUtfString ("ID", player.GetComponent<NetObject> ().SendID);
					Net.AddSystemData (sfsObject);
				}
			}
		}
			
		Session.SwitchPlayer ();
	}
		
	/// <summary>
	/// player1 true means Score1 rises, player2 true means Score2 rises. The network message, stats
	/// and next-player choice happen only when Session.GetTryMove() is true. The side that conceded
	/// kicks off next: a Player1 goal gives Player2 the turn. CurrentPlayer becomes None so nobody
	/// moves during the goal display. Timeline: showGoal at 1 s, GoalEnd at 5 s, HideGoal and
	/// EndTurnOnGoal 1 s after that.
	/// </summary>
	public void Goal(bool player1, bool player2) {

		isGoal = true;

		if (player1) {
            Score1++;
		}

		if (player2) {
            Score2++;
		}

        // Kept for EndTurnOnGoal, because CurrentPlayer is set to None below.
        currentPlayer = Session.CurrentPlayer;

		if (Session.GetTryMove ()) {

			if (Session.IsOnlineMode ()) {
				SFSObject sfsObject = new SFSObject ();
				sfsObject.PutUtfString ("CMD", "Goal");
				sfsObject.PutBool ("player1", player1);
				sfsObject.PutBool ("player2", player2);
				Net.AddSystemData (sfsObject);
			}

			if (player2) {
				nextPlayer = Player.eType.Player1;

                Stats.AddExp(1);
                ChampionshipStats.goalsLost++;

                DailyStat.AddGoalsLost();
			}

			if (player1) {
				nextPlayer = Player.eType.Player2;

                Stats.countGoals++;
                Stats.AddExp(3);
                ChampionshipStats.goals++;

                DailyStat.AddGoals();
			}

            print("NextPlayer Goal: " + nextPlayer);

            Session.CurrentPlayer = Player.eType.None;


		}

		Sound.Instance.PlaySound ("Goal", 0.7f, false);

		Invoke ("GoalEnd", 5f);
		Invoke ("showGoal", 1f);

		// GoalObj2 marks a goal by player 1 and GoalObj1 a goal by player 2.
		if (player1) {
			GoalObj2.SetActive (true);
		}

		if (player2) {
			GoalObj1.SetActive (true);
		}

        countStepKick = 0;
	}

	void showGoal() {
		GoalObj.SetActive (true);
		GoalObj.GetComponent<Animator> ().SetTrigger ("goal");
	}

	/// <summary>
	/// Stops every body and returns those with a BluePrint to their start positions. Fouls are
	/// cleared, everyone is unparked and the zero counts are sent. Example: with Session.goals 3,
	/// Score1 reaching 3 calls SetWin. If Session.isEndGame is still false afterwards, play resumes
	/// in 1 s; otherwise no side gets the turn.
	/// </summary>
	public void GoalEnd() {

		foreach (Rigidbody2D rigidbody in rigidBodys) {
			rigidbody.velocity = Vector2.zero;
			if (rigidbody.GetComponent<BluePrint> () != null) {
				rigidbody.GetComponent<BluePrint> ().SetToBluePrintPosition ();
			}
		}

		foreach (Player player in players) {
			player.isFoul = 0;
			ParkingFines.Instance.UnParking (player);

			SFSObject sfs = new SFSObject ();
			sfs.PutUtfString ("CMD", "IsFoulCount");
			sfs.PutUtfString ("ID", player.GetComponent<NetObject> ().SendID);
			sfs.PutInt ("isFoul", player.isFoul);
			Net.AddSystemData (sfs);
		}

		Invoke ("HideGoal", 1f);

		if (Score2 >= Session.goals) {
			SetLose ();
		}

		if (Score1 >= Session.goals) {
			SetWin ();
		}

		if (!Session.isEndGame) {
			Invoke ("EndTurnOnGoal", 1f);
		} else {
			Session.SwitchPlayer (Player.eType.None);
		}

        // Won without conceding a goal.
        if (Score1 >= Session.goals && Score2 == 0)
        {
            GoogleLogin.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_CLEAN_SHEET");
        }

	}

	void HideGoal() {
		GoalObj.SetActive (false);
		GoalObj1.SetActive (false);
		GoalObj2.SetActive (false);
	}

	/// <summary>
	/// Clears the goal and turn flags and, if currentPlayer may move, hands the turn to nextPlayer
	/// as stored by the last Goal call. Revanch also calls it.
	/// </summary>
	void EndTurnOnGoal() {
		print ("End Turn On Goal");
		isGoal = false;
		Config.isMotion = false;
		Config.isKicked = false;

		Sound.Instance.PlaySound ("Whistle", 0.5f, false);

		if (Session.GetTryMove(currentPlayer)) {
			Session.SwitchPlayer (nextPlayer, currentPlayer, true);
			foreach (Player player in players) {
				player.Deselect ();
			}
		}

	}
		
    /// <summary>
    /// Resets scores through the properties, so the texts update. Positions, the end-game flag and
    /// the championship stats are reset too, then play restarts via EndTurnOnGoal.
    /// </summary>
    public void Revanch()
    {
        Score1 = 0;
        Score2 = 0;

        foreach (Rigidbody2D rigidbody in rigidBodys)
        {
            rigidbody.velocity = Vector2.zero;
            if (rigidbody.GetComponent<BluePrint>() != null)
            {
                rigidbody.GetComponent<BluePrint>().SetToBluePrintPosition();
            }
        }

        Session.isEndGame = false;

        ChampionshipStats.Reset();
        EndTurnOnGoal();
    }

	/// <summary>
	/// userLeave is passed on to EndLevel. The stake is added to coins, and championship score is
	/// posted only when bidScore is above 0. WinTimes counts consecutive wins, since SetLose sets
	/// it back to 0; achievements unlock at 3 and 10.
	/// </summary>
	public void SetWin(bool userLeave = false) {
		print ("Вы выиграли");
		Session.EndGame ();
		EndLevel.Instance.Show (EndLevel.eType.Win, userLeave);

        Stats.countGames++;
        Stats.countWins++;
        Stats.AddExp(10);
        Stats.coins += Session.bidCoins;

        ChampionshipStats.wins++;

        if (Session.bidScore > 0)
        {
            Fox.Instance.AddScore(ChampionshipController.ChampIDSaver, Session.bidScore,
                ChampionshipStats.wins, ChampionshipStats.loses, ChampionshipStats.goals, ChampionshipStats.goalsLost);
        }

        DailyStat.AddGames();
        DailyStat.AddCoins(Session.bidCoins);

        if (Score2 == 0)
        {
            DailyStat.AddFWins();
        }

        if(Prefs.GetInt("FirstGame") == 0)
        {
            Prefs.SetInt("FirstGame", 1);

            GoogleLogin.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_FIRST_GAME");

        }

        if (Prefs.GetInt("FirstWin") == 0)
        {
            Prefs.SetInt("FirstWin", 1);

            GoogleLogin.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_FIRST_WIN");

        }

        Prefs.SetInt("WinTimes", Prefs.GetInt("WinTimes") + 1);
        if (Prefs.GetInt("WinTimes") >= 3)
        {
            GoogleLogin.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_WINS_3");

        }

        if (Prefs.GetInt("WinTimes") >= 10)
        {
            GoogleLogin.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_WINS_10");

        }

	}

    /// <summary>
    /// Takes both the coin stake and the energy stake from the player's totals. When the match
    /// counts for a championship, 0 points are posted.
    /// </summary>
    public void SetLose(bool userLeave = false)
    {
        print("Вы проиграли");
        Session.EndGame();

        Stats.countGames++;
        Stats.AddExp(5);
        Stats.energy -= Session.bidEnergy;
        Stats.coins -= Session.bidCoins;
        EndLevel.Instance.Show(EndLevel.eType.Lose);

        ChampionshipStats.loses++;

        if (Session.bidScore > 0)
        {
            Fox.Instance.AddScore(ChampionshipController.ChampIDSaver, 0,
                ChampionshipStats.wins, ChampionshipStats.loses, ChampionshipStats.goals, ChampionshipStats.goalsLost);
        }

        Prefs.SetInt("WinTimes", 0);
        
        DailyStat.AddGames();

        if (Prefs.GetInt("FirstGame") == 0)
        {
            Prefs.SetInt("FirstGame", 1);

            GoogleLogin.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_FIRST_GAME");
        }
    }

	public void ClearZone() {
		foreach (Player player in players) {
			player.zoneShaiba.Clear ();
		}
	}

	/// <summary>
	/// Skins are looked up by each user's team name.
	/// </summary>
	public void SetSkins() {
		skin1.sprite = SkinCache.instance.GetSkin (Users.User1.Team.Name);
		skin2.sprite = SkinCache.instance.GetSkin (Users.User2.Team.Name);
	}
}
