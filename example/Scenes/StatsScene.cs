/*
 * Builds the statistics scene on one object named "Stats" and hands each made image and text to
 * its StatInStats component. Each stat row pairs a localised label at x -150 with its value text
 * at x 150, and the rows step down by 40.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's statistics: photo, name, level with its experience bar, goals, wins and games; and Back.
/// </summary>
public static class StatsScene
{
	public static void Build()
	{
		global::Build.Common();

		GameObject canvas = global::Build.Obj("Stats");
		Scenes.Label("Title", canvas, "Статистика", 0, 350);

		StatInStats stats = canvas.AddComponent<StatInStats>();
		stats.userPhoto = global::Build.Image("Photo", canvas, -300, 200);
		stats.NamePlayer = global::Build.Text("Name", canvas, "", 0, 200);
		Scenes.Label("LevelLabel", canvas, "Уровень", -150, 120);
		stats.LevelPlayer = global::Build.Text("Level", canvas, "0", 150, 120);
		// The experience bar's size is set here to 400 by 20.
		stats.expLine = global::Build.Image("ExpLine", canvas, 0, 80).gameObject.AddComponent<RectTransform>();
		stats.expLine.sizeDelta = new Vector2(400, 20);
		Scenes.Label("ExpLabel", canvas, "Опыт", -150, 40);
		stats.EXP = global::Build.Text("Exp", canvas, "", 150, 40);
		Scenes.Label("GoalsLabel", canvas, "Голы", -150, 0);
		stats.Goals = global::Build.Text("Goals", canvas, "0", 150, 0);
		Scenes.Label("WinsLabel", canvas, "Победы", -150, -40);
		stats.Wins = global::Build.Text("Wins", canvas, "0", 150, -40);
		Scenes.Label("GamesLabel", canvas, "Игры", -150, -80);
		stats.Games = global::Build.Text("Games", canvas, "0", 150, -80);

		// No parent is given, so the Back button is not placed under the Stats object.
		Scenes.BackButton();

		global::Build.Done();
	}
}
