/*
 * Keeps in TaskData the best score reached in a game without a second chance, and completes the
 * active task when such a score reaches GoalValue. The second-chance event sets the flag and each
 * ResetTask clears it, so later score events in that game are ignored.
 */
using UnityEngine;
using SmartLocalization;

//----------------------------------------------------------------------------------------------

public class ScoreWithoutDieTask : AbstractTask
{
	[SerializeField]
	protected int GoalValue = 0;

	private bool secondChanceUsed = false;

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

	protected override void InternalResetTask()
	{
		this.secondChanceUsed = false;
	}

	public override void UpdateScoreEvent(int newScore, bool isNewRecord)
	{
		if (!this.secondChanceUsed)
		{
			// The stored value only rises: with a best of 120, a new score of 90 leaves it at 120.
			if (newScore > this.TaskData)
			{
				this.TaskData = newScore;
			}

			if (newScore >= this.GetGoalValue())
			{
				Singleton<TasksManager>.Instance.CompleteActiveTask();
			}
		}
	}

	public override void SecondChanceUsedEvent()
	{
		this.secondChanceUsed = true;
	}
}

//----------------------------------------------------------------------------------------------
