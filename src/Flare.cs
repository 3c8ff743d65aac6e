using UnityEngine;

public class Flare : MonoBehaviour {

	/// <summary>
	/// Holds whichever Flare woke last; a later instance replaces the earlier one.
	/// </summary>
	public static Flare Instance;
	public ParticleSystem part;
	// Use this for initialization
	void Awake () {
		Instance = this;
	}
	public void Set(Vector2 pos){
		transform.position = pos;
		part.Play ();
	}	
	// Use this for initialization
	void Start () {
			
	}
	
	// Update is called once per frame
	void Update () {

	}
}
