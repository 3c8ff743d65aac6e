/*
 * Drives signed-in flows against the in-process server: chat history and sending, friends and
 * invitations, avatar download and caching, push sign-up and analytics log lines, then per-frame
 * helpers, letterboxing, queued windows and scratching. Rival listeners only bump counters, which
 * the test polls with World.Until while game frames keep stepping. xUnit builds a new instance for
 * each test, so clients holds just that test's rivals and Dispose disconnects them afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Chat, friends, avatars, push and analytics, and the small per-frame helpers. Another player is a
// second SmartFox client that the test drives (events on its socket thread).
public class SocialTests : IDisposable
{
	readonly List<SmartFox> clients = new List<SmartFox>();

	class Rival
	{
		/// <summary>
		/// With ThreadSafeMode off, events fire as they arrive instead of waiting for
		/// ProcessEvents, which nothing here calls, so the fields below change on another thread.
		/// </summary>
		public SmartFox sfs = new SmartFox { ThreadSafeMode = false };
		public string Login;
		public int Id;
		public int ChatHeard, Invitations;

		public Rival(List<SmartFox> all, byte[] photo = null)
		{
			all.Add(sfs);
			// Login is set last, and the constructor's wait treats a non-null Login as a finished
			// sign-in.
			sfs.AddEventListener(SFSEvent.LOGIN, e => { Id = ((User)e.Params["user"]).Id; Login = ((ISFSObject)e.Params["data"]).GetUtfString("Login"); });
			// Counts every Chat reply, the echo of the rival's own message included, so one Say
			// gives 1.
			sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e => { if ((string)e.Params["cmd"] == "Chat") ChatHeard++; });
			sfs.AddEventListener(SFSEvent.INVITATION, e => Invitations++);
			sfs.Connect(new ConfigData { Host = "localhost", Port = World.Server.Port, Zone = Program.Zone });
			Thread.Sleep(100);
			SFSObject reg = new SFSObject();
			// The "reg" event registers a new account named Rival with an empty password and the
			// photo bytes, or an empty array when none is given.
			reg.PutUtfString("evt", "reg");
			reg.PutUtfString("Name", "Rival");
			reg.PutUtfString("Password", "");
			reg.PutByteArray("Photo", new ByteArray(photo ?? new byte[0]));
			sfs.Send(new LoginRequest("", "", Program.Zone, reg));
			Assert.True(World.Until(() => Login != null));
		}

		public void Say(string text, int wins = 0, int goals = 0, int games = 0)
		{
			SFSObject m = new SFSObject();
			m.PutUtfString("id", "Global");
			m.PutUtfString("text", text);
			// Level is fixed at 3, while the other stats travel with the message to the info
			// modal.
			foreach (var kv in new[] { ("level", 3), ("wins", wins), ("goals", goals), ("games", games) }) m.PutInt(kv.Item1, kv.Item2);
			sfs.Send(new ExtensionRequest("Chat", m));
		}
	}

	/// <summary>
	/// Starts fresh with no mode, signs up a new guest from Login and waits up to 30 s for MainMenu
	/// with Fox signed in.
	/// </summary>
	static void SignIn()
	{
		World.Fresh();
		Session.InstanceType = Session.eType.none;
		World.SignUp();
		Assert.True(World.Until(() => SceneManager.GetActiveScene().name == "MainMenu" && Fox.Instance.isLogin, 30));
		World.Do("wait 0.1");
	}

	static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }

	/// <summary>
	/// Program.Find throws ArgumentException for a name it cannot find, and that counts as absent.
	/// </summary>
	static bool Active(string name)
	{
		try { Program.Find(name); return true; } catch (ArgumentException) { return false; }
	}

	/// <summary>A noisy 64x64 picture, large enough to be kept as an avatar.</summary>
	static byte[] Photo()
	{
		Texture2D t = new Texture2D(64, 64);
		// A fixed seed gives the same PNG bytes on every call.
		System.Random r = new System.Random(5);
		for (int y = 0; y < 64; y++) for (int x = 0; x < 64; x++) t.SetPixel(x, y, new Color32((byte)r.Next(256), (byte)r.Next(256), (byte)r.Next(256), 255));
		return t.EncodeToPNG();
	}

	public void Dispose() { foreach (SmartFox s in clients) s.Disconnect(); }

	[Fact]
	public void ChatHistoryArrivesMessagesGoBothWaysAndARowOpensThePlayersInfo()
	{
		// The message is written before the game signs in, so it must reach the menu as history;
		// 7, 12 and 20 are the rival's wins, goals and games.
		Rival rival = new Rival(clients);
		rival.Say("hello all", 7, 12, 20);
		Assert.True(World.Until(() => rival.ChatHeard == 1));
		SignIn();
		Assert.Equal("Rival: hello all", World.Text("Canvas/Menu/ChatButton/LastMessage"));

		World.Do("scene Chat", "wait 0.5");
		ChatMessage first = All<ChatMessage>().Single(m => m.login == rival.Login);
		int rows = All<ChatMessage>().Length;
		Assert.Equal("hello all", first.text.text);
		Assert.Equal((Color)first.normalColor, first.namePlayer.color);

		// A message of spaces only adds no row, and the next one is trimmed, so two sends give one
		// new row and the rival's second Chat reply.
		World.Do("type InputMessage    ", "click SendButton");
		World.Do("type InputMessage  my turn ", "click SendButton");
		Assert.True(World.Until(() => All<ChatMessage>().Length == rows + 1 && rival.ChatHeard == 2));
		World.Do("wait 0.5");
		ChatMessage mine = All<ChatMessage>().Single(m => m.login == Users.User1.Login);
		Assert.Equal("my turn", mine.text.text);
		Assert.Equal((Color)mine.myColor, mine.namePlayer.color);
		Assert.Matches("^[0-2][0-9]:[0-5][0-9]$", mine.time.text);
		Assert.Equal(string.Empty, Program.Find("InputMessage").GetComponent<UnityEngine.UI.InputField>().text);

		// A row opens the info modal with the sender's stats. An online rival shows the battle
		// button, a disconnected one the offline note, and one's own row shows neither.
		first.GetComponent<UnityEngine.UI.Button>().Click();
		Assert.True(World.Until(() => !ModalInfo.Instance.load.activeSelf));
		Assert.Equal("7 12 20", World.Text("Wins") + " " + World.Text("Goals") + " " + World.Text("Games"));
		Assert.True(Active("BattleButton") && !Active("OfflineText"));

		rival.sfs.Disconnect();
		Thread.Sleep(200);
		first.GetComponent<UnityEngine.UI.Button>().Click();
		Assert.True(World.Until(() => !ModalInfo.Instance.load.activeSelf));
		Assert.True(!Active("BattleButton") && Active("OfflineText"));

		mine.GetComponent<UnityEngine.UI.Button>().Click();
		Assert.True(World.Until(() => !ModalInfo.Instance.load.activeSelf));
		Assert.True(!Active("BattleButton") && !Active("OfflineText"));
		Assert.DoesNotContain("Exception", World.Log.ToString());
	}

	[Fact]
	public void ChatKeepsTheLast100AndFindsTheNewestOfAChannel()
	{
		Chat.Clear();
		// Even indexes go to Global and odd ones to Team. Of 105 messages the five oldest are
		// dropped, so m5 comes first and m104 and m103 are the newest per channel.
		for (int i = 0; i < 105; i++) Chat.AddMessage(i % 2 == 0 ? "Global" : "Team", "m" + i, "", "l" + i, "n", 1, 0, 0, 0);
		Assert.Equal(100, Chat.GetMessages().Count);
		Assert.Equal("m5", Chat.GetMessages()[0].text);
		Assert.Equal("m104", Chat.GetLastMessages("Global").text);
		Assert.Equal("m103", Chat.GetLastMessages("Team").text);
		Assert.Null(Chat.GetLastMessages("Other"));
		Chat.Clear();
		Assert.Null(Chat.GetLastMessages("Global"));
	}

	[Fact]
	public void AFriendAddedAfterAMatchShowsOnlineCanBeChallengedAndRemoved()
	{
		Rival rival = new Rival(clients);
		SignIn();
		// Emptying the stored friends and naming the rival as User2 gives the end screen a friend
		// to add.
		Prefs.SetString("Friends", string.Empty);
		Users.User2 = new Users.User("Rival");
		Users.User2.SetInfo("Rival", 2, rival.Login, true);
		World.Do("scene Game", "wait 0.5");
		// Adding the friend stores "login:Rival;" and hides the button.
		UnityEngine.Object.FindObjectOfType<EndLevel>().Show(EndLevel.eType.Lose);
		World.Do("wait 0.5", "click AddFriend");
		Assert.Equal(rival.Login + ":Rival;", Prefs.GetString("Friends"));
		Assert.False(Active("AddFriend"));

		World.Do("scene MainMenu");
		// The card's Offline child goes away once the menu learns the rival is online.
		Assert.True(World.Until(() => !Active("Canvas/Friends/FriendList/FriendCard(Clone)/Offline")));

		// The first toggle turns removal mode on and shows RemoveFriend. The second turns it off,
		// BattleFriend then invites the rival, and the local invite modal shows the name.
		World.Do("click FriendsRemove", "click BattleFriend");
		Assert.True(Active("RemoveFriend"));
		Assert.Equal("Отмена", World.Text("Canvas/Friends/FriendsRemove/Label"));
		World.Do("click FriendsRemove", "click BattleFriend");
		Assert.True(World.Until(() => rival.Invitations == 1));
		Assert.Equal("Rival", World.Text("Canvas/InviteFriendModal/Content/Name"));

		World.Do("click InviteClose", "click FriendsRemove", "click RemoveFriend", "wait 0.1");
		Assert.False(Active("FriendCard(Clone)"));
		Assert.Equal(string.Empty, Prefs.GetString("Friends"));
	}

	[Fact]
	public void FriendsAreKeptAsLoginColonNameSemicolon()
	{
		World.Fresh();
		Prefs.SetString("Friends", string.Empty);
		FriendManager.AddFriend("a", "Ann");
		FriendManager.AddFriend("b", "Bob");
		// A login already present is appended again, not replaced.
		FriendManager.AddFriend("a", "Ann again");
		Assert.Equal("a:Ann;b:Bob;a:Ann again;", Prefs.GetString("Friends"));
		Assert.True(FriendManager.ExistFriend("b"));
		Assert.False(FriendManager.ExistFriend("Bob"));
		// Removal drops only the first entry with that login, and LoadFriends gives entries
		// without semicolons; an unknown login changes nothing.
		FriendManager.RemoveFriend("a");
		Assert.Equal(new[] { "b:Bob", "a:Ann again" }, FriendManager.LoadFriends());
		FriendManager.RemoveFriend("nobody");
		Assert.Equal("b:Bob;a:Ann again;", Prefs.GetString("Friends"));
	}

	[Fact]
	public void APhotoFromRegistrationIsServedDownloadedOnceAndFillsEveryRow()
	{
		// The file becomes the photo of the Google sign-in below.
		string file = Path.Combine(World.NewFolder(), "me.png");
		File.WriteAllBytes(file, Photo());
		// Someone with a photo wrote twice before: one download fills both rows.
		Rival withPhoto = new Rival(clients, Photo());
		withPhoto.Say("one");
		withPhoto.Say("two");
		// The pause lets the server store both messages before the game signs in.
		Thread.Sleep(200);
		// A new GUID makes a new Google account each run; the login checked below is built from
		// it, and the photo path names the file above.
		StandInSettings.GooglePlayer = "g" + Guid.NewGuid().ToString("N") + "|Anna|" + file;
		World.Fresh();
		// preReady is a private static of GoogleLogin, so it can carry over from an earlier start
		// in this process; it is set false before Login loads.
		typeof(GoogleLogin).GetField("preReady", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		World.Do("scene Login");
		Assert.True(World.Until(() => Active("GoogleButton")));
		World.Do("click GoogleButton");
		Assert.True(World.Until(() => SceneManager.GetActiveScene().name == "MainMenu" && Fox.Instance.isLogin, 30));
		StandInSettings.GooglePlayer = null;
		string me = Users.User1.Login;
		Assert.StartsWith("gID_g", me);
		Assert.True(World.Until(() => PhotoCache.Photos.ContainsKey(me)));
		World.Do("wait 0.1");
		// The player's own photo reaches the menu 128 pixels wide, while chat rows keep the
		// original 64.
		Assert.Equal(128, UnityEngine.Object.FindObjectOfType<StatInMainMenu>().playerPhoto.sprite.texture.width);

		// Someone without one writes live: MainMenu asks the extension, no answer comes, the default stays.
		Rival without = new Rival(clients);
		without.Say("three");
		Assert.True(World.Until(() => World.Text("Canvas/Menu/ChatButton/LastMessage") == "Rival: three"));
		World.Do("scene Chat");
		// The photo may already be cached through GetPhoto in MainMenu: either way both rows get it.
		Assert.True(World.Until(() => PhotoCache.Photos.ContainsKey(withPhoto.Login), 5));
		World.Do("wait 0.1");
		ChatMessage[] rows = All<ChatMessage>().Where(m => m.login == withPhoto.Login).ToArray();
		Assert.Equal(2, rows.Length);
		Assert.All(rows, m => Assert.Equal(64, m.playerPhoto.sprite.texture.width));
		// A sender without a photo keeps the default sprite and gets no cache entry.
		ChatMessage plain = All<ChatMessage>().Single(m => m.login == without.Login);
		Assert.Equal("Photo", plain.playerPhoto.sprite.name);
		Assert.False(PhotoCache.Photos.ContainsKey(without.Login));

		// GetPhoto through the extension fills the cache for a sender who has a photo.
		World.Do("scene MainMenu", "wait 0.1");
		Rival third = new Rival(clients, Photo());
		third.Say("four");
		Assert.True(World.Until(() => PhotoCache.Photos.ContainsKey(third.Login)));
		Assert.Equal(64, PhotoCache.Photos[third.Login].texture.width);
		Assert.DoesNotContain("Exception", World.Log.ToString());
	}

	[Fact]
	public void PhotoCacheAsksOncePerLoginAndAMissingPhotoLeavesTheDefault()
	{
		World.Fresh();
		World.Do("scene Chat");
		ModalInfo info = ModalInfo.Instance;
		string nobody = "nobody_" + Guid.NewGuid().ToString("N");
		info.SetParams("Nobody", nobody, 1, 2, 3);
		// A login with no photo starts exactly one ImageWWW, which goes away within 5 s and leaves
		// the default avatar and no cache entry.
		PhotoCache.ImageWWW(nobody, info.avatar);
		Assert.Single(All<ImageWWW>(), w => w.login == nobody);
		Assert.True(World.Until(() => !All<ImageWWW>().Any(w => w.login == nobody), 5));
		Assert.Same(info.defAvatar, info.avatar.sprite);
		Assert.False(PhotoCache.Photos.ContainsKey(nobody));

		Sprite a = Tools.CreateSprite(Photo(), "a"), b = Tools.CreateSprite(Photo(), "b");
		List<string> heard = new List<string>();
		Action<PhotoCache.Photo> listen = p => heard.Add(p.PlayerPhoto.name);
		PhotoCache.OnGetPhoto += listen;
		// The first AddPhoto for a login is kept and the second is not, yet OnGetPhoto fires for
		// both and again for GetPhoto, giving a, b, a.
		PhotoCache.AddPhoto(nobody, a);
		PhotoCache.AddPhoto(nobody, b);
		PhotoCache.GetPhoto(nobody);
		PhotoCache.OnGetPhoto -= listen;
		Assert.Same(a, PhotoCache.Photos[nobody]);
		Assert.Equal(new[] { "a", "b", "a" }, heard);
		PhotoCache.RemovePhoto(nobody);
	}

	[Fact]
	public void PushSignsUpOnceAndAnalyticsReportScenesGamesAndPurchases()
	{
		World.Fresh();
		// With no push id, sign-up must create one and log it.
		Signal.UserID = string.Empty;
		World.SignUp(first: "Loader");
		Assert.True(World.Until(() => SceneManager.GetActiveScene().name == "MainMenu" && Fox.Instance.isLogin, 30));
		World.Do("wait 0.1");
		string log = World.Log.ToString();
		Assert.Contains("UserID SIGNAL: " + Signal.UserID, log);
		Assert.NotEqual(string.Empty, Signal.UserID);
		foreach (string s in new[] { "Loader", "Login", "MainMenu" })
		{
			// Loader, Login and MainMenu each report exactly one LoadScene event.
			Assert.Single(log.Split('\n'), l => l.Trim() == "[GoogleAnalytics] event LoadScene / " + s + " / " + s);
		}

		World.Do("click PlayTraining", "wait 1");
		Assert.Contains("[Analytics] Open Game Type=trening, Prize=0", World.Log.ToString());

		Stats.coins = 5000;
		// Buying Defence takes 1000 of the 5000 coins and logs a Position event.
		World.Do("scene Shop", "click PositionsTab", "click Position_Defence", "wait 0.1");
		Assert.Equal(4000, Stats.coins);
		Assert.Contains("[Analytics] Position Name=Defence", World.Log.ToString());
	}

	[Theory]
	[InlineData(1280, 800, 0.05f, 0.9f)]
	[InlineData(1024, 768, 0.125f, 0.75f)]
	[InlineData(1080, 720, 0.0825f, 0.845f)]
	[InlineData(1920, 1080, 0f, 1f)]
	public void CameraRectLetterboxesTheScreen(int width, int height, float y, float h)
	{
		// The rect is set when the scene loads, so the size is changed before loading and set back
		// to 1280x800 before the assert, which leaves later tests the default.
		World.Fresh();
		Screen.width = width;
		Screen.height = height;
		World.Do("scene Stats", "wait 0.1");
		Screen.width = 1280;
		Screen.height = 800;
		Assert.Equal(new Rect(0, y, 1, h), Camera.main.rect);
	}

	[Fact]
	public void GameHelpersFollowTheirParentsEachFrame()
	{
		World.Fresh();
		Session.InstanceType = Session.eType.trening;
		World.Do("scene Game", "wait 0.5");
		GameObject piece = Program.Find("P1_0");
		// Rotating the piece and disturbing the grass order and score text shows what the helpers
		// put right within two 0.02 s frames.
		piece.transform.rotation = Quaternion.Euler(0, 0, 90);
		Dictionary<string, GameObject> parts = new Dictionary<string, GameObject>();
		foreach (Transform c in piece.transform) parts[c.gameObject.name] = c.gameObject;
		GameObject skin = parts["Skin"], ring = parts["Ring"], grass = Program.Find("Grass");
		grass.GetComponent<SpriteRenderer>().sortingOrder = 3;
		TextMesh score = Program.Find("Score1").GetComponent<TextMesh>();
		score.text = "4";
		GameObject flare = Program.Find("Flare");
		World.Do("wait 0.04");

		// Sorting orders equal the screen y cut to an int. The skin sits 0.05 above the piece, the
		// ring stays upright, and the score shadow copies the text 0.05 below.
		Assert.Equal((int)Camera.main.WorldToScreenPoint(skin.transform.position).y, skin.GetComponent<SpriteRenderer>().sortingOrder);
		Assert.Equal((int)Camera.main.WorldToScreenPoint(flare.transform.position).y, flare.GetComponent<ParticleSystemRenderer>().sortingOrder);
		Assert.Equal(piece.transform.position.y + 0.05f, skin.transform.position.y, 4);
		Assert.Equal(0, ring.transform.rotation.eulerAngles.z, 3);
		Assert.Equal(0, grass.GetComponent<SpriteRenderer>().sortingOrder);
		Assert.Equal("Background", grass.GetComponent<SpriteRenderer>().sortingLayerName);
		Transform shadow = Program.Find("Score1Shadow").transform;
		Assert.Equal(score.text, shadow.GetComponent<TextMesh>().text);
		Assert.Equal(score.transform.position.y - 0.05f, shadow.position.y, 4);
	}

	[Fact]
	public void WindowUIShowsQueuedMessagesOneAfterAnother()
	{
		World.Fresh();
		World.Do("scene MainMenu");
		WindowUI w = WindowUI.Instance;
		w.Show("A", "first");
		// The second Show is queued. After Hide, A still shows 0.1 s later and B by 0.4 s, and a
		// Hide with nothing queued closes the content.
		w.Show("B", "second");
		Assert.Equal("A", w.Title.text);
		w.Hide();
		World.Do("wait 0.1");
		Assert.Equal("A", w.Title.text);
		World.Do("wait 0.3");
		Assert.Equal("B", w.Title.text);
		w.Hide();
		World.Do("wait 0.4");
		Assert.False(w.Content.activeSelf);
	}

	[Fact]
	public void ScratchPaintsItsOwnCopyAndWWWTextureLoadsAnImage()
	{
		World.Fresh();
		Texture2D black = new Texture2D(20, 10);
		for (int y = 0; y < 10; y++) for (int x = 0; x < 20; x++) black.SetPixel(x, y, new Color(0, 0, 0, 1));
		GameObject go = new GameObject("Scratch");
		// The object is inactive while it is set up, so Scratch's Awake runs at SetActive(true),
		// after spr and zero are assigned.
		go.SetActive(false);
		SpriteRenderer spr = go.AddComponent<SpriteRenderer>();
		spr.sprite = Sprite.Create(black, new Rect(0, 0, 20, 10), new Vector2(0.5f, 0.5f));
		Scratch s = go.AddComponent<Scratch>();
		s.spr = spr;
		// zero is the local point of pixel (0,0), so local (0,0) is pixel (10,5), which is checked
		// as white at the end.
		s.zero = new Vector2(-10, -5);
		go.SetActive(true);
		s.SetLine(new Vector2(-10, 5), new Vector2(-6, 3));
		s.SetPixel(new Vector2(0, 0));
		// Scratch paints its own texture and sprite, and the black source stays untouched.
		Assert.Same(s.pole, spr.sprite);
		Assert.Equal(new Color(0, 0, 0, 1), black.GetPixel(0, 0));
		// Counts pixels that are fully white, from the point, and those at alpha 50/255, from the
		// line.
		int white = 0, line = 0;
		for (int y = 0; y < 10; y++) for (int x = 0; x < 20; x++)
			{
				if (s.tex.GetPixel(x, y) == new Color(1, 1, 1, 1)) white++;
				if (s.tex.GetPixel(x, y) == new Color(1, 1, 1, 50f / 255f)) line++;
			}
		Assert.Equal(4, white);
		Assert.Equal(5, line);
		Assert.Equal(new Color(1, 1, 1, 1), s.tex.GetPixel(10, 5));

		string file = Path.Combine(World.NewFolder(), "w.png");
		File.WriteAllBytes(file, Photo());
		UnityEngine.UI.Image image = new GameObject("Image").AddComponent<UnityEngine.UI.Image>();
		Sprite def = spr.sprite;
		// The default sprite shows at once, and the downloaded 64-pixel picture replaces it when
		// it arrives.
		new WWWTexture(image, "file://" + file, def);
		Assert.Same(def, image.sprite);
		Assert.True(World.Until(() => image.sprite != def, 5));
		Assert.Equal(64, image.sprite.texture.width);
	}
}
