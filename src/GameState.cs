/// <summary>
/// Game lifecycle states numbered in order: Preparing, Playing, Paused, then Finished.
/// </summary>
public enum GameState
{
	Preparing = 0,
	Playing = 1,
	Paused = 2,
	Finished = 3
}
