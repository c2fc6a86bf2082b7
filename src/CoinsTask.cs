/*
 * Adds up coins collected in TaskData and completes the active task once the total reaches
 * GoalValue. With InSingleGame set, each ResetTask zeroes the total, so the goal must be reached
 * within one game. In that mode the short description also receives only the goal, as argument 0.
 */
using UnityEngine;
using SmartLocalization;

//----------------------------------------------------------------------------------------------

public class CoinsTask : AbstractTask
{
	[SerializeField]
	protected int GoalValue = 0;
	[SerializeField]
	protected bool InSingleGame = false;

	public override int GetCurrentValue()
	{
		return this.TaskData;
	}

	public override int GetGoalValue()
	{
		return this.GoalValue;
	}

	public override string GetDescriptionShort()
	{
		if (this.InSingleGame)
		{
			LanguageManager languageManager = SmartLocalization.LanguageManager.Instance;
			return string.Format(languageManager.GetTextValue(this.ShortDescriptionKey), this.GetGoalValue());
		}

		return base.GetDescriptionShort();
	}

	protected override void InternalInitTask()
	{
		this.TaskData = 0;
	}

	protected override void InternalResetTask()
	{
		if (this.InSingleGame)
		{
			this.TaskData = 0;
		}
	}

	public override void UpdateCoinsEvent(int addedCoins)
	{
		// The amount is added as given, so a negative value lowers the total.
		this.TaskData += addedCoins;
		if (this.TaskData >= GetGoalValue())
		{
			Singleton<TasksManager>.Instance.CompleteActiveTask();
		}
	}
}

//----------------------------------------------------------------------------------------------
