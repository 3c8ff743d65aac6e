/*
 * Loads the scene named by Scene TimeToLoad seconds after Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTimeLoader : MonoBehaviour {

	public float TimeToLoad;
	public string Scene;


	void Start () {
		Invoke("LoadScene",TimeToLoad);
	}

	void LoadScene(){
		SceneManager.LoadScene(Scene);
	}


}
