/*
 * Starts Android Google Analytics tracking once, then on each frame compares the active scene name
 * with the last one seen and, when it changes, sends a LoadScene event and a screen view.
 */
using UnityEngine;
using SA.Common.Pattern;

public class GAnalytics : MonoBehaviour 
{
	public string scene;

	void Start ()
	{
		Singleton<AndroidGoogleAnalytics>.Instance.StartTracking();
	}

	void Update()
	{
		if(scene != UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
		{
			scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("LoadScene", scene, scene);
			Singleton<AndroidGoogleAnalytics>.Instance.SendView("Scene - " + scene);
		}
	}
}
