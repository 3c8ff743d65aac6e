/*
 * One row in a chat list. Start asks PhotoCache for the sender's photo, plays the entry animation
 * when isAnim is set, and colours the name differently for the local user. The creator must fill
 * login and the other fields before Start runs, because both the photo request and the colour
 * check read login.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMessage : MonoBehaviour {

	public Image playerPhoto;
    public Text level;
    public Text namePlayer;
    public Text text;
    public Text time;

    public string login;
    public string lang;
    public string id;

    public bool isAnim;

    public Color32 normalColor;
    public Color32 myColor;

    public int goals;
    public int wins;
    public int games;

    private void Start()
    {
        PhotoCache.OnGetPhoto += OnGetPhoto;
        PhotoCache.ImageWWW(login, playerPhoto, 0.7f);
        if (isAnim)
        {
            GetComponent<Animator>().SetTrigger("in");
        }

        if(login == Users.User1.Login)
        {
            namePlayer.color = myColor;
        }
        else
        {
            namePlayer.color = normalColor;
        }
    }

    /// <summary>
    /// Handles a photo that arrives later. Rows for other senders ignore it, and the matching row
    /// unsubscribes after its first match even when no image came.
    /// </summary>
    private void OnGetPhoto(PhotoCache.Photo photo)
    {
        if (photo.PlayerLogin == login)
        {
            if (photo.PlayerPhoto != null)
            {
                playerPhoto.sprite = Tools.CreateSprite(photo.PlayerPhoto.texture.EncodeToPNG(), 0.7f);
            }
            PhotoCache.OnGetPhoto -= OnGetPhoto;
        }
    }

    private void OnDestroy()
    {
        PhotoCache.OnGetPhoto -= OnGetPhoto;
    }

    public void GetInfoFromUser()
    {
        ModalInfo.Instance.SetParams(namePlayer.text, login, wins, goals, games);
    }
}
