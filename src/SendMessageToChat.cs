/*
 * Chat window for one chat ID. Start builds a row for every stored message with that ID,
 * subscribes to new messages and scrolls to the bottom shortly afterwards. Each incoming message
 * adds an animated row, and the window scrolls only when the list is tall enough. MessageToChat
 * sends the trimmed input through Chat and clears the field. A sent message gets a row only when
 * Chat raises OnReciveMessage for it.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SendMessageToChat : MonoBehaviour {

    public GameObject messageInstance;
    public RectTransform messagesTransform;
    public InputField inputMessageText;
    public ScrollRect scroll;

    public string idChat;

    private void OnReciveMessage(Chat.Message message)
    {
        if (message.id == idChat)
        {
            var _message = CreateMessage();
            _message.text.text = message.text;
            _message.level.text = message.level.ToString();
            _message.namePlayer.text = message.name;
            _message.login = message.login;
            _message.time.text = message.time;
            _message.lang = message.lang;
            _message.id = message.id;

            _message.wins = message.wins;
            _message.games = message.games;
            _message.goals = message.goals;

            _message.isAnim = true;

            // The scroll is delayed by 0.1 s, so the layout can include the new row before the
            // position is set.
            Invoke("SetToLastMessage", 0.1f);
        }
    }

    private ChatMessage CreateMessage()
    {
        GameObject msg = Instantiate(messageInstance, messagesTransform);
        ChatMessage message = msg.GetComponent<ChatMessage>();
        // Forces a unit local scale, whatever scale the prefab was stored with.
        msg.GetComponent<RectTransform>().localScale = Vector3.one;
        return message;
    }

    private Text CreateMessageInput()
    {
        GameObject msgObject = Instantiate(messageInstance);
        Text msg = msgObject.GetComponent<ChatMessage>().text;
        msgObject.GetComponent<RectTransform>().SetParent(messagesTransform);
        return msg;
    }

    public void MessageToChat()
    {
        string message = inputMessageText.text.Trim();
        // Whitespace-only input is not sent and is left in the field.
        if (message != string.Empty)
        {
            Chat.SendMessage(idChat, message, string.Empty, Users.User1.Login, Users.User1.Name, Stats.level);

            inputMessageText.text = string.Empty;
        }
    }

    private void OnDestroy()
    {
        Chat.OnReciveMessage -= OnReciveMessage;
    }

    private void SetToLastMessage()
    {
        // Scrolls only when the content height minus its y position exceeds 670. For example, 900
        // − 100 = 800 scrolls, while 600 − 0 does not, so a short history stays in place. Rebuild
        // applies the new position in the same frame.
        if(messagesTransform.rect.height - messagesTransform.position.y > 670f)
        {
            scroll.verticalNormalizedPosition = 0;
            scroll.Rebuild(CanvasUpdate.PostLayout);
        }
    }

    private void ForceSetToLastMessage()
    {
        scroll.verticalNormalizedPosition = 0;
        scroll.Rebuild(CanvasUpdate.PostLayout);
    }

    // Use this for initialization
    void Start () {
        Chat.OnReciveMessage += OnReciveMessage;
        // Replayed rows keep the prefab's isAnim value, while live rows set it to true.
        foreach (var item in Chat.GetMessages())
        {
            if (item.id == idChat)
            {
                var _message = CreateMessage();
                _message.text.text = item.text;
                _message.level.text = item.level.ToString();
                _message.namePlayer.text = item.name;
                _message.login = item.login;
                _message.time.text = item.time;
                _message.lang = item.lang;
                _message.id = item.id;

                _message.wins = item.wins;
                _message.games = item.games;
                _message.goals = item.goals;
            }
        }
        // After the history loads, the scroll to the bottom is forced regardless of the content
        // height.
        Invoke("ForceSetToLastMessage", 0.1f);
    }
    
    // Update is called once per frame
    void Update () {
		
	}
}
