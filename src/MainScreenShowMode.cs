/// <summary>
/// Context for showing the main screen: Regular, or after an arcade record, mission loss or
/// completion.
/// </summary>
public enum MainScreenShowMode
{
	Regular = 0,
	AfterArcadeRecord = 1,
	AfterMissionLose = 2,
	AfterMissionCompleted = 3
}
