/*
 * Counts games in which the player sets a new record, keeping the count in TaskData and completing
 * the active task once it reaches GoalValue. The newGameStarted flag allows one count per game:
 * the first record event clears it and each ResetTask sets it again.
 */
using UnityEngine;

//----------------------------------------------------------------------------------------------

public class BeatRecordTimesTask : AbstractTask
{
	[SerializeField]
	protected int GoalValue = 0;

	private bool newGameStarted = true;

	public override int GetCurrentValue()
	{
		return this.TaskData;
	}

	public override int GetGoalValue()
	{
		return this.GoalValue;
	}

	protected override void InternalInitTask()
	{
		this.TaskData = 0;
	}

	protected override void InternalResetTask()
	{
		this.newGameStarted = true;
	}

	public override void UpdateScoreEvent(int newScore, bool isNewRecord)
	{
		// Later record events in the same game are ignored until the next reset.
		if (isNewRecord && this.newGameStarted)
		{
			this.newGameStarted = false;

			this.TaskData++;
			if (this.TaskData >= GetGoalValue())
			{
				Singleton<TasksManager>.Instance.CompleteActiveTask();
			}
		}
	}
}

//----------------------------------------------------------------------------------------------
