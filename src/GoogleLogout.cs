/*
 * Answers a Logout message by disconnecting GooglePlayConnection when the given name is "Google".
 */
using UnityEngine;
using  SA.Common.Models;
using SA.Common.Pattern;

public class GoogleLogout : MonoBehaviour {
	// выход
	public static readonly string providerID = "Google";
	
	private void Logout(string providerID) {
		if (GoogleLogout.providerID == providerID) {
			Singleton<GooglePlayConnection>.Instance.Disconnect();
		}
	}
}
