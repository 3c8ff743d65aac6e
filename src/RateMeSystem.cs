/*
 * Instantiates the prefab once after at least one win, and marks RateMeDialog so later starts skip
 * it.
 */
using UnityEngine;

public class RateMeSystem : MonoBehaviour {

	public GameObject prefab;
	// Use this for initialization
	void Start () {
		if (Stats.countWins >= 1) {
			if (Prefs.GetInt("RateMeDialog")==0) {
				Prefs.SetInt("RateMeDialog",1);
				Instantiate(prefab);
			}
		}
	}
}
