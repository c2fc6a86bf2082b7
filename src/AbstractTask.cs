/*
 * Base class for a task whose progress is saved in PlayerData under a key taken from its
 * GameObject name. Subclasses supply the goal and current values and react to game events that
 * TasksManager forwards to the active task. A task goes from NotInitialized to Active through
 * InitTask. While Active it can be reset through ResetTask, and CompleteTask grants the reward and
 * marks it Completed. The Internal hooks let subclasses seed or adjust TaskData at each of these
 * steps.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

//----------------------------------------------------------------------------------------------

public abstract class AbstractTask : MonoBehaviour
{
	[SerializeField]
	public bool IsSpecialWorkMode = false;
	[SerializeField]
	public GameMode WorkMode;

	[SerializeField]
	protected string ShortDescriptionKey;
	[SerializeField]
	protected string LongDescriptionKey;

	[SerializeField]
	public AbstractPlayer RewardPlayer;
	[SerializeField]
	public GameTheme RewardTheme;
	[SerializeField]
	public int RewardCoins = 0;
	[SerializeField]
	public Sprite CustomRewardIcon;

	[SerializeField]
	public bool MissionsUnlocker = false;
	[SerializeField]
	public bool HellUnlocker = false;

	/// <summary>
	/// The object's name is the persistence key, so renaming the task GameObject detaches it from
	/// any state and data already saved under the old name.
	/// </summary>
	public string TaskId
	{
		get { return this.gameObject.name; }
	}

	/// <summary>
	/// Nothing is cached: each read and write goes straight to PlayerData, so the state survives
	/// reloads and is shared by anything using the same id.
	/// </summary>
	public TaskState TaskState
	{
		get { return PlayerData.GetTaskState(this.TaskId); }
		protected set { PlayerData.SetTaskState(this.TaskId, value); }
	}

	protected int TaskData
	{
		get { return PlayerData.GetTaskData(this.TaskId); }
		set { PlayerData.SetTaskData(this.TaskId, value); }
	}

	public bool IsCompleted
	{
		get { return this.TaskState == TaskState.Completed; }
	}

	/// <summary>
	/// This is the 1-based position in the manager's list. A task missing from the list gets 0,
	/// because IndexOf returns -1.
	/// </summary>
	public int GetNumber()
	{
		return Singleton<TasksManager>.Instance.Tasks.IndexOf(this) + 1;
	}

	public virtual string GetDescriptionShort()
	{
		LanguageManager languageManager = SmartLocalization.LanguageManager.Instance;
		// The goal is passed twice, so a localized string can use {0} or {2} for it and {1} for
		// progress. For example, goal 5 with current 3 gives the arguments 5, 3, 5.
		return string.Format(languageManager.GetTextValue(this.ShortDescriptionKey), this.GetGoalValue(), this.GetCurrentValue(), this.GetGoalValue());
	}

	public string GetDescriptionLong()
	{
		LanguageManager languageManager = SmartLocalization.LanguageManager.Instance;
		return string.Format(languageManager.GetTextValue(this.LongDescriptionKey), this.GetGoalValue(), this.GetCurrentValue(), this.GetGoalValue());
	}

	public abstract int GetGoalValue();
	public abstract int GetCurrentValue();

	protected virtual void InternalInitTask()
	{
	}

	protected virtual void InternalResetTask()
	{
	}

	protected virtual void InternalCompleteTask()
	{
	}

	/// <summary>
	/// The division is done in float: current 3 of goal 4 gives 0.75. Nothing clamps the result, so
	/// a current value above the goal gives more than 1.
	/// </summary>
	public virtual float GetProgress()
	{
		return (float)this.GetCurrentValue() / this.GetGoalValue();
	}

	/// <summary>
	/// The icon is chosen in order of precedence: reward player, then reward theme, then the custom
	/// sprite, and otherwise the shared coins sprite from ViewManager.
	/// </summary>
	public void FillRewardIcon(Image rewardIcon)
	{
		if (this.RewardPlayer != null)
		{
			this.RewardPlayer.FillIcon(rewardIcon);
		}
		else if (this.RewardTheme != null)
		{
			this.RewardTheme.FillIcon(rewardIcon);
		}
        else if (this.CustomRewardIcon != null)
        {
            rewardIcon.sprite = this.CustomRewardIcon;
        }
        else
        {
            rewardIcon.sprite = Singleton<ViewManager>.Instance.CoinsX2Sprite;
        }
	}

	/// <summary>
	/// Only a NotInitialized task can start; InternalInitTask runs before the state flips so subclasses
	/// can seed TaskData first.
	/// </summary>
	public void InitTask()
	{
		if (this.TaskState != TaskState.NotInitialized)
		{
			return;
		}

		this.InternalInitTask();
		this.TaskState = TaskState.Active;
	}

	/// <summary>
	/// Only an Active task is reset, and its state does not change. Each subclass decides in its
	/// hook whether a reset clears progress, counts a game, or only rearms flags.
	/// </summary>
	public void ResetTask()
	{
		if (this.TaskState != TaskState.Active)
		{
			return;
		}

		this.InternalResetTask();
	}

	public void CompleteTask()
	{
		if (this.TaskState != TaskState.Active)
		{
			return;
		}

		// The hook and the reward run while the state is still Active. The state flips to
		// Completed last, so any later call returns at the guard above and the reward cannot be
		// granted twice.
		this.InternalCompleteTask();
		this.GiveReward();

		this.TaskState = TaskState.Completed;
	}

	/// <summary>
	/// Exactly one kind of reward is granted. If the reward player or theme is already owned, the
	/// chain falls through to adding RewardCoins, which may be 0.
	/// </summary>
	private void GiveReward()
	{
		if (this.RewardPlayer != null && !PlayerData.IsPlayerPurchased(this.RewardPlayer.PlayerId))
		{
			PlayerData.SetPlayerPurchased(this.RewardPlayer.PlayerId);
		}
		else if (this.RewardTheme != null && !PlayerData.IsThemePurchased(this.RewardTheme.ThemeId))
		{
			PlayerData.SetThemePurchased(this.RewardTheme.ThemeId);
		}
		else
		{
			PlayerData.CoinsCount = PlayerData.CoinsCount + this.RewardCoins;
		}
	}

	/// <summary>
	/// These event hooks do nothing by default. TasksManager calls them only on the active task,
	/// and only while it is incomplete and its mode matches.
	/// </summary>
	public virtual void UpdateScoreEvent(int newScore, bool isNewRecord)
	{

	}

	public virtual void UpdateCoinsEvent(int newCoins)
	{

	}

	public virtual void MissionCompletedEvent()
	{

	}

	public virtual void SecondChanceUsedEvent()
	{

	}
}

//----------------------------------------------------------------------------------------------
