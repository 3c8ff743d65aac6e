/*
 * Rematch button: sends a Revanch command over Net once and counts it locally through EndLevel.
 */
using UnityEngine;

using Sfs2X.Entities.Data;

public class Revanch : MonoBehaviour {

	public Button button;

	public bool isPushed;

	void MouseDown()
	{		
		if (!isPushed)
		{
			SFSObject package = new SFSObject();
			package.PutUtfString("CMD", "Revanch");
			Net.AddSystemData(package);		    		

			EndLevel.Instance.Revanch();
			isPushed = true;
		}
	}
    
	void Start () {
	
	}
	
	void Update () {
		// Only disables; EndLevel.Show and a completed rematch re-enable it.
		if (Stats.coins < Session.bidCoins || Stats.energy < Session.bidEnergy || isPushed)
		{
			button.isDisable = true;
		}
	}
}
