/// <summary>
/// Task lifecycle: NotInitialized at zero, which is the default, then Active, Completed.
/// </summary>
public enum TaskState
{
	NotInitialized = 0,
	Active = 1,
	Completed = 2
}
