using UnityEngine;

/// <summary>
/// The tutorial: one piece, the puck and the right goal on the match's field; three set shots with a
/// hand hint, then the main menu.
/// </summary>
public static class TutorialScene
{
	public static void Build()
	{
		global::Build.Common();

		GameScene.Field();
		GameScene.Goal("Vorota2", 1, false);
		global::Build.Add<Session>("Session");
		ShopScene.Skins();
		TouchMenu menu = GameScene.Menu();
		Shaiba puck = GameScene.Puck(false);
		Player player = GameScene.Piece("P1_0", Player.eType.Player1, 0, 2.5f, 0, puck, menu, false);

		Tutorial tutorial = global::Build.Add<Tutorial>("Tutorial");
		tutorial.player = player;
		tutorial.shaiba = puck;
		tutorial.nextScene = "MainMenu";
		// Step 1 straight at the goal, step 2 at an angle, step 3 with the puck held in the zone.
		tutorial.playerPos = new Vector2[] { new Vector2(2.3f, -0.5f), new Vector2(1.5f, -1.8f), new Vector2(2, 1) };
		tutorial.shaibaPos = new Vector2[] { new Vector2(4.5f, 0), new Vector2(4, -0.9f), new Vector2(2.8f, 1) };
		tutorial.rigs = new Rigidbody2D[] { player.GetComponent<Rigidbody2D>(), puck.GetComponent<Rigidbody2D>() };
		GameObject hand = global::Build.Obj("Hand", tutorial.gameObject);
		hand.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("Hand");
		tutorial.hand = hand.AddComponent<Animator>();
		tutorial.title = global::Build.Mesh("TutorialStep", tutorial.gameObject, "", 0, 4.3f);
		tutorial.goal1 = global::Build.Obj("GoalBanner", tutorial.gameObject);
		tutorial.goal1.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("GoalBanner");
		tutorial.goal1.AddComponent<Animator>();
		tutorial.goal1.SetActive(false);
		tutorial.goal2 = global::Build.Obj("GoalLight2", tutorial.gameObject, GameScene.FieldX, 0);
		tutorial.goal2.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("GoalLight2");
		tutorial.goal2.SetActive(false);

		GameScene.ButtonOn<LeaveGame>("LeaveButton", null, -7.3f, -4.45f, 1, 0.8f).isTutorial = true;

		global::Build.Done();
	}
}
