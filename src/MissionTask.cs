/*
 * Counts completed missions in TaskData, one per MissionCompletedEvent, and completes the active
 * task when the count reaches GoalValue. ResetTask is not overridden, so the count carries across
 * games. The short description formats only the goal, as argument 0.
 */
using UnityEngine;
using SmartLocalization;

//----------------------------------------------------------------------------------------------

public class MissionTask : AbstractTask
{
	[SerializeField]
	protected int GoalValue = 0;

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
		LanguageManager languageManager = SmartLocalization.LanguageManager.Instance;
		return string.Format(languageManager.GetTextValue(this.ShortDescriptionKey), this.GetGoalValue());
	}

	protected override void InternalInitTask()
	{
		this.TaskData = 0;
	}

	public override void MissionCompletedEvent()
	{
		this.TaskData++;
		if (this.TaskData >= GetGoalValue())
		{
			Singleton<TasksManager>.Instance.CompleteActiveTask();
		}
	}
}

//----------------------------------------------------------------------------------------------
