/*
 * Fills the main-menu player panel. On first run, Awake seeds coins, energy and the default team
 * with its three stats at 1. It then sets isFirstRun, so the seeding happens once. Each OnEnable
 * refreshes the level, name, XP bar and XP text and asks PhotoCache for User1's photo.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatInMainMenu : MonoBehaviour {
	public RectTransform expLine;

	public Text level;
	public Text level_text;
	public Text namePlayer;
	public Image playerPhoto;
	public Sprite defPlayerPhoto;
	

	void Awake () {
		if (Prefs.GetInt("isFirstRun")==0){
			Stats.coins = 3000;
			Stats.energy = 5;


			Prefs.SetString("selectedTeam","Star Blue");
			Prefs.SetInt("selectedTeamAim",1);
			Prefs.SetInt("selectedTeamTime",1);
			Prefs.SetInt("selectedTeamForce",1);


			Prefs.SetInt("isFirstRun",1);
			
		}
		
		// The subscription is made once here and removed in OnDestroy.
		PhotoCache.OnGetPhoto += OnGetPhoto;
	}

	void OnEnable () {

		Stats.CalcExp();
		expLine.localScale = new Vector3(Stats.GetFloatLevel(),expLine.localScale.y,expLine.localScale.z);

		if (level!=null) level.text = Stats.level.ToString();

		namePlayer.text = Users.User1.Name;

		level_text.text = Stats.GetCurrentExpFromExp(Stats.totalExp) + " / " + Stats.GetLevelExpFromTotalExp(Stats.totalExp) + " XP";

		PhotoCache.ImageWWW (Users.User1.Login, playerPhoto, 1, null);
	}

	void OnDestroy() 
	{
		PhotoCache.OnGetPhoto -= OnGetPhoto;
	
	}

	void OnGetPhoto (PhotoCache.Photo photo) {

		// Photos arrive for every player, so only User1's is applied. After it arrives the handler
		// unsubscribes, and a null photo keeps the default sprite.
		if (photo.PlayerLogin == Users.User1.Login){
			PhotoCache.OnGetPhoto -= OnGetPhoto;

			if (photo.PlayerPhoto!=null)
				playerPhoto.sprite = photo.PlayerPhoto;
		}

	}

}
