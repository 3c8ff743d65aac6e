/*
 * Starts OneSignal push notifications with the app ID in ID and an empty handler for opened
 * notifications, and stores the user ID in the static UserID once OneSignal reports it.
 */
using UnityEngine;

public class Signal : MonoBehaviour {

	public string ID = "YOUR_ONESIGNAL_APP_ID";
	public static string UserID = string.Empty;

	private static OneSignal.NotificationOpened ct;

	void Start () 
	{
		OneSignal.StartInit(ID, null).HandleNotificationOpened(HandlerOpened).EndInit();
		OneSignal.IdsAvailable(GetIDS);
	}
	
	void GetIDS (string userID, string pushToken)
	{
		UserID = userID;
		print("UserID SIGNAL: " + userID);
	}

	static void HandlerOpened(OSNotificationOpenedResult result)
	{
		
	}
}
