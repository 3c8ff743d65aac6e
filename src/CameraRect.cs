using UnityEngine;

public class CameraRect : MonoBehaviour {

	public static CameraRect instance;
	public Camera cam;

	/// <summary>
	/// Keeps only the first instance; a later duplicate destroys its GameObject and leaves the field
	/// as it is.
	/// </summary>
	void Awake()
	{
		if(instance != null)
		{
			DestroyObject(gameObject);
			return;
		}

		instance = this;
	}

	void Update () 
	{
		// Reapplies letterboxing whenever the main camera changes, for example after a scene load.
		if(cam != Camera.main)
		{
			cam = Camera.main;

			SetRect();

		}
	}

	void SetRect()
	{
		float aspect = (float)Screen.width/Screen.height;
		cam.rect = new Rect(0, 0, 1, 1);

		// Near 16:10 the height is cut to 90%; near 4:3 to 75%; near 3:2 to 84.5%; all other
		// ratios get full screen.
		if (aspect > 1.58 && aspect < 1.62)
		{
			cam.rect = new Rect(0, 0.05f, 1, 0.9f);
		}

		if (aspect > 1.31 && aspect < 1.35)
		{
			cam.rect = new Rect(0, 0.125f, 1, 0.75f);
		}

		if (aspect > 1.48 && aspect < 1.52)
		{
			cam.rect = new Rect(0, 0.0825f, 1, 0.845f);
		}
	}
}
