/// <summary>
/// Main screen mode: Arcade at zero, or Hell.
/// </summary>
public enum MainScreenMode
{
	Arcade = 0,
	Hell = 1
}
