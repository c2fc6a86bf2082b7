/// <summary>
/// Arcade test setting: None at zero, then AlwaysEasy or Wave.
/// </summary>
public enum ABArcadeTestState
{
	None = 0,
	AlwaysEasy = 1,
	Wave = 2
}
