/// <summary>
/// Theme choice for a level: Default at zero, Mix or Special.
/// </summary>
public enum LevelThemeMode
{
	Default = 0,
	Mix = 1,
	Special = 2
}
