/*
 * Looks up team skin sprites by team name across three pairs of parallel name and sprite arrays.
 * It also picks a random not-yet-bought skin for offers. The single instance is published in Awake
 * through SkinCache.instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinCache : MonoBehaviour
{
    public static SkinCache instance;

    public string[] NamesDef;
    public Sprite[] SkinsDef;

    public string[] NamesFlags;
    public Sprite[] SkinsFlags;

    public string[] NamesPremium;
    public Sprite[] SkinsPremium;

    /// <summary>
    /// Searches the default names first, then the flag names, then the premium names. The first
    /// exact match wins, and a name found in none of them returns null. Each names array must line
    /// up index for index with its sprite array.
    /// </summary>
    public Sprite GetSkin(string name)
    {
        Sprite result = null;

        int i = 0;
        foreach (string n in NamesDef)
        {
            if (name == n)
            {
                result = SkinsDef[i];
                break;
            }
            i++;
        }

        if (result == null)
        {
            i = 0;
            foreach (string n in NamesFlags)
            {
                if (name == n)
                {
                    result = SkinsFlags[i];
                    break;
                }
                i++;
            }
        }

        if (result == null)
        {
            i = 0;
            foreach (string n in NamesPremium)
            {
                if (name == n)
                {
                    result = SkinsPremium[i];
                    break;
                }
                i++;
            }
        }

        return result;
    }

    /// <summary>
    /// Pairs a sprite with its team name, so a caller knows which team a random skin belongs to.
    /// </summary>
    public class result
    {
        public Sprite spr;
        public string name;
    }

    public result GetLockedRandomSkin()
    {
        result result = new result();

        // The integer Random.Range excludes its upper bound, so roll is 0–9. Values 0–6 (70%) draw
        // from flags and 7–9 (30%) from premium.
        int roll = Random.Range(0, 10);

        if(roll < 7)
        {
            List<result> lockedSkins = new List<result>();
            int count = SkinsFlags.Length;
            for (int i = 0; i < count; i++)
            {
                // A team counts as locked while its buyTeam_ pref is 0.
                if (Prefs.GetInt("buyTeam_" + NamesFlags[i]) == 0)
                {
                    lockedSkins.Add(new result { spr = SkinsFlags[i], name = NamesFlags[i] });
                }
            }

            // When every skin in the group is already bought, any skin of that group is returned
            // instead.
            if (lockedSkins.Count == 0)
            {
                int index = Random.Range(0, SkinsFlags.Length);

                result.spr = SkinsFlags[index];
                result.name = NamesFlags[index];
            }
            else
            {
                int index = Random.Range(0, lockedSkins.Count);
                result = lockedSkins[index];
            }
        }
        else
        {
            List<result> lockedSkins = new List<result>();
            int count = SkinsPremium.Length;
            for (int i = 0; i < count; i++)
            {
                if (Prefs.GetInt("buyTeam_" + NamesPremium[i]) == 0)
                {
                    lockedSkins.Add(new result { spr = SkinsPremium[i], name = NamesPremium[i] });
                }
            }

            if (lockedSkins.Count == 0)
            {
                int index = Random.Range(0, SkinsPremium.Length);

                result.spr = SkinsPremium[index];
                result.name = NamesPremium[index];
            }
            else
            {
                int index = Random.Range(0, lockedSkins.Count);
                result = lockedSkins[index];
            }
        }

        return result;
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
