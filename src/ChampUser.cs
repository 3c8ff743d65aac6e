/*
 * Fills one championship-table row's UI texts from a player's stats. It then either loads the
 * player's photo or, when photo loading is off, highlights the row if its login matches
 * Users.User1.
 */
using UnityEngine;
using System;
using SimpleJSON;

using Sfs2X.Entities.Data;

using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ChampUser : MonoBehaviour
{
	public string Login;
	public int Position = 0;

	public Text PositionText;
	public Text NameText;
	public Text WinsText;
	public Text LosesText;
	public Text GoalsText;
	public Text GoalsLostText;
	public Text ScoreText;
	public bool IsCustomScoreText;

	public Image Photo;
	public bool IsLoadPhoto;

	public Color32 colorMyText;

	/// <summary>
	/// Each Text reference is optional, and a missing one skips that field. Login and Position are
	/// stored for later use by CheckMyLogin and by other code.
	/// </summary>
	public void Set(string Login, string Name, int Score, int Wins, int Loses, int Goals, int GoalsLost, int Position)
	{
		this.Login = Login;
		if (NameText)
			NameText.text = Name;
		if (WinsText)
			WinsText.text = Wins.ToString();
		if (LosesText)
			LosesText.text = Loses.ToString();
		if (GoalsText)
			GoalsText.text = Goals.ToString();
		if (GoalsLostText)
			GoalsLostText.text = GoalsLost.ToString();
		if (ScoreText)
			ScoreText.text = Score.ToString();

		if (PositionText)
			PositionText.text = Position.ToString();

		this.Position = Position;

		// Runs after the plain score is written, so it replaces that number with a two-line
		// localized phrase.
		if (IsCustomScoreText && ScoreText)
			ScoreText.text = Loc.Get("ВЫ НАБРАЛИ") + "\n" + Score + " " + Score.Decline(Loc.Get("ОЧКО"), Loc.Get("ОЧКА"), Loc.Get("ОЧКОВ"));

		// Highlighting happens only when IsLoadPhoto is false.
		if (IsLoadPhoto)
		{
			if (Photo != null)
				PhotoCache.ImageWWW(Login, Photo, 1f, null);
		}
		else
		{
			CheckMyLogin();
		}
	}

	private void CheckMyLogin()
	{
		// On no match the colors are left as they are.
		if (Login == Users.User1.Login)
		{
			if (NameText)
				NameText.color = colorMyText;
			if (PositionText)
				PositionText.color = colorMyText;
		}
	}
}
