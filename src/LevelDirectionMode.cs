/// <summary>
/// Level direction relative to rings: InsideRings at zero, or OutsideRings.
/// </summary>
public enum LevelDirectionMode
{
	InsideRings = 0,
	OutsideRings = 1
}
