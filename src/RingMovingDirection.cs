/// <summary>
/// Ring direction valued +1 and -1, so a cast gives a sign; no member is zero.
/// </summary>
public enum RingMovingDirection
{
	ClockWise = 1,
	CounterClockWise = -1
}
