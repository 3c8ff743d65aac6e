/*
 * Scratch surface drawn by painting pixels into a private copy of a sprite's texture. Awake copies
 * the texture and swaps in a new sprite; SetPixel and SetLine map world positions to texel
 * coordinates measured from the corner point zero, paint white, and call Apply after each stroke.
 */
using UnityEngine;

public class Scratch : MonoBehaviour
{
	public static Scratch Instance;

	public SpriteRenderer spr;

	public Sprite pole;
	public Texture2D tex;
	public Vector2 zero;

	private Vector2 oldPos;

	private void Awake()
	{
		Instance = this;

		// Copying the texture through PNG lets drawing change this copy and not the texture the
		// original sprite uses.
		tex = new Texture2D(spr.sprite.texture.width, spr.sprite.texture.height, TextureFormat.ARGB32, false);
		tex.LoadImage(spr.sprite.texture.EncodeToPNG());
		pole = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		pole.name = "GeneratedSpritePole";
		spr.sprite = pole;
	}

	public void SetLine(Vector2 pos1, Vector2 pos2)
	{
		float startDx = Mathf.Abs(zero.x - pos1.x);
		float startDy = Mathf.Abs(zero.y - pos1.y);
		// Maps distance from zero across a width of 2·|zero.x|: with zero (-2, 2) and a 256×256
		// texture, world (0, 0) gives texel (128, 128); y counts down from the top.
		int x1 = (int)(startDx * tex.width / Mathf.Abs(zero.x * 2f));
		int y1 = (int)(tex.height - startDy * tex.height / Mathf.Abs(zero.y * 2f));
		float endDx = Mathf.Abs(zero.x - pos2.x);
		float endDy = Mathf.Abs(zero.y - pos2.y);
		int x2 = (int)(endDx * tex.width / Mathf.Abs(zero.x * 2f));
		int y2 = (int)(tex.height - endDy * tex.height / Mathf.Abs(zero.y * 2f));
		int dx = Mathf.Abs(x1 - x2);
		int dy = Mathf.Abs(y1 - y2);
		// DDA walk over steps+1 points: from (10,10) to (14,12) steps is 4 and stepY 0.5, painting
		// (10,10), (11,10), (12,11), (13,11), (14,12).
		int steps = Mathf.Max(dx, dy);
		if (steps == 0)
		{
			tex.SetPixel(x1, y1, new Color(255f, 255f, 255f));
			tex.Apply();
			return;
		}
		double stepX = (double)(x2 - x1) / steps;
		double stepY = (double)(y2 - y1) / steps;
		double x = x1;
		double y = y1;
		steps++;
		while (steps > 0)
		{
			steps--;
			tex.SetPixel((int)x, (int)y, new Color(255f, 255f, 255f, 50f / 255f));
			x += stepX;
			y += stepY;
		}
		tex.Apply();
	}

	public void SetPixel(Vector2 pos)
	{
		float dx = Mathf.Abs(zero.x - pos.x);
		float dy = Mathf.Abs(zero.y - pos.y);
		float x = dx * tex.width / Mathf.Abs(zero.x * 2f);
		float y = tex.height - dy * tex.height / Mathf.Abs(zero.y * 2f);
		tex.SetPixel((int)x, (int)y, new Color(255f, 255f, 255f));
		tex.SetPixel((int)x + 1, (int)y, new Color(255f, 255f, 255f));
		tex.SetPixel((int)x, (int)y + 1, new Color(255f, 255f, 255f));
		tex.SetPixel((int)x + 1, (int)y + 1, new Color(255f, 255f, 255f));
		tex.Apply();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
