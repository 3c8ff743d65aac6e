using UnityEngine;

public class GuestLogin : AdapterLogin {
	// обработка входа гостя
	private void InitAutologin() {
		if (AutoLogin) {
			Type = eType.Registation;
			GetRegistration();
		}
	}
	
	/// <summary>
	/// Guest registration always sends empty login, name, password and photo.
	/// </summary>
	private void GetRegistration() {
		// отсылаем простую информацию о гостевом входе
		isReady = true;
		info.login = string.Empty;
		info.namePlayer = string.Empty;
		info.password = string.Empty;
		info.photo = new byte[0];
		info.providerID = providerID;
		
		if (Type == eType.Registation)
			OnRegistered(info);
	}
	
	private void GetLogin() {
		// если гость уже заходил - то известны логин и пароль для входа
		isReady = true;
		// These are the credentials that LoginSystem saved to Prefs after the last successful
		// authorisation.
		info.login = Prefs.GetString("Login");
		info.namePlayer = string.Empty;
		info.password = Prefs.GetString("Password");
		info.photo = new byte[0];
		info.providerID = providerID;
		
		if (Type == eType.Login) {
			OnLogin(info);
		}
	}
}
