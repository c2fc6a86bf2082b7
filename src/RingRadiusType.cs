/// <summary>
/// Which ring radius is meant: External at zero, Internal or Base.
/// </summary>
public enum RingRadiusType
{
	External = 0,
	Internal = 1,
	Base = 2
}
