/// <summary>
/// Enemy kinds: saws and a ball, None at zero, Random set apart at 99.
/// </summary>
public enum EnemyType
{
	None = 0,
	OneSidedSawStatic = 1,
	OneSidedSawPendulum = 2,
	TwoSidedSawPendulum = 3,
	BallNormal = 4,
	Random = 99
}
