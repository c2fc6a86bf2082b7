/// <summary>
/// Starting state for an auto-changing hole: Random at zero, Opened or Closed.
/// </summary>
public enum HoleAutoChangeStateInitialState
{
	Random = 0,
	Opened = 1,
	Closed = 2
}
