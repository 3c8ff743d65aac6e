/*
 * Signs in through the SPFacebook plugin in steps, each started from the previous step's callback:
 * init, then auth, then a user data request. It then fills the shared Info with a login, a name
 * and a hashed password. The Type set before the call picks the outcome. Registration also
 * downloads the profile photo and raises OnRegistered. Login raises OnLogin at once. A failed auth
 * raises OnError.
 */
using System;
using System.Collections;
using UnityEngine;
using SA.Common.Models;
using SA.Common.Pattern;

public class FacebookLogin : AdapterLogin {
	// обработка входа через facebook, реализовано на asset FBSDK4-v2
	
	private bool preReady;
	
	private void InitAutologin() {
		if (AutoLogin) {
			Type = eType.Registation;
			GetRegistration();
		}
	}
	
	/// <summary>
	/// Each step subscribes with -= then += so a repeated call never leaves two handlers. Once
	/// preReady is set, LoadInfo runs straight away without going back to the plugin.
	/// </summary>
	private void GetRegistration() {
		info.providerID = providerID;
		if (!Singleton<SPFacebook>.Instance.IsInited) {
			SPFacebook.OnInitCompleteAction -= onInitComplete;
			SPFacebook.OnInitCompleteAction += onInitComplete;
			
			Singleton<SPFacebook>.Instance.Init();
			return;
		}
		
		if (preReady) {
			LoadInfo();
			return;
		}
		
		if (!Singleton<SPFacebook>.Instance.IsLoggedIn) {
			SPFacebook.OnAuthCompleteAction -= Login;
			SPFacebook.OnAuthCompleteAction += Login;
			Singleton<SPFacebook>.Instance.Login();
		} else {
			if (Singleton<SPFacebook>.Instance.IsLoggedIn) {
				SPFacebook.OnUserDataRequestCompleteAction -= SPFacebook_OnUserDataRequestCompleteAction;
				SPFacebook.OnUserDataRequestCompleteAction += SPFacebook_OnUserDataRequestCompleteAction;
				
				Singleton<SPFacebook>.Instance.LoadUserData();
			} 
		}
	}
	
	private void GetLogin() {
		GetRegistration();
	}
	
	private void SPFacebook_OnUserDataRequestCompleteAction (FB_Result result) {
		if (result.IsSucceeded)
			LoadInfo();
	}
	
	/// <summary>
	/// The plugin events are static, so they are removed here and no longer call into a destroyed
	/// component.
	/// </summary>
	private void OnDestroy() {
		SPFacebook.OnInitCompleteAction -= onInitComplete;
		SPFacebook.OnAuthCompleteAction -= Login;
		SPFacebook.OnUserDataRequestCompleteAction -= SPFacebook_OnUserDataRequestCompleteAction;
	}
	
	private void onInitComplete() {
		if (!Singleton<SPFacebook>.Instance.IsLoggedIn) {
			SPFacebook.OnAuthCompleteAction -= Login;
			SPFacebook.OnAuthCompleteAction += Login;
			Singleton<SPFacebook>.Instance.Login();
		} else {
			SPFacebook.OnUserDataRequestCompleteAction -= SPFacebook_OnUserDataRequestCompleteAction;
			SPFacebook.OnUserDataRequestCompleteAction += SPFacebook_OnUserDataRequestCompleteAction;
			Singleton<SPFacebook>.Instance.LoadUserData();
		}
	}
	
	/// <summary>
	/// A failed auth is reported as OnError. LoginSystem treats that the same way as a rejected
	/// server login.
	/// </summary>
	private void Login(FB_LoginResult result) {
		if (result.IsSucceeded) {
			SPFacebook.OnUserDataRequestCompleteAction -= SPFacebook_OnUserDataRequestCompleteAction;
			SPFacebook.OnUserDataRequestCompleteAction += SPFacebook_OnUserDataRequestCompleteAction;
			Singleton<SPFacebook>.Instance.LoadUserData();
		} else {
			OnError();
		}
	}
	
	/// <summary>
	/// preReady makes later GetRegistration or GetLogin calls skip the plugin. With Type LoadInfo
	/// the data is only gathered, and no callback is raised.
	/// </summary>
	private void LoadInfo() {
		preReady = true;
		
		// собираем информацию из facebook
		info.login = "fbID_" + Singleton<SPFacebook>.Instance.UserId;
		// Colons and semicolons are stripped from the name before it is sent to the server.
		info.namePlayer = Singleton<SPFacebook>.Instance.userInfo.FirstName.Replace(":", string.Empty).Replace(";", string.Empty);
		// The password comes only from the login plus a fixed suffix. The same Facebook account
		// therefore yields the same password on every device.
		info.password = Tools.CalculateMD5Hash(info.login + "<PASSWORD_SALT>");

		// если тип регистрации - загружаем фотографию
		if (Type == eType.Registation)
			StartCoroutine(LoadPhoto(Singleton<SPFacebook>.Instance.userInfo.GetProfileUrl(FB_ProfileImageSize.large)));

		// если тип авторизации - отсылаем информацию
		if (Type == eType.Login) {
			OnLogin(info);
		}
	}
	
	// загрузка фотографии
	public IEnumerator LoadPhoto(string url) {
		// isReady is set once the download ends, whatever the result. A failed download still
		// registers, with an empty photo array.
		WWW www = new WWW(url);
		yield return www;
		isReady = true;
		
		if (www.isDone && string.IsNullOrEmpty(www.error)) {
			info.photo = new byte[0];
			// The photo is replaced only when the encoded PNG is longer than 2 bytes. It is
			// cropped to a 128 square and encoded to PNG again.
			if (www.texture.EncodeToPNG().Length > 2)
				info.photo =  Tools.TextureToSquare(www.texture.EncodeToPNG(), 128).EncodeToPNG();
			
			OnRegistered(info);
		} else {
			info.photo = new byte[0];
			OnRegistered(info);
		}
	}

	/// <summary>
	/// The picture address redirects, so ResponseUri gives the final image URL. The request blocks,
	/// and an empty string is returned if it throws.
	/// </summary>
	public static string GetPictureUrl(string faceBookId)
	{
		System.Net.WebResponse response = null;
		string pictureUrl = string.Empty;
		try
		{
			System.Net.WebRequest request = System.Net.WebRequest.Create(
				string.Format("https://graph.facebook.com/{0}/picture", faceBookId));
			
			response = request.GetResponse();
			pictureUrl = response.ResponseUri.ToString();
		}
		catch (Exception ex)
		{
			Debug.LogError("Eroor GetPictureUrl: " + faceBookId + "\n" + ex.Message);
		}
		finally
		{
			if (response != null)
				response.Close();
		}
		return pictureUrl;
	}
}
