/*
 * Holds item sizes for scrolling; Scroll reads only Width for spacing.
 */
using UnityEngine;

public class ScrolElement : MonoBehaviour {

	public float Width;
	public float Height;


	void Start () {
	
	}
	
	void Update () {
	
	}
}
