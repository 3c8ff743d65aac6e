using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Interstitial ads between scenes; made on first use and kept across scenes.
/// </summary>
public class ADS : MonoBehaviour
{
	private static ADS Instance_;
	public static ADS Instance
	{
		get
		{
			if (Instance_ == null)
			{
				Instance_ = new GameObject("ADS").AddComponent<ADS>().GetComponent<ADS>();
				DontDestroyOnLoad(Instance_.gameObject);
			}
			return Instance_;
		}
	}

	/// <summary>
	/// Shows an ad only when one is ready and the player has not bought "noads".
	/// </summary>
	public void Show()
	{
		if (Prefs.GetInt("noads") == 0 && Advertisement.IsReady())
		{
			Advertisement.Show();
		}
	}
}
