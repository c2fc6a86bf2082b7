/// <summary>
/// Speed rule for moving objects: Constant at zero, or dynamic by rings or time.
/// </summary>
public enum MoveableSpeedType
{
	Constant = 0,
	DynamicByRings = 1,
	DynamicByTime = 2
}
