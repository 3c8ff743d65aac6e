/*
 * Places this shadow text relative to its parent in the same way as Pseudo3D, but keeps it
 * unrotated. Each frame it also copies the text, font size, font and anchor from originText, so
 * the shadow follows the text it shadows.
 */
using UnityEngine;


[ExecuteInEditMode]
public class TextShadow3D : MonoBehaviour {
	public bool isY;
	
	public float radius;
	public TextMesh originText;
	TextMesh myText;

	public float offsetY = 0.016f;
	public float d = 4;
	public float m = 8;
	// Use this for initialization
	void Start () {
		myText = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = transform.parent.transform.position + new Vector3(0,offsetY);
		if(isY){
			radius = transform.position.x*m;
			Vector2 offset = Angle2Vector(180+radius,0)/d;
			transform.position = transform.parent.transform.position + new Vector3(offset.x,offset.y);	
			// Identity rotation keeps the shadow upright whatever the parent's rotation is.
			transform.rotation = Quaternion.identity ;
		}

		// Each property is assigned only when it differs from originText.
		if (myText.text != originText.text) {
			myText.text = originText.text;
		}
		if (myText.fontSize != originText.fontSize) {
			myText.fontSize = originText.fontSize;
		}
		if (myText.font != originText.font) {
			myText.font = originText.font;
		}
		if (myText.anchor != originText.anchor) {
			myText.anchor = originText.anchor;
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
