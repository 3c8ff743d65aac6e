/*
 * Makes a horizontal drag scroller. Start lays the child ScrolElements out in a row and sets the
 * scroll limits from the camera's visible half-width. Each frame, a drag inside the minTouchY to
 * maxTouchY band sets deltaX. That drag is added to seekX, clamped and decayed, and every element
 * is then placed again at its row position shifted left by seekX.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scroll : MonoBehaviour {
	List<ScrolElement> elements;
	public float padding;
	public float minX;
	public float maxX;
	public float seekX;
	public float maxSeekX;
	public float minSeekX;
	public float SelectX;
	float deltaX;
	public float minTouchY;
	public float maxTouchY;


	void Start () {
		elements = new List<ScrolElement>();
		int index = 0;
		float width = 0;
		foreach (var item in GetComponentsInChildren<ScrolElement>()){
			elements.Add(item);
			// The first element's centre sits half its width plus padding from the start, and each
			// later one a full width plus padding further on. With widths 4 and padding 1, the
			// positions are 3 and 8.
			if (index>0)
				maxX += item.Width+padding;
			else maxX += (item.Width/2)+padding;
			item.transform.localPosition = new Vector3(maxX, 0);

			width = item.Width;

			index++;
		}



		// If the whole row fits on screen, maxX is set to 0, so the limit calculation below is
		// skipped.
		if (OrthographicWidth() > maxX){
			maxX = 0;
		}

		minX = padding;
		if (maxX > OrthographicWidth()){
			maxSeekX = maxX - OrthographicWidth() - OrthographicWidth() + width/2 + padding/2;
		}

		minSeekX = 0;

	}

	/// <summary>
	/// orthographicSize is half the view height, so multiplying it by the aspect ratio gives half
	/// the view width.
	/// </summary>
	float OrthographicWidth() {
		float orthographicSize = Camera.main.orthographicSize;
		float aspectRatio = (float)Screen.width / Screen.height;
		return orthographicSize * aspectRatio;
	}


	void Update () {
		if (Input.GetMouseButtonDown(0)){
			float worldY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
			// Only presses inside the band set the anchor x that drag deltas are measured from.
			if (worldY > minTouchY && worldY < maxTouchY)
				SelectX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
		}

		if (Input.GetMouseButton(0)){
			float worldY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
			if (worldY > minTouchY && worldY < maxTouchY){
				// deltaX is this frame's drag delta. After release it shrinks by 1/1.05 each frame,
				// giving inertia.
				deltaX = SelectX - Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
				SelectX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
			}
		}

		if (Mathf.Abs(deltaX) >= 0){
			seekX += deltaX;
			deltaX = deltaX/1.05f;

			// Clamping stops both dragging and inertia at the ends of the range.
			if (seekX > maxSeekX){
				seekX = maxSeekX;
			}
			if (seekX < minSeekX){
				seekX = minSeekX;
			}

	

			if (seekX <= maxSeekX && seekX >= minSeekX){
				int index = 0;
				// This repeats the Start layout, starting at -seekX instead of 0.
				float seek = -seekX;
				foreach (var item in elements){
					if (index>0)
						seek += item.Width+padding;
					else seek += (item.Width/2)+padding;
					item.transform.localPosition = new Vector3(seek, 0);
					index++;
				}
			}
		}
		
	}
}
