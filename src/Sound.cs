/*
 * Plays named clips by creating a fresh 2D AudioSource object for each play, tagged with a
 * PlayAtPoint component that carries the sound name. PlaySound looks the name up in the inspector
 * list. PlaySound2D parents the source under this object, while the static PlaySound2DPoint keeps
 * it alive across scene loads. StopSound stops the sources in playSounds that match the name.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sound : MonoBehaviour
{
    public static Sound Instance;

    [System.Serializable]
    public class sound
    {
        public string name;
        public AudioClip clip;
    }

    public List<sound> sounds;
	public List<PlayAtPoint> playSounds;

    /// <summary>
    /// Every list entry with the name plays, so duplicate entries overlap. An unknown name plays
    /// nothing.
    /// </summary>
    public void PlaySound(string name, float volume = 0.5f, bool loop = false, bool randomPitch = false)
    {
        foreach(sound s in sounds)
        {
            if(s.name == name)
            {
                PlaySound2D(name, s.clip, volume, loop, randomPitch);
            }
        }
    }

	public void StopSound(string name)
	{
		foreach(PlayAtPoint p in playSounds)
		{
			if (p.nameSound == name)
			{
				p.aus.Stop();
			}
		}
	}

    void Awake()
    {
        Instance = this;
        // A sound switched off in the settings stays off from the game's start.
        AudioListener.volume = Config.sound ? 1 : 0;
    }

    public void PlaySound2D(string name, AudioClip clip, float volume = 0.5f, bool loop = false, bool randomSpeed = false)
    {
        AudioSource aus = new GameObject(name).AddComponent<AudioSource>();

        aus.volume = volume;
        aus.clip = clip;
        aus.spatialBlend = 0;
        aus.loop = loop;

        aus.transform.parent = gameObject.transform;

        if (randomSpeed)
        {
            // The random pitch ranges from 0.75 to 1.25 times normal.
            aus.pitch = 1 + Random.Range(-0.25f, 0.25f);
        }

        aus.Play();

		aus.gameObject.AddComponent<PlayAtPoint>().nameSound = name;
    }

    public static void PlaySound2DPoint(string name, AudioClip clip, float volume = 0.5f, bool loop = false, bool randomSpeed = false)
    {
        AudioSource aus = new GameObject(name).AddComponent<AudioSource>();

		aus.gameObject.AddComponent<PlayAtPoint>().nameSound = name;

		// Not parented and kept through scene loads, so it plays on after a scene change.
		DontDestroyOnLoad(aus.gameObject);

        aus.volume = volume;
        aus.clip = clip;
        aus.spatialBlend = 0;
        aus.loop = loop;

        if (randomSpeed)
        {
            aus.pitch = 1 + Random.Range(-0.25f, 0.25f);
        }

        aus.Play();
    }
}
