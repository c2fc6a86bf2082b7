/// <summary>
/// Reason a game was lost: enemy collision, timeout, or level goal not reached.
/// </summary>
public enum LoseCause
{
	EnemyCollide = 0,
	TimeOut = 1,
	LevelGoalNotReached = 2
}
