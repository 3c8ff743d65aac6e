using UnityEngine;

public class OrderZ : MonoBehaviour {

	public bool isFlip;

	SpriteRenderer sp;
	Camera cam;

	// Use this for initialization

	void Start () {
		cam = Camera.main;
		sp = GetComponent<SpriteRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		// A higher position on screen gives a higher order. With isFlip, y=300 on a 1080 screen
		// gives 780.
		int order = (int)cam.WorldToScreenPoint (transform.position).y;
		if (isFlip)
			order = Screen.height - order;
		sp.sortingOrder = order;
	}
}
