/*
 * On MouseDown, opens urlAndroid with Application.OpenURL. The class also declares an external
 * openWindow function from the __Internal library.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class OpenLinkGL : MonoBehaviour {

    public string urlAndroid;

    public string urlGL;

    [DllImport("__Internal")]
    private static extern void openWindow(string url);

    public void MouseDown()
    {
        Application.OpenURL(urlAndroid);
    }
}
