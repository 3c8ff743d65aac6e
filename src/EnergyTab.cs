/*
 * Refills energy through a pool of timers named "Energy_0" up to "Energy_" plus one less than
 * maxEnergy. Update runs Check about once a second. Check shows the countdown of the
 * lowest-numbered running timer and then calls CheckTimers. CheckTimers turns each ended timer
 * into one point of energy and queues new timers back to back for any energy still missing. The
 * counter text is redrawn only when Stats.energy changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyTab: MonoBehaviour
{
    public int energy;
    public Text energyText;
    public Text time;
    /// <summary>
    /// Seconds each queued timer waits after the one before it.
    /// </summary>
    public static int timeToNextTimer = 30;
    public static string nameTimer = "Energy";
    float oldCheckTimer;
    // Use this for initialization
    void Start()
    {
        energyText.text = Stats.energy.ToString("# ### ##0").Trim();
    }

    void Check()
    {
        for (int a = 0; a < Stats.maxEnergy; a++)
        {
            Timer.timer timer = Timer.Instance.GetTimer(nameTimer + "_" + a);
            if (timer != null)
            {
                int seconds = timer.GetSeconds();
                // Under an hour the countdown shows as mm:ss, so 95 seconds becomes "01:35";
                // longer waits show as hh:mm:ss.
                if (seconds < 3600)
                {
                    time.text = System.TimeSpan.FromSeconds(seconds).Minutes.ToString("00") + ":" + System.TimeSpan.FromSeconds(seconds).Seconds.ToString("00");
                }
                else
                {
                    time.text = System.TimeSpan.FromSeconds(seconds).Hours.ToString("00") +
                    ":" + System.TimeSpan.FromSeconds(seconds).Minutes.ToString("00") + ":" + System.TimeSpan.FromSeconds(seconds).Seconds.ToString("00");
                }
                if(seconds<=0){
                
                    time.text=string.Empty;
                }
                // Only the first running timer found is shown.
                break;
            }
        }

        CheckTimers();
    }

    /// <summary>
    /// Returns how many timers were added. With maxEnergy 5, energy 2 and one timer still running,
    /// 5 − 2 ≥ start + 1 holds for start 1 and 2. That adds two timers, so three timers cover the
    /// three missing points.
    /// </summary>
    public static int CheckTimers()
    {
        int end = 0;
        int nextTime = 0;
        for (int a = Stats.maxEnergy - 1; a >= 0; a--)
        {
            Timer.timer timer = Timer.Instance.GetTimer(nameTimer + "_" + a);
            if (timer != null)
            {
                end++;
                // nextTime is the seconds left on the last running timer, which is where new
                // timers are queued. It is taken before finished timers are removed.
                nextTime = Mathf.Max(nextTime, timer.GetSeconds());
            }
        }

        // Each ended timer is removed and pays exactly one point of energy.
        for (int a = 0; a < Stats.maxEnergy; a++)
        {
            Timer.timer timer = Timer.Instance.GetTimer(nameTimer + "_" + a);
            if (timer != null && timer.isEnded)
            {
                Timer.Instance.RemoveTimer(nameTimer + "_" + a);
                Stats.energy++;
            }
        }
             
        int start = 1;
        for (int a = Stats.maxEnergy - 1; a >= 0; a--)
        {
            Timer.timer timer = Timer.Instance.GetTimer(nameTimer + "_" + a);
            if (timer == null && Stats.energy < Stats.maxEnergy && (Stats.maxEnergy - Stats.energy >= start + end))
            {
                print(end);
                print(start);
                // Each new timer ends timeToNextTimer after the previous one. If the longest
                // running timer has 12 s left, new timers end at 42 s and 72 s.
                Timer.Instance.AddTimer(nameTimer + "_" + a, nextTime + timeToNextTimer);
                nextTime += timeToNextTimer;
                start++;
            }
        }

        return start - 1;
    }

    void Update()
    {
        // Limits Check to about once per second rather than once per frame.
        if (oldCheckTimer < Time.time)
        {
            Check();
            oldCheckTimer = Time.time + 1;
        }
        if (Stats.energy != energy)
        {
            // Up to the cap the counter reads like "3/5". Energy above maxEnergy shows only the
            // count.
            if (Stats.energy <= Stats.maxEnergy)
            {
                energyText.text = Stats.energy.ToString("# ### ##0").Trim() + "/" + Stats.maxEnergy;
            }else{
                energyText.text = Stats.energy.ToString("# ### ##0").Trim();
            }
            energy = Stats.energy;
        }
    }
}
