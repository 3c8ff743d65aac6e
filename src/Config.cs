using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Global switches of the game: the state of the current turn, the input layers and the modes
/// chosen at login.
/// </summary>
public static class Config
{
	/// <summary>
	/// A piece has been shot this turn.
	/// </summary>
	public static bool isKicked;

	/// <summary>
	/// The bodies are still moving after the shot.
	/// </summary>
	public static bool isMotion;

	/// <summary>
	/// The fouls have already been cleared once this turn.
	/// </summary>
	public static bool isResetFouls;

	public static bool isMouseTry = true;
	public static bool isOffline;
	public static bool isGoogleLogged;

	/// <summary>
	/// Kept on the device only; a missing key means the sound is on. Off mutes the listener.
	/// </summary>
	public static bool sound
	{
		get
		{
			return Prefs.GetInt("soundOff") == 0;
		}
		set
		{
			Prefs.SetInt("soundOff", value ? 0 : 1, true);
			AudioListener.volume = value ? 1 : 0;
		}
	}

	public static void ResetTurnParams()
	{
		isKicked = false;
		isMotion = false;
		isResetFouls = false;
	}

	/// <summary>
	/// How many enabled objects hold each layer; several buttons share one layer, so a layer stays
	/// registered until the last of them unregisters.
	/// </summary>
	static Dictionary<int, int> layers = new Dictionary<int, int>();

	public static void RegisterLayer(int layer)
	{
		int count;
		layers.TryGetValue(layer, out count);
		layers[layer] = count + 1;
	}

	public static void UnRegisterLayer(int layer)
	{
		int count;
		if (layers.TryGetValue(layer, out count))
		{
			if (count <= 1)
			{
				layers.Remove(layer);
			}
			else
			{
				layers[layer] = count - 1;
			}
		}
	}

	/// <summary>
	/// Only the topmost registered layer takes input, so a menu on a higher layer blocks the pieces
	/// and the buttons under it. With nothing registered, layer 0 is active.
	/// </summary>
	public static bool GetActiveLayer(int layer)
	{
		return layers.Count == 0 ? layer == 0 : layer == layers.Keys.Max();
	}
}
