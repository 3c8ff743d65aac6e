// Stand-in for the Unity engine: Texture, Texture2D (pixels in memory, PNG through BigGustave) and Sprite.
using System;
using BigGustave;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }

	public abstract class Texture : Object { }

	/// <summary>Pixels kept as bytes, row 0 at the bottom as in Unity; coordinates out of range wrap around.</summary>
	public class Texture2D : Texture
	{
		int w, h;
		Color32[] pixels;

		public Texture2D(int width, int height) { Resize(width, height); }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		public int width { get { return w; } }
		public int height { get { return h; } }

		void Resize(int width, int height)
		{
			w = Math.Max(1, width);
			h = Math.Max(1, height);
			pixels = new Color32[w * h];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(255, 255, 255, 255);
		}

		int Index(int x, int y) { return ((y % h + h) % h) * w + (x % w + w) % w; }

		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }

		/// <summary>Pixels are used as soon as they are set; nothing to upload here.</summary>
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			PngBuilder png = PngBuilder.Create(w, h, true);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[y * w + x];
					png.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, h - 1 - y);
				}
			return png.Save();
		}

		/// <summary>Replaces size and pixels with a PNG image; false (texture unchanged) when the data is no PNG.</summary>
		public bool LoadImage(byte[] data)
		{
			Png png;
			try { png = Png.Open(data); }
			catch (Exception) { return false; }
			Resize(png.Width, png.Height);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Pixel p = png.GetPixel(x, h - 1 - y);
					pixels[y * w + x] = new Color32(p.R, p.G, p.B, p.A);
				}
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		/// <summary>Only the texture is kept: nothing here draws the sprite.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture };
		}
	}
}
