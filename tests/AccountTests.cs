/*
 * Drives the client's account flows end to end: each test builds one or more simulated devices
 * with World.Fresh, scripts them with World.Do commands such as scene, wait and click, and checks
 * the active scene, saved prefs, the Fox connection and the shared log. Provider and SignUpWith
 * choose which provider answers and return the prefs folder, and passing that folder to a later
 * Provider or World.Fresh call resumes the same device, which is how the second-start and re-login
 * cases are built. Tests that need their own FoxServer.Server start it inside try and stop it in
 * finally; the others use World.Server or a port from ClosedPort.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Start, sign-up and sign-in, log out, offline mode and prefs sync, through the Loader, Login and MainMenu scenes.
/// </summary>
public class AccountTests
{
	/// <summary>
	/// Read again on every use, so it reflects any scene load done by the waits in between.
	/// </summary>
	static string Scene { get { return SceneManager.GetActiveScene().name; } }

	static LoginSystem Login { get { return Object.FindObjectOfType<LoginSystem>(); } }

	/// <summary>
	/// A port where no server listens.
	/// </summary>
	static int ClosedPort()
	{
		// Port 0 lets the OS pick a free loopback port; once Stop runs nothing here listens on it,
		// so a connection there is refused unless another program takes the port in the meantime.
		TcpListener l = new TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>
	/// A fresh device (or the one given) where the Google or Facebook stand-in answers as the player named.
	/// </summary>
	static string Provider(string provider, string player, string data = null)
	{
		World.Fresh(data);
		// preReady is a private static field, and statics keep their value between tests in one
		// process, so it is set back to false through reflection; if the field were renamed,
		// GetField would return null and this line would throw.
		typeof(GoogleLogin).GetField("preReady", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		// Only the named provider gets a player; a null player makes that provider answer with
		// none, which is the failing case of the retry test.
		StandInSettings.GooglePlayer = provider == "Google" ? player : null;
		StandInSettings.FacebookPlayer = provider == "Facebook" ? player : null;
		// Returned so a caller can reopen this same device later.
		return PlayerPrefs.Folder;
	}

	/// <summary>
	/// A first start on a fresh device: Google or Facebook is picked from the sign-in choices and the menu opens.
	/// </summary>
	static string SignUpWith(string provider, string player)
	{
		string data = Provider(provider, player);
		// The object clicked is the provider name plus "Button" among the sign-in choices.
		World.SignUp(provider + "Button");
		World.Do("wait 2");
		// The log is the failure message, so a sign-up that stalls shows what the client did.
		Assert.True("MainMenu" == Scene, World.Log.ToString());
		return data;
	}

	/// <summary>
	/// Server versions "1", "0", empty and "new" all let the Loader go on; only "2" keeps it in the
	/// Loader, with a QuitGame object shown.
	/// </summary>
	[Theory]
	[InlineData("1", true)]
	[InlineData("0", true)]
	[InlineData("", true)]
	[InlineData("new", true)]
	[InlineData("2", false)]
	public void StartGoesOnToLoginUnlessTheServerHasAHigherVersion(string version, bool goesOn)
	{
		FoxServer.Server server = new FoxServer.Server(0, 0, version);
		server.Start();
		try
		{
			World.Fresh();
			SceneManager.LoadScene("Loader");
			// One frame so that the Loader's scripts exist for FindObjectOfType; the URL is
			// swapped in before the waits that let the version check run.
			EngineLoop.Step(0.02f);
			Object.FindObjectOfType<CheckUpdate>().urlToCheck = "http://" + Program.Server + ":" + server.HttpPort + "/version";
			World.Do("wait 0.5");
			// Half a second in, the Loader is still shown in every case; the outcome is read three
			// seconds later.
			Assert.Equal("Loader", Scene);
			World.Do("wait 3");
			Assert.True(goesOn == (Scene != "Loader"), World.Log.ToString());
			if (!goesOn) Assert.NotNull(Object.FindObjectOfType<QuitGame>());
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void GuestSignsUpOnAFirstStartAndSignsInOnTheNext()
	{
		World.Fresh();
		string data = PlayerPrefs.Folder;
		World.SignUp();
		World.Do("wait 3");
		Assert.True("MainMenu" == Scene, World.Log.ToString());
		// Guest credentials are made on the device and saved to prefs: a guest_ login, a non-empty
		// password and the Guest provider.
		string login = Prefs.GetString("Login"), name = Prefs.GetString("Name");
		Assert.StartsWith("guest_", login);
		Assert.NotEqual(string.Empty, Prefs.GetString("Password"));
		Assert.Equal("Guest", Prefs.GetString("ProviderID"));
		Assert.Equal(name, Users.User1.Name);
		Assert.Equal(name, World.Text("PlayerName"));
		// Nothing is left queued in Prefs.Instance.prefs, and the log holds the pref exchange for
		// id 1.
		Assert.Empty(Prefs.Instance.prefs);
		Assert.Contains("Recive Pref id:1", World.Log.ToString());

		// Same folder, new start: the saved login and password sign in through the Login scene
		// with no click.
		World.Fresh(data);
		World.Do("scene Login", "wait 3");
		Assert.True("MainMenu" == Scene, World.Log.ToString());
		Assert.Equal(login, Fox.Instance.login);
		Assert.Equal(name, World.Text("PlayerName"));
		Assert.Contains("FoxServer: logged in " + login, World.Log.ToString());
	}

	/// <summary>
	/// A wrong saved password, or a provider with no player: the error branch retries after 10 s, then shows the
	/// provider panel and the error message.
	/// </summary>
	[Theory]
	[InlineData("Guest")]
	[InlineData("Google")]
	[InlineData("Facebook")]
	public void AFailedSignInRetriesAfterTenSecondsThenShowsTheProviders(string provider)
	{
		// For Guest a real account is made first and its folder reused, so only the password is
		// wrong; Google and Facebook start on a fresh device whose provider has no player.
		string data = null;
		if (provider == "Guest")
		{
			World.Fresh();
			World.SignUp();
			World.Do("wait 3");
			data = PlayerPrefs.Folder;
		}
		Provider(provider, null, data);
		PlayerPrefs.SetString("ProviderID", provider);
		if (provider == "Guest") PlayerPrefs.SetString("Password", "wrong");
		// At 9 s the retry has not fired and the provider panel is still hidden; by 11 s the Login
		// scene shows the panel and the error.
		World.Do("scene Login", "wait 9");
		Assert.False(Login.mobileProviders.activeSelf);
		World.Do("wait 2");
		Assert.Equal("Login", Scene);
		Assert.True(Login.mobileProviders.activeSelf);
		Assert.True(Login.errorObj.activeSelf);
		Assert.Equal(Loc.Get("Ошибка авторизации"), World.Text("Message"));
	}

	[Theory]
	[InlineData("Google", "gID_")]
	[InlineData("Facebook", "fbID_")]
	public void GoogleAndFacebookRegisterFromTheProviderPanelAndSignInLater(string provider, string prefix)
	{
		// A 200x150 PNG is the provider photo; the server keeps it as the account avatar, which
		// comes back 128x128.
		string photo = Path.Combine(World.NewFolder(), "photo.png");
		Texture2D t = new Texture2D(200, 150);
		File.WriteAllBytes(photo, t.EncodeToPNG());
		// Eight hex characters of a new GUID keep this account apart from those of earlier runs on
		// the same server.
		string id = System.Guid.NewGuid().ToString("N").Substring(0, 8);
		// The player is given as id, name and photo path separated by '|'; the login is the
		// provider's prefix plus that id.
		string data = SignUpWith(provider, id + "|Ann|" + photo);
		string login = prefix + id;
		Assert.Equal(login, Prefs.GetString("Login"));
		Assert.Equal(provider, Prefs.GetString("ProviderID"));
		Assert.Equal("Ann", World.Text("PlayerName"));
		Assert.Contains("FoxServer: registered " + login + " (Ann)", World.Log.ToString());
		// The avatar is fetched with WWW and polled on this thread until done, outside the engine
		// loop.
		WWW avatar = new WWW("http://" + Program.Server + ":" + World.Server.HttpPort + "/Avatars/" + Program.Zone + "/" + login + ".png");
		while (!avatar.isDone) System.Threading.Thread.Sleep(1);
		Assert.Equal(128, avatar.texture.width);
		Assert.Equal(128, avatar.texture.height);

		// Second start on the same device with the same provider answer: a sign-in, not a new
		// registration.
		Provider(provider, id + "|Ann|" + photo, data);
		World.Do("scene Login", "wait 3");
		Assert.True("MainMenu" == Scene, World.Log.ToString());
		Assert.Equal(login, Fox.Instance.login);
		// The password is not read from prefs but computed: the MD5 of the login joined to the
		// salt string.
		Assert.Equal(Tools.CalculateMD5Hash(login + "<PASSWORD_SALT>"), Fox.Instance.password);
		Assert.Contains("FoxServer: logged in " + login, World.Log.ToString());
	}

	/// <summary>
	/// The account that drops is a Google one made on another device: the re-login sends the password that
	/// this device signed in with, not one it never saved.
	/// </summary>
	[Fact]
	public void ServerDownCannotConnectAndALostConnectionSignsInAgainWhenTheServerIsBack()
	{
		World.Fresh();
		// With the port closed, the Login scene fails within a second and shows the cannot-connect
		// message.
		Fox.Instance.port = ClosedPort();
		World.Do("scene Login", "wait 1");
		Assert.Equal(Loc.Get("Невозможно подключиться к серверу"), World.Text("Message"));
		Assert.True(Login.errorObj.activeSelf);

		FoxServer.Server server = new FoxServer.Server(0, 0, "1");
		server.Start();
		try
		{
			string id = System.Guid.NewGuid().ToString("N").Substring(0, 8);
			// Two fresh devices sign in as the same Google player: the first registers gID_ plus
			// the id, the second signs into that account.
			for (int device = 0; device < 2; device++)
			{
				Provider("Google", id + "|Dan|");
				// Set after Provider, because its World.Fresh call comes first.
				Fox.Instance.port = server.Port;
				World.SignUp("GoogleButton");
				World.Do("wait 3");
			}
			Assert.True("MainMenu" == Scene, World.Log.ToString());
			Assert.Contains("FoxServer: logged in gID_" + id, World.Log.ToString());
			// Stopping the server drops the connection within a second; after the restart the
			// client reconnects and signs in again within five seconds.
			server.Stop();
			World.Do("wait 1");
			Assert.False(Fox.Instance.isConnected);
			server.Start();
			// Cleared so that the logged-in line checked next can only come from the reconnection.
			World.Log.GetStringBuilder().Clear();
			World.Do("wait 5");
			Assert.True(Fox.Instance.isConnected && Fox.Instance.isLogin);
			Assert.Contains("FoxServer: logged in " + Prefs.GetString("Login"), World.Log.ToString());
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void LogoutRunsTheProvidersLogoutClearsTheProviderAndOpensTheSignInChoices()
	{
		string id = System.Guid.NewGuid().ToString("N").Substring(0, 8);
		SignUpWith("Google", id + "|Bob|");

		// Right after the click, the provider is disconnected, ProviderID is empty and the
		// connection closed, while the MainMenu stays up for under a second.
		World.Do("click LogoutButton");
		Assert.Contains("[GooglePlay] disconnect", World.Log.ToString());
		Assert.Equal(string.Empty, Prefs.GetString("ProviderID"));
		Assert.False(Fox.Instance.isConnected);
		Assert.True("MainMenu" == Scene, World.Log.ToString());
		World.Do("wait 1");
		Assert.Equal("Login", Scene);
		World.Do("wait 2");
		Assert.True(Login.mobileProviders.activeSelf);
		Assert.False(Fox.Instance.isLogin);
		// An empty ProviderID does not fall back to a guest sign-up.
		Assert.DoesNotContain("FoxServer: registered guest", World.Log.ToString());
	}

	[Fact]
	public void OfflineModeOpensTheMenuWithTheOnlineButtonsDisabled()
	{
		World.Fresh();
		// With no server reachable, the offline button is the only way into the menu.
		Fox.Instance.port = ClosedPort();
		try
		{
			World.Do("scene Login", "wait 0.5", "click OfflineButton", "wait 0.5");
			Assert.True(Config.isOffline);
			Assert.True("MainMenu" == Scene, World.Log.ToString());
			// Online-only buttons such as Chat are disabled while Shop stays usable, and a click
			// on Chat leaves the menu open.
			Assert.True(Program.Find("ChatButton").GetComponent<Button>().isDisable);
			Assert.False(Program.Find("ShopButton").GetComponent<Button>().isDisable);
			World.Do("click ChatButton", "wait 1");
			Assert.True("MainMenu" == Scene, World.Log.ToString());
		}
		finally
		{
			// Config.isOffline is static and would otherwise carry into later tests.
			Config.isOffline = false;
		}
	}

	[Fact]
	public void PrefsSetOnOneDeviceComeBackOnAnotherThatSignsIntoTheSameAccount()
	{
		string id = System.Guid.NewGuid().ToString("N").Substring(0, 8);
		SignUpWith("Google", id + "|Cid|");
		// Coins are set on the first device; a second later nothing is left queued, so the value
		// has gone to the server.
		Stats.coins = 4321;
		World.Do("wait 1");
		Assert.Empty(Prefs.Instance.prefs);

		// A second fresh device with the same Google player gets the coins back from the server,
		// and the coin text groups the thousands with a space.
		Provider("Google", id + "|Cid|");
		PlayerPrefs.SetString("ProviderID", "Google");
		World.Do("scene Login", "wait 3");
		Assert.True("MainMenu" == Scene, World.Log.ToString());
		Assert.Equal("gID_" + id, Fox.Instance.login);
		Assert.Equal(4321, Stats.coins);
		Assert.Equal("4 321", World.Text("Coins"));
	}
}
