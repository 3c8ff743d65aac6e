/*
 * Keeps the object offsetY above its parent every frame, in edit mode too. With isY set, it
 * instead places the object on a circle of radius 1/d around the parent, at angle 180 + x·m
 * degrees, and copies the parent's rotation.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Pseudo3D : MonoBehaviour {
	public bool isY;

	public float radius;
	public float offsetY = 0.016f;
	public float d = 4;
	public float m = 8;
	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		transform.position = transform.parent.transform.position + new Vector3(0,offsetY);
		if(isY){
			// With x 0, m 8 and d 4, the angle is 180 and the offset is (0, -0.25).
			radius = transform.position.x*m;
			Vector2 offset = Angle2Vector(180+radius,0)/d;
			transform.position = transform.parent.transform.position + new Vector3(offset.x,offset.y);	
			transform.rotation = transform.parent.transform.rotation;
		}
	}

	
	private Vector2 Angle2Vector(float angle, int type){
		float x = 0, y = 0;
		if (type == 0) {
			x = Mathf.Sin(angle*Mathf.Deg2Rad);
			y = Mathf.Cos(angle*Mathf.Deg2Rad);
		} else {
			x = Mathf.Cos(angle*Mathf.Deg2Rad);
			y = Mathf.Sin(angle*Mathf.Deg2Rad);
		}
		
		return new Vector2(x, y);
	}
}
