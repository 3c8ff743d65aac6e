using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Globalization;

/// <summary>
/// Daily bonus.
/// </summary>
public class DailyBonus : MonoBehaviour {
	/// <summary>
	/// On get bonus.
	/// </summary>	
	[System.Serializable]
	public class bonus
	{
		/// <summary>
		/// Type of bonus.
		/// </summary>
		public enum eType{coins,energy,crystal}
		public int numDay;
		public eType type;
		public int count;
		/// <summary>
		/// Get bonus
		/// </summary>
		public void Get()
		{
			if(type == eType.coins)
				Stats.coins += count;
			if(type == eType.energy)
				Stats.energy += count;
			if(type == eType.crystal)
				Stats.crystals += count;
            print("Bonus Get Daily: " + numDay);
		}
	}
	public int numDay;
    public List<bonus> bonuses;
	/// <summary>
	/// Object daily boundus.
	/// </summary>
	public GameObject content;
	/// <summary>
	/// White check.
	/// </summary>
	public GameObject[] checks;
	/// <summary>
	/// Planes for days.
	/// </summary>
	public Image[] planes;
	/// <summary>
	/// Daily color.
	/// </summary>
	public Color32 dailyColor;
	/// <summary>
	/// Normal color;
	/// </summary>
	public Color32 normalColor;
    public GameObject fortuneObj;
	/// <summary>
	/// GetDay marks the day as claimed when it is called, so the panel shows once a day and is
	/// destroyed on the later openings that day.
	/// </summary>
	void Start()
	{
		numDay = GetDay();
		if(numDay != -1)
		{
			content.SetActive(true);

			foreach(GameObject check in checks)
				check.SetActive(false);

			// Ticks every day up to and including today; numDay runs 0 to 6, and checks and planes
			// need at least seven entries.
			for(int a=0;a<=numDay;a++)
				checks[a].SetActive(true);

			foreach(Image plane in planes)
				plane.color = normalColor;

			planes[numDay].color = dailyColor;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	/// <summary>
	/// Get day 
	/// </summary>
	/// <returns>Number day.</returns>
	public static int GetDay()
	{
		int _day = 0;
		int _numDay = Prefs.GetInt("numDayFromSevenDays");
		string _lastGetBonus = PlayerPrefs.GetString("daySevenDays");

		// On the first run there is no stored date, so today is used. The gap is then zero and the
		// else branch starts day 0.
		if(_lastGetBonus == string.Empty)
			_lastGetBonus = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

		// Dates are written and read month first with '/', whatever the device's culture.
		string _now = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

		// The gap is taken from midnight of the stored date to now, so any time on the next
		// calendar day counts as 1.
		if((DateTime.Now - DateTime.Parse(_lastGetBonus, CultureInfo.InvariantCulture)).Days == 1)
		{							
			_numDay++;
			// After day seven the streak wraps to day 0.
			if(_numDay > 6)
			{
				_numDay = 0;
				Prefs.SetString("zeroDaySevenDays",_now);
			}
			_day = _numDay;
            Prefs.SetInt("numDayFromSevenDays", _numDay);
			Prefs.SetString("daySevenDays",_now);
		}
		else
		{
			string temp =  Prefs.GetString("daySevenDays");
			if(temp != _now)
			{
				_numDay = 0;
				_day = _numDay;
				Prefs.SetInt("numDayFromSevenDays", _numDay);
				Prefs.SetString("daySevenDays",_now);
				Prefs.SetString("zeroDaySevenDays",_now);
			}else
				_day = -1;
		}

		return _day;
	}
	/// <summary>
	/// On mouse down.
	/// </summary>
	public void MouseDown()
	{
		// Grants every bonus listed for today's day, so several entries with the same numDay all
		// pay out.
		foreach(var item in bonuses)
			if(item.numDay == numDay)
				item.Get();

		Destroy(gameObject);
	}
}
