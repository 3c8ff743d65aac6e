/*
 * Waiting panel shown while a match is being found. It reflects Fox room status changes in its
 * text and animations. If no opponent is found within 60 s, outside invite matches, it swaps in a
 * bot, starts a training session locally and hides itself.
 */
using UnityEngine;

public class Lobby : MonoBehaviour {

	public static Lobby instance;

	public LobbyPlayer Player1;
	public LobbyPlayer Player2;

	public TextMesh roomStatusText;
	public GameObject content;
	
	public TextMesh Bid;
	public Animator VS;
	public Animator Coins1;
	public Animator Coins2;
	
	public GameObject Energy;
	public TextMesh EnergyBid;
	
	/// <summary>
	/// Hidden at once, so the panel stays invisible until Game.Start calls Show.
	/// </summary>
	void Awake() {
		instance = GetComponent<Lobby> ();
		Hide ();
	}

	void Start() {

		Fox.Instance.OnChangeRoomStatus += ChangeRoomStatus;

		Users.User2.OnEditUser += SetUserInfo2;
	}

	void OnDestroy() {
		Fox.Instance.OnChangeRoomStatus -= ChangeRoomStatus;
		Users.User2.OnEditUser -= SetUserInfo2;
	}

	public void Hide() {
        hide();
	}

    public void Hide(float time)
    {
        // Delayed through Invoke by name, so the private hide must keep that name.
        Invoke("hide", time);
    }

    private void hide()
    {
        content.SetActive(false);
        isShow = false;
    }

	public bool isShow;

	/// <summary>
	/// Hides the stake display and starts the 60 s countdown to the bot fallback.
	/// </summary>
	public void Show() {
		content.SetActive (true);
        isShow = true;

		Coins1.gameObject.SetActive (false);
		Coins2.gameObject.SetActive (false);
		Bid.gameObject.SetActive (false);

        timeToBot = Time.time + 60f;
        findPlayer = true;


	}

	/// <summary>
	/// Connecting and Active stop the bot countdown, so a real opponent is not replaced.
	/// </summary>
	void ChangeRoomStatus(RoomStatus status) {

		if (status == RoomStatus.UnInited) {
			roomStatusText.text = "...";
		}

		if (status == RoomStatus.FindGame) {
			roomStatusText.text = Loc.Get ("Поиск игрока");
		}

		if (status == RoomStatus.Connecting) {
			roomStatusText.text = Loc.Get ("Покдлючение");
            findPlayer = false;
		}

		if (status == RoomStatus.Active) {
			roomStatusText.text = Loc.Get ("Начало игры");
			
			Coins1.gameObject.SetActive (true);
			Coins2.gameObject.SetActive (true);
			Invoke ("ShowBidText", 1f);
			
			Coins1.SetTrigger ("revert");
			Coins2.SetTrigger ("revert");
			
			VS.SetTrigger ("find");

            findPlayer = false;
		}

		if (status == RoomStatus.Refuse) {
			roomStatusText.text = Loc.Get ("Друг отказался");
		}

	}

	void ShowBidText() {
		Bid.gameObject.SetActive (true);
		// The custom format groups digits with literal spaces and Trim drops the leading spaces
		// left for short numbers: 1234567 gives "1 234 567" and 200 gives "200".
		Bid.text 		= (Session.bidCoins * 2).ToString ("# ### ##0").Trim ();
		
		Energy.gameObject.SetActive (true);
		EnergyBid.text 	= "-" + Session.bidEnergy;
	}


	void SetUserInfo2(){
		Player2.SetInfo(Users.User2.Name, Users.User2.Level, Users.User2.Login);
		// Unsubscribes after the first change, so only User2's first update fills the card.
		Users.User2.OnEditUser -= SetUserInfo2;
	}

    public Sprite botPhoto;
    public bool findPlayer;
    public float timeToBot;

    void Update() {
        if (Time.time > timeToBot && findPlayer && Session.InstanceType != Session.eType.invite) {
            findPlayer = false;
            Fox.Instance.LeaveRooms();
            Users.User2.SetInfo("Bot", 0, "Bot_Init", false);
            Users.User2.SetPhoto(botPhoto);
            // The session switches to trening with the same coins, goals and energy stake, and the
            // bot always moves first as Player1.
            Session.ConfigSession(Session.eType.trening, Session.bidCoins, Session.goals, 0, Session.bidEnergy, Session.bidScore);
            Session.Instance.CreateGame(0, Session.bidCoins, Session.goals, Session.bidScore);
            Session.StartGame(Player.eType.Player1);

            ChangeRoomStatus(RoomStatus.Active);
            // The delay leaves the Active status animation on screen for 2 s.
            Hide(2f);

            SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendView("Bot - Active");
            SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("Other", "Bot - Active", "Bot - Active");

        }
    }

}
