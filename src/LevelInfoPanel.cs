/// <summary>
/// Info panel shown for a level: None at zero, or one of four readouts.
/// </summary>
public enum LevelInfoPanel
{
	None = 0,
	PlayerScores = 1,
	UncollectedCoins = 2,
	LevelTimer = 3,
	RingsTillFinish = 4
}
