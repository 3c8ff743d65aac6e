using UnityEngine;

/// <summary>
/// Draws into a writable copy of the sprite texture so the shared asset stays unchanged.
/// </summary>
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

		// Encoding to PNG and loading it back makes an editable copy; the source texture must be
		// readable for EncodeToPNG.
		tex = new Texture2D(spr.sprite.texture.width, spr.sprite.texture.height, TextureFormat.ARGB32, false);
		tex.LoadImage(spr.sprite.texture.EncodeToPNG());
		pole = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		pole.name = "GeneratedSpritePole";
		spr.sprite = pole;
	}

	/// <summary>
	/// Maps two positions to texture pixels and paints the straight line between them.
	/// </summary>
	public void SetLine(Vector2 pos1, Vector2 pos2)
	{
		float f = Mathf.Abs(zero.x - pos1.x);
		float f2 = Mathf.Abs(zero.y - pos1.y);
		// zero is taken as one corner of the area, which spans twice its magnitude; y is flipped
		// because texture rows count from the bottom.
		int num = (int)(f * (float)tex.width / Mathf.Abs(zero.x * 2f));
		int num2 = (int)((float)tex.height - f2 * (float)tex.height / Mathf.Abs(zero.y * 2f));
		float f3 = Mathf.Abs(zero.x - pos2.x);
		float f4 = Mathf.Abs(zero.y - pos2.y);
		int num3 = (int)(f3 * (float)tex.width / Mathf.Abs(zero.x * 2f));
		int num4 = (int)((float)tex.height - f4 * (float)tex.height / Mathf.Abs(zero.y * 2f));
		int num5 = Mathf.Abs(num - num3);
		int num6 = Mathf.Abs(num2 - num4);
		// Steps along the longer axis, one pixel per step; e.g. from (0,0) to (4,2) it paints 5
		// pixels.
		int num7 = Mathf.Max(num5, num6);
		if (num7 == 0)
		{
			tex.SetPixel(num, num2, new Color(255f, 255f, 255f));
			tex.Apply();
			return;
		}
		double num8 = (double)(num3 - num) / num7;
		double num9 = (double)(num4 - num2) / num7;
		double num10 = num;
		double num11 = num2;
		num7++;
		while (num7 > 0)
		{
			num7--;
			tex.SetPixel((int)num10, (int)num11, new Color(255f, 255f, 255f, 50f / 255f));
			num10 += num8;
			num11 += num9;
		}
		tex.Apply();
	}

	/// <summary>
	/// Paints a 2 by 2 block at the mapped position.
	/// </summary>
	public void SetPixel(Vector2 pos)
	{
		float f = Mathf.Abs(zero.x - pos.x);
		float f2 = Mathf.Abs(zero.y - pos.y);
		float num = f * (float)tex.width / Mathf.Abs(zero.x * 2f);
		float num2 = (float)tex.height - f2 * (float)tex.height / Mathf.Abs(zero.y * 2f);
		tex.SetPixel((int)num, (int)num2, new Color(255f, 255f, 255f));
		tex.SetPixel((int)num + 1, (int)num2, new Color(255f, 255f, 255f));
		tex.SetPixel((int)num, (int)num2 + 1, new Color(255f, 255f, 255f));
		tex.SetPixel((int)num + 1, (int)num2 + 1, new Color(255f, 255f, 255f));
		tex.Apply();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
