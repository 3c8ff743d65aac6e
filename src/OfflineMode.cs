/*
 * Clicking sets the global offline flag and loads openScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OfflineMode : MonoBehaviour {
	public string openScene;

	void MouseDown()
	{
		Config.isOffline = true;

		SceneManager.LoadScene(openScene); 
	} 
}
