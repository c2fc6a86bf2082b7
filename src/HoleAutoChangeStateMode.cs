/// <summary>
/// How a hole changes state automatically: None at zero, Manual or Cycled.
/// </summary>
public enum HoleAutoChangeStateMode
{
	None = 0,
	Manual = 1,
	Cycled = 2
}
