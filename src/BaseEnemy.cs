/*
 * Base for ring enemies that can hide behind a sprite mask. When hidden, the main sprite slides by
 * half its height and the mask is switched on, so only the part inside the mask shows. Subclasses
 * set up movement through InitEnemy. Each radius change swaps the mask sprite to match the ring
 * side.
 */
using UnityEngine;

public abstract class BaseEnemy : MoveableRingObject
{
    [SerializeField]
    protected SpriteMask EnemyMask;
    [SerializeField]
    protected Sprite externalMaskSprite;
    [SerializeField]
    protected Sprite internalMaskSprite;

    protected void InitEnemy(float size, SpeedSettings spdStgs, RingMovingDirection direction, RingMovingType movingType, float safeZone)
    {
        InitMoveable(size, spdStgs, direction, movingType, safeZone);
    }

    public override void SetRingRadius(RingRadiusType radiusType)
    {
        base.SetRingRadius(radiusType);
        UpdateMask();
    }

    public override void SetSortingOrder(int newOrder)
    {
        base.SetSortingOrder(newOrder);

        // The mask's front order is set to newOrder and its back order to newOrder - 1, so the
        // mask's range spans the single order that was passed to the base call.
        if (EnemyMask != null)
        {
            EnemyMask.frontSortingOrder = newOrder;
            EnemyMask.backSortingOrder = newOrder - 1;
        }
    }

    public void SetHided(bool newValue, bool withAnimation)
    {
        // Asking for the current state does nothing, so a repeated call doesn't restart a tween.
        if (newValue == IsHided)
        {
            return;
        }

        var normalOffsetValue = CalculateSpriteOffset(RingRadiusType);
        // When hiding, the target is half the sprite height, negated on the internal side. For
        // example, height 2 gives 1 when external and -1 when internal. When showing, the target
        // is the normal offset for the current radius.
        var finOffsetValue = newValue ? (MainSprite.size.y / 2 * (RingRadiusType == RingRadiusType.Internal ? -1 : 1)) : normalOffsetValue;

        if (withAnimation)
        {
            // Hiding turns the mask on before the 0.1 s slide, so the sprite is clipped as it
            // moves. Showing waits until the slide back has finished before turning the mask off,
            // so the sprite stays clipped while moving.
            if (newValue)
            {
                IsHided = newValue;
                UpdateMaskEnable();
                LeanTween.moveLocal(
                    MainSprite.gameObject,
                    new Vector3(0, finOffsetValue, MainSprite.transform.localPosition.z),
                    0.1f
                );
            }
            else
            {
                LeanTween.moveLocal(
                    MainSprite.gameObject,
                    new Vector3(0, finOffsetValue, MainSprite.transform.localPosition.z),
                    0.1f
                ).setOnComplete(
                    delegate ()
                    {
                        IsHided = newValue;
                        UpdateMaskEnable();
                    }
                );
            }
        }
        else
        {
            IsHided = newValue;
            UpdateMaskEnable();
            MainSprite.transform.localPosition = new Vector3(0, finOffsetValue, MainSprite.transform.localPosition.z);
        }
    }

    protected float GetEnemyMaxSpeed(float additional)
    {
        // The limit follows the player's current angle speed. For example, a player speed of 90
        // with additional 10 gives 100.
        return GameManager.Instance.Player.AngleSpeed + additional;
    }

    protected void UpdateMask()
    {
        // The method returns early until both references are set. A radius type other than
        // External or Internal leaves the mask sprite as it was.
        if (MainSprite == null || EnemyMask == null)
        {
            return;
        }

        switch (RingRadiusType)
        {
            case RingRadiusType.External:
                {
                    EnemyMask.sprite = externalMaskSprite;
                    break;
                }

            case RingRadiusType.Internal:
                {
                    EnemyMask.sprite = internalMaskSprite;
                    break;
                }
        }
    }

    protected void UpdateMaskEnable()
    {
        // Unlike UpdateMask, there is no null check here, so EnemyMask and MainSprite must both be
        // assigned.
        EnemyMask.enabled = IsHided;
        MainSprite.maskInteraction = IsHided ? SpriteMaskInteraction.VisibleInsideMask : SpriteMaskInteraction.None;
    }
}
