using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

/// <summary>
/// Holds the championship that matches played for a score (Session.bidScore above 0) report to
/// through Fox.AddScore. In the main menu it joins that championship and shows its table and the
/// player's score.
/// </summary>
public class ChampionshipController : MonoBehaviour
{
	public static string ChampIDSaver = "Main";

	public GameObject ChampUserPrefab;
	public Transform Table;
	public ChampUser MyScore;

	private List<ChampUser> users = new List<ChampUser>();

	void Start()
	{
		Fox.Instance.OnStartChamp += OnStartChamp;
		Fox.Instance.OnGetTableChamp += OnGetTableChamp;
		Fox.Instance.OnGetScoreChamp += OnGetScoreChamp;
		// Fox sends it only when signed in, so offline nothing is asked.
		Fox.Instance.StartChamp(ChampIDSaver, Users.User1.Name, Signal.UserID);
	}

	void OnDestroy()
	{
		Fox.Instance.OnStartChamp -= OnStartChamp;
		Fox.Instance.OnGetTableChamp -= OnGetTableChamp;
		Fox.Instance.OnGetScoreChamp -= OnGetScoreChamp;
	}

	void OnStartChamp(bool isStart)
	{
		Fox.Instance.GetTable(ChampIDSaver);
		Fox.Instance.GetScoreChamp();
	}

	/// <summary>
	/// One row a record, in the server's order; a new table replaces the old rows.
	/// </summary>
	void OnGetTableChamp(SFSObject data)
	{
		foreach (var item in users)
		{
			if (item != null)
				Destroy(item.gameObject);
		}
		users.Clear();

		int position = 1;
		foreach (SFSObject record in data.GetSFSArray("Users"))
		{
			ChampUser user = Instantiate<GameObject>(ChampUserPrefab, Table).GetComponent<ChampUser>();
			Set(user, record, position);
			users.Add(user);
			position++;
		}
	}

	void OnGetScoreChamp(SFSObject data)
	{
		Set(MyScore, data, data.GetInt("Position"));
	}

	void Set(ChampUser user, SFSObject record, int position)
	{
		user.Set(record.GetUtfString("Login"), record.GetUtfString("Name"), record.GetInt("Score"), record.GetInt("Wins"), record.GetInt("Loses"), record.GetInt("Goals"), record.GetInt("GoalsLost"), position);
	}
}
