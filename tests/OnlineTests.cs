/*
 * Plays online matches end to end against Rival, a second client in the test process that
 * registers on the local server and decodes the room messages the game sends. Both sides exchange
 * lists of Net.ActionData: serialized to XML, LZF-compressed and sent as the dataBytes of an
 * UpdateRoomData extension request. Each item carries a JSON SFSObject whose CMD names the action.
 * Pump advances game frames while processing every rival's events, so one wait covers both
 * clients. Meet and Match run the lobby handshake (FindGame, PreInit, Init). Every rival adds
 * itself to a static list that Dispose disconnects and clears after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Requests;
using Sfs2X.Requests.Game;
using Sfs2X.Util;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Online play: the game against a second SmartFox client driven by the test (one engine a process), which speaks
// the scripts' own room messages: Net's ActionData lists, as NetObject and NetSystemObject fill them.
public class OnlineTests : IDisposable
{
	/// <summary>
	/// Every Rival made during a test, read by Pump and emptied by Dispose.
	/// </summary>
	static readonly List<Rival> rivals = new List<Rival>();
	/// <summary>
	/// One serializer for ActionData lists, used both to read what the game sends and to write what
	/// the rival says.
	/// </summary>
	static readonly XmlSerializer xml = new XmlSerializer(typeof(List<Net.ActionData>));

	class Rival
	{
		public SmartFox sfs = new SmartFox();
		public string Login;
		/// <summary>
		/// Every action decoded from UpdateRoomData, in arrival order; Last searches it.
		/// </summary>
		public List<Net.ActionData> Heard = new List<Net.ActionData>();
		/// <summary>
		/// Every event this client received, for Event and Count.
		/// </summary>
		public List<BaseEvent> Events = new List<BaseEvent>();

		public Rival()
		{
			rivals.Add(this);
			foreach (string e in new[] { SFSEvent.LOGIN, SFSEvent.EXTENSION_RESPONSE, SFSEvent.INVITATION, SFSEvent.INVITATION_REPLY }) sfs.AddEventListener(e, On);
			// Connects to the world server's port, with a short real sleep before the login
			// request.
			sfs.Connect(new ConfigData { Host = "localhost", Port = World.Server.Port, Zone = Program.Zone });
			Thread.Sleep(100);
			// Empty user name and password; the reg event in the parameters registers a new player
			// named Rival, whose login returns in the LOGIN event.
			sfs.Send(new LoginRequest("", "", Program.Zone, Obj("evt", "reg", "Name", "Rival", "Password", "")));
			// Pump processes this client's events too, since it was added to rivals above.
			Assert.True(Pump(() => Login != null));
		}

		void On(BaseEvent e)
		{
			Events.Add(e);
			if (e.Type == SFSEvent.LOGIN) Login = ((ISFSObject)e.Params["data"]).GetUtfString("Login");
			if (e.Type != SFSEvent.EXTENSION_RESPONSE) return;
			ISFSObject p = (ISFSObject)e.Params["params"];
			string cmd = (string)e.Params["cmd"];
			// Joins any room the server reports it created for this client, regular or invite.
			if (cmd == "CreatedRoom" || cmd == "CreatedRoomInvite") sfs.Send(new JoinRoomRequest(p.GetUtfString("RoomName")));
			if (cmd == "UpdateRoomData")
			{
				// Undoes Say's encoding: decompress, UTF-8 decode, XML to ActionData, then append
				// to Heard.
				string data = Encoding.UTF8.GetString(CLZF2.Decompress(p.GetByteArray("dataBytes").Bytes));
				Heard.AddRange((List<Net.ActionData>)xml.Deserialize(new StringReader(data)));
			}
		}

		public void Ext(string cmd, params object[] kv) { sfs.Send(new ExtensionRequest(cmd, Obj(kv))); }

		/// <summary>Room data as Net.SentData sends it; id null: a system message; delay: ms later on its clock.</summary>
		public void Say(string id, ISFSObject pack, long delay = 0)
		{
			// An empty id with isSystem set marks a system message. time is the rival's clock in
			// milliseconds plus delay, so a delayed message is stamped in the future.
			List<Net.ActionData> list = new List<Net.ActionData> { new Net.ActionData { id = id ?? string.Empty, isSystem = id == null, data = pack.ToJson(), time = Tools.GetMilliSeconds() + delay } };
			StringWriter w = new StringWriter();
			xml.Serialize(w, list);
			SFSObject o = new SFSObject();
			o.PutByteArray("dataBytes", new ByteArray(CLZF2.Compress(Encoding.UTF8.GetBytes(w.ToString()))));
			// Goes to the first joined room, so a room must be joined first, as Meet ensures.
			sfs.Send(new ExtensionRequest("UpdateRoomData", o, sfs.JoinedRooms[0]));
		}

		public SFSObject Init(int number)
		{
			// The higher random number starts: -10001 leaves the first turn to the game's player
			// (Player1), and 10000 gives it to the rival.
			return Obj("CMD", "Init", "randomNumber", number, "NamePlayer", "Rival", "LevelPlayer", 7, "Login", Login, "TeamName", "Star Red", "TeamAim", 2, "TeamTime", 3, "TeamForce", 1, "Positions", 0);
		}

		public ISFSObject Last(string cmd, string id = null)
		{
			// Scans all of Heard and keeps the last match, so the newest action with that CMD (and
			// that id, when given) is returned; null when none.
			ISFSObject found = null;
			foreach (Net.ActionData a in Heard)
				if ((id == null || a.id == id) && SFSObject.NewFromJsonData(a.data).GetUtfString("CMD") == cmd) found = SFSObject.NewFromJsonData(a.data);
			return found;
		}

		/// <summary>
		/// Casts a parameter of the newest recorded event of that type.
		/// </summary>
		public T Event<T>(string type, string key) { return (T)Events.FindLast(x => x.Type == type).Params[key]; }
		public int Count(string type) { return Events.FindAll(x => x.Type == type).Count; }
	}

	static SFSObject Obj(params object[] kv)
	{
		SFSObject o = new SFSObject();
		// Arguments alternate key and value. Strings, ints and floats map to their SFS types, and
		// anything else is cast to bool; Obj("CMD", "Force", "x", 60f) gives a UTF string and a
		// float.
		for (int i = 0; i < kv.Length; i += 2)
		{
			string k = (string)kv[i];
			if (kv[i + 1] is string s) o.PutUtfString(k, s);
			else if (kv[i + 1] is int n) o.PutInt(k, n);
			else if (kv[i + 1] is float f) o.PutFloat(k, f);
			else o.PutBool(k, (bool)kv[i + 1]);
		}
		return o;
	}


	/// <summary>Frames of 0.02 s while the network runs, until the condition holds (false after the game seconds).</summary>
	static bool Pump(Func<bool> until, float seconds = 10)
	{
		// Each frame first processes every rival's queued events, so their handlers run on this
		// thread before the condition is checked.
		return World.Until(() =>
		{
			foreach (Rival r in rivals) r.sfs.ProcessEvents();
			return until();
		}, seconds);
	}

	static bool Shown(string name)
	{
		// Program.Find throws ArgumentException when nothing matches, which counts as not shown.
		try { Program.Find(name); return true; } catch (ArgumentException) { return false; }
	}

	static void SignIn(Action before = null)
	{
		World.Fresh();
		// Runs after the fresh start but before sign-up, so a rival made here already exists when
		// the player logs in.
		if (before != null) before();
		Session.InstanceType = Session.eType.none;
		World.SignUp();
		// Up to 30 s for the menu and the game's own server login.
		Assert.True(Pump(() => SceneManager.GetActiveScene().name == "MainMenu" && Fox.Instance.isLogin, 30));
	}

	/// <summary>The rival waits on the layer, the game opens the card and joins it: the handshake begins.</summary>
	static Rival Meet(string card, int layer)
	{
		Rival r = new Rival();
		// The rival waits on the layer first and joins the room made for it; clicking the card
		// then brings the game into that room.
		r.Ext("FindGame", "layer", layer);
		Assert.True(Pump(() => r.sfs.JoinedRooms.Count > 0));
		World.Do("click " + card);
		// The game's PreInit reaching the rival shows both share the room; the rival's own PreInit
		// moves the handshake on to Init.
		Assert.True(Pump(() => r.Last("PreInit") != null));
		r.Say(null, Obj("CMD", "PreInit"));
		return r;
	}

	static Rival Match(string card, int layer, int number)
	{
		Rival r = Meet(card, layer);
		r.Say(null, r.Init(number));
		// The match must start within 8 s of the rival's Init.
		Assert.True(Pump(() => Session.isStartGame, 8));
		return r;
	}

	public void Dispose()
	{
		// Disconnects every rival so the next test starts with none left on the server.
		foreach (Rival r in rivals) r.sfs.Disconnect();
		rivals.Clear();
	}

	[Fact]
	public void BlitzPairsTwoPlayersWhoPlayOverTheNetworkAndAgreeOnARematch()
	{
		SignIn();
		Rival r = Meet("PlayBlitz", 1);

		// A tie of the random numbers: both draw again and the next Init decides; the rival's higher one starts.
		NetSystemObject system = UnityEngine.Object.FindObjectOfType<NetSystemObject>();
		// randomNumber is private and read by reflection so the rival can send back the same value
		// and force a tie.
		FieldInfo number = typeof(NetSystemObject).GetField("randomNumber", BindingFlags.NonPublic | BindingFlags.Instance);
		int tie = (int)number.GetValue(system);
		r.Say(null, r.Init(tie));
		// On a tie the game draws a new number, clears isInit and sends a fresh Init.
		Assert.True(Pump(() => (int)number.GetValue(system) != tie));
		Assert.False(system.isInit);
		Assert.True(Pump(() => r.Last("Init") != null && r.Last("Init").GetInt("randomNumber") != tie));
		Assert.Equal(Users.User1.Name, r.Last("Init").GetUtfString("NamePlayer"));
		// The rival's 10000 is higher, so the rival plays first and this player is Player2.
		r.Say(null, r.Init(10000));
		Assert.True(Pump(() => World.Text("LobbyPlayer2Name") == "Rival"));
		Assert.Equal(Loc.Get("Начало игры"), World.Text("RoomStatus"));
		Assert.True(Pump(() => World.Text("LobbyBid") == "200"));
		Assert.True(Pump(() => Session.isStartGame, 6));
		Assert.False(Shown("LobbyContent"));
		Assert.Equal(Player.eType.Player2, Session.CurrentPlayer);

		// The rival's shot and its transforms arrive mirrored, a second later; then it hands the turn over.
		r.Say("1_4", Obj("CMD", "Force", "x", 60f, "y", 0f));
		Rigidbody2D piece = Program.Find("P2_4").GetComponent<Rigidbody2D>();
		Assert.True(Pump(() => piece.velocity.x < -1f, 2));
		r.Say("Puck", Obj("CMD", "UpdateTransform", "isRigidbody", true, "Vel_X", 0f, "Vel_Y", 0f, "Pos_X", 1f, "Pos_Y", 2f, "isRotate", false, "isScaleLerp", false, "isWake", false));
		// A position of (1, 2) from the rival lands at (-1, -2).
		Assert.True(Pump(() => Program.Find("Puck").transform.position == new Vector3(-1, -2, 0), 2));
		// Stamped 3 s ahead; the turn must return to this player within 6 s.
		r.Say(null, Obj("CMD", "SwitchPlayer", "CurrentPlayer", "Player2"), 3000);
		Assert.True(Pump(() => Session.CurrentPlayer == Player.eType.Player1, 6));

		// Our shot goes to the rival as the same impulse, with our transforms, and the turn passes back.
		World.Do("drag P1_3 -3.2 1.9");
		Assert.True(Pump(() => r.Last("Force", "1_3") != null));
		// This player's drag reaches the rival as a Force on 1_3 with positive x, followed by an
		// UpdateTransform for it and SwitchPlayer to Player2.
		Assert.True(r.Last("Force", "1_3").GetFloat("x") > 0);
		Assert.True(Pump(() => r.Last("SwitchPlayer") != null, 15));
		Assert.Equal("Player2", r.Last("SwitchPlayer").GetUtfString("CurrentPlayer"));
		Assert.NotNull(r.Last("UpdateTransform", "1_3"));

		// Quick chat both ways.
		World.Do("click ChatButton", "click Chat_1");
		// Chat_1 sends its preset text; the rival's reply comes back through Loc.Get into
		// Message2.
		Assert.True(Pump(() => r.Last("MessageInGame") != null));
		Assert.Equal("Отличный удар!", r.Last("MessageInGame").GetUtfString("Message"));
		r.Say(null, Obj("CMD", "MessageInGame", "Message", "Удачи!"));
		Assert.True(Pump(() => World.Text("Message2") == Loc.Get("Удачи!")));

		// Three goals of the rival, seven seconds apart: the match ends lost here.
		for (int i = 0; i < 3; i++) r.Say(null, Obj("CMD", "Goal", "player1", true, "player2", false), 7000 * i);
		Assert.True(Pump(() => Shown("EndContent"), 25));
		Assert.Equal("3", World.Text("Score2"));
		Assert.Equal(Loc.Get("Вы проиграли! :("), World.Text("WinText"));

		// Rematch only when both asked for it.
		World.Do("click RevanchButton");
		Assert.True(Pump(() => r.Last("Revanch") != null));
		// One request alone keeps the end screen; the rival's Revanch restarts with the score at 0
		// and isEndGame false.
		Assert.True(Shown("EndContent"));
		r.Say(null, Obj("CMD", "Revanch"));
		Assert.True(Pump(() => !Shown("EndContent")));
		Assert.Equal("0", World.Text("Score2"));
		Assert.False(Session.isEndGame);
	}

	[Fact]
	public void TheOpponentLeavingWinsTheMatchButNothingOutsideIt()
	{
		SignIn();
		// -10001 leaves the first turn to this player.
		Rival r = Match("PlayBlitz", 1, -10001);
		Assert.Equal(Player.eType.Player1, Session.CurrentPlayer);
		int wins = Stats.countWins;
		// Dropping the rival's connection ends the match as a win: the leaver text, no rematch
		// button, one more win counted.
		r.sfs.Disconnect();
		Assert.True(Pump(() => Shown("EndContent")));
		Assert.Equal(Loc.Get("Игрок покинул игру"), World.Text("WinText"));
		Assert.False(Shown("RevanchButton"));
		Assert.Equal(wins + 1, Stats.countWins);

		// A match that ended by goals: the menu button leaves its room, so the rival leaving it later cannot end
		// this player's next match (a training one here).
		World.Do("click ExitButton", "wait 1");
		r = Match("PlayBlitz", 1, -10001);
		for (int i = 0; i < 3; i++) r.Say(null, Obj("CMD", "Goal", "player1", true, "player2", false), 7000 * i);
		Assert.True(Pump(() => Shown("EndContent"), 25));
		World.Do("click ExitButton", "wait 1", "click PlayTraining", "wait 1");
		// After the exit the game holds no joined room, so the rival leaving afterwards reaches
		// nobody and isEndGame stays false.
		Assert.Empty(Fox.Instance.smartFox.JoinedRooms);
		r.sfs.Send(new LeaveRoomRequest());
		// One second of frames gives any late room event time to arrive.
		Pump(() => false, 1);
		Assert.False(Session.isEndGame);
	}

	[Fact]
	public void AloneForAMinuteTheBlitzLobbyStartsATrainingMatchWithTheBot()
	{
		SignIn();
		World.Do("click PlayBlitz");
		Assert.True(Pump(() => Fox.Instance.smartFox.JoinedRooms.Count > 0));
		Assert.Equal(Loc.Get("Поиск игрока"), World.Text("RoomStatus"));
		// At 59 s the match has not begun. By 60.5 s the bot is in the lobby in a training
		// session, this player moves first, and the room is then left.
		World.Do("wait 59");
		Assert.False(Session.isStartGame);
		World.Do("wait 1.5");
		Assert.Equal("Bot", World.Text("LobbyPlayer2Name"));
		Assert.Equal(Session.eType.trening, Session.InstanceType);
		Assert.Equal(Player.eType.Player1, Session.CurrentPlayer);
		Assert.True(Pump(() => Fox.Instance.smartFox.JoinedRooms.Count == 0 && !Shown("LobbyContent"), 3));
	}

	[Fact]
	public void InvitationsAreRefusedUnansweredOrAcceptedIntoAnInviteMatch()
	{
		Rival r = null;
		// The rival is made before sign-up and saved as a friend in the prefs, so a friend card
		// lists it.
		SignIn(() => { r = new Rival(); Prefs.SetString("Friends", r.Login + ":Rival;"); });
		r.Ext("GetUserOnline", "Login", Users.User1.Login);
		Assert.True(Pump(() => r.Count(SFSEvent.EXTENSION_RESPONSE) > 0));
		// GetUserOnline returns the server user id that the invitations are addressed to.
		int id = r.Event<ISFSObject>(SFSEvent.EXTENSION_RESPONSE, "params").GetInt("Id");
		// Each invitation waits up to 30 s for an answer and carries the inviter's Name.
		Action invite = () => r.sfs.Send(new InviteUsersRequest(new List<object> { new SFSUser(id, "") }, 30, Obj("Name", "Rival")));

		// Outside the main menu an invitation is refused by itself; in it, the player refuses.
		World.Do("scene Stats");
		// Outside the menu the game answers REFUSE with no window shown.
		invite();
		Assert.True(Pump(() => r.Count(SFSEvent.INVITATION_REPLY) == 1));
		Assert.Equal(InvitationReply.REFUSE, r.Event<InvitationReply>(SFSEvent.INVITATION_REPLY, "reply"));
		World.Do("scene MainMenu");
		invite();
		Assert.True(Pump(() => Shown("InviteRefuse")));
		// A second invitation meanwhile is refused, and the first stays shown.
		Rival second = new Rival();
		second.sfs.Send(new InviteUsersRequest(new List<object> { new SFSUser(id, "") }, 30, Obj("Name", "Second")));
		Assert.True(Pump(() => second.Count(SFSEvent.INVITATION_REPLY) == 1));
		Assert.Equal(InvitationReply.REFUSE, second.Event<InvitationReply>(SFSEvent.INVITATION_REPLY, "reply"));
		Assert.Equal(1, r.Count(SFSEvent.INVITATION_REPLY));
		Assert.Contains("Rival", World.Text("Canvas/InvitationReplyModal/Content/Info"));
		// The player's refusal is the first inviter's second reply.
		World.Do("click InviteRefuse");
		Assert.True(Pump(() => r.Count(SFSEvent.INVITATION_REPLY) == 2));

		// From the friend card: no answer in 30 s, then a refusal that stays.
		Assert.True(Pump(() => !Program.Find("FriendCard(Clone)").GetComponent<FriendCard>().isOffline));
		World.Do("click BattleFriend");
		Assert.True(Pump(() => r.Count(SFSEvent.INVITATION) == 1));
		Assert.Equal(Loc.Get("Ожидаем ответ"), World.Text("Canvas/InviteFriendModal/Content/Info"));
		// Thirty seconds without a reply change the info to no answer.
		World.Do("wait 30");
		Assert.Equal(Loc.Get("Нет ответа"), World.Text("Canvas/InviteFriendModal/Content/Info"));
		World.Do("click InviteClose", "click BattleFriend");
		Assert.True(Pump(() => r.Count(SFSEvent.INVITATION) == 2));
		// A real refusal keeps its text past the 30 s timeout.
		r.sfs.Send(new InvitationReplyRequest(r.Event<Invitation>(SFSEvent.INVITATION, "invitation"), InvitationReply.REFUSE));
		Assert.True(Pump(() => World.Text("Canvas/InviteFriendModal/Content/Info") == Loc.Get("Игрок отказался")));
		World.Do("wait 30");
		Assert.Equal(Loc.Get("Игрок отказался"), World.Text("Canvas/InviteFriendModal/Content/Info"));

		// From the player info window of a chat row: accepted, both go into an invite match and shake hands.
		r.Ext("Chat", "id", "Global", "text", "hi", "lang", "en");
		World.Do("click ChatButton");
		Func<ChatMessage> row = () => Array.Find(UnityEngine.Object.FindObjectsOfType<ChatMessage>(), m => m.login == r.Login);
		Assert.True(Pump(() => row() != null));
		row().GetComponent<UnityEngine.UI.Button>().Click();
		Assert.True(Pump(() => !Shown("ModalInfo/Content/InfoTable/Load")));
		World.Do("click BattleButton");
		Assert.True(Pump(() => r.Count(SFSEvent.INVITATION) == 3));
		// Accepting puts both into an invite session, and the game sends PreInit; the usual
		// handshake follows, with -10001 leaving this player first.
		r.sfs.Send(new InvitationReplyRequest(r.Event<Invitation>(SFSEvent.INVITATION, "invitation"), InvitationReply.ACCEPT));
		Assert.True(Pump(() => r.Last("PreInit") != null));
		Assert.Equal(Session.eType.invite, Session.InstanceType);
		r.Say(null, Obj("CMD", "PreInit"));
		r.Say(null, r.Init(-10001));
		Assert.True(Pump(() => World.Text("LobbyPlayer2Name") == "Rival"));
		Assert.True(Pump(() => Session.isStartGame, 6));
		Assert.Equal(Player.eType.Player1, Session.CurrentPlayer);
	}

	[Fact]
	public void BlitzCardsCountThePlayersOfTheirLayerEveryFiveSeconds()
	{
		SignIn();
		// Each card counts its own layer: blitz goes from 0 to 1 within 6 s once the rival waits
		// on layer 1, while the championship card, layer 2, stays at 0.
		Assert.True(Pump(() => World.Text("Canvas/GameCards/PlayBlitz/Online") == "0"));
		Rival r = new Rival();
		r.Ext("FindGame", "layer", 1);
		Assert.True(Pump(() => World.Text("Canvas/GameCards/PlayBlitz/Online") == "1", 6));
		Assert.Equal("0", World.Text("Canvas/GameCards/PlayChamp/Online"));
	}

	[Fact]
	public void AChampionshipMatchReportsItsScoreToTheTable()
	{
		SignIn();
		World.Do("wait 0.1");
		// At 0 XP the championship card is closed; 60 XP opens it.
		Assert.False(Program.Find("PlayChamp").GetComponent<UnityEngine.UI.Button>().interactable);
		Stats.AddExp(60);
		World.Do("wait 0.1");

		// Won (the rival leaves), then lost (this player leaves).
		Rival r = Match("PlayChamp", 2, -10001);
		// A championship match bids 25 points.
		Assert.Equal(25, Session.bidScore);
		r.sfs.Disconnect();
		Assert.True(Pump(() => Shown("EndContent")));
		World.Do("click ExitButton", "wait 1");
		Match("PlayChamp", 2, -10001);
		// Leaving and confirming loses this match.
		World.Do("click LeaveButton", "click LeaveYes");
		Assert.True(Pump(() => Shown("EndContent")));
		World.Do("click ExitButton");

		// Back in the menu the table shows this player first (25 points, a win, a loss), its row coloured.
		Loc.DefaultLanguage = SystemLanguage.English;
		Assert.True(Pump(() => Shown("ChampUser(Clone)")));
		ChampUser first = Program.Find("Canvas/Championship/Table/ChampUser(Clone)").GetComponent<ChampUser>();
		// Position, score, wins and losses, joined with spaces: first place, 25 points, one win,
		// one loss.
		Assert.Equal("1 25 1 1", first.PositionText.text + " " + first.ScoreText.text + " " + first.WinsText.text + " " + first.LosesText.text);
		Assert.Equal((Color)first.colorMyText, first.NameText.color);
		// The headline uses the English texts chosen just above.
		Assert.True(Pump(() => World.Text("Canvas/Championship/MyScore/Score") == "YOU SCORED\n25 POINTS"));
	}
}
