using UnityEngine;

public class OrderZParticle : MonoBehaviour {

	public bool isFlip;
	
	ParticleSystemRenderer sp;
	Camera cam;
	
	// Use this for initialization
	
	void Start () {
		cam = Camera.main;
		sp = GetComponent<ParticleSystemRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Same rule as OrderZ. Screen y in pixels becomes sortingOrder, mirrored by Screen.height
		// when isFlip.
		int order = (int)cam.WorldToScreenPoint (transform.position).y;
		if (isFlip)
			order = Screen.height - order;
		sp.sortingOrder = order;
	}
}
