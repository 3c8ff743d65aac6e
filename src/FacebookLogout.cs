/*
 * Answers a Logout message by logging out of SPFacebook when the given name is "Facebook".
 */
using UnityEngine;
using SA.Common.Pattern;

public class FacebookLogout : MonoBehaviour {
	// выход
	public static readonly string providerID = "Facebook";
	
	private void Logout(string providerID) {
		if (FacebookLogout.providerID == providerID) {
			Singleton<SPFacebook>.Instance.Logout();
		}
	}
}
