/*
 * Answers Logout messages by comparing the given name with "Guest".
 */
using UnityEngine;
using  SA.Common.Models;
using SA.Common.Pattern;

public class GuestLogout : MonoBehaviour {
	// выход
	public static readonly string providerID = "Guest";
	
	private void Logout(string providerID) {
		if (GuestLogout.providerID == providerID) {
		}
	}
}
