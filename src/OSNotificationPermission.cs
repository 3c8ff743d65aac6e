using UnityEngine;
#if UNITY_IPHONE 
using UnityEngine.iOS;
#endif

public enum OSNotificationPermission {
	NotDetermined,
	Authorized,
	Denied
};
