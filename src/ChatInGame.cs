/*
 * Quick-phrase panel used during a match. Awake publishes this component as the static Instance,
 * and Start subscribes to every MessageInChat in the list and hides the panel. Picking a phrase
 * shows it in the local balloon, closes the panel and, in online mode, sends it to the network as
 * a MessageInGame command. SetMessagePlayer2 shows a phrase in the other player's balloon.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatInGame : MonoBehaviour {

    public static ChatInGame Instance;

    public GameObject content;

    /// <summary>
    /// Balloon 1 shows the local player's phrases; balloon 2 shows the other player's.
    /// </summary>
    public Animator baloon1;
    public Animator baloon2;

    public TextMesh textMessage1;
    public TextMesh textMessage2;

    private bool isShow;

    public List<MessageInChat> messages;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        foreach (var item in messages)
        {
            item.OnMessage += OnMessage;
        }
        isShow = false;
        content.SetActive(false);
    }

    private void OnDestroy()
    {
        foreach (var item in messages)
        {
            item.OnMessage -= OnMessage;
        }
    }

    private void OnMessage(string message)
    {
        textMessage1.text = Loc.Get(message);
        baloon1.SetTrigger("show");
        Hide();

        if (Session.IsOnlineMode())
        {
            Sfs2X.Entities.Data.SFSObject package = new Sfs2X.Entities.Data.SFSObject();
            package.PutUtfString("CMD", "MessageInGame");
            package.PutUtfString("Message", message);
            // The raw phrase key is sent, not the localized text, matching SetMessagePlayer2,
            // which passes what it receives through Loc.Get.
            Net.AddSystemData(package);
        }
    }

    public void SetMessagePlayer2(string message)
    {
        textMessage2.text = Loc.Get(message);
        baloon2.SetTrigger("show");
    }

    void Show()
    {
        isShow = true;
        content.SetActive(true);
    }

    void Hide()
    {
        isShow = false;
        content.SetActive(false);
    }

    /// <summary>
    /// Each click toggles the panel between shown and hidden.
    /// </summary>
    void MouseDown()
    {
        if (isShow)
        {
            Hide();

        }
        else
        {
            Show();
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
