/// <summary>
/// Result of the player colliding with an enemy: Die at zero, or Slowing.
/// </summary>
public enum PlayerCollideEnemyMode
{
	Die = 0,
	Slowing = 1
}
