using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal for an incoming game invitation.
/// </summary>
public class InvitationReplyModal : MonoBehaviour {

    public GameObject content;
    public Text info;
    public Sfs2X.Entities.Invitation.Invitation ivt;

    // Use this for initialization
    void Start () {
        content.SetActive(false);

        Fox.Instance.OnInvitationRecive += OnInvitation;
    }

    private void OnDestroy()
    {
        Fox.Instance.OnInvitationRecive -= OnInvitation;
    }

    private void OnInvitation(string name, Sfs2X.Entities.Invitation.Invitation ivt)
    {
        // Only one invitation is shown at a time; one that arrives meanwhile is refused, and the shown
        // one stays.
        if(!content.activeSelf)
        {
            content.SetActive(true);
            info.text = Loc.Get("Вас приглашает играть") + ":\n<color=red>" + name + "</color>";
            this.ivt = ivt;
        }
        else
        {
            Fox.Instance.RefuseInvitation(ivt);
        }
    }

    public void Accept()
    {
        Fox.Instance.AcceptInvitation(ivt);
    }

    public void Refuse()
    {
        Fox.Instance.RefuseInvitation(ivt);
        content.SetActive(false);
    }
}
