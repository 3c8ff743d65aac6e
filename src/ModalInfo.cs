/*
 * Singleton modal that shows another player's stats, checks through Fox whether they are online
 * and lets the user invite them to a battle. SetParams fills the texts, shows the loading marker,
 * requests the online state and avatar, then opens the info view. OnUserOnline matches the reply
 * by login, toggles the battle button or offline text and stores the id that Battle later sends.
 * Awake subscribes to Fox events and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalInfo:MonoBehaviour
{
	public static ModalInfo Instance;
	
	public GameObject content;
	public GameObject BattleBtn;
	public GameObject OfflineText;
	
	public Sprite defAvatar;

	public Image avatar;
	public Text NamePlayer,Tgoals,Twins,Tgames;
	public Text BatleInfoText;
	public GameObject load;

	public string login;
	
	public int Id;

	public GameObject InfoTable;
	public GameObject BatleTable;

	public bool isShow
	{
		get { return content.activeSelf; }
	}
	void Awake ()
	{
		Instance = this;
		// Fox.Instance must already exist when this Awake runs, or subscribing throws.
		Fox.Instance.OnUserOnline+=OnUserOnline;
		Fox.Instance.OnInvitationReplyRecive+=OnInvitationReplyRecive;
	}
	void OnDestroy ()
	{
		Fox.Instance.OnUserOnline-=OnUserOnline;
		Fox.Instance.OnInvitationReplyRecive-=OnInvitationReplyRecive;
	}
	public enum eType
	{
		info,battle
	}
	public void Show(eType type)
	{
		content.SetActive(true);

		if (type == eType.info)
		{
			InfoTable.SetActive(true);
			BatleTable.SetActive(false);
			BattleBtn.SetActive(true);
			OfflineText.SetActive(false);
		}
		// The battle view leaves BattleBtn and OfflineText as they were.
		if (type == eType.battle)
		{
			InfoTable.SetActive(false);
			BatleTable.SetActive(true);
		}
	}
	public void Hide()
	{
		content.SetActive(false);
	}
	public void SetParams(string name,string login,int wins,int goals,int games)
	{
		load.SetActive(true);
		NamePlayer.text = name;
		this.login = login;

		Tgoals.text = goals + "";
		Twins.text = wins + "";
		Tgames.text = games + "";

		Fox.Instance.GetUserOnline(login);

		avatar.sprite = defAvatar;
		PhotoCache.ImageWWW(login,avatar,1f,null);
		Show(eType.info);
	}
	void OnUserOnline (string Login, bool Online,int id)
	{
		if(login == Login)
		{
			if (Online)
			{
				BattleBtn.SetActive(true);
				OfflineText.SetActive(false);
			}
			else
			{
				BattleBtn.SetActive(false);
				OfflineText.SetActive(true);
			}
			Id = id;
			load.SetActive(false);
		}
		// When the modal shows the local user's own profile, neither the button nor the offline
		// text is shown.
		if (Users.User1.Login == login)
		{
			Id = id;
			BattleBtn.SetActive(false);
			OfflineText.SetActive(false);
			load.SetActive(false);
		}
	}
	void OnInvitationReplyRecive (string login, bool answer)
	{
		if (this.login == login)
		{
			if (answer)
			{
				BatleInfoText.text = "Приглашение принято";
			}
			if (!answer)
			{
				BatleInfoText.text = "Отказ";
			}
		}
	}
	public void Battle()
	{
		// Id comes from the last OnUserOnline reply; before any reply it keeps its previous value.
		Hide();

		Fox.Instance.InvitePlayer(Id,login,NamePlayer.text);
	}
	void SetInvokeTimeOut()
	{
		BatleInfoText.text = "Нет ответа";
	}
	void Start()
	{
		// Starts closed even if content is active in the scene.
		Hide();
	}
	void Update()
	{
		
	}
}
