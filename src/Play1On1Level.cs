/*
 * Players below level 2 go through the linked OpenGame's press; higher levels load the named
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Play1On1Level : MonoBehaviour {

	public string scene;
	public OpenGame openGame;

	void MouseDown () {
		if (Stats.level < 2){
			openGame.SendMessage("MouseDown");
		} else {
			SceneManager.LoadScene(scene);
		}
	}
}
