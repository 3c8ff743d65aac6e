/*
 * Signs in through GooglePlayConnection, then reads the current player to fill Info. The Type
 * picks what happens next: photo download and OnRegistered, OnLogin, or nothing. The static
 * preReady flag is shared by all instances and by UnlockAchievementById.
 */
using UnityEngine;
using System.Collections;
using  SA.Common.Models;
using SA.Common.Pattern;

public class GoogleLogin : AdapterLogin {
	// обработка входа через google, реализовано на asset AndroidNative Free
	
	private static bool preReady;
	/// <summary>
	/// Starting with Type LoadInfo connects and caches the player data without raising any
	/// callback. A later login can then reuse it through preReady.
	/// </summary>
	private void Start() {
		Type = eType.LoadInfo;
		GetRegistration();
	}
	
	private void InitAutologin() {
		if (AutoLogin) {
			Type = eType.Registation;
			GetRegistration();
		}
	}
	
	private void GetRegistration() {
		info.providerID = providerID;
		if (preReady) {
			LoadInfo();
		} else {
			GooglePlayConnection.ActionConnectionResultReceived -= Connect;
			GooglePlayConnection.ActionConnectionResultReceived += Connect;
			Singleton<GooglePlayConnection>.Instance.Connect();
		} 
	}
	
	private void GetLogin() {
		GetRegistration();
	}
	
	private void OnDestroy() {
		GooglePlayConnection.ActionConnectionResultReceived -= Connect;
	}
	
	// подключение
	public void Connect(GooglePlayConnectionResult result) {
		// The handler removes itself first so one connection result is handled only once.
		GooglePlayConnection.ActionConnectionResultReceived -= Connect;
		if (result.code == GP_ConnectionResultCode.SUCCESS) {
			Config.isGoogleLogged = true;
			LoadInfo();
		} else {
			OnError();
		} 
	}
	
	// загрузка информации
	private void LoadInfo() {
		GooglePlayerTemplate player = Singleton<GooglePlayManager>.Instance.player;
		// If no player is available yet, nothing is filled and no callback or error is raised.
		if (player != null) {
			preReady = true;
			
			// собираем информацию из google
			info.login = "gID_" + player.playerId;
			info.namePlayer = player.name.Replace(":", string.Empty).Replace(";", string.Empty);
			info.password = Tools.CalculateMD5Hash(info.login + "<PASSWORD_SALT>");
			
			// если тип регистрации - загружаем фотографию
			if (Type == eType.Registation)
				StartCoroutine(LoadPhoto(player.hiResImageUrl));

			// если тип авторизации - отсылаем информацию
			if (Type == eType.Login) {
				OnLogin(info);
			}
		}
	}
	
	// загрузка фотографии
	public IEnumerator LoadPhoto(string url) {
		WWW www = new WWW(url);
		yield return www;
		isReady = true;
		
		if (www.isDone && string.IsNullOrEmpty(www.error)) {
			info.photo = new byte[0];
			// A valid image is cropped to a 128 square; otherwise photo stays an empty array.
			// OnRegistered is raised in both cases.
			if (www.texture.EncodeToPNG().Length > 2)
				info.photo =  Tools.TextureToSquare(www.texture.EncodeToPNG(), 128).EncodeToPNG();
			
			OnRegistered(info);
		} else {
			info.photo = new byte[0];
			OnRegistered(info);
		}
	}
	
	
	// уведомление, что достигнуто достижение
	public static void UnlockAchievementById(string id) {
		// Achievements are sent only after a successful player load in this run, because preReady
		// is static.
		if (preReady)
			Singleton<GooglePlayManager>.Instance.UnlockAchievementById(id);
	}
}
