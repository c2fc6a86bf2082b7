/*
 * Saw enemy that always moves as a pendulum and starts in a random direction. It tells its
 * Animator which ring side it is on, and each update it flips its sprite to face its movement.
 */
using UnityEngine;

public class OneSidedSawEnemy : BaseEnemy
{
    [SerializeField]
    private Animator Animator;

    public void InitOneSidedSawEnemy(EnemyIntervalSettings settings, float safeZone)
    {
        var direction = Random.value < 0.5f ? RingMovingDirection.ClockWise : RingMovingDirection.CounterClockWise;

        InitEnemy(GameSettings.SawEnemyStandartAngleSize, settings.SpeedSettings, direction, RingMovingType.Pendulum, safeZone);
    }

    public override void SetRingRadius(RingRadiusType radiusType)
    {
        base.SetRingRadius(radiusType);

        // The Animator's "Radius" parameter is 1 for External and 2 for any other radius type,
        // including Internal.
        switch (radiusType)
        {
            case RingRadiusType.External:
                {
                    Animator.SetInteger("Radius", 1);
                    break;
                }

            default:
                {
                    Animator.SetInteger("Radius", 2);
                    break;
                }
        }
    }

    public override void UpdateRAObject()
    {
        base.UpdateRAObject();
        // The flip is set after the base update, so it uses the rotate sign from this frame's
        // move; a sign of 1 flips the sprite horizontally.
        MainSprite.flipX = GetRotateOnMoveSign() == 1;
    }
}
