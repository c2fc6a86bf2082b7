/// <summary>
/// Which holes a manual close affects: none, the used one, or all.
/// </summary>
public enum HoleManualCloseMode
{
	None = 0,
	CloseUsedHole = 1,
	CloseAllHoles = 2
}
