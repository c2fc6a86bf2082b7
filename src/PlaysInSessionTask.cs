/*
 * Counts resets of the active task in a plain field rather than PlayerData, so the count lasts
 * only as long as this component instance. Reaching GoalValue completes the task.
 */
using UnityEngine;
using SmartLocalization;

//----------------------------------------------------------------------------------------------

public class PlaysInSessionTask : AbstractTask
{
	[SerializeField]
	protected int GoalValue = 0;

	private int playsCount;

	public override int GetCurrentValue()
	{
		return this.playsCount;
	}

	public override int GetGoalValue()
	{
		return this.GoalValue;
	}

	protected override void InternalInitTask()
	{
		this.playsCount = 0;
	}

	protected override void InternalResetTask()
	{
		this.playsCount++;
		if (this.playsCount >= this.GoalValue)
		{
			Singleton<TasksManager>.Instance.CompleteActiveTask();
		}
	}
}

//----------------------------------------------------------------------------------------------
