/*
 * Saw enemy that can be paired. A side with no parent moves normally and drives its child side.
 * The child copies the parent's angle, rotation, flip, direction, speed, size and color, and runs
 * its own collision check. If either side is hidden, or the game isn't in the Playing state, a
 * side only refreshes its position.
 */
using UnityEngine;

public class TwoSidedSawEnemy : BaseEnemy
{
    [SerializeField]
    private Animator Animator;

    public TwoSidedSawEnemy ParentSawSide { get; protected set; }
    public TwoSidedSawEnemy ChildSawSide { get; set; }

    public override float ActualAngleSize
    {
        get
        {
            // A child reports its parent's size; the direction and speed getters below defer to
            // the parent in the same way.
            if (ParentSawSide != null)
            {
                return ParentSawSide.ActualAngleSize;
            }

            return base.ActualAngleSize;
        }
    }

    protected override void ApplyNewAnimationParameters()
    {
        if (ParentSawSide == null)
        {
            base.ApplyNewAnimationParameters();
        }
        else
        {
            ApplyNewAnimationParametersChild();
        }
    }

    protected void ApplyNewAnimationParametersChild()
    {
        if (ParentSawSide == null)
        {
            return;
        }

        // The child's scale is the parent's scale times the parent ring's base radius divided by
        // this ring's base radius. For example, parent radius 4, child radius 2 and parent scale 1
        // give 2. A zero radius gives zero scale instead of dividing by zero.
        var self = ParentRing.GetRadiusValue(RingRadiusType.Base);
        if (self == 0)
        {
            transform.localScale = Vector3.zero;
        }
        else
        {
            transform.localScale = ParentSawSide.transform.localScale * (ParentSawSide.ParentRing.GetRadiusValue(RingRadiusType.Base) / self);
        }

        if (MainSprite != null)
        {
            MainSprite.color = ParentSawSide.MainSprite.color;
        }
    }

    public override RingMovingDirection RingMovingDirection
    {
        get
        {
            if (ParentSawSide != null)
            {
                return ParentSawSide.RingMovingDirection;
            }

            return base.RingMovingDirection;
        }
    }

    public override float AngleSpeed
    {
        get
        {
            if (ParentSawSide != null)
            {
                return ParentSawSide.AngleSpeed;
            }


            return base.AngleSpeed;
        }
    }

    public override void UpdateRAObject()
    {
        // A hidden side skips even its position refresh.
        if (IsHided)
        {
            return;
        }

        if ((GameManager.Instance.GameState != GameState.Playing) ||
                    (ParentSawSide != null && ParentSawSide.IsHided) ||
                    (ChildSawSide != null && ChildSawSide.IsHided))
        {
            UpdatePosition();
            return;
        }

        // Only a side without a parent runs the base update. A child moves only when its parent's
        // ChildSawSide points to it. InitTwoSidedSawEnemy sets ParentSawSide only, so the link on
        // the parent has to be set through the public setter.
        if (ParentSawSide == null)
        {
            base.UpdateRAObject();
            MainSprite.flipX = GetRotateOnMoveSign() == 1;

            if (ChildSawSide != null)
            {
                ChildSawSide.UpdateChildSide();
            }
        }
    }

    protected void UpdateChildSide()
    {
        if (ParentSawSide == null)
        {
            return;
        }

        // The angle is copied before UpdatePosition so the child is placed at the parent's angle.
        // The rotation and flip are copied afterwards, and collisions are checked last, at the new
        // position.
        AnglePosition = ParentSawSide.AnglePosition;

        UpdatePosition();

        TransformToRotateOnMove.localRotation = ParentSawSide.TransformToRotateOnMove.localRotation;
        MainSprite.flipX = ParentSawSide.MainSprite.flipX;

        CheckCollisions();
    }

    public void InitTwoSidedSawEnemy(EnemyIntervalSettings settings, TwoSidedSawEnemy parentSawSide, float safeZone)
    {
        ParentSawSide = parentSawSide;

        // A child also rolls its own direction here, but its direction getter returns the
        // parent's.
        var direction = Random.value < 0.5f ? RingMovingDirection.ClockWise : RingMovingDirection.CounterClockWise;
        InitEnemy(GameSettings.SawEnemyStandartAngleSize, settings.SpeedSettings, direction, RingMovingType.Pendulum, safeZone);
    }

    public override void SetRingRadius(RingRadiusType radiusType)
    {
        base.SetRingRadius(radiusType);

        // The Animator's "Radius" parameter is 1 for External and 2 for any other radius type.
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
}
