/*
 * Runs one daily task per calendar day: picks a template suited to the player's level, keeps it in
 * Prefs, and shows its progress and reward. Start compares the stored date with today's. On a new
 * day it draws a template from TaskTemplates and resets DailyStat; on the same day it rebuilds the
 * saved template from Prefs. Template reads the DailyStat counters to judge completion, progress
 * and text, and its Bonus pays into Stats. GetBonus pays once, records isGetBonus and saves, while
 * SetIcons and Show pick the icon and panel from the completion and bonus state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyTask : MonoBehaviour
{

	public GameObject Window;
	/// <summary>
	/// Show leaves exactly one of TaskWin, AwardWin and CompleteWin active.
	/// </summary>
	public GameObject TaskWin;
	public GameObject AwardWin;
	public GameObject CompleteWin;
	public Text TitleTask;
	public GameObject ButtonTask;
	public Text ProgressTextTask;
	public Image ProgressBarTask;
	public Image BonusIcon;
	public Text BonusCount;
	public Sprite IconCoins;
	public Sprite IconCrystal;
	public Sprite IconEnergy;
	public Sprite IconXP;
	public Image TaskIcon;
	public Sprite NoramlIcon;
	public Sprite CompleteIcon;
	public Sprite NoJobIcon;

	/// <summary>
	/// Day key in MM/dd/yyyy form, set only at the first Start in the process; being static, a
	/// session that runs past midnight keeps the earlier day until the app restarts.
	/// </summary>
	public static string NowDate = string.Empty;

	public Template template;

	/// <summary>
	/// One task: Type picks which DailyStat counter is checked, Count is the target, Level the
	/// minimum player level at which TaskTemplates offers it, and bonus the reward; isGetBonus
	/// records whether the reward was paid.
	/// </summary>
	public class Template
	{
		public enum eType
		{
			Wins,
			Goals,
			GoalsRow,
			FWins,
			WinsRow,
			FWinsRow,
			Games,
			Coins,
		}
		public eType Type;
		public int Count;
		public int Level;
		public Bonus bonus;
		public bool isGetBonus;

		public Template(eType Type, int Count, int Level, Bonus bonus)
		{
			this.Type = Type;
			this.Count = Count;
			this.Level = Level;
			this.bonus = bonus;
		}

		/// <summary>
		/// Each branch tests a different Type, so at most one can match; the task is complete once
		/// its counter reaches Count, e.g. Wins with Count 2 completes at DailyStat.Wins of 2 or
		/// more.
		/// </summary>
		public bool CheckComplete()
		{
			bool isComplete = false;
			if (Type == eType.Coins && DailyStat.Coins >= Count)
			{
				isComplete = true;
			}
			if (Type == eType.FWins && DailyStat.FWins >= Count)
			{
				isComplete = true;
			}
			if (Type == eType.FWinsRow && DailyStat.FWinsRow >= Count)
			{
				isComplete = true;
			}
			if (Type == eType.Games && DailyStat.Games >= Count)
			{
				isComplete = true;
			}
			if (Type == eType.Goals && DailyStat.Goals >= Count)
			{
				isComplete = true;
			}
			if (Type == eType.GoalsRow && DailyStat.GoalsRow >= Count)
			{
				isComplete = true;
			}
			if (Type == eType.Wins && DailyStat.Wins >= Count)
			{
				isComplete = true;
			}
			if (Type == eType.WinsRow && DailyStat.WinsRow >= Count)
			{
				isComplete = true;
			}
			return isComplete;
		}

		/// <summary>
		/// FWins and FWinsRow have no branch here, so their title stays empty; Count sits on its
		/// own line between two localized pieces.
		/// </summary>
		public string GetTitle()
		{
			string title = string.Empty;
			if (Type == eType.Coins)
			{
				title = Loc.Get("Собери") + "\n" + Count + " " + Loc.Get("монет");
			}
			if (Type == eType.Wins)
			{
				title = Loc.Get("Выиграй в") + "\n" + Count + " " + Loc.Get("играх");
			}
			if (Type == eType.WinsRow)
			{
				title = Loc.Get("Выиграй подряд") + "\n" + Count + " " + Loc.Get("играх");
			}
			if (Type == eType.Games)
			{
				title = Loc.Get("Сыграй") + "\n" + Count + " " + Loc.Get("игр");
			}
			if (Type == eType.Goals)
			{
				title = Loc.Get("Забей") + "\n" + Count + " " + Loc.Get("мячей");
			}
			if (Type == eType.GoalsRow)
			{
				title = Loc.Get("Забей подряд") + "\n" + Count + " " + Loc.Get("мячей");
			}
			return title;
		}

		/// <summary>
		/// Ratio of the counter to Count for the bar's fillAmount, capped at 1: 150 coins against
		/// Count 100 gives 1.5, returned as 1.
		/// </summary>
		public float GetProgress()
		{
			float progress = 0f;
			try
			{
				if (Type == eType.Coins)
				{
					progress = (float)DailyStat.Coins / Count;
				}
				if (Type == eType.FWins)
				{
					progress = (float)DailyStat.FWins / Count;
				}
				if (Type == eType.FWinsRow)
				{
					progress = (float)DailyStat.FWinsRow / Count;
				}
				if (Type == eType.Games)
				{
					progress = (float)DailyStat.Games / Count;
				}
				if (Type == eType.Goals)
				{
					progress = (float)DailyStat.Goals / Count;
				}
				if (Type == eType.GoalsRow)
				{
					progress = (float)DailyStat.GoalsRow / Count;
				}
				if (Type == eType.Wins)
				{
					progress = (float)DailyStat.Wins / Count;
				}
				if (Type == eType.WinsRow)
				{
					progress = (float)DailyStat.WinsRow / Count;
				}
			}
			catch
			{
			}
			print(progress);
			if (progress > 1f)
			{
				progress = 1f;
			}
			return progress;
		}

		/// <summary>
		/// Shows the raw counter without a cap, e.g. "150 / 100" once the target is passed.
		/// </summary>
		public string GetProgressText()
		{
			string result = "0/0";
			if (Type == eType.Coins)
			{
				result = DailyStat.Coins + " / " + Count;
			}
			if (Type == eType.FWins)
			{
				result = DailyStat.FWins + " / " + Count;
			}
			if (Type == eType.FWinsRow)
			{
				result = DailyStat.FWinsRow + " / " + Count;
			}
			if (Type == eType.Games)
			{
				result = DailyStat.Games + " / " + Count;
			}
			if (Type == eType.Goals)
			{
				result = DailyStat.Goals + " / " + Count;
			}
			if (Type == eType.GoalsRow)
			{
				result = DailyStat.GoalsRow + " / " + Count;
			}
			if (Type == eType.Wins)
			{
				result = DailyStat.Wins + " / " + Count;
			}
			if (Type == eType.WinsRow)
			{
				result = DailyStat.WinsRow + " / " + Count;
			}
			return result;
		}

		/// <summary>
		/// Reward of a task; Type chooses which Stats value Get raises by Count.
		/// </summary>
		public class Bonus
		{
			public enum eType
			{
				coins,
				crystalls,
				xp,
				energy
			}
			public eType Type;
			public int Count;

			public Bonus(eType Type, int Count)
			{
				this.Type = Type;
				this.Count = Count;
			}

			/// <summary>
			/// Applies the reward only and keeps no record of it; DailyTask.GetBonus does the
			/// guarding through isGetBonus.
			/// </summary>
			public void Get()
			{
				if (Type == eType.coins)
				{
					Stats.coins += Count;
				}
				if (Type == eType.crystalls)
				{
					Stats.crystals += Count;
				}
				if (Type == eType.energy)
				{
					Stats.energy += Count;
				}
				if (Type == eType.xp)
				{
					Stats.AddExp(Count);
				}
			}
		}
	}

	private void Start()
	{
		string today = DateTime.Now.ToString("MM/dd/yyyy");
		if (NowDate == string.Empty)
		{
			NowDate = today;
		}
		string storedDate = Prefs.GetString("DateDailyTask");
		if (storedDate != NowDate)
		{
			TaskTemplates taskTemplates = new TaskTemplates();
			// A fresh TaskTemplates yields an unshared template whose isGetBonus starts false;
			// GetRandom returns null only if no entry's Level is at or below the user's level.
			template = taskTemplates.GetRandom(Users.User1.Level);
			// Save runs before the date is stored, so the template keys are in place when the else
			// branch reads them on a later Start.
			Save();
			Prefs.SetString("DateDailyTask", NowDate);
			DailyStat.Reset();
			TaskIcon.sprite = NoramlIcon;
		}
		else
		{
			// Same day: restore the counters and rebuild the template from the keys Save wrote;
			// Enum.Parse and bool.Parse expect the enum names and True/False text that ToString
			// produced there.
			DailyStat.Load();
			string typeName = Prefs.GetString("templateTaskType");
			int count = Prefs.GetInt("templateTaskCount");
			int level = Prefs.GetInt("templateTaskLevel");
			int bonusCount = Prefs.GetInt("templateTaskBonusCount");
			string bonusTypeName = Prefs.GetString("templateTaskBonusType");
			string getBonusText = Prefs.GetString("templateTaskGetBonus");
			Template.eType type = (Template.eType)Enum.Parse(typeof(Template.eType), typeName);
			Template.Bonus.eType bonusType = (Template.Bonus.eType)Enum.Parse(typeof(Template.Bonus.eType), bonusTypeName);
			bool isGetBonus = bool.Parse(getBonusText);
			template = new Template(type, count, level, new Template.Bonus(bonusType, bonusCount));
			template.isGetBonus = isGetBonus;
		}
		// The window starts hidden; SetIcons then marks the entry icon if today's task already
		// qualifies.
		Hide();
		SetIcons();
	}

	/// <summary>
	/// Stores each template field, bonus included, under its own key; with no template it writes
	/// nothing.
	/// </summary>
	private void Save()
	{
		if (template != null)
		{
			Prefs.SetString("templateTaskType", template.Type.ToString());
			Prefs.SetInt("templateTaskCount", template.Count);
			Prefs.SetInt("templateTaskLevel", template.Level);
			Prefs.SetString("templateTaskGetBonus", template.isGetBonus.ToString());
			Prefs.SetString("templateTaskBonusType", template.bonus.Type.ToString());
			Prefs.SetInt("templateTaskBonusCount", template.bonus.Count);
		}
	}

	/// <summary>
	/// Marks the bonus as taken and saves right after paying, so a restart on the same day keeps it
	/// from being paid again; a bonus already taken is not paid again.
	/// </summary>
	public void GetBonus()
	{
		if (template != null && !template.isGetBonus)
		{
			template.bonus.Get();
			template.isGetBonus = true;
			Save();
			SetIcons();
		}
	}

	/// <summary>
	/// Changes the icon only when the task is complete: CompleteIcon while the reward is pending,
	/// NoJobIcon once taken; otherwise the current sprite stays.
	/// </summary>
	public void SetIcons()
	{
		if (template != null && template.CheckComplete())
		{
			TaskIcon.sprite = CompleteIcon;
			if (template.isGetBonus)
			{
				TaskIcon.sprite = NoJobIcon;
			}
		}
	}

	/// <summary>
	/// Panel choice: incomplete shows TaskWin; complete with reward pending shows AwardWin plus the
	/// claim button; complete and paid shows CompleteWin.
	/// </summary>
	public void Show()
	{
		Window.SetActive(true);
		if (template != null)
		{
			TitleTask.text = template.GetTitle();
			ButtonTask.SetActive(false);
			TaskWin.SetActive(true);
			AwardWin.SetActive(false);
			CompleteWin.SetActive(false);
			if (template.CheckComplete())
			{
				TaskWin.SetActive(false);
				AwardWin.SetActive(true);
				TaskIcon.sprite = CompleteIcon;
				if (!template.isGetBonus)
				{
					ButtonTask.SetActive(true);
				}
				else
				{
					TaskWin.SetActive(false);
					AwardWin.SetActive(false);
					CompleteWin.SetActive(true);
					TaskIcon.sprite = NoJobIcon;
				}
			}
			ProgressBarTask.fillAmount = template.GetProgress();
			ProgressTextTask.text = template.GetProgressText();
			BonusCount.text = template.bonus.Count.ToString();
			// The four checks cover every Bonus.eType value, so each bonus gets its matching icon.
			if (template.bonus.Type == Template.Bonus.eType.coins)
			{
				BonusIcon.sprite = IconCoins;
			}
			if (template.bonus.Type == Template.Bonus.eType.crystalls)
			{
				BonusIcon.sprite = IconCrystal;
			}
			if (template.bonus.Type == Template.Bonus.eType.energy)
			{
				BonusIcon.sprite = IconEnergy;
			}
			if (template.bonus.Type == Template.Bonus.eType.xp)
			{
				BonusIcon.sprite = IconXP;
			}
		}
	}

	public void Hide()
	{
		Window.SetActive(false);
	}
}
