/// <summary>
/// Record task mode: Constant at zero, Adaptive or Mixed.
/// </summary>
public enum RecordTaskMode
{
	Constant = 0,
	Adaptive = 1,
	Mixed = 2
}
