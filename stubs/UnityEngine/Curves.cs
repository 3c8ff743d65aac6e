// Stand-in for the Unity engine: AnimationCurve and Gradient, evaluated linearly between keys.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = (Keyframe[])keys.Clone();
			Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
		}

		/// <summary>The value at time; held flat before the first key and after the last; 0 with no keys.</summary>
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					float span = b.time - a.time;
					return span <= 0 ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha, time;

		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		public GradientColorKey[] colorKeys = new GradientColorKey[0];
		public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		/// <summary>Colour and alpha each blended between their two nearest keys; white with no keys.</summary>
		public Color Evaluate(float time)
		{
			Color c = new Color(1, 1, 1, 1);
			int n = colorKeys == null ? 0 : colorKeys.Length;
			if (n > 0)
			{
				float[] t = new float[n];
				for (int i = 0; i < n; i++) t[i] = colorKeys[i].time;
				int a, b; float f;
				Find(t, time, out a, out b, out f);
				c = Color.Lerp(colorKeys[a].color, colorKeys[b].color, f);
			}
			n = alphaKeys == null ? 0 : alphaKeys.Length;
			if (n > 0)
			{
				float[] t = new float[n];
				for (int i = 0; i < n; i++) t[i] = alphaKeys[i].time;
				int a, b; float f;
				Find(t, time, out a, out b, out f);
				c.a = alphaKeys[a].alpha + (alphaKeys[b].alpha - alphaKeys[a].alpha) * f;
			}
			return c;
		}

		// The keys around time (times in rising order) and the fraction between them.
		static void Find(float[] times, float time, out int a, out int b, out float f)
		{
			a = b = 0; f = 0;
			if (time <= times[0]) return;
			for (int i = 1; i < times.Length; i++)
			{
				if (time <= times[i])
				{
					a = i - 1; b = i;
					float span = times[i] - times[a];
					f = span <= 0 ? 1 : (time - times[a]) / span;
					return;
				}
			}
			a = b = times.Length - 1;
		}
	}
}
