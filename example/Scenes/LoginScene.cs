using UnityEngine;

/// <summary>
/// Sign-in: connects to the server, signs in with the saved provider (with none, the player picks one
/// from the provider panel), syncs the prefs and goes on to the main menu. Offline play skips all of it.
/// </summary>
public static class LoginScene
{
	public static void Build()
	{
		global::Build.Common();

		GameObject root = global::Build.Obj("LoginSystem");
		Scenes.MeshLabel("Title", root, "Вход", 0, 3.5f);

		GuestLogin guest = global::Build.Add<GuestLogin>("GuestLogin", root);
		guest.providerID = "Guest";
		GoogleLogin google = global::Build.Add<GoogleLogin>("GoogleLogin", root);
		google.providerID = "Google";
		FacebookLogin facebook = global::Build.Add<FacebookLogin>("FacebookLogin", root);
		facebook.providerID = "Facebook";

		// The message line: info or error mark and the text.
		GameObject line = global::Build.Obj("MessageLine", root, 0, -3);
		GameObject info = global::Build.Obj("InfoMark", line, -6, 0);
		info.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("InfoMark");
		GameObject error = global::Build.Obj("ErrorMark", line, -6, 0);
		error.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("ErrorMark");
		error.SetActive(false);
		TextMesh message = global::Build.Mesh("Message", line, "");
		line.SetActive(false);

		GameObject refresh = global::Build.Obj("Refresh", root, 0, -1.5f);
		refresh.AddComponent<SpriteRenderer>().sprite = global::Build.Blank("Refresh");

		// The sign-in choices, shown when there is no saved provider and no automatic sign-in.
		GameObject providers = global::Build.Obj("Providers", root, 0, 0.5f);
		ProviderButton("GuestButton", providers, guest, 0, 1.5f, "Войти как гость");
		ProviderButton("GoogleButton", providers, google, 0, 0, "Войти через Google");
		ProviderButton("FacebookButton", providers, facebook, 0, -1.5f, "Войти через Facebook");

		LoginSystem login = root.AddComponent<LoginSystem>();
		login.adapters = new AdapterLogin[] { guest, google, facebook };
		login.mobileProviders = providers;
		login.refresh = refresh;
		login.messageLine = line;
		login.message = message;
		login.errorObj = error;
		login.infoObj = info;
		login.scene = "MainMenu";

		OfflineMode offline = Scenes.ButtonWith<OfflineMode>("OfflineButton", null, 5.5f, -4, 4, 1);
		offline.openScene = "MainMenu";
		Scenes.MeshLabel("Label", offline.gameObject, "Играть без сети");

		global::Build.Done();
	}

	static void ProviderButton(string name, GameObject parent, AdapterLogin adapter, float x, float y, string label)
	{
		Button b = global::Build.SpriteButton(name, parent, adapter, x, y, 5, 1.2f);
		Scenes.MeshLabel("Label", b.gameObject, label);
	}
}
