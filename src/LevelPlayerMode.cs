/// <summary>
/// Player mode for a level: Default at zero, or Special.
/// </summary>
public enum LevelPlayerMode
{
	Default = 0,
	Special = 1
}
