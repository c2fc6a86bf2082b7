/// <summary>
/// Game modes: Mission at zero, which is the default, Arcade and Hell.
/// </summary>
public enum GameMode
{
	Mission = 0,
	Arcade = 1,
	Hell = 2
}
