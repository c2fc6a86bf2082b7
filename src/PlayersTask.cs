/*
 * Each reset of the active task adds one to TaskData, but only while the saved default player
 * differs from the starting one. Reaching GoalValue completes the task.
 */
using UnityEngine;
using SmartLocalization;

//----------------------------------------------------------------------------------------------

public class PlayersTask : AbstractTask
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

	protected override void InternalInitTask()
	{
		this.TaskData = 0;
	}

	protected override void InternalResetTask()
	{
		if (PlayerData.DefaultPlayerId != ThemesPlayersManager.StartDefaultPlayerId)
		{
			this.TaskData++;
			if (this.TaskData >= GetGoalValue())
			{
				Singleton<TasksManager>.Instance.CompleteActiveTask();
			}
		}
	}
}

//----------------------------------------------------------------------------------------------
