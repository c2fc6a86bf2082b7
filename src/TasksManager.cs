/*
 * Singleton that builds the ordered task list from its children and drives one active task, chosen
 * by the saved PlayerData.ActiveTaskNum. It forwards GameManager's score, coins, mission and
 * second-chance events to that task while it is incomplete and in a matching mode. Tasks call back
 * into CompleteActiveTask when their goal is met; that call rewards the task and raises
 * ActiveTaskCompleted. The index moves on only when MoveNextTaskIfRequired is called later, which
 * also starts the next task.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

//----------------------------------------------------------------------------------------------

public class TasksManager : Singleton<TasksManager>
{
	/// <summary>
	/// This delegate is invoked after the task completes and analytics are notified.
	/// </summary>
	public Action ActiveTaskCompleted;

	private List<AbstractTask> tasks;

	/// <summary>
	/// An index out of range, including one past the last task once all are done, means there is no
	/// active task.
	/// </summary>
	protected AbstractTask ActiveTask
	{
		get
		{
			int activeTaskNum = PlayerData.ActiveTaskNum;
			if (activeTaskNum < 0 || activeTaskNum >= this.tasks.Count)
			{
				return null;
			}

			return this.tasks[activeTaskNum];
		}
	}

	public bool HasActiveTask
	{
		get { return this.ActiveTask != null; }
	}

	public float ActiveTaskProgress
	{
		get
		{
			if (this.HasActiveTask)
			{
				return this.ActiveTask.GetProgress();
			}

			return 0.0f;
		}
	}

	public string ActiveTaskDescriptionLong
	{
		get
		{
			if (this.HasActiveTask)
			{
				return this.ActiveTask.GetDescriptionLong();
			}

			return string.Empty;
		}
	}

	public string ActiveTaskDescriptionShort
	{
		get
		{
			if (this.HasActiveTask)
			{
				return this.ActiveTask.GetDescriptionShort();
			}

			return string.Empty;
		}
	}

	public List<AbstractTask> Tasks
	{
		get { return this.tasks; }
	}

	private void Awake()
	{
		this.FillTasks();
	}

	/// <summary>
	/// Sets the index to 0 regardless of saved progress. This needs at least one task, or
	/// ActiveTask is null here. InitTask does nothing if task 0 has already started.
	/// </summary>
	public void InitFirstTask()
	{
		PlayerData.ActiveTaskNum = 0;

		this.ActiveTask.InitTask();
	}

	public void ResetActiveTask()
	{
		if (this.HasActiveTask == false)
		{
			return;
		}

		if (!this.ActiveTask.IsCompleted)
		{
			this.ActiveTask.ResetTask();
		}
	}

	/// <summary>
	/// Returns the task it moved past, or null. For example, with 5 tasks and task 2 completed, the
	/// index becomes 3, task 3 is started and task 2 is returned. After the last task the index
	/// equals Count and no task is active.
	/// </summary>
	public AbstractTask MoveNextTaskIfRequired()
	{
		if (PlayerData.ActiveTaskNum < 0 || PlayerData.ActiveTaskNum >= Tasks.Count)
		{
			return null;
		}

		if (this.HasActiveTask == false)
		{
			return null;
		}

		if (this.ActiveTask.IsCompleted)
		{
			AbstractTask completedTask = this.ActiveTask;

			PlayerData.ActiveTaskNum++;
			// Past the end there is no task to start.
			if (this.ActiveTask != null)
			{
				this.ActiveTask.InitTask();
			}
			return completedTask;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// The guard makes repeated completion calls from the same event harmless. The index does not
	/// move here, so ActiveTask still names the task just completed when analytics read its id.
	/// </summary>
	public void CompleteActiveTask()
	{
		if (this.HasActiveTask == false || this.ActiveTask.IsCompleted)
		{
			return;
		}

		this.ActiveTask.CompleteTask();
		Singleton<AnalyticsManager>.Instance.RegisterTaskCompleted(this.ActiveTask.TaskId);

		if (this.ActiveTaskCompleted != null)
		{
			this.ActiveTaskCompleted();
		}
	}

	public void FillActiveTaskRewardIcon(Image icon)
	{
		if (this.HasActiveTask)
		{
			this.ActiveTask.FillRewardIcon(icon);
		}
	}

	/// <summary>
	/// ActiveTask is read without a null check, so callers must ensure HasActiveTask first; the
	/// event handlers below do this through short-circuiting.
	/// </summary>
	public bool ActiveTaskCorrectWorkingMode()
	{
		return !this.ActiveTask.IsSpecialWorkMode || this.ActiveTask.WorkMode == GameManager.LevelSettings.ArcadeMode;
	}

	/// <summary>
	/// Child order in the hierarchy sets list order, which defines task numbers and the meaning of
	/// ActiveTaskNum. A child without the component adds null.
	/// </summary>
	private void FillTasks()
	{
		this.tasks = new List<AbstractTask>();

		foreach (Transform task in this.transform)
		{
			this.tasks.Add(task.GetComponent<AbstractTask>());
		}
	}

	/// <summary>
	/// Each call adds the handlers again, so calling this twice without unsubscribing makes every
	/// event reach the task twice.
	/// </summary>
	public void SubscribeGameManagerEvents()
	{
		GameManager gameManager = Singleton<GameManager>.Instance;
		gameManager.PlayerScoreChanged += this.UpdateScoreEvent;
		gameManager.PlayerCoinsChanged += this.UpdateCoinsEvent;
		gameManager.MissionCompleted += this.MissionCompletedEvent;
		gameManager.SecondChanceUsed += this.SecondChanceUsedEvent;
	}

	public void UnsubscribeGameManagerEvents()
	{
		GameManager gameManager = Singleton<GameManager>.Instance;
		gameManager.PlayerScoreChanged -= this.UpdateScoreEvent;
		gameManager.PlayerCoinsChanged -= this.UpdateCoinsEvent;
		gameManager.MissionCompleted -= this.MissionCompletedEvent;
		gameManager.SecondChanceUsed -= this.SecondChanceUsedEvent;
	}

	/// <summary>
	/// The score itself is read from GameManager; the event supplies only the new-record flag.
	/// </summary>
	private void UpdateScoreEvent(bool isNewRecord)
	{
		if (!this.HasActiveTask || this.ActiveTask.IsCompleted || !this.ActiveTaskCorrectWorkingMode())
		{
			return;
		}

		this.ActiveTask.UpdateScoreEvent(GameManager.Instance.PlayerScore, isNewRecord);
	}

	private void UpdateCoinsEvent(int addedCoins)
	{
		if (!this.HasActiveTask || this.ActiveTask.IsCompleted || !this.ActiveTaskCorrectWorkingMode())
		{
			return;
		}

		this.ActiveTask.UpdateCoinsEvent(addedCoins);
	}

	private void MissionCompletedEvent()
	{
		if (!this.HasActiveTask || this.ActiveTask.IsCompleted || !this.ActiveTaskCorrectWorkingMode())
		{
			return;
		}

		this.ActiveTask.MissionCompletedEvent();
	}

	private void SecondChanceUsedEvent()
	{
		if (!this.HasActiveTask || this.ActiveTask.IsCompleted || !this.ActiveTaskCorrectWorkingMode())
		{
			return;
		}

		this.ActiveTask.SecondChanceUsedEvent();
	}
}

//----------------------------------------------------------------------------------------------
