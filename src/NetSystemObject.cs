/*
 * Runs the match handshake between two online peers and applies their game-level messages. When
 * the room status becomes Connecting, PreInit is sent every second until the peer's PreInit
 * arrives. After that, Init is sent every second, carrying a random number and this player's
 * profile, team and position, until the peer's Init is accepted. Comparing the two random numbers
 * decides who starts, and the game begins five seconds later. Other commands are queued with their
 * time stamp and applied by Process in FixedUpdate once due, while Revanch and chat messages act
 * at once.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System;

public class NetSystemObject : MonoBehaviour {

	public bool isPreInit;
	public bool isInit;

	/// <summary>
	/// Drawn by the int overload of Random.Range, so from -10000 up to 9999, and compared with the
	/// peer's number to pick the starting player.
	/// </summary>
	private int randomNumber;
	private Player.eType startPlayer;

	public List<Action> actions;
	public List<Action> removeActions;

	/// <summary>
	/// Queues a package with its delivery time stamp for Process.
	/// </summary>
	public void AddAction(long time, SFSObject package)
	{
		Action act = new Action();
		act.time = time;
        act.package = package;
        lock(act)
		{
			actions.Add(act);
		}
	}

	public class Action
	{
		public long time;
		public SFSObject package;
		public bool isDelete;
	}


	void PreInit()
	{
		SFSObject package = new SFSObject();

		package.PutUtfString("CMD", "PreInit");
		Net.AddSystemData(package);
	}

	void Init()
	{
		SFSObject package = new SFSObject();

		package.PutUtfString("CMD", "Init");
		package.PutInt("randomNumber", randomNumber);
		package.PutUtfString("NamePlayer", Users.User1.Name);
		package.PutInt("LevelPlayer", Users.User1.Level);
		package.PutUtfString("Login", Users.User1.Login);

		package.PutUtfString("TeamName", Users.User1.Team.Name);
		package.PutInt("TeamAim", Users.User1.Team.Aim);
		package.PutInt("TeamTime", Users.User1.Team.Time);
		package.PutInt("TeamForce", Users.User1.Team.Force);
		package.PutInt("Positions", Prefs.GetInt("selectedPosition"));

		Net.AddSystemData(package);
	}

	/// <summary>
	/// Handler for Net's system messages. When Init completes, sideTime is stored in Net.snulltime
	/// together with the local Tools.GetMilliSeconds value.
	/// </summary>
	void OnSystemMessage(long time, SFSObject pack, long sideTime)
	{
		string CMD = pack.GetUtfString("CMD");

		// The peer's PreInit ends this side's PreInit loop and starts sending Init now and then
		// every second.
		if(CMD == "PreInit") 
		{
			CancelInvoke("PreInit");
			isPreInit = true;
			Init();
			InvokeRepeating("Init", 1f, 1f);
			Fox.Instance.SetRoomStatus(RoomStatus.Active);
		}

		// Accepted only after PreInit and only once, so Init packages that the peer's loop keeps
		// sending are ignored afterward.
		if(CMD == "Init" && !isInit && isPreInit) 
		{
			int otherRandomNumber = pack.GetInt("randomNumber");
			// The larger number starts as Player1 on its own side, and the other side, seeing the
			// smaller number, starts with Player2. For example, 300 here against -20 gives Player1
			// here and Player2 there.
			if(randomNumber > otherRandomNumber)
			{
				startPlayer = Player.eType.Player1;
			}

			if(randomNumber < otherRandomNumber)
			{
				startPlayer = Player.eType.Player2;
			}

			if(randomNumber == otherRandomNumber)
			{
				// On a tie a new number is drawn and isInit stays false, so the running Init loop
				// sends the new number a second later and the comparison repeats.
				randomNumber = UnityEngine.Random.Range(-10000, 10000);
			}else
			{
				CancelInvoke("Init");
				isInit = true;

				string NamePlayer = pack.GetUtfString("NamePlayer");
				int LevelPlayer = pack.GetInt("LevelPlayer");
				string Login = pack.GetUtfString("Login");
				Users.User2.SetInfo(NamePlayer, LevelPlayer, Login, true);

				string TeamName = pack.GetUtfString("TeamName");
				int TeamAim = pack.GetInt("TeamAim");
				int TeamTime = pack.GetInt("TeamTime");
				int TeamForce = pack.GetInt("TeamForce");
				Users.User2.Team = new Team(TeamName, TeamAim, TeamTime, TeamForce);

				int pos = pack.GetInt("Positions");
				foreach(Player player in Game.Instance.players)
				{
					if(player.type == Player.eType.Player2)
					{
						player.GetComponent<BluePrint>().SetPosition(pos);
					}
				}

				Net.instance.snulltime = sideTime;
				Net.instance.nullTime = Tools.GetMilliSeconds();
				Net.instance.isInit = true;
				Fox.Instance.SetRoomStatus(RoomStatus.Active);
				// StartGame runs five seconds later with the chosen startPlayer.
				Invoke("StartGame", 5f);

				foreach(Player player in Game.Instance.players)
				{
					player.SetTeam();
				}

				Game.Instance.SetSkins();
			}
		}

		// The commands below are queued for Process, except Revanch and MessageInGame, which act
		// immediately.
		if(CMD == "Goal") AddAction(time, pack);
		if(CMD == "SwitchPlayer") AddAction(time, pack);
		if(CMD == "DeselectPlayers") AddAction(time, pack);
		if(CMD == "ShaibaToLerp") AddAction(time, pack);
		if(CMD == "ShaibaInZone") AddAction(time, pack);
		if(CMD == "Revanch") EndLevel.Instance.Revanch(true);
		if(CMD == "IsFoulCount") AddAction(time, pack);
		if(CMD == "ParkingFine") AddAction(time, pack);
		if(CMD == "UnParking") AddAction(time, pack);
		if(CMD == "Teleport") AddAction(time, pack);

		if(CMD == "MessageInGame")
		{
			ChatInGame.Instance.SetMessagePlayer2(pack.GetUtfString("Message"));
		}
	}

	/// <summary>
	/// Applies each queued package whose time has come. Due packages are marked isDelete and
	/// removed after the loop, since the list cannot change during foreach.
	/// </summary>
	public void Process()
	{
		if(actions != null)
		{
			foreach(Action act in actions)
			{
				if( Tools.GetMilliSeconds() >= act.time && !act.isDelete)
				{
					SFSObject pack = act.package;
					string CMD = pack.GetUtfString("CMD");

					if(CMD == "Goal")
					{
						bool player1 = pack.GetBool("player1");
					    bool player2 = pack.GetBool("player2");
				
						// The flags are passed in swapped order, matching SwitchPlayer below,
						// where the sender's Player1 is this side's Player2.
						Game.Instance.Goal(player2, player1);
					}

					if(CMD == "DeselectPlayers")
					{
						foreach(Player player in Game.Instance.players)
						{
							player.Deselect();
						}
					}

					if(CMD == "ShaibaToLerp")
					{
						Game.Instance.shaiba.SetLerp();
					}

					if(CMD == "SwitchPlayer")
					{
						// The sender's current player is mapped to this side's view: Player1 there
						// becomes Player2 here and the reverse, and None stays None. isForceNet is
						// false, so nothing is echoed back to the peer.
						string player = pack.GetUtfString("CurrentPlayer");

						if(player == Player.eType.Player1.ToString())
						{
							Session.SwitchPlayer( Player.eType.Player2, Player.eType.None, false);
						}

						if(player == Player.eType.Player2.ToString())
						{
							Session.SwitchPlayer( Player.eType.Player1, Player.eType.None, false);
						}

						if(player == Player.eType.None.ToString())
						{
							Session.SwitchPlayer( Player.eType.None, Player.eType.None, false);
						}

						Config.ResetTurnParams();

						Game.Instance.SetShaibaToRigidbody();
					
						print("Recive Switch Player: " + player);
					}

					if(CMD == "ShaibaInZone")
					{
						foreach(Player player in Game.Instance.players)
						{
							string id = pack.GetUtfString("ID");

							// Players are matched by comparing their NetObject's ReciveID with the
							// package ID, and ShaibaInZone, IsFoulCount, ParkingFine, UnParking
							// and Teleport all find their player this way. Every player in
							// Game.Instance.players needs a NetObject here.
							if(player.GetComponent<NetObject>().ReciveID == id)
							{
								player.isShaibaInZone = true;
								player.zoneShaiba.Show();
							}
						}
					}

					if(CMD == "IsFoulCount")
					{
						foreach(Player player in Game.Instance.players)
						{
							string id = pack.GetUtfString("ID");

							if(player.GetComponent<NetObject>().ReciveID == id)
							{
								player.isFoul = pack.GetInt("isFoul");
							}
						}
					}

					if(CMD == "ParkingFine")
					{
						foreach(Player player in Game.Instance.players)
						{
							string id = pack.GetUtfString("ID");

							if(player.GetComponent<NetObject>().ReciveID == id)
							{
								player.isFoul = 3;
								string parkingId = pack.GetUtfString("ParkinID");
								ParkingFines.Instance.Parking(player, parkingId);
							}
						}
					}

					if(CMD == "UnParking")
					{
						foreach(Player player in Game.Instance.players)
						{
							string id = pack.GetUtfString("ID");

							if(player.GetComponent<NetObject>().ReciveID == id)
							{
								player.isFoul = 0;
								ParkingFines.Instance.UnParking(player);
							}
						}
					}

					if(CMD == "Teleport")
					{
						foreach(Player player in Game.Instance.players)
						{
							string id = pack.GetUtfString("ID");

							if(player.GetComponent<NetObject>().ReciveID == id)
							{
								float posX = pack.GetFloat("Pos_X");
								float posY = pack.GetFloat("Pos_Y");
								Vector3 pos = new Vector3(posX, posY);

								// Mirrored in the same way as NetObject positions when that
								// player's NetObject inverts.
								if(player.gameObject.GetComponent<NetObject>().isInvertTransform)
								{
									pos *= -1f;
								}

								// The position is only stored in teleportPos here, with the
								// animator's teleport trigger set.
								player.isAnimTeleportCheck = true;
								player.gameObject.GetComponent<Animator>().SetTrigger("teleport");
								player.teleportPos = pos;
							}
						}
					}
					
					act.isDelete = true;
					removeActions.Add(act);
				}
			}
			
		}

		if (removeActions.Count > 0)
		{
			foreach (Action act in removeActions)
            {
                actions.Remove(act);
            }
            removeActions.Clear();
		}
	}

	/// <summary>
	/// Invoked five seconds after Init. It makes startPlayer current, which also sends SwitchPlayer
	/// when that is Player1 online, then starts the session with it.
	/// </summary>
	void StartGame()
	{
		Lobby.instance.Hide();
		Session.SwitchPlayer(startPlayer);
		Session.StartGame(Session.CurrentPlayer);
		Sound.Instance.PlaySound("Stadion", 0.1f, true, false);
		Sound.Instance.PlaySound("EndTime", 0.5f, false, false);
	}

	void CloseLobby()
	{
		Lobby.instance.Hide();
	}

	/// <summary>
	/// Connecting starts the PreInit loop; any other status is ignored.
	/// </summary>
	void ChangeRoomStatus(RoomStatus status)
	{
		if(status == RoomStatus.Connecting)
		{
			PreInit();
			InvokeRepeating("PreInit", 1f, 1f);
		}
	}

	void Awake()
	{
		actions = new List<Action>();
		removeActions = new List<Action>();


	}

	void Start()
	{
		Net.instance.OnSystemMessage += OnSystemMessage;
		Fox.Instance.OnChangeRoomStatus += ChangeRoomStatus;
		// Each side draws its number at start; OnSystemMessage handles a tie.
		randomNumber = UnityEngine.Random.Range(-10000, 10000);
	}

	void OnDestroy()
	{
		Net.instance.OnSystemMessage -= OnSystemMessage;
		Fox.Instance.OnChangeRoomStatus -= ChangeRoomStatus;
	}

	void FixedUpdate()
	{
		Process();
	}
}
