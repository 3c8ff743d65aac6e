// Stand-in for the Unity engine: AudioClip, AudioSource and AudioListener; nothing is heard, only the timing and the volume are kept.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds.</summary>
		public float length { get; private set; }

		/// <summary>Stand-in member: a silent clip of the given length, for scene builders and tests.</summary>
		public static AudioClip Create(string name, float length)
		{
			return new AudioClip { name = name, length = length };
		}
	}

	public class AudioListener : Behaviour
	{
		/// <summary>The master volume of every source, 0 to 1.</summary>
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float spatialBlend;
		public bool loop;

		float endTime = -1f;

		/// <summary>From Play until the clip's length (scaled by pitch) has passed on Time.time; while looping, until Stop.</summary>
		public bool isPlaying
		{
			get { return endTime >= 0 && (loop || Time.time < endTime); }
		}

		public void Play()
		{
			if (clip == null) return;
			endTime = Time.time + clip.length / (pitch > 0 ? pitch : 1f);
		}

		public void Stop() { endTime = -1f; }
	}
}
