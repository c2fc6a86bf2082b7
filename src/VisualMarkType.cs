/// <summary>
/// Visual mark kind: LastResult at zero, or Record.
/// </summary>
public enum VisualMarkType
{
	LastResult = 0,
	Record = 1
}
