/*
 * Decides at startup whether to go on into the game or show an update prompt. Start marks the
 * build as current and downloads urlToCheck. After pauseInSec seconds, Next either loads
 * SceneToLoad or instantiates prefabUpdateWindow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckUpdate : MonoBehaviour
{

    public GameObject prefabUpdateWindow;
    public string urlToCheck;
    public int version;
    public bool normalVersion;
    public int pauseInSec;
    public string SceneToLoad;

    // Use this for initialization
    void Start()
    {
        normalVersion = true;
        StartCoroutine(LoadConfig(urlToCheck));
    }

    IEnumerator LoadConfig(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.text != string.Empty)
        {
            int latestVersion;
            // An empty or non-numeric response leaves normalVersion true, so the game proceeds.
            // With version 5, a response of "6" shows the update window and "5" loads the scene.
            if (int.TryParse(www.text, out latestVersion) && latestVersion > version)
            {
                normalVersion = false;
            }
        }
        Invoke("Next", pauseInSec);
    }

    void Next()
    {
        if (normalVersion)
        {
            SceneManager.LoadScene(SceneToLoad);
        }
        else
        {
            Instantiate(prefabUpdateWindow);
        }
    }

}
