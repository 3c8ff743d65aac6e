/*
 * Lobby card for one player's name, level and photo. The photo arrives through
 * PhotoCache.OnGetPhoto and is matched to the card by login.
 */
using UnityEngine;

public class LobbyPlayer : MonoBehaviour {

	public enum ePlayer {
		none,
		Player1,
		Player2
	}

	public Animator anim;
	public TextMesh namePlayer;
	public GameObject levelObj;
	public TextMesh levelPlayer;
	public SpriteRenderer photoPlayer;

	public string login;

	public ePlayer Player;

	public Sprite defSprite;

	void Awake () {
		anim = GetComponent<Animator> ();
	}

	void Start() {
		levelObj.SetActive (false);
		PhotoCache.OnGetPhoto += OnGetPhoto;

		if (Player == ePlayer.Player1) {
			SetInfo (Users.User1.Name, Users.User1.Level, Users.User1.Login);
		}
			
	}

	void OnDestroy() {
		PhotoCache.OnGetPhoto -= OnGetPhoto;
	}

	/// <summary>
	/// Photos for other logins are ignored. A null photo falls back to defSprite, and the handler
	/// unsubscribes after its first match.
	/// </summary>
	void OnGetPhoto(PhotoCache.Photo photo) {
		if(photo.PlayerLogin == login) {
			if (photo.PlayerPhoto != null) {
				photoPlayer.sprite = photo.PlayerPhoto;
			} else {
				photoPlayer.sprite = defSprite;
			}

			PhotoCache.OnGetPhoto -= OnGetPhoto;
		}
	}

	void Update () {
	
	}

	/// <summary>
	/// The trigger is set before the animator is disabled, so the card stops in its current
	/// animation state.
	/// </summary>
	public void SetInfo(string Name, int Level, string login) {
		namePlayer.text = Name;
		levelObj.SetActive (true);
		levelPlayer.text = Level.ToString ();	
		anim.SetTrigger ("find");
		anim.enabled = false;
		this.login = login;

        // A player 2 card shows the default photo until the real one loads; the bot login is left
        // as it is.
        if (Player == ePlayer.Player2 && login != "Bot_Init")
        {
            photoPlayer.sprite = defSprite;
        }

        PhotoCache.ImageWWW (login, photoPlayer, 1f);

	}
}
