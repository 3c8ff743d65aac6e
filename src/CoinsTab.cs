/*
 * Shows Stats.coins in a Text with spaces between thousands and redraws only when the value
 * differs from the static coins cache, which Start leaves unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsTab: MonoBehaviour
{
    static public int coins;
    public Text coinsText;
    // Use this for initialization
    void Start()
    {
        // Trim strips the leading spaces that the literal group spaces leave on short numbers, so
        // 5 shows as "5" and 1234567 as "1 234 567".
        coinsText.text = Stats.coins.ToString("# ### ##0").Trim();
    }

    void Update()
    {
        if (Stats.coins != coins)
        {
            coinsText.text = Stats.coins.ToString("# ### ##0").Trim();
            if (coins > Stats.coins)
            {
            }
            if (coins < Stats.coins)
            {
            }
            coins = Stats.coins;
        }
    }
}
