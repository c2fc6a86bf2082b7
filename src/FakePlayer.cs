/*
 * A token moved on the rings like a player, with the player's speed settings and starting angle
 * size, whose visual block can be hidden.
 */
using UnityEngine;

public class FakePlayer : MoveableRingObject
{
    protected bool visible = true;

    public void SetVisible(bool state)
    {
        visible = state;
    }

    public void InitFakePlayer()
    {
        InitMoveable(GameSettings.PlayerStandartAngleSize, LevelSettings.PlayerSpeedSettings, RingMovingDirection.ClockWise, RingMovingType.Normal, 0);
    }

    protected override void UpdatePosition()
    {
        base.UpdatePosition();
        // Only an active block is touched, so this can hide the block but never re-show one
        // already inactive.
        if (VisualBlock.activeSelf)
        {
            VisualBlock.SetActive(visible);
        }
    }

    protected override void ApplyNewAnimationParameters()
    {
        transform.localScale = new Vector3(ActualScale, ActualScale, 1);
    }

    public override void SetSortingOrder(int newOrder)
    {
    }
}
