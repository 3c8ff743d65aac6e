/*
 * Holds the fixed catalogue of daily tasks and draws one at random for a player level. The
 * constructor fills Templates with 24 entries, four each for Coins, Wins, WinsRow, Games, Goals
 * and GoalsRow, each with a target Count, a minimum Level and a reward. GetRandom keeps the
 * entries whose Level does not exceed the player's and picks one uniformly. Each instance builds
 * new objects, so a template from one instance shares no state with another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskTemplates
{
	/// <summary>
	/// Filled only by Load and never pruned, so GetRandom can hand out any entry.
	/// </summary>
	public List<DailyTask.Template> Templates = new List<DailyTask.Template>();

	public TaskTemplates()
	{
		Load();
	}

	private void Load()
	{
		// Arguments are type, target Count, minimum player Level and reward; Level 0 entries are
		// open to any level of 0 or more.
		DailyTask.Template item = new DailyTask.Template(DailyTask.Template.eType.Coins, 100, 0, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.xp, 25));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Coins, 200, 0, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.xp, 35));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Coins, 500, 2, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.energy, 5));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Coins, 1000, 3, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.crystalls, 3));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Wins, 1, 0, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.xp, 25));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Wins, 2, 0, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.energy, 3));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Wins, 5, 3, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.coins, 1000));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Wins, 10, 5, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.crystalls, 3));
		Templates.Add(item);
		// Row tasks start at Level 1; no entry uses FWins or FWinsRow, so those types never reach
		// a player through this list.
		item = new DailyTask.Template(DailyTask.Template.eType.WinsRow, 2, 1, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.crystalls, 1));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.WinsRow, 3, 3, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.crystalls, 2));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.WinsRow, 4, 5, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.crystalls, 3));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.WinsRow, 5, 7, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.crystalls, 5));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Games, 1, 0, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.coins, 50));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Games, 2, 0, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.coins, 75));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Games, 5, 3, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.energy, 5));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Games, 10, 5, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.energy, 10));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Goals, 2, 0, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.coins, 50));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Goals, 5, 0, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.coins, 100));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Goals, 10, 3, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.energy, 2));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.Goals, 15, 5, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.energy, 5));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.GoalsRow, 2, 1, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.coins, 100));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.GoalsRow, 5, 3, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.coins, 500));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.GoalsRow, 10, 5, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.crystalls, 1));
		Templates.Add(item);
		item = new DailyTask.Template(DailyTask.Template.eType.GoalsRow, 15, 7, new DailyTask.Template.Bonus(DailyTask.Template.Bonus.eType.crystalls, 3));
		Templates.Add(item);
	}

	public DailyTask.Template GetRandom(int Level)
	{
		DailyTask.Template result = null;
		// Level is inclusive: at level 1 the pool holds the eight Level 0 entries plus WinsRow 2
		// and GoalsRow 2, ten in all; level 2 adds Coins 500 for eleven.
		List<DailyTask.Template> list = Templates.FindAll((DailyTask.Template t) => t.Level <= Level);
		// A negative level matches nothing and null is returned, which DailyTask.Save skips.
		if (list.Count > 0)
		{
			// Random.Range with int bounds excludes the maximum, so each index from 0 to Count-1
			// is equally likely: 1 in 10 at level 1.
			result = list[UnityEngine.Random.Range(0, list.Count)];
		}
		return result;
	}
}
