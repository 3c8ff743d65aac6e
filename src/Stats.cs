/*
 * Keeps the player's currencies, counters and experience in Prefs and derives levels from total
 * experience. The level thresholds grow by 10 more per level: level 1 at 50, 2 at 110, 3 at 180, 4
 * at 260. AddExp compares the new level with the remembered oldLevel to fire OnLevelUp, and
 * CalcExp and ReloadStats reset that baseline.
 */
using UnityEngine;

public static class Stats
{
    public static int coins
    {
        get
        {
            return Prefs.GetInt("coins");
        }

        set
        {
            // A negative result, such as spending more than is held, is stored as 0.
            int c = value;
            if(c < 0)
            {
                c = 0;
            }
            Prefs.SetInt("coins", c);
        }
    }

    public static int crystals
    {
        get
        {
            return Prefs.GetInt("crystals");
        }

        set
        {
            int c = value;
            if (c < 0)
            {
                c = 0;
            }
            Prefs.SetInt("crystals", c);
        }
    }

    static int energy_ = Prefs.GetInt("energy");
    /// <summary>
    /// Computed once, when Stats is first used: 5 plus one for every five levels, so level 12 gives
    /// 7. Nothing here recomputes it.
    /// </summary>
    public static int maxEnergy = 5 + (Mathf.FloorToInt(GetLevelFromExp(totalExp) / 5));

    public static int energy
    {
        get
        {
            return Prefs.GetInt("energy");
        }

        set
        {
            // energy_ mirrors the last value set, but the getter reads Prefs directly. Each save
            // also runs EnergyTab.CheckTimers.
            energy_ = value;
            if(energy_ < 0)
            {
                energy_ = 0;
            }
            Prefs.SetInt("energy", energy_);

            EnergyTab.CheckTimers();
        }
    }

    public static int countGoals {
        get
        {
            return Prefs.GetInt("CountGoals");
        }

        set
        {
            Prefs.SetInt("CountGoals", value);
        }
    }

    public static int countGames
    {
        get
        {
            return Prefs.GetInt("CountGames");
        }

        set
        {
            Prefs.SetInt("CountGames", value);
        }
    }

    public static int countWins
    {
        get
        {
            return Prefs.GetInt("CountWins");
        }

        set
        {
            Prefs.SetInt("CountWins", value);
        }
    }

    public static int totalExp
    {
        get
        {
            return Prefs.GetInt("totalExp");
        }

        set
        {
            Prefs.SetInt("totalExp", value);
        }
    }

    static int oldLevel = Prefs.GetInt("level");

    /// <summary>
    /// The getter derives the level from totalExp. The setter only writes the level pref, which the
    /// getter never reads.
    /// </summary>
    public static int level
    {
        get
        {
            return GetLevelFromExp(totalExp);
        }

        set
        {
            Prefs.SetInt("level", value);
        }
    }

    public static System.Action<int> OnLevelUp = delegate (int a) { };

    public static void CalcExp()
    {
        oldLevel = level;
    }

    /// <summary>
    /// OnLevelUp fires once, with the final level, even when one call gains several levels.
    /// </summary>
    public static void AddExp(int exp)
    {
        totalExp += exp;

        level = GetLevelFromExp(totalExp);
        if (level > oldLevel)
        {
            oldLevel = level;
            OnLevelUp(level);
            Debug.Log("Новый урвоень");
        }

        Prefs.SetInt("totalExp", totalExp);
        Prefs.SetInt("level", level);
    }

    //Получить Уровень из экспы
    public static int GetLevelFromExp(int exp)
    {
        // Experience of 0 or less returns 0 after one pass. For 120, the walk passes 50 and 110
        // but not 180, giving level 2. The loop runs one step per point of experience.
        int result = 0;

        int points = 0;
        int next = 50;

        while (true)
        {
            points++;

            if (points >= next)
            {
                result++;
                next += ((result * 10) + 50);
            }

            if (points >= exp)
            {
                break;
            }
        }

        return result;
    }

    //Получить следующую экспу из текущей
    public static int GetNextExp(int exp)
    {
        // Returns the threshold of the level after the one exp has reached. 120 gives 180, and
        // exactly 110 also gives 180.
        int points = 0;
        int next = 50;

        int lvl = 0;

        while (true)
        {
            points++;

            if (points >= next)
            {
                lvl++;
                next += ((lvl * 10) + 50);
            }

            if (points >= exp)
            {
                break;
            }
        }

        return next;
    }

    //Получить экспу из левела
    public static int GetExpFromLevel(int level)
    {
        // Level 0 or below gives 0. Otherwise it walks until the level is reached, so level 3
        // gives 180.
        int result = 0;

        int points = 0;
        int next = 50;

        int lvl = 0;
        if (level > lvl)
        {
            while (true)
            {
                points++;

                if (points >= next)
                {
                    lvl++;
                    next += ((lvl * 10) + 50);
                }

                if (lvl >= level)
                {
                    break;
                }
            }

            result = points;
        }

        return result;
    }

    /// <summary>
    /// Points needed to cross the current level. For 120 experience this is 180 − 110 = 70.
    /// </summary>
    public static int GetLevelExpFromTotalExp(int exp)
    {
        int level = GetLevelFromExp(exp);
        int nextLevelStart = GetExpFromLevel(level + 1);
        int levelStart = GetExpFromLevel(level);

        return nextLevelStart - levelStart;
    }

    public static int GetCurrentExpFromExp(int exp)
    {
        // For 120 experience this is 120 − 110 = 10 points into level 2.
        return exp - GetExpFromLevel(GetLevelFromExp(exp));
    }

    public static float GetFloatLevel()
    {
        // Fraction of the current level done: 10 / 70 ≈ 0.14 for 120 experience. The float cast
        // avoids integer division.
        return (float)GetCurrentExpFromExp(totalExp) / GetLevelExpFromTotalExp(totalExp);
    }

    public static void ReloadStats()
    {
        oldLevel = level;
    }
}
