/*
 * Mirrors Config.sound in a toggle: Start shows the stored value, and MouseDown stores the toggle
 * back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSettings : MonoBehaviour {
	public Toggle toogle;

	public void MouseDown () {
		Config.sound = toogle.isOn;
	}

	void Start () {
		toogle.isOn = Config.sound;
	}

}
