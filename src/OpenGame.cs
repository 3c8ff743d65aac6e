/*
 * Drives a menu entry that starts a match. Start fills the prize, goals, entry fee and energy
 * labels. Update then enables the button each frame only while Stats has enough coins, energy and
 * level. In online mode it asks Fox for the player count on this layer at once and again every 5
 * seconds. A press waits 0.3 s, sends analytics, writes the match settings into Session and loads
 * the Game scene with a progress readout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;
using SA.Android.GA;
using SA.Common.Pattern;
using SA.iOS.Core;
using UnityEngine.SceneManagement;

public class OpenGame : MonoBehaviour {
	public Session.eType  typeGame;
	public int bid;
	public int score;
	public int goals;
	public int energy;
	public int layer;
	public Text prizeText; 
	public Text goalsText;
	public Text entryText;
	public Text energyText;
	public Text onlineText;
	public UnityEngine.UI.Button button;
	public GameObject offlineObj;
	public bool isOnlineMode;
	public bool isManualConfig;
	public GameObject LoadInfo;
	public Text LoadInfoProgress;
	public bool DisabButton;
	public int minLevel;


	void Start () {

		// The prize defaults to twice the entry fee, and a positive score replaces it on the next
		// line. Trim strips the literal spaces the format leaves where leading digits are absent,
		// so 1000 shows as "1 000".
		if (prizeText!=null) prizeText.text = (bid * 2).ToString("# ### ##0").Trim();

		if (prizeText!=null && score>0) prizeText.text = score.ToString("# ### ##0").Trim();

		if (goalsText!=null) goalsText.text = goals.ToString();

		if (entryText!=null) entryText.text = bid.ToString("# ### ##0").Trim();

		if (energyText!=null) energyText.text = energy.ToString();

		if (isManualConfig==false){
			if (Stats.coins < bid || Stats.energy < energy)
				button.interactable = false;
			else button.interactable = true;
		}

		if (isOnlineMode){
			Request();
			// The first repeat comes after 5 s and then every 5 s; the label shows "-" until an
			// answer arrives.
			InvokeRepeating("Request",5,5);
			onlineText.text = "-";
		}

		if (minLevel > Stats.level){
			button.interactable = false;
		}


	}

	void Request(){
		// Removing before adding keeps exactly one subscription, however often Request repeats.
		Fox.Instance.OnGetUsersCountOnlineLayer -= OnGetUsersCountOnlineLayer;
		Fox.Instance.OnGetUsersCountOnlineLayer += OnGetUsersCountOnlineLayer;
		Fox.Instance.GetUsersCountOnlineLayer(layer);
	}

	void OnGetUsersCountOnlineLayer(int layer, int count){
		// The event is shared by every entry, so each entry accepts only answers for its own
		// layer.
		if (isOnlineMode && this.layer == layer){
			onlineText.text = count.ToString("# ### ##0").Trim();
			// It unsubscribes after the first matching answer, and the next Request subscribes
			// again.
			Fox.Instance.OnGetUsersCountOnlineLayer -= OnGetUsersCountOnlineLayer;
		}
	}

	void OnDestroy() 
	{
		if (isOnlineMode){
			Fox.Instance.OnGetUsersCountOnlineLayer -= OnGetUsersCountOnlineLayer;
		}
	}

	public void MouseDown () {
		// The 0.3 s delay comes before Open runs.
		Invoke("Open",0.3f);
	}

	void Open () {
		Users.User2 = new Users.User("Player 2");
		
		AndroidGoogleAnalytics.Instance.SendView("OpenGame - " + typeGame.ToString() + " (" + layer + ")");
		AndroidGoogleAnalytics.Instance.SendEvent("OpenGame", typeGame.ToString(), layer.ToString());
		Session.ConfigSession(typeGame,bid,goals,layer,energy,score);
		Analytics.CustomEvent("Open Game",new Dictionary<string, object>
			     {
					{ "Type", typeGame.ToString() },
					{ "Prize", bid }
				});
		StartCoroutine(Load());

	}

	IEnumerator Load(){

		AsyncOperation async = SceneManager.LoadSceneAsync("Game",LoadSceneMode.Single);
		async.allowSceneActivation = true;
		LoadInfo.SetActive(true);
		while (!async.isDone) {
			// Progress runs from 0 to 1, so 0.45 shows as "45.0%".
			LoadInfoProgress.text = (async.progress*100).ToString("0.0") + "%";
			yield return null;
		}
		yield return null;
	}

	void Update(){
		if (isManualConfig==false){
			// Coins and energy set the state first; the level and DisabButton checks below can
			// then only force it off.
			if (Stats.coins < bid || Stats.energy < energy){
				button.interactable = false;
			}
			else if (Stats.coins >= bid && Stats.energy >= energy){
				button.interactable = true;
			}

			if (minLevel > Stats.level){
				button.interactable = false;
			}

			if (DisabButton){
				button.interactable = false;
			}

			if (offlineObj!=null){
				// The offline marker is shown exactly when the button is disabled.
				offlineObj.SetActive(!button.interactable);
			}

		}else {
			if (offlineObj!=null){
				offlineObj.SetActive(false);
			}
		}
	}
}
