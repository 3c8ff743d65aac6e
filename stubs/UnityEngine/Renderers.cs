// Stand-in for the Unity engine: renderers and TextMesh, plain holders of what they would draw.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	public class Font : Object { }

	public enum TextAnchor { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = new Color(1, 1, 1, 1);
		public int fontSize;
		public Font font;
		public TextAnchor anchor;
	}
}
