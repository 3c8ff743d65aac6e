using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The global chat: the history and new messages as rows, an input line with a send button, the player
/// info window that a row opens, and Back.
/// </summary>
public static class ChatScene
{
	public static void Build()
	{
		global::Build.Common();

		GameObject canvas = global::Build.Obj("Chat");
		Scenes.Label("Title", canvas, "Чат", 0, 350);

		ScrollRect scroll = global::Build.Add<ScrollRect>("Scroll", canvas, 0, 20);
		RectTransform content = global::Build.Obj("Content", scroll.gameObject).AddComponent<RectTransform>();
		content.sizeDelta = new Vector2(900, 600);

		InputField input = global::Build.Add<InputField>("InputMessage", canvas, -100, -340);
		input.text = string.Empty;

		SendMessageToChat chat = canvas.AddComponent<SendMessageToChat>();
		chat.idChat = "Global";
		chat.messageInstance = MessageRow();
		chat.messagesTransform = content;
		chat.inputMessageText = input;
		chat.scroll = scroll;

		UnityEngine.UI.Button send = global::Build.UIButton("SendButton", canvas, chat.MessageToChat, 450, -340);
		Scenes.Label("Label", send.gameObject, "Отправить");

		PlayerInfo();
		Scenes.BackButton();

		global::Build.Done();
	}

	/// <summary>
	/// One row of the list: photo, level, name, text and time; a click on it opens the player's info.
	/// </summary>
	static GameObject MessageRow()
	{
		GameObject row = global::Build.Prefab("ChatMessage");
		row.AddComponent<RectTransform>().sizeDelta = new Vector2(900, 80);
		row.AddComponent<Animator>();
		ChatMessage m = row.AddComponent<ChatMessage>();
		m.playerPhoto = global::Build.Image("Photo", row, -400, 0);
		m.level = global::Build.Text("Level", row, "", -330, 0);
		m.namePlayer = global::Build.Text("Name", row, "", -200, 20);
		m.text = global::Build.Text("Text", row, "", 0, -15);
		m.time = global::Build.Text("Time", row, "", 400, 20);
		m.normalColor = new Color32(255, 255, 255, 255);
		m.myColor = new Color32(255, 210, 60, 255);
		UnityEngine.UI.Button info = row.AddComponent<UnityEngine.UI.Button>();
		info.onClick.AddListener(m.GetInfoFromUser);
		return row;
	}

	/// <summary>
	/// The player info window (ModalInfo): photo, name, goals, wins, games, a challenge button or an
	/// offline note, and the answer to a challenge.
	/// </summary>
	static void PlayerInfo()
	{
		GameObject root = global::Build.Obj("ModalInfo");
		GameObject contentObj = global::Build.Obj("Content", root);
		GameObject table = global::Build.Obj("InfoTable", contentObj);
		GameObject battleTable = global::Build.Obj("BattleTable", contentObj);

		ModalInfo modal = root.AddComponent<ModalInfo>();
		modal.content = contentObj;
		modal.InfoTable = table;
		modal.BatleTable = battleTable;
		modal.defAvatar = global::Build.Blank("DefaultAvatar");
		modal.avatar = global::Build.Image("Avatar", table, -200, 100);
		modal.avatar.sprite = modal.defAvatar;
		modal.NamePlayer = global::Build.Text("Name", table, "", 0, 100);
		Scenes.Label("GoalsLabel", table, "Голы", -100, 40);
		modal.Tgoals = global::Build.Text("Goals", table, "0", 100, 40);
		Scenes.Label("WinsLabel", table, "Победы", -100, 0);
		modal.Twins = global::Build.Text("Wins", table, "0", 100, 0);
		Scenes.Label("GamesLabel", table, "Игры", -100, -40);
		modal.Tgames = global::Build.Text("Games", table, "0", 100, -40);
		modal.load = global::Build.Image("Load", table, 0, -100).gameObject;

		UnityEngine.UI.Button battle = global::Build.UIButton("BattleButton", table, modal.Battle, 0, -100);
		Scenes.Label("Label", battle.gameObject, "Вызвать на бой");
		modal.BattleBtn = battle.gameObject;
		modal.OfflineText = Scenes.Label("OfflineText", table, "Игрок не в сети", 0, -100).gameObject;

		modal.BatleInfoText = Scenes.Label("BattleInfo", battleTable, "Ожидаем ответ").GetComponent<Text>();
		battleTable.SetActive(false);

		UnityEngine.UI.Button close = global::Build.UIButton("CloseInfo", contentObj, modal.Hide, 250, 150);
		Scenes.Label("Label", close.gameObject, "Закрыть");
	}
}
