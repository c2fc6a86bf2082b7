/*
 * Circle enemy that picks a clockwise or counterclockwise direction with even odds. It starts at
 * the standard circle size and refreshes its mask sprite whenever it switches radius.
 */
using UnityEngine;

public class CircleEnemy : BaseEnemy
{
    public void InitBallEnemy(EnemyIntervalSettings settings, RingMovingType movingType, float safeZone)
    {
        var direction = Random.value < 0.5f ? RingMovingDirection.ClockWise : RingMovingDirection.CounterClockWise;

        InitEnemy(GameSettings.CircleEnemyStandartAngleSize, settings.SpeedSettings, direction, movingType, safeZone);

        // Applies the mask state straight after init, so the mask matches IsHided from the start.
        UpdateMaskEnable();
    }

    protected override void SwitchRadius()
    {
        base.SwitchRadius();
        UpdateMask();
    }
}
