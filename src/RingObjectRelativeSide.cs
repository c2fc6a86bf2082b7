/// <summary>
/// Side an object lies on relative to a ring: left, right or Equal.
/// </summary>
public enum RingObjectRelativeSide
{
	OnLeftSide = 0,
	OnRightSide = 1,
	Equal = 2
}
