/*
 * Shows the tutorial entry in place of the normal menu object until the tutorial has been started
 * once, as recorded in the Tutorial pref.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialMainMenu : MonoBehaviour
{
    public GameObject normal;
    public GameObject tutorial;
    public string sceneTutorial;

    void Start()
    {
        if(Prefs.GetInt("Tutorial") == 0)
        {
            tutorial.SetActive(true);
            normal.SetActive(false);
        }
    }

    void MouseDown()
    {
        Prefs.SetInt("Tutorial", 1);

        SceneManager.LoadScene(sceneTutorial);
    }
}
