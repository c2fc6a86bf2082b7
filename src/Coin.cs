/*
 * Ring item with the coin angle size and no safe zone; activating it adds one player coin.
 */
using UnityEngine;

public class Coin : RingItem
{
    public void InitCoin()
    {
        InitItem(GameSettings.CoinAngleSize, 0.0f);
        gameObject.name = "Coin";
    }

    protected override void InternalActivate()
    {
        Singleton<GameManager>.Instance.IncreasePlayerCoins();
    }
}
