/*
 * Opens the configured URL through the platform when MouseDown is received.
 */
using UnityEngine;

public class OpenLink : MonoBehaviour {

    public string url;

    public void MouseDown()
    {
        Application.OpenURL(url);
    }
}
