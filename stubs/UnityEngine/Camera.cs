// Stand-in for the Unity engine: an orthographic Camera mapping screen pixels to world points.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		// The enabled camera tagged "MainCamera" on an active object.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.all)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		float ViewWidth { get { return Screen.width * rect.width; } }
		float ViewHeight { get { return Screen.height * rect.height; } }
		float WorldPerPixel { get { return 2f * orthographicSize / ViewHeight; } }

		/// <summary>
		/// Maps orthographically even when orthographic is false and ignores the camera's rotation;
		/// Unity uses a perspective projection in that case.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float k = WorldPerPixel;
			float x = c.x + (p.x - Screen.width * rect.x - ViewWidth / 2f) * k;
			float y = c.y + (p.y - Screen.height * rect.y - ViewHeight / 2f) * k;
			return new Vector3(x, y, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			float k = WorldPerPixel;
			float x = (w.x - c.x) / k + ViewWidth / 2f + Screen.width * rect.x;
			float y = (w.y - c.y) / k + ViewHeight / 2f + Screen.height * rect.y;
			return new Vector3(x, y, w.z - c.z);
		}
	}
}
