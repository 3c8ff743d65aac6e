using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match: a field of 14.6 x 6.8 with a goal in each end wall (Player1 defends the left one, Vorota1),
/// five pieces a side, the puck, the head-up display, the touch menu, the lobby, the end screen and the
/// quick chat. One scene serves every mode: the mode is in Session's statics before the scene loads.
/// The field helpers are shared with the tutorial.
/// </summary>
public static class GameScene
{
	public const int Pieces = 5;
	public const float FieldX = 7.3f;
	public const float FieldY = 3.4f;
	public const float GoalY = 1f;

	// Line-up 0 of positions.xml, where the pieces stand until their BluePrint reads the file.
	static readonly Vector2[] lineUp = { new Vector2(-6.3f, 0), new Vector2(-4.5f, 1.5f), new Vector2(-4.5f, -1.5f), new Vector2(-2, 1.2f), new Vector2(-2, -1.2f) };

	public static void Build()
	{
		global::Build.Common();

		Field();
		Goal("Vorota1", -1, true);
		Goal("Vorota2", 1, true);
		Game game = global::Build.Add<Game>("Game");
		Hud(game);
		global::Build.Add<Session>("Session");
		Net net = global::Build.Add<Net>("Net");
		net.buffer = 1f;
		net.timeToSend = 0.15f;
		global::Build.Add<NetSystemObject>("NetSystem");
		ShopScene.Skins();

		TouchMenu menu = Menu();
		Shaiba puck = Puck(true);
		for (int i = 0; i < Pieces; i++)
		{
			Piece("P1_" + i, Player.eType.Player1, i, lineUp[i].x, lineUp[i].y, puck, menu, true);
			Piece("P2_" + i, Player.eType.Player2, i, -lineUp[i].x, -lineUp[i].y, puck, menu, true);
		}

		Parking();
		Flare();
		Lobby();
		EndLevel();
		Chat();

		// Leaving asks first: the window holds LeaveGame (which destroys the window) and a cancel button.
		GameObject window = global::Build.Prefab("LeaveWindow");
		global::Build.Add<SpriteRenderer>("LeaveBack", window).sprite = global::Build.Blank("LeaveBack");
		Scenes.MeshLabel("LeaveQuestion", window, "Покинуть игру?", 0, 1);
		LeaveGame leave = ButtonOn<LeaveGame>("LeaveYes", window, -1.5f, -0.5f, 2, 1, 20);
		leave.DestroyWin = window;
		Scenes.MeshLabel("Label", leave.gameObject, "Да");
		DestroyObject cancel = ButtonOn<DestroyObject>("LeaveNo", window, 1.5f, -0.5f, 2, 1, 20);
		cancel.obj = window;
		Scenes.MeshLabel("Label", cancel.gameObject, "Нет");
		InstanceObject open = ButtonOn<InstanceObject>("LeaveButton", null, -7.3f, -4.45f, 1, 0.8f);
		open.obj = window;

		global::Build.Done();
	}

	/// <summary>
	/// A sprite button whose Script is a component on itself. Its box is a trigger, so that pieces under
	/// a menu or the end screen are not pushed away by it.
	/// </summary>
	public static T ButtonOn<T>(string name, GameObject parent, float x, float y, float w, float h, int layer = 0) where T : Component
	{
		T script = Scenes.ButtonWith<T>(name, parent, x, y, w, h, layer);
		script.GetComponent<BoxCollider2D>().isTrigger = true;
		return script;
	}

	static Button Trigger(Button b)
	{
		b.GetComponent<BoxCollider2D>().isTrigger = true;
		return b;
	}

	/// <summary>
	/// The walls: the long sides, the end walls beside each goal mouth, and the back of each goal.
	/// </summary>
	public static void Field()
	{
		GameObject field = global::Build.Obj("Field");
		SpriteRenderer grass = global::Build.Add<SpriteRenderer>("Grass", field);
		grass.sprite = global::Build.Blank("Grass");
		LayerMode back = grass.gameObject.AddComponent<LayerMode>();
		back.layer = "Background";
		back.order = 0;

		float wall = 0.5f;
		Border("BorderTop", field, 0, FieldY + wall / 2, 2 * FieldX + 2, wall);
		Border("BorderBottom", field, 0, -FieldY - wall / 2, 2 * FieldX + 2, wall);
		float endH = FieldY + wall - GoalY;
		foreach (int side in new int[] { -1, 1 })
		{
			string s = side < 0 ? "Left" : "Right";
			Border("Border" + s + "Top", field, side * (FieldX + 0.5f), GoalY + endH / 2, 1, endH);
			Border("Border" + s + "Bottom", field, side * (FieldX + 0.5f), -GoalY - endH / 2, 1, endH);
			Border("Net" + s, field, side * (FieldX + 0.85f), 0, 0.3f, 2 * GoalY);
		}
	}

	static void Border(string name, GameObject parent, float x, float y, float w, float h)
	{
		GameObject go = global::Build.Obj(name, parent, x, y);
		go.tag = "Border";
		go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
	}

	/// <summary>
	/// A goal on the side -1 (left) or 1 (right): the trigger behind the goal line that counts the puck
	/// and, with isVorota, marks pieces that got in (Vorota), plus the danger zone in front of it.
	/// </summary>
	public static GameObject Goal(string tag, int side, bool isVorota)
	{
		GameObject goal = global::Build.Obj(tag, null, side * (FieldX + 0.5f), 0);
		goal.tag = tag;
		BoxCollider2D box = goal.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.4f, 2 * GoalY);
		box.isTrigger = true;
		if (isVorota)
		{
			Vorota vorota = goal.AddComponent<Vorota>();
			vorota.leftVorota = side < 0;
			vorota.rightVorota = side > 0;

			GameObject danger = global::Build.Obj("DangerZone" + (side < 0 ? 1 : 2), null, side * (FieldX - 0.65f), 0);
			danger.tag = "DangerZone";
			BoxCollider2D d = danger.AddComponent<BoxCollider2D>();
			d.size = new Vector2(1.3f, 3 * GoalY);
			d.isTrigger = true;
		}
		return goal;
	}

	/// <summary>
	/// A piece: body, collider and teleport clip on the root; skin, sight, ring, turn light and the
	/// puck-holding zone as children. With net, the NetObject and BluePrint of a match are added.
	/// </summary>
	public static Player Piece(string name, Player.eType type, int id, float x, float y, Shaiba puck, TouchMenu menu, bool net)
	{
		GameObject go = global::Build.Obj(name, null, x, y);
		go.tag = "Player";
		Rigidbody2D rig = go.AddComponent<Rigidbody2D>();
		rig.mass = 10;
		rig.drag = 1.5f;
		go.AddComponent<CircleCollider2D>().radius = 0.4f;
		Animator anim = go.AddComponent<Animator>();
		anim.AddEvent("teleport", 0.3f, "SetIsAnimTeleportTrue");
		anim.AddEvent("teleport", 0.6f, "SetIsAnimTeleportFalse");

		Player player = go.AddComponent<Player>();
		player.type = type;
		player.shaiba = puck;
		player.touchMenu = menu;
		// Near zero for the shortest drags, so that their impulse falls under Player's short-flick boost.
		player.curveForce = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.35f, 0.01f), new Keyframe(0.7f, 0.5f), new Keyframe(1, 0.8f));
		player.gradientColorPricel = new Gradient();
		player.gradientColorPricel.SetKeys(
			new GradientColorKey[] { new GradientColorKey(new Color(1, 1, 1, 1), 0), new GradientColorKey(new Color(1, 0.9f, 0, 1), 0.5f), new GradientColorKey(new Color(1, 0, 0, 1), 1) },
			new GradientAlphaKey[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });

		GameObject skin = global::Build.Obj("Skin", go);
		player.skin = skin.AddComponent<SpriteRenderer>();
		player.skin.sprite = global::Build.Blank("Skin");
		skin.AddComponent<OrderZ>();
		skin.AddComponent<Pseudo3D>().offsetY = 0.05f;

		GameObject sight = global::Build.Obj("Sight", go);
		player.pricelSpr = sight.AddComponent<SpriteRenderer>();
		player.pricelSpr.sprite = global::Build.Blank("Sight");
		LayerMode front = sight.AddComponent<LayerMode>();
		front.layer = "Front";
		front.order = 100;
		player.pricel = sight;

		GameObject ring = global::Build.Obj("Ring", go);
		ring.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("Ring");
		ring.AddComponent<ParentRotation>().freezRotation = true;
		player.activeCircle = ring;

		GameObject light = global::Build.Obj("TurnLight", go);
		light.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("TurnLight");
		player.flare = light;

		GameObject zone = global::Build.Obj("Zone", go);
		zone.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("Zone");
		CircleCollider2D zc = zone.AddComponent<CircleCollider2D>();
		zc.radius = 1.1f;
		zc.isTrigger = true;
		ZoneShaiba zs = zone.AddComponent<ZoneShaiba>();
		zs.anim = zone.AddComponent<Animator>();
		zs.player = go;
		player.zoneShaiba = zs;

		if (net)
		{
			NetObject no = go.AddComponent<NetObject>();
			// This side's Player1 piece k is the other side's Player2 piece k, and the reverse.
			string own = (type == Player.eType.Player1 ? "1_" : "2_") + id;
			string other = (type == Player.eType.Player1 ? "2_" : "1_") + id;
			no.sentRate = 5;
			no.SendID = own;
			no.ReciveID = other;
			no.isRigidbody = true;
			no.isInvertTransform = true;

			BluePrint bp = go.AddComponent<BluePrint>();
			bp.netObj = no;
			bp.player = player;
			bp.id = id;
			bp.positions = new Vector2[4];
			bp.BluePrintPosition = new Vector3(x, y, 0);
		}
		return player;
	}

	/// <summary>
	/// The puck in the centre spot; with net, its NetObject and the BluePrint that puts it back there.
	/// </summary>
	public static Shaiba Puck(bool net)
	{
		GameObject go = global::Build.Obj("Puck");
		go.tag = "Shaiba";
		Rigidbody2D rig = go.AddComponent<Rigidbody2D>();
		rig.mass = 5;
		rig.drag = 1.2f;
		go.AddComponent<CircleCollider2D>().radius = 0.25f;
		GameObject skin = global::Build.Obj("PuckSkin", go);
		skin.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("Puck");
		skin.AddComponent<OrderZ>();
		skin.AddComponent<Pseudo3D>().offsetY = 0.03f;
		Shaiba shaiba = go.AddComponent<Shaiba>();
		if (net)
		{
			NetObject no = go.AddComponent<NetObject>();
			no.sentRate = 5;
			no.SendID = "Puck";
			no.ReciveID = "Puck";
			no.isRigidbody = true;
			no.isInvertTransform = true;
			shaiba.netObj = no;

			BluePrint bp = go.AddComponent<BluePrint>();
			bp.netObj = no;
			bp.BluePrintPosition = Vector3.zero;
			bp.positions = new Vector2[4];
		}
		return shaiba;
	}

	/// <summary>
	/// The menu that a tap on a piece opens: reverse shot and power shot (with the count left). Its
	/// buttons are triggers so that pieces pass under them.
	/// </summary>
	public static TouchMenu Menu()
	{
		TouchMenu menu = global::Build.Add<TouchMenu>("TouchMenu");
		menu.layer = 5;
		menu.count1 = 3;
		menu.count2 = 3;
		menu.anim = menu.gameObject.AddComponent<Animator>();
		menu.revertObj = MenuButton("ReverseShot", menu.gameObject, -0.7f);
		menu.forceObj = MenuButton("PowerShot", menu.gameObject, 0.7f);
		menu.countText = global::Build.Mesh("PowerCount", menu.forceObj, "3", 0.3f, -0.3f);
		return menu;
	}

	static GameObject MenuButton(string name, GameObject parent, float x)
	{
		GameObject go = global::Build.Obj(name, parent, x, 0.7f);
		go.AddComponent<SpriteRenderer>().sprite = global::Build.Blank(name);
		CircleCollider2D c = go.AddComponent<CircleCollider2D>();
		c.radius = 0.35f;
		c.isTrigger = true;
		return go;
	}

	/// <summary>
	/// Names, levels, photos, team skins, score (with shadows), stake, goal count, turn timers and the
	/// goal banners over the field.
	/// </summary>
	static void Hud(Game game)
	{
		GameObject hud = game.gameObject;
		game.teleportPositions = new List<Vector2>();
		game.photoPlayer1 = Sprite("Photo1", hud, -7.3f, 4.45f);
		game.photoPlayer2 = Sprite("Photo2", hud, 7.3f, 4.45f);
		game.namePlayer1 = global::Build.Mesh("Name1", hud, "", -5.3f, 4.6f);
		game.namePlayer2 = global::Build.Mesh("Name2", hud, "", 5.3f, 4.6f);
		game.levelPlayer1 = global::Build.Mesh("Level1", hud, "", -6.5f, 4.1f);
		game.levelPlayer2 = global::Build.Mesh("Level2", hud, "", 6.5f, 4.1f);
		game.skin1 = Sprite("Skin1", hud, -2.2f, 4.45f);
		game.skin2 = Sprite("Skin2", hud, 2.2f, 4.45f);
		game.score1 = Score("Score1", hud, -0.8f);
		game.score2 = Score("Score2", hud, 0.8f);
		game.bidText = global::Build.Mesh("Bid", hud, "", -3.8f, 4.1f);
		game.goalText = global::Build.Mesh("Goals", hud, "", 0, 4.75f);
		game.time1 = Sprite("Time1", hud, -4.3f, 3.75f).transform;
		game.time1.localScale = new Vector3(1, 0.15f, 1);
		game.time2 = Sprite("Time2", hud, 4.3f, 3.75f).transform;
		game.time2.localScale = new Vector3(1, 0.15f, 1);
		game.debuText = global::Build.Mesh("DebugText", hud, "", 0, -3.75f);

		game.GoalObj = global::Build.Obj("GoalBanner", hud);
		game.GoalObj.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("GoalBanner");
		game.GoalObj.AddComponent<Animator>();
		game.GoalObj.SetActive(false);
		game.GoalObj1 = Sprite("GoalLight1", hud, -FieldX, 0).gameObject;
		game.GoalObj1.SetActive(false);
		game.GoalObj2 = Sprite("GoalLight2", hud, FieldX, 0).gameObject;
		game.GoalObj2.SetActive(false);
	}

	static TextMesh Score(string name, GameObject parent, float x)
	{
		TextMesh score = global::Build.Mesh(name, parent, "0", x, 4.35f);
		TextMesh shadow = global::Build.Mesh(name + "Shadow", score.gameObject, "0");
		shadow.color = new Color(0, 0, 0, 0.5f);
		TextShadow3D ts = shadow.gameObject.AddComponent<TextShadow3D>();
		ts.originText = score;
		ts.offsetY = -0.05f;
		return score;
	}

	static SpriteRenderer Sprite(string name, GameObject parent, float x, float y)
	{
		SpriteRenderer s = global::Build.Add<SpriteRenderer>(name, parent, x, y);
		s.sprite = global::Build.Blank(name);
		return s;
	}

	/// <summary>
	/// Penalty places below the field, three a side. A slot's sentID names it to the other device, where
	/// it is the Player2 slot of the same index.
	/// </summary>
	static void Parking()
	{
		ParkingFines fines = global::Build.Add<ParkingFines>("ParkingFines");
		fines.parkings = new List<ParkingFine>();
		for (int i = 0; i < 3; i++)
		{
			fines.parkings.Add(Slot("Parking1_" + i, fines.gameObject, Player.eType.Player1, "1_" + i, "2_" + i, -3.2f - 0.9f * i));
			fines.parkings.Add(Slot("Parking2_" + i, fines.gameObject, Player.eType.Player2, "2_" + i, "1_" + i, 3.2f + 0.9f * i));
		}
	}

	static ParkingFine Slot(string name, GameObject parent, Player.eType type, string sent, string recive, float x)
	{
		ParkingFine slot = global::Build.Add<ParkingFine>(name, parent, x, -4.45f);
		slot.gameObject.AddComponent<SpriteRenderer>().sprite = global::Build.Blank(name);
		slot.type = type;
		slot.sentID = sent;
		slot.reciveID = recive;
		return slot;
	}

	/// <summary>
	/// The spark where two pieces hit.
	/// </summary>
	static void Flare()
	{
		GameObject go = global::Build.Obj("Flare");
		Flare flare = go.AddComponent<Flare>();
		flare.part = go.AddComponent<ParticleSystem>();
		go.AddComponent<ParticleSystemRenderer>();
		go.AddComponent<OrderZParticle>();
	}

	/// <summary>
	/// The waiting screen of online matches: the two players' cards, the room status, the stake.
	/// </summary>
	static void Lobby()
	{
		Lobby lobby = global::Build.Add<Lobby>("Lobby");
		GameObject content = global::Build.Obj("LobbyContent", lobby.gameObject);
		content.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("LobbyBack");
		lobby.content = content;
		lobby.roomStatusText = global::Build.Mesh("RoomStatus", content, "...", 0, -2.5f);
		lobby.Bid = global::Build.Mesh("LobbyBid", content, "", 0, -1);
		lobby.VS = Animated("VS", content, 0, 0.5f);
		lobby.Coins1 = Animated("LobbyCoins1", content, -2, -1);
		lobby.Coins2 = Animated("LobbyCoins2", content, 2, -1);
		lobby.Energy = global::Build.Obj("LobbyEnergy", content, 0, -1.7f);
		lobby.EnergyBid = global::Build.Mesh("LobbyEnergyBid", lobby.Energy, "");
		lobby.botPhoto = global::Build.Blank("BotPhoto");
		lobby.Player1 = LobbyCard("LobbyPlayer1", content, LobbyPlayer.ePlayer.Player1, -4);
		lobby.Player2 = LobbyCard("LobbyPlayer2", content, LobbyPlayer.ePlayer.Player2, 4);
	}

	static LobbyPlayer LobbyCard(string name, GameObject parent, LobbyPlayer.ePlayer side, float x)
	{
		GameObject go = global::Build.Obj(name, parent, x, 0.5f);
		go.AddComponent<Animator>();
		LobbyPlayer card = go.AddComponent<LobbyPlayer>();
		card.Player = side;
		card.defSprite = global::Build.Blank("DefaultPhoto");
		card.photoPlayer = Sprite(name + "Photo", go, 0, 0.8f);
		card.photoPlayer.sprite = card.defSprite;
		card.namePlayer = global::Build.Mesh(name + "Name", go, "", 0, -0.5f);
		card.levelObj = global::Build.Obj(name + "Level", go, 0, -1);
		card.levelPlayer = global::Build.Mesh(name + "LevelText", card.levelObj, "");
		return card;
	}

	static Animator Animated(string name, GameObject parent, float x, float y)
	{
		GameObject go = global::Build.Obj(name, parent, x, y);
		go.AddComponent<SpriteRenderer>().sprite = global::Build.Blank(name);
		return go.AddComponent<Animator>();
	}

	/// <summary>
	/// The end screen: both players, the result, the pot with the coins that fly to the winner, rematch,
	/// rewarded video, sharing, add friend and the way back to the menu. Its buttons are on layer 10,
	/// above the pieces.
	/// </summary>
	static void EndLevel()
	{
		EndLevel end = global::Build.Add<EndLevel>("EndLevel");
		GameObject content = global::Build.Obj("EndContent", end.gameObject);
		content.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("EndBack");
		end.content = content;
		end.defSprite = global::Build.Blank("DefaultPhoto");
		end.photoPlayer1 = Sprite("EndPhoto1", content, -4, 1.5f);
		end.photoPlayer2 = Sprite("EndPhoto2", content, 4, 1.5f);
		end.namePlayer1 = global::Build.Mesh("EndName1", content, "", -4, 0.3f);
		end.namePlayer2 = global::Build.Mesh("EndName2", content, "", 4, 0.3f);
		end.winText = global::Build.Mesh("WinText", content, "", 0, 3);
		end.winColor = new Color32(80, 220, 80, 255);
		end.loseColor = new Color32(230, 70, 70, 255);
		end.Bid = global::Build.Mesh("EndBid", content, "", 0, 1.5f);
		end.VSObject = Sprite("EndVS", content, 0, 1.5f).gameObject;
		end.Coins1 = EndCoins("EndCoins1", content, -1);
		end.Coins2 = EndCoins("EndCoins2", content, 1);
		end.energyCount = global::Build.Mesh("EnergyCount", content, "", 0, 0.6f);
		end.WinnerAnim = Animated("Winner", content, 0, 2.3f);
		end.Flare = Sprite("EndFlare", content, 0, 1.5f).gameObject;
		end.revanchMessage = Animated("RevanchMessage", content, 0, -0.4f);
		Scenes.MeshLabel("RevanchMessageText", end.revanchMessage.gameObject, "Реванш").addAfterText = "?";

		Revanch revanch = ButtonOn<Revanch>("RevanchButton", content, -2.5f, -1.5f, 2.4f, 1, 10);
		revanch.button = revanch.GetComponent<Button>();
		Scenes.MeshLabel("Label", revanch.gameObject, "Реванш");
		end.revanch = revanch;

		// Back leaves the match's room on the way to the menu, so that the finished room cannot end a later match.
		Back exit = ButtonOn<Back>("ExitButton", content, 2.5f, -1.5f, 2.4f, 1, 10);
		Scenes.MeshLabel("Label", exit.gameObject, "Меню");

		end.AddFriendBtn = Trigger(global::Build.SpriteButton("AddFriend", content, null, 6, 0.3f, 1, 1, 10));

		end.shareButtons = new List<ShareButton>();
		end.shareButtons.Add(Share("ShareGoogle", content, ShareButton.eType.Google, -5.5f));
		end.shareButtons.Add(Share("ShareFacebook", content, ShareButton.eType.Facebook, 5.5f));

		RewardVideoEndLevel reward = ButtonOn<RewardVideoEndLevel>("RewardButton", content, 0, -2.6f, 2.4f, 0.8f, 10);
		reward.titleCoins = global::Build.Mesh("RewardCoins", reward.gameObject, "");
		end.RewardButton = reward.gameObject;

		content.SetActive(false);
	}

	static Animator EndCoins(string name, GameObject parent, float x)
	{
		Animator anim = Animated(name, parent, x, 0.9f);
		anim.gameObject.AddComponent<CoinsEndAnimation>();
		anim.AddEvent("money", 1f, "SendToEndLevel");
		return anim;
	}

	static ShareButton Share(string name, GameObject parent, ShareButton.eType type, float x)
	{
		ShareButton share = ButtonOn<ShareButton>(name, parent, x, -1.5f, 1, 1, 10);
		share.Type = type;
		share.isActive = true;
		share.shareLink = "https://games.example/soccer";
		return share;
	}

	/// <summary>
	/// Quick chat: the button opens the panel of set phrases (ids of localization.xml); the balloons show
	/// this player's and the opponent's phrase.
	/// </summary>
	static void Chat()
	{
		GameObject root = global::Build.Obj("ChatInGame");
		ChatInGame chat = root.AddComponent<ChatInGame>();
		Trigger(global::Build.SpriteButton("ChatButton", root, chat, 7.3f, -4.45f, 1, 0.8f));
		chat.content = global::Build.Obj("ChatPanel", root);
		chat.messages = new List<MessageInChat>();
		string[] phrases = { "Привет!", "Отличный удар!", "Удачи!", "Спасибо!" };
		for (int i = 0; i < phrases.Length; i++)
		{
			MessageInChat m = ButtonOn<MessageInChat>("Chat_" + i, chat.content, -1.8f + 1.2f * i, -4.45f, 1.1f, 0.8f);
			m.text = phrases[i];
			Scenes.MeshLabel("Label", m.gameObject, phrases[i]);
			chat.messages.Add(m);
		}
		chat.baloon1 = Animated("Balloon1", root, -5.3f, 3.9f);
		chat.textMessage1 = global::Build.Mesh("Message1", chat.baloon1.gameObject, "");
		chat.baloon2 = Animated("Balloon2", root, 5.3f, 3.9f);
		chat.textMessage2 = global::Build.Mesh("Message2", chat.baloon2.gameObject, "");
	}
}
