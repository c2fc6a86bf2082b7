/// <summary>
/// Hole spacing: Regular, Tight or SuperTight, numbered in that order.
/// </summary>
public enum HolePositioningType
{
	Regular = 0,
	Tight = 1,
	SuperTight = 2
}
