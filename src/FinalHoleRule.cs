/// <summary>
/// Rule for the final hole: Regular at zero, or RemoteKey.
/// </summary>
public enum FinalHoleRule
{
	Regular = 0,
	RemoteKey = 1
}
