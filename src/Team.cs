/*
 * Holds a team's name and three stats clamped to 1–5, and turns them into the gameplay bonuses
 * that Player.SetTeam applies.
 */
using UnityEngine;

public class Team
{
    public string Name = "Star Blue";
    public int Aim = 1;
    public int Time = 1;
    public int Force = 1;

    public Team(string name, int aim, int time, int force)
    {
        // An empty name keeps the default Star Blue.
        if(name != string.Empty)
        {
            Name = name;
        }

        Aim = aim;
        if(Aim < 1) { Aim = 1; }
        if(Aim > 5) { Aim = 5; }

        Time = time;
        if (Time < 1) { Time = 1; }
        if (Time > 5) { Time = 5; }

        Force = force;
        if (Force < 1) { Force = 1; }
        if (Force > 5) { Force = 5; }
    }

    public int GetAddTime()
    {
        // Time 1–5 gives 0–8 extra seconds, Force gives 0–48 impulse, and Aim gives 0.6–1.32. For
        // example, Aim 3 gives 0.96.
        return (Time - 1) * 2;
    }

    public float GetAddForce()
    {
        return (Force - 1) * 12;
    }

    public float GetAddAim()
    {
        return 0.6f + ((Aim - 1) * 0.18f);
    }
}
