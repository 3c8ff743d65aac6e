/*
 * Registers with Sound.Instance.playSounds on Start. Once its AudioSource stops playing, it
 * unregisters and destroys its GameObject. isDestroy stops OnDestroy from removing the entry a
 * second time.
 */
using UnityEngine;


public class PlayAtPoint : MonoBehaviour {

	public bool isPlay = false;

	public AudioSource aus;

	public string nameSound;

	bool isDestroy = false;

	// Use this for initialization
	void Start () {
		isPlay = true;
		aus = GetComponent<AudioSource> ();
		if(Sound.Instance != null)
		Sound.Instance.playSounds.Add (this);
	}

	void OnDestroy(){
		if (isPlay && !isDestroy && Sound.Instance != null) 
			Sound.Instance.playSounds.Remove (this);



	}


	void Update(){
		if (isPlay) {
			if(!aus.isPlaying && !isDestroy){
				isDestroy = true;
				if(Sound.Instance != null)
					Sound.Instance.playSounds.Remove(this);
				DestroyObject(gameObject);
			}
		}
	}
}
