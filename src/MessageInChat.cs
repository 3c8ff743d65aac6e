/*
 * Raises OnMessage with its fixed phrase on each click; ChatInGame listens to it.
 */
using UnityEngine;

public class MessageInChat : MonoBehaviour
{
    public string text;

    public System.Action<string> OnMessage = (a) => { };

    void MouseDown()
    {
        OnMessage(text);
    }
}
