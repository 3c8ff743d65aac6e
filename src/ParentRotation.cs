using UnityEngine;

public class ParentRotation : MonoBehaviour {

	public bool freezRotation;

	Quaternion oldRotation;
	// Use this for initialization
	void Start () {
		// The world rotation is captured at Start, so a rotating parent cannot turn this object
		// while freezRotation is on.
		oldRotation = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		if (freezRotation) {
			transform.rotation = oldRotation;
		}
	}
}
