/*
 * Base class for objects placed on a ring by an angle and one of the ring's radii, plus helpers
 * for angular distance, overlap, colors and direction. UpdatePosition turns AnglePosition and the
 * parent ring's radii into a local position normalized by the base radius. It rotates the
 * transform so its local up axis points away from the ring centre, then offsets the sprite along
 * that axis. Attaching to a ring sets scale and color from the ring's style and parameters, and
 * repositions the object unless an animation is running. Angles are degrees measured from the +y
 * axis toward +x.
 */
using UnityEngine;

public abstract class RingObject : ScaleColorAnimationSupported {

    #region Vars

    #region Optimization

    protected LevelSettings LevelSettings { get { return GameManager.LevelSettings; } }

    #endregion

    #region Info vars

    public RingRadiusType RingRadiusType { get; protected set; }

    public float BaseAngleSize { get; protected set; }

    /// <summary>
    /// Scaled by the ring's RingObjectScale when parameters exist; for example a base of 20 degrees
    /// at scale 1.5 gives 30. Collision tests use this size.
    /// </summary>
    public virtual float ActualAngleSize {
        get {
            if (ParentRing == null || ParentRing.CurentRingParameters == null)
                return BaseAngleSize;

            return BaseAngleSize * ParentRing.CurentRingParameters.RingObjectScale;
        }
    }

    public virtual float AnglePosition { get; protected set; }

    public float SafeZone { get; protected set; }

    /// <summary>
    /// Статический - rotationSpeed = 0
    /// </summary>
    public virtual bool IsStatic { get { return true; } }

    public virtual bool IsHided { get; protected set; }
    /// <summary>
    /// While this is true, UpdateRAObject leaves the transform to a running tween.
    /// </summary>
    protected virtual bool IsAnimating { get; set; }

    #endregion

    #region Other vars

    [SerializeField] public GameObject VisualBlock;
    [SerializeField] protected SpriteRenderer MainSprite;

    [SerializeField] protected bool OffsetByWall;
    [SerializeField] protected bool OffsetBySprite;
    [SerializeField] protected float FixedOffset;
    [SerializeField] protected bool RotateByPosition;

    #endregion

    #endregion

    #region Const Vars

    protected const float ForbiddenAlways = -999;
    protected const float ForbiddenTillCollide = -99;

    #endregion


    #region Methods - [From Outside]

    #region Init

    protected virtual void Init(float size, float safeZone) {
        BaseAngleSize = size;
        SafeZone = safeZone;

        IsHided = false;
        IsAnimating = false;
    }

    #endregion

    #region Events

    public virtual void SetPosition(float position) {
        AnglePosition = position;
    }

    public virtual void SetRingRadius(RingRadiusType radiusType) {
        RingRadiusType = radiusType;
    }

    protected override void OnAttachedNewRing() {
        if (ParentRing.CurentRingStyle != null) {
            RingStyle rs = ParentRing.CurentRingStyle;
            RingParameters rp = ParentRing.CurentRingParameters;

            // Scale is the product of the style's, the parameters' and the ring's base object
            // scale. With no style the scale is 0 and the color white, because GetRingObjectColor
            // returns white for a null style.
            SetScaleColor(
                rs.RingObjectScale * rp.RingObjectScale * Ring.BaseObjectScale,
                RingObjectUtils.GetRingObjectColor(this, rs),
                false
            );
        } else {
            SetScaleColor(
                0,
                RingObjectUtils.GetRingObjectColor(this, null),
                false
            );
        }
        

        // Skipped mid-animation so a ring-change tween is not snapped out of its path.
        if (!IsAnimating)
            UpdatePosition();
    }

    public override void SetSortingOrder(int newOrder) {
        if (MainSprite != null)
            MainSprite.sortingOrder = newOrder;
    }

    protected override void ApplyNewAnimationParameters() {
        transform.localScale = new Vector3(ActualScale, ActualScale, 1);

        if (MainSprite != null)
            MainSprite.color = ActualColor;
    }

    #endregion

    #region Update

    public override void UpdateRAObject() {
        if (IsHided || IsAnimating)
            return;

        UpdatePosition();
    }

    protected virtual void UpdatePosition() {
        if (VisualBlock == null)
            return;

        float radiusValue = ParentRing.GetRadiusValue(RingRadiusType);
        // A radius of zero or less hides the visuals, but the transform is still updated.
        VisualBlock.SetActive(radiusValue > 0);

        UpdateMainTransformPosition();
        UpdateSpritePosition();

        if (!RotateByPosition && MainSprite != null) {
            // Cancels the parent's -AnglePosition rotation, so the sprite keeps the ring's
            // orientation.
            MainSprite.transform.localRotation = Quaternion.Euler(0, 0, AnglePosition);
        }
    }

    protected void UpdateMainTransformPosition() {
        transform.localPosition = CalculateMainTransformPosition(RingRadiusType, AnglePosition);
        transform.localRotation = Quaternion.Euler(0, 0, -AnglePosition);
    }

    protected void UpdateSpritePosition() {
        if (MainSprite == null)
            return;

        Vector3 pos = MainSprite.transform.localPosition;
        // Only y changes: x is reset to 0 and z is kept.
        pos.Set(Vector3.zero.x, CalculateSpriteOffset(RingRadiusType), pos.z);

        MainSprite.transform.localPosition = pos;
    }

    protected virtual Vector3 CalculateMainTransformPosition(RingRadiusType ringRadiusType, float anglePosition, bool divideByBase = true) {
        float radiusValue = ParentRing.GetRadiusValue(ringRadiusType);
        float radiusBase = ParentRing.GetRadiusValue(RingRadiusType.Base);

        // The radius is normalized by the base radius, so Base lies on the unit circle. For
        // example, angle 90 with radius 2 and base 4 gives (0.5, 0), and angle 0 gives (0, 0.5). A
        // zero base radius collapses to the centre, and divideByBase false uses radius 1.
        if (divideByBase) {
            if (radiusBase != 0) {
                radiusValue /= radiusBase;
            } else {
                radiusValue = 0;
            }
        } else {
            radiusValue = 1;
        }

        float xPosition = Mathf.Sin(Mathf.PI / 180 * anglePosition) * radiusValue;
        float yPosition = Mathf.Cos(Mathf.PI / 180 * anglePosition) * radiusValue;

        return new Vector3(xPosition, yPosition, transform.localPosition.z);
    }

    protected virtual float CalculateSpriteOffset(RingRadiusType ringRadiusType) {
        // Returns a signed local y offset, negative on Base and positive on Internal. For example,
        // FixedOffset 0.1 with a sprite height of 0.4 and OffsetBySprite on gives -0.1 - 0.2 =
        // -0.3 on Base and 0.1 + 0.2 = 0.3 on Internal. External keeps only 0.1, since the sprite
        // and wall terms skip it.
        float offset = FixedOffset;
        if (ringRadiusType == RingRadiusType.Base)
            offset *= -1;

        if (OffsetBySprite) {
            if (ringRadiusType == RingRadiusType.Base) {
                offset += -MainSprite.size.y / 2f;
            } else if (ringRadiusType == RingRadiusType.Internal) {
                offset += MainSprite.size.y / 2f;
            }
        }

        if (OffsetByWall) {
            float wallWidth = ParentRing.GetWallWidth(ringRadiusType);

            if (ringRadiusType == RingRadiusType.Base) {
                offset -= wallWidth;
            } else if (ringRadiusType == RingRadiusType.Internal) {
                offset += wallWidth;
            }
        }

        return offset;
    }

    #endregion

    #endregion

}

/// <summary>
/// Stateless helpers, several written as extension methods on RingObject.
/// </summary>
public static class RingObjectUtils {

    #region Angle Distance & Сollision

    public static float AngleDistance(float position1, float position2) {
        // Returns the shortest arc between two angles; for example 350 and 10 differ by 340, which
        // folds to 20. Only one fold is done, so inputs are expected to lie within one turn of
        // each other.
        float dist = Mathf.Abs(position1 - position2);
        if (dist > 180)
            dist = 360 - dist;

        return dist;
    }

    public static float AngleDistance(this RingObject ro1, RingObject ro2) {
        return AngleDistance(ro1.AnglePosition, ro2.AnglePosition);
    }

    public static float AngleDistance(this RingObject ro, float position) {
        return AngleDistance(ro.AnglePosition, position);
    }

    public static bool IsTouched(float position1, float size1, float position2, float size2) {
        float dist = AngleDistance(position1, position2);
        // Arcs overlap when their centres are no farther apart than the two half-sizes; for
        // example sizes 20 and 10 touch up to 15 degrees apart.
        return dist <= size1 / 2f + size2 / 2f;
    }

    public static bool IsTouched(RingObject ro1, RingObject ro2) {
        return IsTouched(ro1.AnglePosition, ro1.ActualAngleSize, ro2.AnglePosition, ro2.ActualAngleSize);
    }

    public static bool IsTouchedCenter(float position1, float size1, float position2, float size2) {
        float dist = AngleDistance(position1, position2);
        // True when either centre lies inside the other's arc, so only the larger half-size
        // counts; for example sizes 20 and 10 touch up to 10 degrees apart.
        return dist <= size1 / 2f || dist <= size2 / 2f;
    }

    public static bool IsTouchedCenter(RingObject ro1, RingObject ro2) {
        return IsTouchedCenter(ro1.AnglePosition, ro1.ActualAngleSize, ro2.AnglePosition, ro2.ActualAngleSize);
    }

    public static bool IsTouchedSafe(float position1, float size1, float safeZone1, float position2, float size2, float safeZone2) {
        // Only the larger of the two safe zones widens the limit, not their sum.
        float safeZone = Mathf.Max(safeZone1, safeZone2);
        float dist = AngleDistance(position1, position2);
        return dist <= size1 / 2f + size2 / 2f + safeZone;
    }

    #endregion

    #region Color

    public static Color GetRingObjectColor(this RingObject ro, RingStyle style) {
        // Type tests run in order and the first match wins. Coins and hole keys share the coin
        // color, and anything unmatched is white.
        if (ro == null || style == null)
            return Color.white;

        if (ro is BaseEnemy)
            return style.EnemyColor;
        if (ro is VisualMark)
            return style.WallColor;
        if (ro is Coin)
            return style.CoinColor;
        if (ro is HoleKey)
            return style.CoinColor;

        if (ro is Hole) {
            return style.HoleColor;
        }

        return Color.white;
    }

    #endregion

    #region Radius & Moving

    /// <summary>
    /// External becomes Internal and Internal becomes External; Base stays.
    /// </summary>
    public static RingRadiusType GetOppositeRadius(RingRadiusType radiusType) {
        if (radiusType == RingRadiusType.External)
            return RingRadiusType.Internal;
        if (radiusType == RingRadiusType.Internal)
            return RingRadiusType.External;
        return radiusType;
    }

    public static RingMovingDirection GetOppositeDirection(RingMovingDirection direction) {
        if (direction == RingMovingDirection.CounterClockWise)
            return RingMovingDirection.ClockWise;
        if (direction == RingMovingDirection.ClockWise)
            return RingMovingDirection.CounterClockWise;
        return direction;
    }

    public static RingMovingDirection GetRelativeSide(this RingObject mainObject, RingObject relativeObject) {
        // Equal angles count as ClockWise; otherwise the side is chosen across the shorter arc.
        // Main 10 with relative 50 gives ClockWise, while main 10 with relative 350 (a difference
        // of 340) gives CounterClockWise.
        if (mainObject.AnglePosition == relativeObject.AnglePosition)
            return RingMovingDirection.ClockWise;

        float relativePosition = Mathf.Abs(mainObject.AnglePosition - relativeObject.AnglePosition);

        if (mainObject.AnglePosition < relativeObject.AnglePosition) {
            return relativePosition <= 180 ? RingMovingDirection.ClockWise : RingMovingDirection.CounterClockWise;
        } else {
            return relativePosition <= 180 ? RingMovingDirection.CounterClockWise : RingMovingDirection.ClockWise;
        }
    }

    #endregion

}
