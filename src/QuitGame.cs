/*
 * Quits the application when a MouseDown message arrives.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuitGame : MonoBehaviour {

    void MouseDown()
    {
        Application.Quit();
    }
}
