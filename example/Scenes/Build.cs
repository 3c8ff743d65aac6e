using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the scene builders share: objects, placeholders and the parts every scene holds. Roots stay
/// inactive until Done(), so that every field is filled before Awake runs, as a scene file does.
/// </summary>
public static class Build
{
	static List<GameObject> roots = new List<GameObject>();
	static GameObject prefabs;

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform);
		}
		else
		{
			go.SetActive(false);
			roots.Add(go);
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null, float x = 0, float y = 0) where T : Component
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	/// <summary>
	/// A template for Instantiate: it sits under a holder that is never activated, so it runs nothing itself.
	/// </summary>
	public static GameObject Prefab(string name)
	{
		if (prefabs == null)
		{
			prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
		}
		return Obj(name, prefabs);
	}

	/// <summary>
	/// Activates the roots made since the last call: Awake and OnEnable run now.
	/// </summary>
	public static void Done()
	{
		List<GameObject> list = new List<GameObject>(roots);
		roots.Clear();
		foreach (GameObject go in list)
		{
			if (go != null)
			{
				go.SetActive(true);
			}
		}
	}

	/// <summary>
	/// A blank placeholder sprite.
	/// </summary>
	public static Sprite Blank(string name = "blank")
	{
		Sprite s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}

	/// <summary>
	/// A silent placeholder clip.
	/// </summary>
	public static AudioClip Clip(string name, float length = 0.5f)
	{
		return AudioClip.Create(name, length);
	}

	public static UnityEngine.UI.Text Text(string name, GameObject parent, string text = "", float x = 0, float y = 0)
	{
		UnityEngine.UI.Text t = Add<UnityEngine.UI.Text>(name, parent, x, y);
		t.text = text;
		return t;
	}

	public static TextMesh Mesh(string name, GameObject parent, string text = "", float x = 0, float y = 0)
	{
		TextMesh t = Add<TextMesh>(name, parent, x, y);
		t.text = text;
		return t;
	}

	public static UnityEngine.UI.Image Image(string name, GameObject parent, float x = 0, float y = 0)
	{
		UnityEngine.UI.Image i = Add<UnityEngine.UI.Image>(name, parent, x, y);
		i.sprite = Blank(name);
		return i;
	}

	/// <summary>
	/// A UI button whose click runs the given action.
	/// </summary>
	public static UnityEngine.UI.Button UIButton(string name, GameObject parent, UnityEngine.Events.UnityAction onClick, float x = 0, float y = 0)
	{
		UnityEngine.UI.Button b = Add<UnityEngine.UI.Button>(name, parent, x, y);
		if (onClick != null)
		{
			b.onClick.AddListener(onClick);
		}
		return b;
	}

	/// <summary>
	/// A sprite button of the game (src/Button.cs): sprite, box collider and an animator whose "push" clip
	/// ends in EndAnimAndSend, which sends MouseDown to the script.
	/// </summary>
	public static Button SpriteButton(string name, GameObject parent, Component script, float x, float y, float w = 1, float h = 1, int layer = 0)
	{
		GameObject go = Obj(name, parent, x, y);
		SpriteRenderer spr = go.AddComponent<SpriteRenderer>();
		spr.sprite = Blank(name);
		go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		go.AddComponent<Animator>().AddEvent("push", 0.1f, "EndAnimAndSend");
		Button b = go.AddComponent<Button>();
		b.spr = spr;
		b.Script = script;
		b.layer = layer;
		b.sound = Clip("click", 0.1f);
		return b;
	}

	/// <summary>
	/// What every scene holds: the main camera, the letterbox (kept across scenes), analytics and the sound list.
	/// </summary>
	public static void Common()
	{
		Camera cam = Add<Camera>("Main Camera", null, 0, 0);
		cam.gameObject.tag = "MainCamera";
		cam.orthographic = true;
		cam.orthographicSize = 5;
		cam.transform.position = new Vector3(0, 0, -10);
		if (CameraRect.instance == null)
		{
			GameObject rect = Obj("CameraRect");
			rect.AddComponent<CameraRect>();
			Object.DontDestroyOnLoad(rect);
		}
		Add<GAnalytics>("GAnalytics");
		Sound sound = Add<Sound>("Sound");
		sound.sounds = new List<Sound.sound>();
		sound.playSounds = new List<PlayAtPoint>();
		foreach (string n in new string[] { "Ball", "Board", "EndTime", "Lose", "Player", "Stadion", "TimeEnd", "Win", "Click", "Goal", "Whistle" })
		{
			Sound.sound s = new Sound.sound();
			s.name = n;
			s.clip = Clip(n);
			sound.sounds.Add(s);
		}
	}
}
