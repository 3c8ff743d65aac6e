/*
 * Drives the post-match result screen. Show fills both players' names and photos, shows the
 * doubled bid, and branches into Win or Lose, which set text, colour, sound and the DailyStat
 * result, then start a coin animation one second later. A static Instance set in Awake lets
 * Revanch and CoinsEndAnimation reach the live screen. Rematch requests are counted in
 * RevanchCount until a restart is triggered.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndLevel : MonoBehaviour
{

	public static EndLevel Instance;

	public GameObject content;
	public SpriteRenderer photoPlayer1;
	public SpriteRenderer photoPlayer2;
	public TextMesh namePlayer1;
	public TextMesh namePlayer2;
	public TextMesh winText;
	public Color32 winColor;
	public Color32 loseColor;
	public TextMesh Bid;
	public Animator Coins1;
	public Animator Coins2;
	public TextMesh energyCount;
	public Animator WinnerAnim;
	public GameObject Flare;

	public Sprite defSprite;

	public Revanch revanch;
	/// <summary>
	/// Rematch requests received since the last restart; set back to 0 when a rematch starts.
	/// </summary>
	public int RevanchCount;

	public Animator revanchMessage;

	public Button AddFriendBtn;
	public GameObject VSObject;

	public List<ShareButton> shareButtons;
	public GameObject RewardButton;
	public enum eType
	{
		None,
		Win,
		Lose
	}

	public void Awake()
	{
		Instance = this;
	}

	public void Show(eType type, bool userLeave = false)
	{
		namePlayer1.text = Users.User1.Name;
		namePlayer2.text = Users.User2.Name;
		if (Users.User1.Photo != null)
		{
			photoPlayer1.sprite = Users.User1.Photo;
		}
		if (Users.User2.Photo != null)
		{
			photoPlayer2.sprite = Users.User2.Photo;
		}
		content.SetActive(true);
		winText.text = string.Empty;
		WinnerAnim.SetTrigger("idle");
		Coins1.gameObject.SetActive(false);
		Coins2.gameObject.SetActive(false);
		Flare.SetActive(false);
		// Shows the pot, twice the bid: a bid of 1500 gives 3000, formatted as "3 000"; Trim
		// removes any surrounding spaces the literal-space pattern produces.
		Bid.text = (Session.bidCoins * 2).ToString("# ### ##0").Trim();
		if (type == eType.Win)
		{
			Win(userLeave);
		}
		if (type == eType.Lose)
		{
			Lose();
		}
		revanch.button.isDisable = false;
		if (userLeave)
		{
			revanch.button.gameObject.SetActive(false);
		}
		if (FriendManager.ExistFriend(Users.User2.Login) || !Users.User2.IsOrganic)
		{
			AddFriendBtn.gameObject.SetActive(false);
		}
		VSObject.SetActive(false);
		Bid.gameObject.SetActive(true);
		// Every active share button is hidden first, and only a win shows them again with the
		// opponent's name and the final score.
		List<ShareButton> list = shareButtons.FindAll((ShareButton button) => button.isActive);
		foreach (ShareButton shareButton in list)
		{
			shareButton.gameObject.SetActive(false);
		}
		if (type == eType.Win)
		{
			list = shareButtons.FindAll((ShareButton button) => button.isActive);
			foreach (ShareButton shareButton in list)
			{
				shareButton.Set(Users.User2.Name, Game.Instance.Score1, Game.Instance.Score2);
				shareButton.gameObject.SetActive(true);
			}
		}
		RewardButton.SetActive(false);
		if (Prefs.GetInt("noads") == 0)
		{
			// Invoke finds the method by name, so renaming ShowRewardButton stops the button
			// appearing; it shows 2.1 seconds in unless the noads pref is nonzero.
			Invoke("ShowRewardButton", 2.1f);
		}
	}

	public void Hide()
	{
		namePlayer1.text = string.Empty;
		namePlayer2.text = string.Empty;
		photoPlayer1.sprite = defSprite;
		photoPlayer2.sprite = defSprite;
		winText.text = string.Empty;
		Coins1.gameObject.SetActive(false);
		Coins2.gameObject.SetActive(false);
		Bid.text = string.Empty;
		content.SetActive(false);
	}

	/// <summary>
	/// Called through CoinsEndAnimation when the coin animation ends; swaps the bid display for
	/// VSObject.
	/// </summary>
	public void EndShowCoins()
	{
		VSObject.SetActive(true);
		Bid.gameObject.SetActive(false);
	}

	public void Win(bool userLeave)
	{
		winText.text = Loc.Get("Вы выиграли! :)");
		if (userLeave)
		{
			winText.text = Loc.Get("Игрок покинул игру");
		}
		winText.color = winColor;
		Coins1.gameObject.SetActive(true);
		Coins1.SetTrigger("idle");
		energyCount.text = "+" + Session.bidEnergy;
		// ShowCoin1 runs one second later to trigger the winner and coin animations and move Flare
		// onto player 1's photo.
		Invoke("ShowCoin1", 1f);
		Sound.Instance.PlaySound("Win", 1f, false, false);
		DailyStat.AddWin();
	}

	public void Lose()
	{
		winText.text = Loc.Get("Вы проиграли! :(");
		winText.color = loseColor;
		Coins2.gameObject.SetActive(true);
		Coins2.SetTrigger("idle");
		energyCount.text = "-" + Session.bidEnergy;
		Invoke("ShowCoin2", 1f);
		Sound.Instance.PlaySound("Lose", 1f, false, false);
		DailyStat.AddLoses();
	}

	private void ShowCoin1()
	{
		WinnerAnim.SetTrigger("win");
		Coins1.SetTrigger("money");
		Flare.SetActive(true);
		Flare.transform.position = photoPlayer1.transform.position;
	}

	private void ShowCoin2()
	{
		WinnerAnim.SetTrigger("lose");
		Coins2.SetTrigger("money");
		Flare.SetActive(true);
		Flare.transform.position = photoPlayer2.transform.position;
	}

	private void ShowRewardButton()
	{
		RewardButton.SetActive(true);
	}

	/// <summary>
	/// Each call counts one request. Online both sides must ask: the opponent's request arrives
	/// with isPlayer2 true, the count becomes 1 and the message shows; the local press makes it 2,
	/// resets state and restarts. In vs2players and trening modes the count is forced to 2, so one
	/// request is enough.
	/// </summary>
	public void Revanch(bool isPlayer2 = false)
	{
		RevanchCount++;
		if (Session.InstanceType == Session.eType.vs2players || Session.InstanceType == Session.eType.trening)
		{
			RevanchCount = 2;
		}
		if (RevanchCount >= 2)
		{
			revanch.button.isDisable = false;
			revanch.isPushed = false;
			RevanchCount = 0;
			Hide();
			Game.Instance.Revanch();
		}
		// After a restart the count is 0, so the message shows only when the opponent asks first.
		if (isPlayer2 && RevanchCount == 1)
		{
			revanchMessage.SetTrigger("show");
		}
	}

	private void Start()
	{
		if (AddFriendBtn)
		{
			AddFriendBtn.OnPushButton += OnAddFriend;
		}
	}

	private void OnAddFriend(Button btn)
	{
		if (!FriendManager.ExistFriend(Users.User2.Login))
		{
			FriendManager.AddFriend(Users.User2.Login, Users.User2.Name);
		}
		AddFriendBtn.gameObject.SetActive(false);
	}

	private void Update()
	{
	}
}
