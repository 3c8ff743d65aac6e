/*
 * Keeps the friend list in the "Friends" pref as entries of the form "login:name;". The static
 * helpers parse and rewrite this whole string on every call. Each OnEnable rebuilds one card per
 * entry, marks every card offline and asks Fox which logins are online. OnUsersOnline then updates
 * the matching cards. Remove switches remove mode on or off for all cards.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class FriendManager : MonoBehaviour
{
    public GameObject FriendCardPrefab;
    public GameObject ListCard;
    public List<FriendCard> Friends;
    public Text removeText;
    public bool isRemove;

    public static List<string> LoadFriends()
    {
        string s = Prefs.GetString("Friends");
        List<string> friends = new List<string>();
        // Every entry ends in ';', so the split leaves an empty last item: "a:Ann;b:Bob;" gives
        // "a:Ann", "b:Bob" and "". The filter below drops it.
        string[] arrFriends = s.Split(';');

        foreach (var item in arrFriends)
            if (item != string.Empty && item != null)
            {
                friends.Add(item);
            }
        return friends;
    }

    public static void AddFriend(string login, string name)
    {
        List<string> friends = LoadFriends();
        // The entry is appended without checking for the login; ExistFriend answers that question
        // separately.
        friends.Add(login+":"+name);

        // Rewrites the whole list, keeping a ';' after every entry.
        string result = string.Empty;
        foreach (var item in friends)
        {
            result += item + ";";
        }
        Prefs.SetString("Friends", result);
    }

    public static void RemoveFriend(string login)
    {
        List<string> friends = LoadFriends();

        bool exist = false;
        string fr = string.Empty;
        foreach (var item in friends)
        {
            // The login is the text before the first ':'.
            string lg = item.Split(':')[0];
            if (lg == login)
            {
                fr = item;
                exist=true;
                break;
            }
        }
        // Only the first entry with that login is removed. When none matches, the pref is left
        // unchanged.
        if (exist == true)
        {
            friends.Remove(fr);
            string result = string.Empty;
            foreach (var item in friends)
            {
                result += item + ";";
            }
            Prefs.SetString("Friends", result);
        }
    }

    public static bool ExistFriend(string login)
    {
        bool exist=false;
        List<string> friends = LoadFriends();

        foreach (var item in friends)
        {
            string lg = item.Split(':')[0];
            if (lg == login)
            {
                exist = true;
                break;
            }
        }

        return exist;
    }

    void Start()
    {
        // Paired with the removal in OnDestroy so Fox holds no handler for a destroyed manager.
        Fox.Instance.OnUsersOnline += OnUsersOnline;
    }

    void OnDestroy()
    {
        Fox.Instance.OnUsersOnline -= OnUsersOnline;
    }

    void OnUsersOnline(List<Fox.UserOnline> users)
    {
        foreach (var user in users)
        {
            foreach (var friend in Friends)
            {
                if (friend != null && friend.Login == user.login)
                {
                    // Keeps the saved name, takes the server id and marks the card offline when
                    // the user is not online.
                    friend.Set(user.login, user.id, friend.Name, !user.online);
                }
            }
        }
    }

    void OnEnable()
    {
        if (Friends == null)
            Friends = new List<FriendCard>();

        // Old cards are destroyed first so each enable does not add duplicate rows.
        foreach (var item in Friends)
        {
            if (item != null)
                Destroy(item.gameObject);
        }

        Friends.Clear();

        var friends = LoadFriends();
        List<string> logins = new List<string>();

        if (friends.Count > 0)
        {
            foreach (var item in friends)
            {
                string lg = item.Split(':')[0];
                // The name is the second field, so a name that contains ':' is cut off there.
                string name = item.Split(':')[1];

                FriendCard fc = Instantiate<GameObject>(FriendCardPrefab, ListCard.transform).GetComponent<FriendCard>();
                // Resets the scale to 1 after the card is placed under the list.
                fc.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
                // The card shows id -1 and offline until Fox answers with online status.
                fc.Set(lg, -1, name, true);
                Friends.Add(fc);
                logins.Add(lg);
            }

            if (logins.Count > 0)
                Fox.Instance.GetUsersOnline(logins);
        }
    }

    public void Remove()
    {
        // Each call flips the mode. The label switches between the cancel and delete texts, and
        // every card's remove button is shown or hidden to match.
        isRemove = !isRemove;
        if (isRemove)
        {
            removeText.text = "Отмена";
            foreach (var friend in Friends)
            {
                if (friend != null)
                {
                    friend.SetRemove(true);
                }
            }
        }
        else
        {
            removeText.text = "Удалить";
            foreach (var friend in Friends)
            {
                if (friend != null)
                {
                    friend.SetRemove(false);
                }
            }
        }
    }
}
