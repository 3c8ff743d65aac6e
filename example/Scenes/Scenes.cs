using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scenes the host can load, by the names the scripts use.
/// </summary>
public static class Scenes
{
	public static void RegisterAll()
	{
		SceneManager.Register("Loader", LoaderScene.Build);
		SceneManager.Register("Login", LoginScene.Build);
		SceneManager.Register("MainMenu", MainMenuScene.Build);
		SceneManager.Register("Shop", ShopScene.Build);
		SceneManager.Register("Chat", ChatScene.Build);
		SceneManager.Register("Stats", StatsScene.Build);
		SceneManager.Register("Fortune", FortuneScene.Build);
		SceneManager.Register("Game", GameScene.Build);
		SceneManager.Register("Tutorial", TutorialScene.Build);
	}

	/// <summary>
	/// A sprite button (src/Button.cs) whose Script is a component of type T on the button itself.
	/// </summary>
	public static T ButtonWith<T>(string name, GameObject parent, float x, float y, float w = 2, float h = 1, int layer = 0) where T : Component
	{
		Button b = global::Build.SpriteButton(name, parent, null, x, y, w, h, layer);
		T script = b.gameObject.AddComponent<T>();
		b.Script = script;
		return script;
	}

	/// <summary>
	/// A label whose text comes from localization.xml.
	/// </summary>
	public static TextLocalization Label(string name, GameObject parent, string id, float x = 0, float y = 0)
	{
		TextLocalization l = global::Build.Text(name, parent, id, x, y).gameObject.AddComponent<TextLocalization>();
		l.local_id = id;
		return l;
	}

	/// <summary>
	/// A localised TextMesh, the label of a sprite button.
	/// </summary>
	public static TextLocalization MeshLabel(string name, GameObject parent, string id, float x = 0, float y = 0)
	{
		TextLocalization l = global::Build.Mesh(name, parent, id, x, y).gameObject.AddComponent<TextLocalization>();
		l.local_id = id;
		return l;
	}

	/// <summary>
	/// The Back button of the lower scenes (top left).
	/// </summary>
	public static Back BackButton(GameObject parent = null)
	{
		Back back = ButtonWith<Back>("Back", parent, -7, 4, 1.5f, 1);
		MeshLabel("Label", back.gameObject, "Назад");
		return back;
	}
}
