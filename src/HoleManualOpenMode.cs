/// <summary>
/// How a hole opens in manual mode: Opened at zero, TimeDelay or Key.
/// </summary>
public enum HoleManualOpenMode
{
	Opened = 0,
	TimeDelay = 1,
	Key = 2
}
