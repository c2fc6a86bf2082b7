/// <summary>
/// Selection between Players at zero, and Themes.
/// </summary>
public enum ThemesPlayersMode
{
	Players = 0,
	Themes = 1
}
