/*
 * Holds the match state as static fields: mode, stakes, whose turn it is and whether the game has
 * started or ended. The SwitchPlayer variants change CurrentPlayer, reset the turn clock through
 * Game for Player1 or Player2, and in online modes may tell the peer with a SwitchPlayer system
 * message. The GetTry methods and IsOnlineMode read the mode and the turn to decide whether input
 * is allowed. Blitz and invite are the online modes, and in them only Player1 may act.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities.Data;

public class Session : MonoBehaviour {

	public static Session Instance;
	public static Player.eType CurrentPlayer;

	public static int bidCoins;
	public static int goals;
	public static int bidEnergy;
	public static int bidScore;

	public static int layer;

	public enum eType
	{
		none,
		blitz,
		trening,
		vs2players,
		tutorial,
		invite
	}

	public static eType InstanceType;

	/// <summary>
	/// Copied from InstanceType by CreateGame.
	/// </summary>
	public eType typeGame;

	public static bool isStartGame;
	public static bool isEndGame;
	public static bool isWinner;
	public static bool isLooser;

	/// <summary>
	/// Toggles the turn: None becomes Player1, and Player1 and Player2 swap. The peer is told only
	/// when online and the turn was Player1 before the swap, so only the side giving up its turn
	/// sends. For example, online Player1 goes to Player2 and the message carries Player2.
	/// </summary>
	public static void SwitchPlayer()
	{
		bool isForceNet = false;

		if( IsOnlineMode() && CurrentPlayer == Player.eType.Player1 ) isForceNet = true;

		if(CurrentPlayer == Player.eType.None)
		{
			CurrentPlayer = Player.eType.Player1;
		}else if(CurrentPlayer == Player.eType.Player1)
		{
			CurrentPlayer = Player.eType.Player2;
		}else if(CurrentPlayer == Player.eType.Player2)
		{
			CurrentPlayer = Player.eType.Player1;
		}

		if(isForceNet)
		{
			SFSObject obj = new SFSObject();
			obj.PutUtfString("CMD", "SwitchPlayer");
			obj.PutUtfString("CurrentPlayer", CurrentPlayer.ToString());
			Net.AddSystemData(obj);
			print("Send SwitchPlayer");
		}

		if( CurrentPlayer == Player.eType.Player1)
		{
			Game.Instance.SetTime(Users.User1.timeTurn);
		}

		if( CurrentPlayer == Player.eType.Player2)
		{	
			Game.Instance.SetTime(Users.User2.timeTurn);
		}
	}

	/// <summary>
	/// Unlike the form without arguments, the send test runs after the assignment, so the peer is
	/// told when the new current player is Player1. None sets no turn time.
	/// </summary>
	public static void SwitchPlayer(Player.eType player)
	{
		CurrentPlayer = player;

		bool isForceNet = false;

		if( IsOnlineMode() && CurrentPlayer == Player.eType.Player1 ) isForceNet = true;


		if(isForceNet)
		{
			SFSObject obj = new SFSObject();
			obj.PutUtfString("CMD", "SwitchPlayer");
			obj.PutUtfString("CurrentPlayer", CurrentPlayer.ToString());
			Net.AddSystemData(obj);

			print("Send SwitchPlayer type");
		}

		if( CurrentPlayer == Player.eType.Player1)
		{
			Game.Instance.SetTime(Users.User1.timeTurn);
		}

		if( CurrentPlayer == Player.eType.Player2)
		{	
			Game.Instance.SetTime(Users.User2.timeTurn);
		}
	}

	/// <summary>
	/// Sends only when online, the caller passes true for isForceNet and curPlayer is Player1. The
	/// handling of a received SwitchPlayer passes false, so received switches are never echoed.
	/// </summary>
	public static void SwitchPlayer(Player.eType player, Player.eType curPlayer, bool isForceNet)
	{
		CurrentPlayer = player;

		bool isForce = false;

		if(IsOnlineMode() && isForceNet && curPlayer == Player.eType.Player1 ) isForce = true;

		if(isForce)
		{
			SFSObject obj = new SFSObject();
			obj.PutUtfString("CMD", "SwitchPlayer");
			obj.PutUtfString("CurrentPlayer", CurrentPlayer.ToString());
			Net.AddSystemData(obj);

			print("Send SwitchPlayer isForceNet");
		}

		if( CurrentPlayer == Player.eType.Player1)
		{
			Game.Instance.SetTime(Users.User1.timeTurn);
		}

		if( CurrentPlayer == Player.eType.Player2)
		{	
			Game.Instance.SetTime(Users.User2.timeTurn);
		}
	}

	public static void SetInstanceType(eType type)
	{
		InstanceType = type;
	}

	/// <summary>
	/// goals and layer are written through Session. because the parameters with the same names hide
	/// the static fields.
	/// </summary>
	public static void ConfigSession(eType type, int coins, int goals, int layer, int energy, int score)
	{
		SetInstanceType(type);

		bidCoins = coins;
		bidEnergy = energy;
		bidScore = score;

		Session.goals = goals;
		Session.layer = layer;
	}


	/// <summary>
	/// Only blitz starts a random-game search; other modes just store the stakes.
	/// </summary>
	public void CreateGame(int layer, int coins, int goals, int score)
	{
		typeGame = InstanceType;

		Session.goals = goals;
		bidCoins = coins;
		bidScore = score;

		if(InstanceType == eType.blitz)
		{
			FindRandomGame(layer);
		}
	}

	/// <summary>
	/// Searches with the layer stored last by ConfigSession or FindRandomGame(int).
	/// </summary>
	public void FindRandomGame()
	{
		Fox.Instance.RandomGame(layer);
	}

	public void FindRandomGame(int layer)
	{
		Session.layer = layer;
		Fox.Instance.RandomGame(layer);
	}

	/// <summary>
	/// SwitchPlayer(None) neither sends nor calls Game.SetTime, so Awake can call this without
	/// touching Net or Game.
	/// </summary>
	public static void ResetGame()
	{
		isStartGame = false;
		isEndGame = false;
		SwitchPlayer(Player.eType.None);
	}

	public static void StartGame()
	{
		ResetGame();
		isStartGame = true;
		isEndGame = false;
	}

	/// <summary>
	/// The switch to currentPlayer passes false for isForceNet, so starting never messages the
	/// peer.
	/// </summary>
	public static void StartGame(Player.eType currentPlayer)
	{
		ResetGame();
		SwitchPlayer(currentPlayer, Player.eType.None, false);
		isStartGame = true;
		isEndGame = false;
	}

	public static void EndGame()
	{
		isEndGame = true;
		SwitchPlayer(Player.eType.None);
	}


	/// <summary>
	/// vs2players, trening and tutorial always allow moves, and online modes allow them only on
	/// Player1's turn. None, or a game that is not running, gives false.
	/// </summary>
	public static  bool GetTryMove()
	{
		bool isMove = false;

		if( isStartGame && !isEndGame )
		{
			if(InstanceType == Session.eType.vs2players || InstanceType == Session.eType.trening || InstanceType == Session.eType.tutorial)
			{
				isMove = true;
			}

			if(InstanceType == Session.eType.invite || InstanceType == Session.eType.blitz)
			{
				if(CurrentPlayer == Player.eType.Player1) isMove = true;
			}
		}

		return isMove;
	}

	/// <summary>
	/// Same as GetTryMove except that trening allows touch only on Player1's turn.
	/// </summary>
	public static bool GetTryTouch()
	{
		bool canTouch = false;

		if( isStartGame && !isEndGame )
		{
			if(InstanceType == Session.eType.trening)
			{
				if(CurrentPlayer == Player.eType.Player1) canTouch = true;
			}

			if(InstanceType == Session.eType.vs2players || InstanceType == Session.eType.tutorial)
			{
				canTouch = true;
			}

			if(InstanceType == Session.eType.invite || InstanceType == Session.eType.blitz)
			{
                if (CurrentPlayer == Player.eType.Player1) canTouch = true;
            }
		}

		return canTouch;
	}

	/// <summary>
	/// Like GetTryMove, but it tests the given player instead of CurrentPlayer.
	/// </summary>
	public static bool GetTryMove(Player.eType curPlayer)
	{
		bool isMove = false;

		if( isStartGame && !isEndGame )
		{
			if(InstanceType == Session.eType.vs2players || InstanceType == Session.eType.trening || InstanceType == Session.eType.tutorial)
			{
				isMove = true;
			}

			if(InstanceType == Session.eType.blitz || InstanceType == Session.eType.invite)
			{
				if(curPlayer == Player.eType.Player1) isMove = true;
			}
		}

		return isMove;
	}

	public static bool IsOnlineMode()
	{
		bool isOnline = false;

		if(InstanceType == eType.blitz || InstanceType == eType.invite)
		{
			isOnline = true;
		}

		return isOnline;
	}

	/// <summary>
	/// Each new Session overwrites Instance and resets the static match state.
	/// </summary>
	void Awake()
	{
		Instance = this;
		ResetGame();
	}

	void Start()
	{
		
	}

	void Update()
	{
		
	}
}
