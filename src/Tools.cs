using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers shared by the scripts: clock, sprites from PNG bytes, hashes, angles and plural
/// forms.
/// </summary>
public static class Tools
{
	/// <summary>
	/// Milliseconds of game time; network actions are stamped with it and replayed by it, each side
	/// on its own clock.
	/// </summary>
	public static long GetMilliSeconds()
	{
		return (long)(Time.time * 1000.0);
	}

	public static Sprite CreateSprite(byte[] png, string name)
	{
		return CreateSprite(png, 1f, name);
	}

	public static Sprite CreateSprite(byte[] png, float size)
	{
		return CreateSprite(png, size, string.Empty);
	}

	/// <summary>
	/// The sprite is size world units wide whatever the image's pixel width, pivot in the middle.
	/// </summary>
	public static Sprite CreateSprite(byte[] png, float size, string name)
	{
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(png);
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), texture.width / size);
		sprite.name = name;
		return sprite;
	}

	/// <summary>
	/// Lower-case hex of the MD5 of the UTF-8 text.
	/// </summary>
	public static string CalculateMD5Hash(string input)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Cuts the middle square out of the image and scales it to size x size (nearest pixel), as
	/// avatars are stored.
	/// </summary>
	public static Texture2D TextureToSquare(byte[] png, int size)
	{
		Texture2D source = new Texture2D(2, 2);
		source.LoadImage(png);
		int side = Mathf.Min(source.width, source.height);
		int x0 = (source.width - side) / 2;
		int y0 = (source.height - side) / 2;
		Texture2D result = new Texture2D(size, size);
		for (int y = 0; y < size; y++)
		{
			for (int x = 0; x < size; x++)
			{
				result.SetPixel(x, y, source.GetPixel(x0 + x * side / size, y0 + y * side / size));
			}
		}
		result.Apply();
		return result;
	}

	/// <summary>
	/// Direction in degrees in which the first point lies as seen from the second (Player aims its
	/// sight and shot from the cursor through the piece): type 1 counts from +x towards +y, type 0
	/// from +y towards +x (the inverse of Angle2Vector).
	/// </summary>
	public static float Angle2(Vector3 from, Vector3 to, int type)
	{
		float dx = from.x - to.x;
		float dy = from.y - to.y;
		if (type == 0)
		{
			return Mathf.Atan2(dx, dy) * Mathf.Rad2Deg;
		}
		return Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;
	}

	public static Vector2 Angle2Vector(float angle, int type)
	{
		if (type == 0)
		{
			return new Vector2(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad));
		}
		return new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
	}

	/// <summary>
	/// Russian plural form for the number: 1, 21 take one; 2-4, 22-24 take few; 0, 5-20, 25...
	/// take many.
	/// </summary>
	public static string Decline(this int number, string one, string few, string many)
	{
		int n = Math.Abs(number) % 100;
		if (n >= 11 && n <= 19)
		{
			return many;
		}
		n %= 10;
		if (n == 1)
		{
			return one;
		}
		if (n >= 2 && n <= 4)
		{
			return few;
		}
		return many;
	}
}
