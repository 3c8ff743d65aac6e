/*
 * Shows a preview of the latest message in one chat. Start fills it from Chat's stored last
 * message, or shows a prompt when there is none. Live updates then arrive through
 * Chat.OnReciveMessage until the object is destroyed. Messages for other chat IDs are ignored, and
 * each accepted update asks PhotoCache for the sender's photo.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatButtonMessage : MonoBehaviour {

    public string chatID;
    public Text playerMessage;
    private string login;

    private void Start()
    {
        Chat.OnReciveMessage += OnReciveMessage;
        playerMessage.text = Loc.Get("Написать сообщение");

        Chat.Message lastMessage = Chat.GetLastMessages(chatID);
        if(lastMessage != null)
        {
            playerMessage.text = lastMessage.name + ": " + lastMessage.text.Trim();
            login = lastMessage.login;
        }
    }

    private void OnDestroy()
    {
        Chat.OnReciveMessage -= OnReciveMessage;
    }

    private void OnReciveMessage(Chat.Message message)
    {
        if (message.id == chatID)
        {
            playerMessage.text = message.name + ": " + message.text.Trim();
            login = message.login;
            PhotoCache.GetPhoto(login);
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
