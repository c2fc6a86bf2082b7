/// <summary>
/// Tutorial kind: InteractiveOld at zero, or Static.
/// </summary>
public enum TutorialType
{
	InteractiveOld = 0,
	Static = 1
}
