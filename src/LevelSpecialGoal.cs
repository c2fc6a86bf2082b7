/// <summary>
/// Extra goal for a level: None at zero, or CollectAllCoins.
/// </summary>
public enum LevelSpecialGoal
{
	None = 0,
	CollectAllCoins = 1
}
