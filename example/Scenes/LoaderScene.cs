using UnityEngine;

/// <summary>
/// First scene: asks the server for the newest version, then goes on to Login or shows the update window.
/// </summary>
public static class LoaderScene
{
	public static void Build()
	{
		global::Build.Common();

		GameObject canvas = global::Build.Obj("Canvas");
		Scenes.Label("Loading", canvas, "Загрузка...", 0, -250);

		CheckUpdate check = global::Build.Add<CheckUpdate>("CheckUpdate");
		check.urlToCheck = "http://" + Program.Server + ":8080/version";
		check.version = 1;
		check.pauseInSec = 1;
		check.SceneToLoad = "Login";
		check.prefabUpdateWindow = UpdateWindow();

		// Push sign-up, kept for the whole run.
		if (Object.FindObjectOfType<Signal>() == null)
		{
			Signal signal = global::Build.Add<Signal>("Signal");
			Object.DontDestroyOnLoad(signal.gameObject);
		}

		global::Build.Done();
	}

	/// <summary>
	/// The window shown when the server has a newer version: a store link and a quit button.
	/// </summary>
	static GameObject UpdateWindow()
	{
		GameObject window = global::Build.Prefab("UpdateWindow");
		window.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("UpdateWindow");
		Scenes.MeshLabel("Title", window, "Доступна новая версия", 0, 2);
		Scenes.MeshLabel("Info", window, "Обновите игру, чтобы продолжить", 0, 1);
		OpenLink link = Scenes.ButtonWith<OpenLink>("UpdateButton", window, -2, -1, 3, 1);
		link.url = "https://play.google.com/store";
		Scenes.MeshLabel("Label", link.gameObject, "Обновить");
		QuitGame quit = Scenes.ButtonWith<QuitGame>("QuitButton", window, 2, -1, 3, 1);
		Scenes.MeshLabel("Label", quit.gameObject, "Выход");
		return window;
	}
}
