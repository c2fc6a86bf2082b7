/// <summary>
/// Player special abilities: None at zero plus six shield, coin and key effects.
/// </summary>
public enum PlayerSpecialAbility
{
	None = 0,
	ShieldX1 = 1,
	CoinsX2 = 2,
	CoinsX3 = 3,
	CoinsMagnet = 4,
	KeysMagnet = 5,
	CoinsMiss = 6
}
