/*
 * On MouseDown, loads the named scene asynchronously in place of the current one. It shows a
 * loading panel whose text reports the progress percentage each frame until the load completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OpenScene : MonoBehaviour
{

    public string scene;
    public GameObject LoadInfo;
    public Text LoadInfoProgress;

    public void MouseDown()
    {
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Single);
        async.allowSceneActivation = true;
        LoadInfo.SetActive(true);
        while (!async.isDone)
        {
            // Progress runs from 0 to 1; for example, 0.5 is shown as "50.0%".
            LoadInfoProgress.text = (async.progress * 100f).ToString("0.0") + "%";
            yield return null;
        }
        yield return null;
    }
}
