using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop: team cards made from teams.xml on a scroll, four line-up cards, tabs between them, the purses.
/// </summary>
public static class ShopScene
{
	// The skins every team of teams.xml wears; Fortune's player prize picks among the flags and the premium ones.
	public static readonly string[] NamesDef = { "Star Blue", "Star Red", "Star Green" };
	public static readonly string[] NamesFlags = { "Russia", "Canada", "Sweden", "Finland" };
	public static readonly string[] NamesPremium = { "Gold", "Dragons" };

	public static void Build()
	{
		global::Build.Common();

		GameObject canvas = global::Build.Obj("Canvas");
		Scenes.BackButton(canvas);
		Purses(canvas, true);

		// Teams: LoadTeamFromXML makes the cards under the scroll in its Awake; the scroll lays them out in its Start.
		GameObject teams = global::Build.Obj("TeamsPanel", canvas);
		Scroll scroll = global::Build.Add<Scroll>("TeamScroll", teams, -8, -0.5f);
		scroll.padding = 0.5f;
		scroll.minTouchY = -3.5f;
		scroll.maxTouchY = 2.5f;
		LoadTeamFromXML loader = teams.AddComponent<LoadTeamFromXML>();
		loader.TeamTextXML = Resources.Load<TextAsset>("teams");
		loader.CardPrefab = CardPrefab();
		loader.Rect = scroll.gameObject.AddComponent<RectTransform>();

		// Line-ups: the ids BluePrint reads from positions.xml (0 to 3).
		GameObject positions = global::Build.Obj("PositionsPanel", canvas);
		string[] names = { "Classic", "Defence", "Attack", "Wall" };
		int[] costs = { 0, 1000, 2500, 5 };
		for (int i = 0; i < names.Length; i++)
		{
			GameObject go = global::Build.Obj("Position_" + names[i], positions, -6 + i * 4, -0.5f);
			CardShop card = Card(go, CardShop.eType.Position);
			card.positionConfig = new CardShop.position();
			card.positionConfig.Name = names[i];
			card.positionConfig.ID = i;
			card.cost = costs[i];
			card.isFree = i == 0;
			card.isCrystals = i == 3;
		}
		positions.SetActive(false);

		ShopTab toTeams = Scenes.ButtonWith<ShopTab>("TeamsTab", canvas, -3.5f, 4, 2.5f, 1);
		toTeams.openObject = teams;
		toTeams.closeObjects = new GameObject[] { positions };
		Scenes.MeshLabel("Label", toTeams.gameObject, "Команды");
		ShopTab toPositions = Scenes.ButtonWith<ShopTab>("PositionsTab", canvas, -0.5f, 4, 2.5f, 1);
		toPositions.openObject = positions;
		toPositions.closeObjects = new GameObject[] { teams };
		Scenes.MeshLabel("Label", toPositions.gameObject, "Расстановки");

		Skins();
		global::Build.Done();
	}

	/// <summary>
	/// The coins and crystals counters at the top right (the coins one only when asked).
	/// </summary>
	public static void Purses(GameObject parent, bool coins)
	{
		if (coins)
		{
			CoinsTab c = global::Build.Add<CoinsTab>("CoinsTab", parent, 3.5f, 4.2f);
			global::Build.Image("CoinsIcon", c.gameObject, -0.8f, 0);
			c.coinsText = global::Build.Text("Coins", c.gameObject, "0");
		}
		CrystalsTab k = global::Build.Add<CrystalsTab>("CrystalsTab", parent, 6, 4.2f);
		global::Build.Image("CrystalsIcon", k.gameObject, -0.8f, 0);
		k.crystalsText = global::Build.Text("Crystals", k.gameObject, "0");
	}

	/// <summary>
	/// The skin list: a blank sprite named after each team.
	/// </summary>
	public static SkinCache Skins()
	{
		SkinCache skins = global::Build.Add<SkinCache>("SkinCache");
		skins.NamesDef = NamesDef;
		skins.SkinsDef = Sprites(NamesDef);
		skins.NamesFlags = NamesFlags;
		skins.SkinsFlags = Sprites(NamesFlags);
		skins.NamesPremium = NamesPremium;
		skins.SkinsPremium = Sprites(NamesPremium);
		return skins;
	}

	static Sprite[] Sprites(string[] names)
	{
		Sprite[] result = new Sprite[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			result[i] = global::Build.Blank(names[i]);
		}
		return result;
	}

	/// <summary>
	/// The team card that LoadTeamFromXML copies (it names each copy after its team).
	/// </summary>
	static GameObject CardPrefab()
	{
		GameObject go = global::Build.Prefab("CardShop");
		CardShop card = Card(go, CardShop.eType.Team);
		card.teamConfig = new CardShop.team();
		card.teamConfig.skin = global::Build.Image("Skin", card.Content, 0, 0.8f);
		card.teamConfig.aims = Pips("Aim", card.Content, -0.6f);
		card.teamConfig.times = Pips("Time", card.Content, -0.9f);
		card.teamConfig.forces = Pips("Force", card.Content, -1.2f);
		ScrolElement element = go.AddComponent<ScrolElement>();
		element.Width = 3;
		element.Height = 4;
		go.AddComponent<ShopCardOptomize>();
		return go;
	}

	// Five pips for a stat (1 to 5), the first ones shown by CardShop.
	static GameObject[] Pips(string stat, GameObject parent, float y)
	{
		Scenes.Label(stat, parent, stat == "Aim" ? "Точность" : stat == "Time" ? "Время" : "Сила", -1, y);
		GameObject[] pips = new GameObject[5];
		for (int i = 0; i < pips.Length; i++)
		{
			pips[i] = global::Build.Image(stat + "Pip" + (i + 1), parent, i * 0.3f, y).gameObject;
		}
		return pips;
	}

	/// <summary>
	/// What a team card and a line-up card share: the UI face (names, price, currency, the locked and selected
	/// marks) and a UI button that calls CardShop.MouseDown.
	/// </summary>
	static CardShop Card(GameObject go, CardShop.eType type)
	{
		go.AddComponent<RectTransform>();
		go.AddComponent<Image>().sprite = global::Build.Blank("Card");
		CardShop card = go.AddComponent<CardShop>();
		card.type = type;
		card.Content = global::Build.Obj("Content", go);
		card.NameText = global::Build.Text("Name", card.Content, "", 0, 1.6f);
		card.CostText = global::Build.Text("Cost", card.Content, "", 0.3f, -1.6f);
		card.iconСurrency = global::Build.Image("Currency", card.Content, -0.5f, -1.6f);
		card.iconCoins = global::Build.Blank("Coins");
		card.iconCrystals = global::Build.Blank("Crystals");
		card.buttonText = global::Build.Text("ButtonText", card.Content, "", 0, -2);
		card.Interactable = global::Build.Image("Locked", card.Content).gameObject;
		card.Interactable.SetActive(false);
		card.selectable = global::Build.Image("Selected", card.Content).gameObject;
		card.selectable.SetActive(false);
		UnityEngine.UI.Button button = go.AddComponent<UnityEngine.UI.Button>();
		button.onClick.AddListener(card.MouseDown);
		return card;
	}
}
