/// <summary>
/// Ring motion: Pendulum or Normal; no member is zero, so default values match neither.
/// </summary>
public enum RingMovingType
{
	Pendulum = 1,
	Normal = 2
}
