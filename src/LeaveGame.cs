/*
 * Leave button: outside the tutorial it records a loss for a running match, leaves the network
 * rooms and destroys DestroyWin; in the tutorial it loads MainMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LeaveGame : MonoBehaviour {
    public GameObject DestroyWin;
    public bool isTutorial;

	void MouseDown () {
        if (!isTutorial)
        {
            if (Game.Instance != null)
            {
                Game.Instance.SetLose(true);
            }
            Fox.Instance.LeaveRooms();
            DestroyObject(DestroyWin);
        }
        else
        {
            SceneManager.LoadScene("MainMenu");
        }
	}

}
