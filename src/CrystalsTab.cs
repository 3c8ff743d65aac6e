/*
 * Shows Stats.crystals in a Text with spaces between thousands and redraws it only when the value
 * moves away from the static crystals cache.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrystalsTab: MonoBehaviour
{
    static public int crystals;
    public Text crystalsText;
    // Use this for initialization
    void Start()
    {
        crystalsText.text = Stats.crystals.ToString("# ### ##0").Trim();
        // Caching here means the first Update finds no change and skips a second redraw.
        crystals = Stats.crystals;
    }

    void Update()
    {
        if (Stats.crystals != crystals)
        {
            crystalsText.text = Stats.crystals.ToString("# ### ##0").Trim();
            if (crystals > Stats.crystals)
            {
            }
            if (crystals < Stats.crystals)
            {
            }
            crystals = Stats.crystals;
        }
    }
}
