using UnityEngine;
using UnityEngine.UI;

public class TeamTab : MonoBehaviour {
	public Image teamImage;
	/// <summary>
	/// The team last drawn, so the sprite is reloaded only when selectedTeam differs from it.
	/// </summary>
	public string oldTeam;

	void Update () {
		string team = Prefs.GetString("selectedTeam");
		if (oldTeam != team){
			teamImage.sprite = SkinCache.instance.GetSkin(team);
			oldTeam = team;
		}
	}
}
