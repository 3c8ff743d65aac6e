/*
 * Drives the login screen. Start connects to the server through Fox. On connection, each adapter
 * gets the saved provider name, and the matching adapter, or an auto-login one, returns Info
 * through its events. Registration and Login forward that Info to the server, or keep it in task
 * until connected. A successful server reply stores the credentials in Prefs. Update then follows
 * the pending pref queue until it empties, and fetches saves before loading the next scene.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class LoginSystem : MonoBehaviour {
	// в этом классе, можно добавить поддержку разных соц сетей/мессенжеров для регистрации и входа. Нужно только добавить их в инспекторе. 
	public AdapterLogin[] adapters;
	public string providerID;
	
	public GameObject mobileProviders;
	
	// форма сообщения
	public GameObject refresh;
	public GameObject messageLine;
	public TextMesh message;
	public GameObject errorObj;
	public GameObject infoObj;
	
	// сцена для загрузки
	public string scene;
	
	private bool isSync;
	private bool isEndSync;
	private int maxCountPrefSync;

	// показать сообщение несколько секунд
	private float timeToCloseMessage;
	
	private bool isBadLogin;
	private bool isActiveAutoLogin;
	
	private class Task {
		public AdapterLogin.eType Type;
		public AdapterLogin.Info Info;
	}
	
	private Task task;
	
	// фунция активации
	private void Start() {
		// Any adapter with AutoLogin keeps the provider choice hidden when no account is saved.
		foreach (AdapterLogin adapter in adapters) {
			adapter.OnRegistered += Registration;
			adapter.OnLogin += Login;
			adapter.OnError += Error;
			
			if (adapter.AutoLogin)
				isActiveAutoLogin = true;
		}
		
		mobileProviders.SetActive(false);
		
		Fox.Instance.OnConnectionToServer += OnConnectionToServer;
		Fox.Instance.OnActionLogin += OnActionLogin;
		if (!Fox.Instance.isConnected) {
			Fox.Instance.Connect();
			SetMessage(Loc.Get("Подключение к серверу"), false);
			refresh.SetActive(true);
		} else
			OnConnectionToServer(true);
		
		// Snapshot of pending prefs, used as the 100 percent base for the sync progress in Update.
		maxCountPrefSync = Prefs.Instance.prefs.Count;
	}
	
	// вывод сообщения формы
	public void SetMessage(string mess, bool error) {
		messageLine.SetActive(true);
		
		if (error) {
			errorObj.SetActive(true);
			infoObj.SetActive(false);
		} 
		
		if (!error) {
			errorObj.SetActive(false);
			infoObj.SetActive(true);
		} 
		
		
		message.text = mess;
		
		timeToCloseMessage = Time.time + 5;
		Invoke("CloseMessage", 5);
	}
	
	// закрываем форму
	private void CloseMessage() {
		// Only the timer of the latest message closes the line.
		if (Time.time >= timeToCloseMessage)
			messageLine.SetActive(false);
	}
	
	// ошибка при входе или регистрации
	private void Error() {
		// An adapter failure takes the same path as a rejected server login, including the retry
		// and the fall back to the form.
		OnActionLogin(null, true);
	}
	
	// реакция на подключение к серверу
	private void OnConnectionToServer(bool succes) {
		if (succes) {
			SetMessage(Loc.Get("Подключились к серверу"), false);
			// если информации о игроке нету
			if (Prefs.GetString("ProviderID") == string.Empty) {
				// включаем форму входа или регистрации
				if (!isActiveAutoLogin)
					mobileProviders.SetActive(true);
				refresh.SetActive(false);
				// The value here is empty, so every adapter receives InitAutologin instead of a
				// direct login.
				providerID = Prefs.GetString("ProviderID");
				foreach (AdapterLogin adapter in adapters) 
					adapter.Login(providerID);
			} else {
				providerID = Prefs.GetString("ProviderID");
				foreach (AdapterLogin adapter in adapters) 
					adapter.Login(providerID);
			}
			
			// Replays a login or registration that arrived before the connection existed.
			if (task != null) {
				if (task.Type == AdapterLogin.eType.Login)
					Login(task.Info);
				
				if (task.Type == AdapterLogin.eType.Registation)
					Registration(task.Info);
			}
			
			
		} else {
			mobileProviders.SetActive(false);
			SetMessage(Loc.Get("Невозможно подключиться к серверу"), true);
		}
	}
	
	// ответ регистрации или входа
	private void OnActionLogin(SFSObject sfs, bool error) {
		if (!error) {
			string password = sfs.GetUtfString("Password");
			string login = sfs.GetUtfString("Login");
			string playerName = sfs.GetUtfString("Name"); 
			
			Prefs.SetString("Password", password, true);
			Prefs.SetString("Login", login, true);
			Prefs.SetString("Name", playerName, true);
			
			// providerID is the one set by Registration or read from Prefs. It is saved so the
			// next start can log in directly.
			Prefs.SetString("ProviderID", providerID, true);
			
			Users.User1.SetInfo(playerName, Stats.level, login, true);
			
			SetMessage(Loc.Get("Авторизация пройдена: ") + playerName, false);
			
			Fox.Instance.OnGetPref += OnGetPref;
			isSync = true;
		} else {
			// The first failure waits 10 seconds and retries through ReLogin. A second failure
			// shows the provider form and an error.
			if (isBadLogin) {
				mobileProviders.SetActive(true);
				refresh.SetActive(false);
				SetMessage(Loc.Get("Ошибка авторизации"), true);
			} else {
				Invoke("ReLogin", 10);
			}
		}
	}
	
	// если профиль пользователя был перемещен - повторная попытка входа
	private void ReLogin() {
		// Marks the retry as used, so a further failure is final.
		isBadLogin = true;
		OnConnectionToServer(true);
	}
	
	// получение сохранений
	private void GetPref() {
		Fox.Instance.GetPref();
		Chat.Clear();
		Fox.Instance.GetLastMessagesChat("Global");
		
		SetMessage(Loc.Get("Синхронизация..."), false);
	}
	// событие применения сохранений
	// перемещение по сценам
	private void OnGetPref() {
		// Unsubscribed at once so the scene load happens only for the first pref reply.
		Fox.Instance.OnGetPref -= OnGetPref;
		SetMessage(Loc.Get("Синхронизация завершена"), false);

		LoadScene();
	}
	
	public void LoadScene() {
		RemoteLogger.Enable();
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
	}
	
	// очищаем все события
	private void OnDestroy() {
		foreach (AdapterLogin adapter in adapters) {
			adapter.OnRegistered -= Registration;
			adapter.OnLogin -= Login;
			adapter.OnError -= Error;
		}
		
		Fox.Instance.OnGetPref -= OnGetPref;
		Fox.Instance.OnConnectionToServer -= OnConnectionToServer;
		Fox.Instance.OnActionLogin -= OnActionLogin;
	}
	
	// событие регистрации
	private void Registration(AdapterLogin.Info info) {
		print(info.login);
		
		// While disconnected, only the latest request is kept in task and replayed on connection.
		if (Fox.Instance.isConnected) {
			Fox.Instance.Registration(info.login, info.password, info.namePlayer, info.photo);
			providerID = info.providerID;
			SetMessage(Loc.Get("Регистрация"), false);
			refresh.SetActive(true);
			mobileProviders.SetActive(false);
			
			task = null;
		} else {
			task = new Task() {
				Type = AdapterLogin.eType.Registation,
				Info = info
			};
		}
	}

	// событие входа
	private void Login(AdapterLogin.Info info) {
		if (Fox.Instance.isConnected) {
			Fox.Instance.Login(info.login, info.password);
			SetMessage(Loc.Get("Авторизация: ") + info.providerID, false);
			
			task = null;
			print(info.login);
		} else {
			task = new Task() {
				Type = AdapterLogin.eType.Login,
				Info = info
			};
			
			print("Логин в Task");
		}
	}

	private void Update() {
		// синхронизация
		if (isSync && maxCountPrefSync > 0 && !isEndSync) {
			// Integer percentage of prefs already sent. With 40 at start and 10 left: 100 -
			// 1000/40 = 75%. With 3 left: 100 - 300/40 = 100 - 7 = 93%.
			SetMessage(Loc.Get("Синхронизия :") + (100 - Prefs.Instance.prefs.Count * 100 / maxCountPrefSync) + "%", false);
		}
		
		// окончание синхронизации
		if (isSync && Prefs.Instance.prefs.Count == 0 && !isEndSync) {
			// isEndSync stops this branch from running again, so GetPref is called once.
			isEndSync = true;
			GetPref();
		}
	}
}
