/*
 * Shows one friend row. Set stores the login, id and name, starts the avatar load through
 * PhotoCache and shows or hides the offline marker. Battle sends an invitation and opens the
 * waiting modal only for an online friend while the remove button is hidden. Remove deletes the
 * login from the saved list and destroys the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendCard : MonoBehaviour
{
    public string Login;
    public Text NamePlayer;
    public Image Avatar;
    public string Name;
    public int Id;
    public bool isOffline;
    public GameObject OfflineObject;
    public GameObject RemoveObject;

    public void Set(string login,int id, string name, bool offline )
    {
        Login = login;
        Id = id;
        Name = name;
        NamePlayer.text = Name;
        isOffline = offline;
        PhotoCache.ImageWWW(Login, Avatar, 1);

        if (isOffline)
            OfflineObject.SetActive(true);
        else
            OfflineObject.SetActive(false);
    }

    public void Battle()
    {
        if(!isOffline && RemoveObject.activeSelf == false)
        {
            Fox.Instance.InvitePlayer(Id, Login, Name);
            InviteFriendModal.Instance.Show(Name, Login);
        }
    }

    public void Remove()
    {
        FriendManager.RemoveFriend(Login);
        Destroy(gameObject);
    }

    public void SetRemove(bool show)
    {
        RemoveObject.SetActive(show);
    }
}
