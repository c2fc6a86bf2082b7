/*
 * Moves a ring object around its ring at an angular speed that can ramp from a start speed to a
 * max speed, either over time or by ring index, through an easing function. Each frame
 * UpdateRAObject advances the angle, optionally spins a transform, checks overlaps with other
 * objects on the same radius, and ramps the speed. A hole collision either reverses direction or
 * hops the object to the adjacent ring through a two-stage tween. During that tween IsAnimating
 * suppresses per-frame updates and further ring changes. InitMoveable must run before any update,
 * since speeds and timers come from the SpeedSettings it stores.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class MoveableRingObject : RingObject {

    #region Vars

    #region User vars

    protected virtual SpeedSettings SpeedSettings { get; set; }

    #endregion

    #region Calc vars

    /// <summary>
    /// A value of -1 marks a ramp that is disabled or finished. UpdateRAObject advances speedTimer
    /// only while it differs from -1.
    /// </summary>
    protected float speedTimer = 0;
    protected float speedRingCounter = 0;

    #endregion

    #region Optimization

    /// <summary>
    /// Reused every frame so CheckCollisions walks a snapshot without allocating. The loop is then
    /// unaffected if a collision handler changes the ring's own collection.
    /// </summary>
    private readonly List<RingObject> ringObjectsCopy = new List<RingObject>();

    #endregion

    #region Info vars

    public virtual RingMovingDirection RingMovingDirection { get; protected set; }
    public virtual RingMovingType RingMovingType { get; protected set; }
    public virtual float AngleSpeed { get; protected set; }

    protected float StartSpeed { get; set; }
    protected float MaxSpeed { get; set; }

    /// <summary>
    /// A speed of zero or less counts as static.
    /// </summary>
    public override bool IsStatic { get { return AngleSpeed <= 0; } }

    #endregion

    #region Other vars

    [SerializeField] protected bool RotateOnMove;
    [SerializeField] protected Transform TransformToRotateOnMove;

    #endregion

    #endregion

    #region Init

    protected void InitMoveable(float size, SpeedSettings spdStgs, RingMovingDirection direction, RingMovingType movingType, float safeZone) {
        Init(size, safeZone);

        SpeedSettings = spdStgs;
        RingMovingDirection = direction;
        RingMovingType = movingType;

        InitSpeedValues();
        InitSpeedTimerAndCounter();

        // Speed starts at StartSpeed whatever the ramp type; the ramps raise it from there.
        AngleSpeed = StartSpeed;
    }

    protected virtual void InitSpeedValues() {
        SpeedSettings s = SpeedSettings;

        StartSpeed = s.StartSpeed.Value;
        MaxSpeed = SpeedSettings.MaxSpeed;
    }

    protected virtual void InitSpeedTimerAndCounter() {
        // Only the timer for the configured speed type starts at 0; the other is set to -1.
        speedTimer = SpeedSettings.SpeedType == MoveableSpeedType.DynamicByTime ? 0 : -1;
        speedRingCounter = SpeedSettings.SpeedType == MoveableSpeedType.DynamicByRings ? 0 : -1;
    }

    #endregion

    #region Methods

    #region Change Sides, Speed and Radius

    protected virtual void SwitchRadius() {
        RingRadiusType = RingObjectUtils.GetOppositeRadius(RingRadiusType);
    }

    protected void SwitchDirection() {
        RingMovingDirection = RingObjectUtils.GetOppositeDirection(RingMovingDirection);
    }

    #endregion

    #region Change Ring

    protected void MoveNextRing() {
        ChangeRing(ParentRing.NextRing);
    }

    protected void MovePreviousRing() {
        ChangeRing(ParentRing.PreviousRing);
    }

    protected virtual void ChangeRing(Ring nextRing) {
        if (nextRing == null)
            return;

        if (IsAnimating)
            return;

        ChangeRingAnimationOne(nextRing);
    }

    private void ChangeRingAnimationOne(Ring nextRing) {
        IsAnimating = true;

        // First stage: slide the object ahead by five times the direction's integer value in
        // degrees, at its current radius, while the sprite moves back to offset 0, both over 0.05
        // s.
        Vector3 pos1 = CalculateMainTransformPosition(RingRadiusType, AnglePosition + 5 * (int) RingMovingDirection);
        Vector3 spritePos1 = new Vector3(0, 0, MainSprite.transform.localPosition.z);

        // Radius, direction and ring switch only when this tween completes, so the object stays on
        // its old ring until then.
        LeanTween.moveLocal(gameObject, pos1, 0.05f).setOnComplete(() => {
            SwitchRadius();
            SwitchDirection();

            nextRing.AttachToRing(this, false);

            ChangeRingAnimationTwo();
        });

        LeanTween.moveLocal(MainSprite.gameObject, spritePos1, 0.05f);
    }

    private void ChangeRingAnimationTwo() {
        // Second stage, on the new ring: tween back to the unchanged AnglePosition at the switched
        // radius and restore the sprite offset for that radius. The final UpdatePosition snaps to
        // the exact layout once IsAnimating is cleared.
        Vector3 pos2 = CalculateMainTransformPosition(RingRadiusType, AnglePosition);
        Vector3 spritePos2 = new Vector3(0, CalculateSpriteOffset(RingRadiusType), MainSprite.transform.localPosition.z);

        LeanTween.moveLocal(gameObject, pos2, 0.05f).setOnComplete(() => {
            IsAnimating = false;
            UpdatePosition();
        });

        LeanTween.moveLocal(MainSprite.gameObject, spritePos2, 0.05f);
    }

    #endregion

    #region Update Angle, Sprite and Position

    public override void UpdateRAObject() {
        if (IsHided || IsAnimating)
            return;

        // Outside play the object does not move, but its transform keeps tracking the ring's
        // current radii.
        if (Singleton<GameManager>.Instance.GameState != GameState.Playing) {
            UpdatePosition();
            return;
        }

        UpdateAnglePosition();
        if (RotateOnMove && TransformToRotateOnMove != null)
            UpdateSpriteRotation();

        CheckCollisions();

        if (speedTimer != -1) {
            speedTimer += Time.deltaTime;
            IncreaseSpeedByTime();
        }
    }

    protected virtual void UpdateAnglePosition(bool updatePosition = true) {
        // Only one wrap is applied, so the step must stay under 360 degrees per frame; for example
        // 355 + 10 = 365 becomes 5.
        AnglePosition += Time.deltaTime * AngleSpeed * (int) RingMovingDirection;

        if (AnglePosition >= 360) {
            AnglePosition -= 360;
        } else if (AnglePosition < 0) {
            AnglePosition += 360;
        }

        if (updatePosition)
            UpdatePosition();
    }

    protected virtual void UpdateSpriteRotation() {
        float speed = AngleSpeed;

        // A static object still spins as if it were moving at 100 degrees per second.
        if (speed == 0)
            speed = 100;

        float rotSign = GetRotateOnMoveSign();
        float angle = rotSign * speed * Time.deltaTime * ParentRing.CurentRingParameters.RingObjectRotationMult;

        // Base doubles the spin. For example, speed 90, multiplier 1 and deltaTime 0.02 give 1.8
        // degrees, or 3.6 on Base.
        if (RingRadiusType == RingRadiusType.Base) {
            angle *= 2;
        }

        TransformToRotateOnMove.localRotation = Quaternion.Euler(0, 0, TransformToRotateOnMove.localRotation.eulerAngles.z + angle);
    }

    /// <summary>
    /// Base and Internal spin in opposite senses for the same direction, and External returns 1 for
    /// either direction.
    /// </summary>
    protected int GetRotateOnMoveSign() {
        if (RingRadiusType == RingRadiusType.Base) {
            return RingMovingDirection == RingMovingDirection.ClockWise ? 1 : -1;
        } else if (RingRadiusType == RingRadiusType.Internal) {
            return RingMovingDirection == RingMovingDirection.ClockWise ? -1 : 1;
        } else {
            return 1;
        }
    }

    #endregion

    #region Speed

    protected void IncreaseSpeedByRing() {
        // Beyond MaxSpeedRing the speed is left unchanged; at exactly MaxSpeedRing it is pinned to
        // MaxSpeed.
        if (SpeedSettings.SpeedType != MoveableSpeedType.DynamicByRings || ParentRing.IndexFromStart > SpeedSettings.MaxSpeedRing)
            return;

        if (ParentRing.IndexFromStart >= SpeedSettings.MaxSpeedRing) {
            AngleSpeed = MaxSpeed;
        } else {
            EasingFunction.Function f = EasingFunction.GetFunction(SpeedSettings.SpeedFunction);
            // Progress is the ring index over MaxSpeedRing; for example index 2 of 8 gives 0.25
            // before easing.
            float value = f(ParentRing.IndexFromStart / (float) SpeedSettings.MaxSpeedRing);

            AngleSpeed = StartSpeed + (MaxSpeed - StartSpeed) * value;
        }
    }

    protected void IncreaseSpeedByTime() {
        if (SpeedSettings.SpeedType != MoveableSpeedType.DynamicByTime)
            return;

        // At the end the speed is pinned to MaxSpeed and the timer is set to -1, which stops
        // UpdateRAObject from calling this again.
        if (speedTimer >= SpeedSettings.MaxSpeedTime) {
            AngleSpeed = MaxSpeed;

            speedTimer = -1;
        } else {
            EasingFunction.Function f = EasingFunction.GetFunction(SpeedSettings.SpeedFunction);
            // For example, with StartSpeed 60, MaxSpeed 180, MaxSpeedTime 10 and timer 5, an
            // easing result of 0.5 gives a speed of 60 + 120 * 0.5 = 120.
            float value = f(speedTimer / SpeedSettings.MaxSpeedTime);

            AngleSpeed = StartSpeed + (MaxSpeed - StartSpeed) * value;
        }
    }

    protected void ResetSpeed() {
        InitSpeedTimerAndCounter();

        AngleSpeed = StartSpeed;
    }

    #endregion

    #region Collisions

    protected void CheckCollisions() {
        ringObjectsCopy.Clear();
        // Only objects on this object's own radius are candidates.
        ringObjectsCopy.AddRange(ParentRing.GetRingObjects<RingObject>(RingRadiusType));

        foreach (RingObject ro in ringObjectsCopy) {
            if (ro == this || ro.IsHided)
                continue;

            CheckCollision(ro);
        }
    }

    /// <summary>
    /// Type tests run in order and select the matching IsCollide and OnCollision overloads; objects
    /// that are AbstractPlayer get no handling here.
    /// </summary>
    private void CheckCollision(RingObject ro) {
        if (ro is Hole) {
            Hole ho = (Hole) ro;

            if (IsCollide(ho)) {
                OnCollision(ho);
            }
        } else if (ro is AbstractPlayer) {
        } else if (ro is RingItem) {
            RingItem ri = (RingItem) ro;

            if (IsCollide(ri)) {
                OnCollision(ri);
            }
        } else if (ro is BaseEnemy) {
            BaseEnemy ri = (BaseEnemy) ro;

            // The cast selects the plain angular-overlap overload.
            if (IsCollide((RingObject) ri)) {
                OnCollision(ri);
            }
        } else {
            if (IsCollide(ro)) {
                OnCollision(ro);
            }
        }
    }

    public bool IsCollide(Hole hole) {
        // The hole decides both whether it touches this object and whether it is available to it.
        return hole.IsHoleTouchedObject(this) && hole.IsHoleAvailableForObject(this);
    }

    public bool IsCollide(RingObject ro) {
        return RingObjectUtils.IsTouched(this, ro);
    }

    public bool IsCollide(RingItem ri) {
        return ri.IsItemTouchedObject(this) && ri.IsItemAvailableForObject(this);
    }

    protected virtual void OnCollision(Hole hole) {
        // Normal movers on Base drop to the previous ring and on Internal rise to the next one,
        // while Pendulum movers reverse direction. An External hit only reaches the registration
        // below.
        if (RingMovingType == RingMovingType.Normal) {
            if (RingRadiusType == RingRadiusType.Base) {
                MovePreviousRing();
            } else if (RingRadiusType == RingRadiusType.Internal) {
                MoveNextRing();
            }
        } else if (RingMovingType == RingMovingType.Pendulum) {
            SwitchDirection();
        }

        // Reached in every case, even when ChangeRing returned early because there is no
        // neighbouring ring or an animation is running.
        hole.AddForbiddenTillCollideObject(this);
    }

    protected virtual void OnCollision(BaseEnemy enemy) {
    }

    protected virtual void OnCollision(RingObject ringObject) {
    }

    protected virtual void OnCollision(RingItem item) {
    }

    #endregion

    #endregion

}
