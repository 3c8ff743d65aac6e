/*
 * Fills the statistics screen once in Start from Users.User1 and Stats: photo, name, goals, games,
 * wins with win rate and rank label, level, XP bar and XP text.
 */
using UnityEngine;
using UnityEngine.UI;


public class StatInStats : MonoBehaviour {
	public Image userPhoto;
	public Text NamePlayer;
	public Text LevelPlayer;
	public Text Goals;
	public Text Wins;
	public Text Games;
	public Text EXP;
	public RectTransform expLine;

	void Start(){
	
		if (Users.User1.Photo!=null)
			userPhoto.sprite = Users.User1.Photo;
		
		NamePlayer.text = Users.User1.Name;
		Goals.text = Stats.countGoals.ToString("# ### ##0").Trim();
		Games.text = Stats.countGames.ToString("# ### ##0").Trim();


		// With no games or no wins, only the win count is shown, which also avoids dividing by
		// zero.
		if (Stats.countGames == 0 || Stats.countWins == 0){
			Wins.text = Stats.countWins.ToString("# ### ##0").Trim();
		} else {
			// Integer percent, so 7 wins in 9 games gives 77.
			int percent = (Stats.countWins * 100) / Stats.countGames;
			string status = string.Empty;

			// The checks run from lowest to highest and each one overwrites the last, so the
			// highest threshold passed decides the label. At 77 that is the label for above 70.
			if (percent <= 60)
				status = Loc.Get("Новичок");

			if (percent > 60)
				status = Loc.Get("Опытный");

			if (percent > 70)
				status = Loc.Get("Сильный");

			if (percent > 80)
				status = Loc.Get("Профи");
			
			if (percent > 95)
				status = Loc.Get("Несокрушимый");

			Wins.text = Stats.countWins.ToString("# ### ##0").Trim() + " (" + percent + "%) " + status;
		}
		
		expLine.localScale = new Vector3(Stats.GetFloatLevel(),expLine.localScale.y,expLine.localScale.z);
		LevelPlayer.text = Stats.level.ToString();
		EXP.text = Stats.GetCurrentExpFromExp(Stats.totalExp) + " / " + Stats.GetLevelExpFromTotalExp(Stats.totalExp) + " XP";


	}

	void Update(){

	}
}
