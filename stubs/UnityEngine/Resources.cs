// Stand-in for the Unity engine: Resources.Load<TextAsset> reading AppContext.BaseDirectory/Resources/name.*.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			// Any type but TextAsset gives null here, while Unity also loads sprites, textures,
			// prefabs and other assets.
			if (typeof(T) != typeof(TextAsset)) return null;
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
			if (files.Length == 0) return null;
			Array.Sort(files, StringComparer.Ordinal);
			return (T)(Object)new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(files[0]) };
		}
	}
}
