/*
 * Base for login providers. LoginSystem calls Login with the saved provider name. The adapter then
 * uses SendMessage to reach the private GetLogin, GetRegistration or InitAutologin of the subclass
 * on the same GameObject. The subclass reports back through OnRegistered, OnLogin or OnError.
 */
using UnityEngine;

public class AdapterLogin : MonoBehaviour {
	// класс для передачи параметров
	public class Info {
		public string login;
		public string password;
		public string namePlayer;
		public byte[] photo;
		public string providerID;
	}
	public Info info = new Info();
	
	// какой тип входа
	public enum eType {
		Registation,
		Login,
		LoadInfo}

	;
	
	public eType Type;
	public System.Action<Info> OnRegistered = (a) => {};
	public System.Action<Info> OnLogin = (a) => {};
	public System.Action OnError = () => {};
	
	public bool AutoLogin;
	public bool isReady;
	public string providerID;
	
	private void MouseDown() {
		Type = eType.Registation;
		SendMessage("GetRegistration");
	}
	
	/// <summary>
	/// Only the adapter whose providerID matches starts a login. An empty name means nothing is
	/// saved, so every adapter gets InitAutologin and decides by its own AutoLogin flag.
	/// </summary>
	public void Login(string providerID) {
		if (this.providerID == providerID) {
			Type = eType.Login;
			SendMessage("GetLogin");
		} else if (providerID == string.Empty) {
			SendMessage("InitAutologin");
		}
	}
}
