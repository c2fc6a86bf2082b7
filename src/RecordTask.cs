/*
 * Fixes a score target in TaskData when the task starts and completes the active task once a score
 * event reaches it. The current value shown is the saved Hell record when WorkMode is Hell, and
 * the arcade record otherwise.
 */
using UnityEngine;
using SmartLocalization;

//----------------------------------------------------------------------------------------------

public class RecordTask : AbstractTask
{
	[SerializeField]
	protected RecordTaskMode TaskMode = RecordTaskMode.Constant;
	[SerializeField]
	protected int ConstantGoalValue = 0;
	[SerializeField]
	protected int AdaptiveGoalValue = 0;

	public override string GetDescriptionShort()
	{
		LanguageManager languageManager = SmartLocalization.LanguageManager.Instance;
		return string.Format(languageManager.GetTextValue(this.ShortDescriptionKey), this.GetGoalValue());
	}

	public override int GetCurrentValue()
	{
		return this.WorkMode == GameMode.Hell ? PlayerData.HellRecordScore : PlayerData.ArcadeRecordScore;
	}

	public override int GetGoalValue()
	{
		return this.TaskData;
	}

	/// <summary>
	/// Constant mode uses ConstantGoalValue. Adaptive mode adds AdaptiveGoalValue to the record.
	/// Any other mode uses the constant until the record reaches it, then rounds record plus step
	/// down to a multiple of the step. For example, record 130 with step 50 gives 180 - 30 = 150.
	/// That last branch divides by AdaptiveGoalValue, so 0 there throws.
	/// </summary>
	protected override void InternalInitTask()
	{
		if (this.TaskMode == RecordTaskMode.Constant)
		{
			this.TaskData = this.ConstantGoalValue;
		}
		else
		{
			int currentRecord = this.WorkMode == GameMode.Hell ? PlayerData.HellRecordScore : PlayerData.ArcadeRecordScore;
			if (this.TaskMode == RecordTaskMode.Adaptive)
			{
				this.TaskData = currentRecord + this.AdaptiveGoalValue;
			}
			else
			{
				if (currentRecord < this.ConstantGoalValue)
				{
					this.TaskData = this.ConstantGoalValue;
				}
				else
				{
					int goalValue = currentRecord + this.AdaptiveGoalValue;
					this.TaskData = goalValue - (goalValue % this.AdaptiveGoalValue);
				}
			}
		}
	}

	/// <summary>
	/// The check uses this game's score, not the saved record, so reaching the goal completes the
	/// task whatever isNewRecord says.
	/// </summary>
	public override void UpdateScoreEvent(int newScore, bool isNewRecord)
	{
		if (newScore >= this.GetGoalValue())
		{
			Singleton<TasksManager>.Instance.CompleteActiveTask();
		}
	}
}

//----------------------------------------------------------------------------------------------
