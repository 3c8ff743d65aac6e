/*
 * Builds the main menu scene in code. After the common setup, one canvas gets a hidden loading
 * line, and then each helper adds one part of the menu and wires its components to the objects it
 * creates. The loading line and its progress text are made once and passed to every game card and
 * scene button, so all of them share one indicator. Top returns the name label that Menu hands to
 * the name-change component, and Cards returns the blitz card that the play button reuses.
 * Template objects such as the rules window, friend card, championship row and rate prompt are
 * built and stored on the components that use them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu: profile, purses, the game cards, daily bonus and task, friends, settings, the ways to the
/// other scenes, and the windows and modals they open.
/// </summary>
public static class MainMenuScene
{
	public static void Build()
	{
		global::Build.Common();

		GameObject canvas = global::Build.Obj("Canvas");

		// The loading line that OpenGame and OpenScene show while the next scene loads.
		GameObject loadInfo = global::Build.Obj("LoadInfo", canvas);
		Scenes.Label("LoadLabel", loadInfo, "Загрузка...", 0, 0.5f);
		Text loadProgress = global::Build.Text("LoadProgress", loadInfo, "0%");
		// The line starts hidden. This one object and its progress text go to all four game cards
		// and all four scene buttons, so whichever of them loads a scene uses the same indicator.
		loadInfo.SetActive(false);

		// Top must run before Menu, because Menu needs the name label it returns for
		// ChangeName.textName.
		Text playerName = Top(canvas);
		// Cards must run before PlayPanel, because the play button is wired to the blitz card that
		// Cards returns.
		OpenGame blitz = Cards(canvas, loadInfo, loadProgress);
		PlayPanel(canvas, blitz);
		Menu(canvas, loadInfo, loadProgress, playerName);
		DailyBonusPanel(canvas);
		DailyTaskPanel(canvas);
		Friends(canvas);
		Championship(canvas);
		Modals(canvas);
		Window(canvas);

		// The rate prompt built below is only stored on RateMeSystem; nothing here places it in
		// the scene.
		RateMeSystem rate = global::Build.Add<RateMeSystem>("RateMeSystem");
		rate.prefab = RateMePrompt();

		ShopScene.Skins();
		global::Build.Done();
	}

	/// <summary>
	/// Profile (name, photo, level, experience bar), purses, energy with its timer and the selected team.
	/// Returns the name label.
	/// </summary>
	static Text Top(GameObject canvas)
	{
		// The profile, energy tab (x 1) and team tab (x -2) all sit on the top row at y 4.3, and
		// ShopScene.Purses adds the purses between them.
		StatInMainMenu stat = global::Build.Add<StatInMainMenu>("Profile", canvas, -6, 4.3f);
		stat.playerPhoto = global::Build.Image("Photo", stat.gameObject, -1.5f, 0);
		stat.defPlayerPhoto = global::Build.Blank("DefaultPhoto");
		stat.namePlayer = global::Build.Text("PlayerName", stat.gameObject, "", 0, 0.3f);
		stat.level = global::Build.Text("Level", stat.gameObject, "0", -1.5f, -0.5f);
		stat.level_text = global::Build.Text("Exp", stat.gameObject, "", 0, -0.3f);
		// StatInMainMenu gets only a RectTransform on an empty object for the experience bar; no
		// image is made for it here.
		stat.expLine = global::Build.Obj("ExpLine", stat.gameObject, 0, -0.5f).AddComponent<RectTransform>();

		ShopScene.Purses(canvas, true);

		EnergyTab energy = global::Build.Add<EnergyTab>("EnergyTab", canvas, 1, 4.3f);
		global::Build.Image("EnergyIcon", energy.gameObject, -0.8f, 0);
		energy.energyText = global::Build.Text("Energy", energy.gameObject, "0");
		energy.time = global::Build.Text("EnergyTime", energy.gameObject, "", 0, -0.4f);
		// No count drawn yet, so the first Update draws "n/max" even for 0.
		energy.energy = -1;

		TeamTab team = global::Build.Add<TeamTab>("TeamTab", canvas, -2, 4.3f);
		team.teamImage = global::Build.Image("TeamImage", team.gameObject);
		return stat.namePlayer;
	}

	/// <summary>
	/// The game cards (UI buttons that call OpenGame.MouseDown). Returns the blitz card.
	/// </summary>
	static OpenGame Cards(GameObject canvas, GameObject loadInfo, Text loadProgress)
	{
		// The cards are laid out in a row at y 1.5, at x -6, -2, 2 and 6, which spaces them 4
		// apart.
		GameObject cards = global::Build.Obj("GameCards", canvas, 0, 1.5f);
		// Card takes its arguments in this order: x, bid, score, goals, energy, layer, minLevel,
		// online. Training is therefore at x -6 with bid 0, score 0, 3 goals, energy 0, layer 0
		// and minLevel 0, and it is offline.
		Card(cards, "PlayTraining", "Тренировка", Session.eType.trening, -6, 0, 0, 3, 0, 0, 0, false, loadInfo, loadProgress);
		Card(cards, "PlayTwoPlayers", "Два игрока", Session.eType.vs2players, -2, 0, 0, 5, 0, 0, 0, false, loadInfo, loadProgress);
		// Blitz has bid 100, no score, 3 goals, costs 1 energy, uses layer 1 and is online. The
		// championship card after it reuses the blitz type, with bid 200, score 25, 5 goals, 2
		// energy, layer 2 and minLevel 1.
		OpenGame blitz = Card(cards, "PlayBlitz", "Блиц", Session.eType.blitz, 2, 100, 0, 3, 1, 1, 0, true, loadInfo, loadProgress);
		// The championship card plays for a score that goes to the championship table, from level 1.
		Card(cards, "PlayChamp", "Чемпионат", Session.eType.blitz, 6, 200, 25, 5, 2, 2, 1, true, loadInfo, loadProgress);
		return blitz;
	}

	/// <summary>
	/// Creates a UI button with no action, puts an OpenGame on it, copies every match setting onto
	/// that OpenGame, and adds the title and four empty texts for OpenGame to fill. The click sound
	/// is wired before MouseDown, so a click plays the sound first and then starts the game.
	/// </summary>
	static OpenGame Card(GameObject parent, string name, string title, Session.eType type, float x, int bid, int score, int goals, int energy, int layer, int minLevel, bool online, GameObject loadInfo, Text loadProgress)
	{
		// The action is null here so that MouseDown can be added later, after the sound listener,
		// which decides the order the two run in.
		UnityEngine.UI.Button button = global::Build.UIButton(name, parent, null, x, 0);
		OpenGame game = button.gameObject.AddComponent<OpenGame>();
		game.typeGame = type;
		game.bid = bid;
		game.score = score;
		game.goals = goals;
		game.energy = energy;
		game.layer = layer;
		game.minLevel = minLevel;
		game.isOnlineMode = online;
		game.button = button;
		game.LoadInfo = loadInfo;
		game.LoadInfoProgress = loadProgress;
		Scenes.Label("Title", button.gameObject, title, 0, 1);
		game.prizeText = global::Build.Text("Prize", button.gameObject, "", 0, 0.5f);
		game.goalsText = global::Build.Text("Goals", button.gameObject, "", 0, 0);
		game.entryText = global::Build.Text("Entry", button.gameObject, "", 0, -0.5f);
		game.energyText = global::Build.Text("EnergyCost", button.gameObject, "", 0, -1);
		// Only online cards, blitz and championship, get the online text, which starts as "-". On
		// training and two-player cards onlineText is left unassigned.
		if (online)
		{
			game.onlineText = global::Build.Text("Online", button.gameObject, "-", 0, -1.5f);
		}
		// The "Unavailable" overlay covers the whole card and starts hidden.
		game.offlineObj = global::Build.Image("Unavailable", button.gameObject).gameObject;
		game.offlineObj.SetActive(false);
		Sounded(button);
		button.onClick.AddListener(game.MouseDown);
		return game;
	}

	/// <summary>
	/// The play button: one-on-one for a player who has seen the tutorial, the tutorial before that.
	/// </summary>
	static void PlayPanel(GameObject canvas, OpenGame blitz)
	{
		// The panel holds both variants, and the tutorial variant starts hidden. The panel itself
		// is also the target of the tutorial button below, and it carries sceneTutorial
		// "Tutorial".
		TutorialMainMenu panel = global::Build.Add<TutorialMainMenu>("PlayPanel", canvas, 0, -1);
		panel.sceneTutorial = "Tutorial";
		panel.normal = global::Build.Obj("Normal", panel.gameObject);
		panel.tutorial = global::Build.Obj("Tutorial", panel.gameObject);
		panel.tutorial.SetActive(false);

		// Below level 2 it starts the blitz card's match (OpenGame configures it); from level 2 it opens its
		// scene with no match configured, so that is the menu again, where the player picks a card.
		Play1On1Level play = Scenes.ButtonWith<Play1On1Level>("PlayOneOnOne", panel.normal, 0, 0, 3, 1);
		play.openGame = blitz;
		// The sprite Button is flagged online, the same as the chat button in Menu.
		play.GetComponent<Button>().isOnline = true;
		play.scene = "MainMenu";
		Scenes.MeshLabel("Label", play.gameObject, "Играть");

		// The target is the TutorialMainMenu panel rather than a separate component, so pressing
		// the button acts through the panel.
		Button tutorial = global::Build.SpriteButton("TutorialButton", panel.tutorial, panel, 0, 0, 3, 1);
		Scenes.MeshLabel("Label", tutorial.gameObject, "Обучение");
	}

	/// <summary>
	/// Sprite buttons to the other scenes, links, settings, logout, quit, and the rules window.
	/// </summary>
	static void Menu(GameObject canvas, GameObject loadInfo, Text loadProgress, Text playerName)
	{
		// Open puts the scene buttons on a bottom row at y -4, at x -6, -3, 0 and 3, and the quit
		// button takes x 6. The second row, at y -2.6, holds language, logout, group, rate and
		// rules at x -6, -3, 0, 3 and 6.
		GameObject menu = global::Build.Obj("Menu", canvas);
		Open(menu, "ShopButton", "Shop", "Магазин", -6, loadInfo, loadProgress);
		OpenScene chat = Open(menu, "ChatButton", "Chat", "Чат", -3, loadInfo, loadProgress);
		// The preview sits on the chat button itself. Its last-message text at y 0.8 is above the
		// button label, and it reads from the chat with ID "Global".
		ChatButtonMessage preview = chat.gameObject.AddComponent<ChatButtonMessage>();
		preview.chatID = "Global";
		chat.GetComponent<Button>().isOnline = true;
		preview.playerMessage = global::Build.Text("LastMessage", chat.gameObject, "", 0, 0.8f);
		Open(menu, "StatsButton", "Stats", "Статистика", 0, loadInfo, loadProgress);
		Open(menu, "FortuneButton", "Fortune", "Колесо фортуны", 3, loadInfo, loadProgress);
		QuitGame quit = Scenes.ButtonWith<QuitGame>("QuitButton", menu, 6, -4, 2, 1);
		Scenes.MeshLabel("Label", quit.gameObject, "Выход");

		LanguageSettings language = Scenes.ButtonWith<LanguageSettings>("LanguageButton", menu, -6, -2.6f, 2, 1);
		language.rusName = "Русский";
		language.engName = "English";
		language.title = global::Build.Text("Language", language.gameObject, "");

		// Logging out leads to the Login scene that LoginScene builds.
		Logout logout = Scenes.ButtonWith<Logout>("LogoutButton", menu, -3, -2.6f, 2, 1);
		logout.loadScene = "Login";
		logout.namePlayer = global::Build.Text("LogoutName", logout.gameObject, "", 0, 0.6f);
		Scenes.MeshLabel("Label", logout.gameObject, "Выйти");
		// The three logout components are children of the logout button. They come in the same
		// order, guest, Google, Facebook, as the login adapters in LoginScene.
		logout.providersLogout = new Component[]
		{
			global::Build.Add<GuestLogout>("GuestLogout", logout.gameObject),
			global::Build.Add<GoogleLogout>("GoogleLogout", logout.gameObject),
			global::Build.Add<FacebookLogout>("FacebookLogout", logout.gameObject),
		};

		OpenLink group = Scenes.ButtonWith<OpenLink>("GroupLink", menu, 0, -2.6f, 2, 1);
		group.url = "https://vk.com/";
		Scenes.MeshLabel("Label", group.gameObject, "Группа");
		OpenLinkGL rate = Scenes.ButtonWith<OpenLinkGL>("RateLink", menu, 3, -2.6f, 2, 1);
		rate.urlAndroid = "https://play.google.com/store/apps";
		rate.urlGL = "https://play.google.com/store/apps";
		Scenes.MeshLabel("Label", rate.gameObject, "Оценить");

		// Pressing the button has InstanceObject work with the window template from RulesWindow,
		// which is built outside the scene tree.
		InstanceObject rules = Scenes.ButtonWith<InstanceObject>("RulesButton", menu, 6, -2.6f, 2, 1);
		rules.obj = RulesWindow();
		Scenes.MeshLabel("Label", rules.gameObject, "Правила");

		// Settings: the player's name, and the sound switch (the toggle's change calls SoundSettings.MouseDown).
		GameObject settings = global::Build.Obj("Settings", canvas, 6, 2.6f);
		ChangeName change = settings.AddComponent<ChangeName>();
		change.textName = playerName;
		// The settings column stacks the name input at y 0.4, the change-name button at 0 and the
		// sound toggle at -0.4, all below the block at (6, 2.6).
		change.input = global::Build.Add<InputField>("NameInput", settings, 0, 0.4f);
		// The UI button's action is change.changeName, so a click submits the name through
		// ChangeName, which holds both the input field and the profile name label.
		Scenes.Label("ChangeNameLabel", global::Build.UIButton("ChangeNameButton", settings, change.changeName, 0, 0).gameObject, "Сменить имя");
		SoundSettings sound = global::Build.Add<SoundSettings>("SoundToggle", settings, 0, -0.4f);
		// The Toggle goes on the same object as SoundSettings. The field is spelled toogle in
		// SoundSettings.
		sound.toogle = sound.gameObject.AddComponent<Toggle>();
		// Toggle.onValueChanged is a UnityEvent<bool>, so MouseDown receives the toggle's new
		// on/off state each time it changes.
		sound.toogle.onValueChanged.AddListener(sound.MouseDown);
		Scenes.Label("SoundLabel", sound.gameObject, "Звук");
	}

	/// <summary>
	/// Each scene button is 2 by 1 at y -4 and shares the one loading line. The OpenScene is
	/// returned so a caller can add more to it, as Menu does for the chat preview.
	/// </summary>
	static OpenScene Open(GameObject parent, string name, string scene, string label, float x, GameObject loadInfo, Text loadProgress)
	{
		OpenScene open = Scenes.ButtonWith<OpenScene>(name, parent, x, -4, 2, 1);
		open.scene = scene;
		open.LoadInfo = loadInfo;
		open.LoadInfoProgress = loadProgress;
		Scenes.MeshLabel("Label", open.gameObject, label);
		return open;
	}

	/// <summary>
	/// The rules window that RulesButton makes; its close button (on a higher layer, so the menu under it is
	/// blocked) destroys it.
	/// </summary>
	static GameObject RulesWindow()
	{
		GameObject window = global::Build.Prefab("RulesWindow");
		window.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("RulesWindow");
		Scenes.MeshLabel("Title", window, "Правила", 0, 3);
		Scenes.MeshLabel("Info", window, "Текст правил", 0, 1);
		// The final 1 is the layer argument that puts the close button above the menu. The
		// button's obj points back at its own window, so using it destroys the window.
		DestroyObject close = Scenes.ButtonWith<DestroyObject>("CloseRules", window, 6.5f, 3.5f, 1, 1, 1);
		close.obj = window;
		Scenes.MeshLabel("Label", close.gameObject, "Закрыть");
		return window;
	}

	/// <summary>
	/// Seven days of bonuses, today's plane coloured and the days so far ticked; the claim button pays today's.
	/// </summary>
	static void DailyBonusPanel(GameObject canvas)
	{
		DailyBonus daily = global::Build.Add<DailyBonus>("DailyBonus", canvas);
		daily.content = global::Build.Obj("Content", daily.gameObject);
		// The seven-day content starts hidden.
		daily.content.SetActive(false);
		Scenes.Label("Title", daily.content, "Ежедневный бонус", 0, 3);
		// Today's plane gets gold (255, 200, 0) and the other days white. The same gold marks the
		// player's own row in the championship table.
		daily.dailyColor = new Color32(255, 200, 0, 255);
		daily.normalColor = new Color32(255, 255, 255, 255);
		daily.bonuses = new List<DailyBonus.bonus>();
		DailyBonus.bonus.eType[] types =
		{
			DailyBonus.bonus.eType.coins, DailyBonus.bonus.eType.energy, DailyBonus.bonus.eType.coins, DailyBonus.bonus.eType.crystal,
			DailyBonus.bonus.eType.coins, DailyBonus.bonus.eType.energy, DailyBonus.bonus.eType.crystal,
		};
		// This array lines up with types by index. Day 1 gives 100 coins, day 2 gives 2 energy,
		// day 3 gives 300 coins, day 4 gives 1 crystal, day 5 gives 500 coins, day 6 gives 5
		// energy and day 7 gives 3 crystals.
		int[] counts = { 100, 2, 300, 1, 500, 5, 3 };
		daily.planes = new Image[7];
		daily.checks = new GameObject[7];
		// numDay counts from zero while names and labels count from one. Each plane's x is -6 +
		// day * 2, so day 0 is at -6 and day 6 is at 6.
		for (int day = 0; day < 7; day++)
		{
			DailyBonus.bonus b = new DailyBonus.bonus();
			b.numDay = day;
			b.type = types[day];
			b.count = counts[day];
			daily.bonuses.Add(b);

			Image plane = global::Build.Image("Day" + (day + 1), daily.content, -6 + day * 2, 0);
			daily.planes[day] = plane;
			// The label reads "День", and addAfterText adds " 1" to " 7", so the day number is
			// joined to the fixed word.
			Scenes.Label("Title", plane.gameObject, "День", 0, 0.6f).addAfterText = " " + (day + 1);
			global::Build.Text("Count", plane.gameObject, "+" + counts[day]);
			// The icon sprite is looked up by the enum name, for example "coins" or "energy".
			global::Build.Image("Icon", plane.gameObject, 0, -0.5f).sprite = global::Build.Blank(types[day].ToString());
			// The check mark sits on the plane's upper-right corner. DailyBonus gets one check per
			// day in the same order as planes.
			daily.checks[day] = global::Build.Image("Check", plane.gameObject, 0.6f, 0.6f).gameObject;
		}
		daily.fortuneObj = global::Build.Obj("FortuneHint", daily.content, 0, -2);
		Scenes.Label("Label", daily.fortuneObj, "Колесо фортуны");
		// As with the cards, the action is null, so the sound is added first and
		// DailyBonus.MouseDown runs after it.
		UnityEngine.UI.Button claim = global::Build.UIButton("DailyBonusClaim", daily.content, null, 0, -3);
		Sounded(claim);
		claim.onClick.AddListener(daily.MouseDown);
		Scenes.Label("Label", claim.gameObject, "Забрать");
	}

	/// <summary>
	/// The task button (its icon shows the state) and the task window: in progress, reward to claim, done.
	/// </summary>
	static void DailyTaskPanel(GameObject canvas)
	{
		UnityEngine.UI.Button open = global::Build.UIButton("DailyTaskButton", canvas, null, 6, 1.5f);
		DailyTask task = open.gameObject.AddComponent<DailyTask>();
		Sounded(open);
		// The button's only action is Show, which opens the window and also draws the task state.
		open.onClick.AddListener(task.Show);
		Scenes.Label("Label", open.gameObject, "Задание дня", 0, -0.5f);
		task.TaskIcon = global::Build.Image("TaskIcon", open.gameObject);
		// The field names are kept as DailyTask spells them. The three state sprites are separate
		// from the four reward icons.
		task.NoramlIcon = global::Build.Blank("TaskNormal");
		task.CompleteIcon = global::Build.Blank("TaskComplete");
		task.NoJobIcon = global::Build.Blank("TaskDone");
		task.IconCoins = global::Build.Blank("Coins");
		task.IconCrystal = global::Build.Blank("Crystals");
		task.IconEnergy = global::Build.Blank("Energy");
		task.IconXP = global::Build.Blank("XP");

		task.Window = global::Build.Obj("DailyTaskWindow", canvas);
		Scenes.Label("Header", task.Window, "Задание дня", 0, 3);
		task.TitleTask = global::Build.Text("TaskTitle", task.Window, "", 0, 2);
		task.ProgressBarTask = global::Build.Image("ProgressBar", task.Window, 0, 1);
		task.ProgressTextTask = global::Build.Text("Progress", task.Window, "", 0, 1);
		task.BonusIcon = global::Build.Image("BonusIcon", task.Window, -0.5f, 0);
		task.BonusCount = global::Build.Text("BonusCount", task.Window, "", 0.5f, 0);
		// The in-progress, reward and completed objects all sit at the same spot (0, -1), so they
		// overlap.
		task.TaskWin = global::Build.Obj("InProgress", task.Window, 0, -1);
		Scenes.Label("Label", task.TaskWin, "Выполните задание");
		task.AwardWin = global::Build.Obj("Reward", task.Window, 0, -1);
		Scenes.Label("Label", task.AwardWin, "Задание выполнено");
		task.CompleteWin = global::Build.Obj("Completed", task.Window, 0, -1);
		Scenes.Label("Label", task.CompleteWin, "Награда получена");
		// After the claim the window is drawn again: the task shows as paid and the claim button goes.
		UnityEngine.UI.Button claim = global::Build.UIButton("DailyTaskClaim", task.Window, task.GetBonus, 0, -2);
		claim.onClick.AddListener(task.Show);
		Scenes.Label("Label", claim.gameObject, "Забрать");
		// ButtonTask stores the claim button, so DailyTask can switch it independently of the
		// three state objects.
		task.ButtonTask = claim.gameObject;
		Scenes.Label("Label", global::Build.UIButton("DailyTaskClose", task.Window, task.Hide, 3, 3).gameObject, "Закрыть");
	}

	/// <summary>
	/// The friends list: a card a friend (a copy of the FriendCard prefab), and the remove-mode switch.
	/// </summary>
	static void Friends(GameObject canvas)
	{
		FriendManager friends = global::Build.Add<FriendManager>("Friends", canvas, -6, 1.5f);
		Scenes.Label("Title", friends.gameObject, "Друзья", 0, 1);
		friends.ListCard = global::Build.Obj("FriendList", friends.gameObject);
		friends.ListCard.AddComponent<RectTransform>();
		// The card list starts empty. Cards are later copies of the FriendCard template, parented
		// under ListCard.
		friends.Friends = new List<FriendCard>();
		// This button calls FriendManager.Remove. removeText is its label, kept so the text can
		// change with the mode.
		UnityEngine.UI.Button remove = global::Build.UIButton("FriendsRemove", friends.gameObject, friends.Remove, 0, -1);
		friends.removeText = global::Build.Text("Label", remove.gameObject, "Удалить");

		GameObject card = global::Build.Prefab("FriendCard");
		// The RectTransform is added before any child is built, so the card lays out as UI.
		card.AddComponent<RectTransform>();
		FriendCard fc = card.AddComponent<FriendCard>();
		fc.Avatar = global::Build.Image("Avatar", card, -1, 0);
		fc.NamePlayer = global::Build.Text("Name", card);
		// The offline label and the battle button share the position (1, 0), so they overlap.
		fc.OfflineObject = global::Build.Obj("Offline", card, 1, 0);
		Scenes.Label("Label", fc.OfflineObject, "Не в сети");
		Scenes.Label("Label", global::Build.UIButton("BattleFriend", card, fc.Battle, 1, 0).gameObject, "Играть");
		fc.RemoveObject = global::Build.UIButton("RemoveFriend", card, fc.Remove, 2, 0).gameObject;
		Scenes.Label("Label", fc.RemoveObject, "Удалить");
		// Each card's remove button starts hidden. Only the list's own remove button is visible at
		// first.
		fc.RemoveObject.SetActive(false);
		friends.FriendCardPrefab = card;
	}

	/// <summary>
	/// The championship table: a row a player (a copy of the ChampUser prefab, the own row coloured), and the
	/// player's own score.
	/// </summary>
	static void Championship(GameObject canvas)
	{
		ChampionshipController champ = global::Build.Add<ChampionshipController>("Championship", canvas, -4, -1);
		Scenes.Label("Title", champ.gameObject, "Чемпионат", 0, 1);
		champ.Table = global::Build.Obj("Table", champ.gameObject).transform;
		champ.MyScore = global::Build.Add<ChampUser>("MyScore", champ.gameObject, 0, -1);
		champ.MyScore.ScoreText = global::Build.Text("Score", champ.MyScore.gameObject);
		// The player's own score gets only a Score text, with IsCustomScoreText set. Its other
		// text fields stay unassigned.
		champ.MyScore.IsCustomScoreText = true;

		GameObject row = global::Build.Prefab("ChampUser");
		ChampUser user = row.AddComponent<ChampUser>();
		// The row's columns run from x -3 (position) to 2 (score). Wins, losses, goals and goals
		// lost are packed 0.5 apart between them.
		user.PositionText = global::Build.Text("Position", row, "", -3, 0);
		user.NameText = global::Build.Text("Name", row, "", -2, 0);
		user.WinsText = global::Build.Text("Wins", row, "", 0, 0);
		user.LosesText = global::Build.Text("Loses", row, "", 0.5f, 0);
		user.GoalsText = global::Build.Text("Goals", row, "", 1, 0);
		user.GoalsLostText = global::Build.Text("GoalsLost", row, "", 1.5f, 0);
		user.ScoreText = global::Build.Text("Score", row, "", 2, 0);
		user.colorMyText = new Color32(255, 200, 0, 255);
		champ.ChampUserPrefab = row;
	}

	/// <summary>
	/// A player's profile (opened from the chat), an incoming invitation, and the wait for a friend's answer.
	/// </summary>
	static void Modals(GameObject canvas)
	{
		ModalInfo info = global::Build.Add<ModalInfo>("ModalInfo", canvas);
		info.content = global::Build.Obj("Content", info.gameObject);
		info.defAvatar = global::Build.Blank("DefaultAvatar");
		info.avatar = global::Build.Image("Avatar", info.content, -2, 2);
		info.NamePlayer = global::Build.Text("Name", info.content, "", 0, 2);
		info.load = global::Build.Obj("Load", info.content, 2, 2);
		info.InfoTable = global::Build.Obj("InfoTable", info.content);
		Scenes.Label("WinsLabel", info.InfoTable, "Победы", -1, 1);
		info.Twins = global::Build.Text("Wins", info.InfoTable, "", 1, 1);
		Scenes.Label("GoalsLabel", info.InfoTable, "Голы", -1, 0.5f);
		info.Tgoals = global::Build.Text("Goals", info.InfoTable, "", 1, 0.5f);
		Scenes.Label("GamesLabel", info.InfoTable, "Игры", -1, 0);
		info.Tgames = global::Build.Text("Games", info.InfoTable, "", 1, 0);
		info.BatleTable = global::Build.Obj("BattleTable", info.content);
		info.BatleInfoText = global::Build.Text("BattleInfo", info.BatleTable, "");
		// The battle button and the offline text share the position (-1, -2), so they overlap.
		info.BattleBtn = global::Build.UIButton("ModalBattle", info.content, info.Battle, -1, -2).gameObject;
		Scenes.Label("Label", info.BattleBtn, "Вызвать");
		info.OfflineText = global::Build.Obj("OfflineText", info.content, -1, -2);
		Scenes.Label("Label", info.OfflineText, "Не в сети");
		Scenes.Label("Label", global::Build.UIButton("ModalClose", info.content, info.Hide, 1, -2).gameObject, "Закрыть");

		// The invitation reply modal has only an info text and two buttons, one calling Accept and
		// one calling Refuse on the modal.
		InvitationReplyModal reply = global::Build.Add<InvitationReplyModal>("InvitationReplyModal", canvas);
		reply.content = global::Build.Obj("Content", reply.gameObject);
		reply.info = global::Build.Text("Info", reply.content, "", 0, 1);
		Scenes.Label("Label", global::Build.UIButton("InviteAccept", reply.content, reply.Accept, -1, -1).gameObject, "Принять");
		Scenes.Label("Label", global::Build.UIButton("InviteRefuse", reply.content, reply.Refuse, 1, -1).gameObject, "Отказаться");

		InviteFriendModal invite = global::Build.Add<InviteFriendModal>("InviteFriendModal", canvas);
		invite.content = global::Build.Obj("Content", invite.gameObject);
		// The friend-wait modal shows the friend's name and an info line, and its only button
		// calls Close.
		invite.Name = global::Build.Text("Name", invite.content, "", 0, 1);
		invite.Info = global::Build.Text("Info", invite.content, "", 0, 0);
		Scenes.Label("Label", global::Build.UIButton("InviteClose", invite.content, invite.Close, 0, -1).gameObject, "Закрыть");
	}

	/// <summary>
	/// The message window; its "hide" clip ends in FromAnimHide, which shows the next message or closes it.
	/// </summary>
	static void Window(GameObject canvas)
	{
		GameObject go = global::Build.Obj("WindowUI", canvas);
		Animator anim = go.AddComponent<Animator>();
		// The event on the "hide" clip is set at 0.3 and calls FromAnimHide. WindowUI is added
		// next on the same object, where Unity animation events look for their receiver.
		anim.AddEvent("hide", 0.3f, "FromAnimHide");
		WindowUI window = go.AddComponent<WindowUI>();
		window.anim = anim;
		window.Content = global::Build.Obj("Content", go);
		window.Title = global::Build.Text("Title", window.Content, "", 0, 1);
		window.Info = global::Build.Text("Info", window.Content, "", 0, 0);
		Scenes.Label("Label", global::Build.UIButton("WindowClose", window.Content, window.Hide, 0, -1).gameObject, "Закрыть");
	}

	/// <summary>
	/// The prompt RateMeSystem makes after the first win: rate now (store link) or later (closes it).
	/// </summary>
	static GameObject RateMePrompt()
	{
		GameObject prompt = global::Build.Prefab("RateMePrompt");
		prompt.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("RateMePrompt");
		Scenes.MeshLabel("Title", prompt, "Оцените игру", 0, 1);
		// Both prompt buttons pass layer 2, where the rules close button passes 1. The rate-now
		// button opens the same store address on both fields.
		OpenLinkGL now = Scenes.ButtonWith<OpenLinkGL>("RateNow", prompt, -2, -1, 3, 1, 2);
		now.urlAndroid = "https://play.google.com/store/apps";
		now.urlGL = "https://play.google.com/store/apps";
		Scenes.MeshLabel("Label", now.gameObject, "Оценить");
		DestroyObject later = Scenes.ButtonWith<DestroyObject>("RateLater", prompt, 2, -1, 3, 1, 2);
		// The later button destroys its own prompt.
		later.obj = prompt;
		Scenes.MeshLabel("Label", later.gameObject, "Позже");
		return prompt;
	}

	// A UI button's click sound, heard before its own action (ButtonSound.PLaySound wired first).
	static void Sounded(UnityEngine.UI.Button button)
	{
		ButtonSound sound = button.gameObject.AddComponent<ButtonSound>();
		// Every sounded button uses the one "Click" clip, built with 0.1 as its second argument.
		sound.clip = global::Build.Clip("Click", 0.1f);
		button.onClick.AddListener(sound.PLaySound);
	}
}
