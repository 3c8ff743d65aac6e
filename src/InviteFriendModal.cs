/*
 * Provides a static Instance, set in Awake, for the invite dialog. Show writes the friend's name
 * and a waiting message and starts a 30-second timeout. A reply from Fox for the same login stops
 * the timeout and shows whether the invite was accepted or declined. If the timeout runs out, the
 * dialog shows that no answer came.
 */
using UnityEngine;
using UnityEngine.UI;


public class InviteFriendModal : MonoBehaviour
{
    public static InviteFriendModal Instance;
    public GameObject content;
    public Text Name;
    public Text Info;
    public string login;

    void Awake()
    {
        Instance = this;
    }

    public void Show(string name, string login)
    {
        Name.text = name;
        this.login = login;
        Info.text = Loc.Get("Ожидаем ответ");
        // Cancelling first means a repeated Show restarts the 30 seconds instead of leaving an
        // older timeout running.
        CancelInvoke("SetInvokeTimeOut");
        Invoke("SetInvokeTimeOut", 30);
        content.SetActive(true);
    }

    void OnInvitationReplyRecive(string login, bool answer)
    {
        // Replies for any other login are ignored.
        if (this.login == login)
        {
            CancelInvoke("SetInvokeTimeOut");
            if(answer)
                Info.text = Loc.Get("Приглашение принято");
            if(!answer)
                Info.text = Loc.Get("Игрок отказался");
        }
    }

    void SetInvokeTimeOut()
    {
        Info.text = Loc.Get("Нет ответа");
    }

    void Start()
    {
        content.SetActive(false);
        Fox.Instance.OnInvitationReplyRecive += OnInvitationReplyRecive;
    }

    void OnDestroy()
    {
        Fox.Instance.OnInvitationReplyRecive -= OnInvitationReplyRecive;
    }

    public void Close()
    {
        content.SetActive(false);
    }
}
