/*
 * A ring hole drawn as two side segments that close in from its edges. OpenPercent sets the gap
 * between them, from shut at 0 to sides hidden at 1. Its angle size scales with the parent ring's
 * HoleScale. A forbidden list keeps chosen objects from passing through and is ticked every
 * update. Opening and closing run as LeanTween value tweens, and an optional auto cycle chains
 * open, wait, close, wait using level-settings times, with separate values for the final hole.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Hole : RingObject
{
    [SerializeField]
    private RingSegment LeftSide;
    [SerializeField]
    private RingSegment RightSide;
    [SerializeField]
    private GameObject CenterMarker;

    /// <summary>
    /// actualWidth is the side width now shown; initialWidth and targetWidth are the endpoints that
    /// UpdateWidthColorAnimation lerps between.
    /// </summary>
    protected float actualWidth;
    private float initialWidth, targetWidth;

    public float ActualWidth { get => actualWidth; protected set => actualWidth = value; }

    public override float ActualAngleSize
    {
        get
        {

            // Without a ring or ring parameters, the unscaled size is used. Otherwise, for
            // example, base 20 with HoleScale 1.5 gives 30.
            if (ParentRing == null || ParentRing.CurentRingParameters == null)
            {
                return BaseAngleSize;
            }

            return BaseAngleSize * ParentRing.CurentRingParameters.HoleScale;
        }
    }

    public virtual float AngleLeftPoint
    {
        get
        {
            // The edges lie half the scaled size either side of the center. For example, center
            // 100 with size 30 gives edges at 85 and 115.
            return AnglePosition - ActualAngleSize / 2.0f;
        }
    }

    public virtual float AngleRightPoint
    {
        get
        {
            return AnglePosition + ActualAngleSize / 2.0f;
        }
    }

    protected float openPercent = 0.0f;
    public virtual float OpenPercent
    {
        get
        {
            return openPercent;
        }

        set
        {
            // The setter redraws the sides on every assignment, which the open and close tweens
            // rely on. Writing the field directly, as InitHole does, doesn't redraw.
            openPercent = value;
            UpdateSidesState();
        }
    }

    public virtual bool HoleForFinal { get; protected set; }

    public void InitHole(float size, float safeZone, bool opened, bool holeForFinal)
    {
        Init(size, safeZone);

        HoleForFinal = holeForFinal;
        // A final hole under remote-key settings starts closed, whatever was requested.
        opened = HoleForFinal && LevelSettings.IsRemoteKey ? false : opened;
        
        openPercent = opened ? 1.0f : 0.0f;
    }
    
    public override void SetRingRadius(RingRadiusType radiusType)
    {
        base.SetRingRadius(radiusType);
        gameObject.name = "Hole";
    }

    public override void SetPosition(float position)
    {
        base.SetPosition(position);
        // The side angles are absolute and derived from AnglePosition, so they must be recomputed
        // after every move.
        UpdateSidesState();
    }

    public GameObject GetCenterMarker()
    {
        return CenterMarker;
    }

    protected override void ApplyNewAnimationParameters()
    {
        LeftSide.SetSegmentWidthColor(ActualWidth, ActualColor);
        RightSide.SetSegmentWidthColor(ActualWidth, ActualColor);
    }

    public void SetWidthColor(float newWidth, Color newColor, bool animation = true)
    {
        // With animation, only the endpoints are stored; nothing visible changes until
        // UpdateWidthColorAnimation is called with a stage from 0 to 1. Without animation, the
        // values apply at once and both endpoints equal them.
        if (animation)
        {
            initialWidth = ActualWidth;
            targetWidth = newWidth;

            initialColor = ActualColor;
            targetColor = newColor;
        }
        else
        {
            initialWidth = newWidth;
            targetWidth = newWidth;
            ActualWidth = newWidth;

            initialColor = newColor;
            targetColor = newColor;
            ActualColor = newColor;

            ApplyNewAnimationParameters();
        }
    }

    public void UpdateWidthColorAnimation(float animationStage)
    {
        ActualColor = Color.Lerp(initialColor, targetColor, animationStage);
        ActualWidth = Mathf.Lerp(initialWidth, targetWidth, animationStage);
        ApplyNewAnimationParameters();

        // Once the stage reaches 1, the start values become the targets, so later calls hold the
        // final values at any stage.
        if (animationStage >= 1.0f)
        {
            initialColor = targetColor;
            initialWidth = targetWidth;
        }
    }

    /// <summary>
    /// Both methods are empty, so the hole's look changes only through the width and color of its
    /// sides.
    /// </summary>
    public override void SetScaleColor(float newScale, Color newColor, bool animation = true) { }
    public override void UpdateScaleColorAnimation(float animationStage) { }

    /// <summary>
    /// Maps objects to a value: ForbiddenAlways keeps them forever, ForbiddenTillCollide keeps them
    /// until they stop touching the hole, any other value is seconds left.
    /// </summary>
    private Dictionary<MoveableRingObject, float> forbiddenObjects = new Dictionary<MoveableRingObject, float>();
    private RingSegmentInfo leftSideSegment = new RingSegmentInfo(0, 0);
    private RingSegmentInfo rightSideSegment = new RingSegmentInfo(0, 0);

    public override void UpdateRAObject()
    {
        base.UpdateRAObject();

        ManageForbiddenList();
    }

    protected override void UpdatePosition()
    {
        var newRadiusSize = ParentRing.GetRadiusValue(RingRadiusType);
        // The visuals are hidden while the ring's radius for this side is 0 or less. Only the
        // center marker is placed here; the sides are placed by UpdateSidesState.
        VisualBlock.SetActive(newRadiusSize > 0.0f);

        CenterMarker.transform.localPosition = CalculateMainTransformPosition(RingRadiusType, AnglePosition, false);
    }

    public bool IsHoleAvailableForObject(MoveableRingObject mro)
    {
        if (IsObjectForbidden(mro) || OpenPercent == 0.0f)
        {
            return false;
        }

        // Only the open part of the hole counts. For example, size 30 at OpenPercent 0.5 leaves
        // 15. An object of size 10 then fits if its angle distance from the center is under 7.5,
        // while an object of size 20 never fits.
        var availableSize = ActualAngleSize * OpenPercent;

        if (availableSize < mro.ActualAngleSize)
        {
            return false;
        }

        return RingObjectUtils.AngleDistance(mro, this) < availableSize / 2.0f;
    }

    public bool IsHoleTouchedObject(MoveableRingObject mro)
    {
        // Pendulum movers are checked with IsTouched; all other movers are checked with
        // IsTouchedCenter.
        if (mro.RingMovingType == RingMovingType.Pendulum)
        {
            return RingObjectUtils.IsTouched(mro, this);
        }
        else
        {
            return RingObjectUtils.IsTouchedCenter(mro, this);
        }
    }

    public void AddForbiddenTillCollideObject(MoveableRingObject ringObject)
    {
        // ForbiddenTillCollide is the marker for "until no longer touching", handled in
        // ManageForbiddenList.
        forbiddenObjects[ringObject] = RingObject.ForbiddenTillCollide;
    }

    public bool IsObjectForbidden(MoveableRingObject ringObject)
    {
        return forbiddenObjects.ContainsKey(ringObject);
    }

    protected void ManageForbiddenList()
    {
        var removableList = new List<MoveableRingObject>();
        // The keys are copied with ToList because the loop writes timers back into the dictionary.
        // Removals are collected and applied after the loop.
        foreach (var key in forbiddenObjects.Keys.ToList())
        {
            if (forbiddenObjects[key] == RingObject.ForbiddenAlways)
            {
                continue;
            }
            else if (forbiddenObjects[key] == RingObject.ForbiddenTillCollide)
            {
                if (!IsHoleTouchedObject(key))
                {
                    removableList.Add(key);
                }
            }
            else
            {
                // Timed entries count down by frame time. For example, 0.5 with 0.02 s frames
                // clears after about 25 frames.
                forbiddenObjects[key] -= Time.deltaTime;
                if (forbiddenObjects[key] <= 0)
                {
                    removableList.Add(key);
                }
            }
        }

        removableList.ForEach(ro => forbiddenObjects.Remove(ro));
    }

    protected void UpdateSidesState()
    {
        // When fully open, both sides are hidden and the angle math is skipped.
        if (OpenPercent == 1)
        {
            LeftSide.gameObject.SetActive(false);
            RightSide.gameObject.SetActive(false);
            return;
        }

        LeftSide.gameObject.SetActive(true);
        RightSide.gameObject.SetActive(true);

        // Each side runs from an edge to the open gap. For example, size 30, center 100 and
        // OpenPercent 0.5 give a half-gap of 7.5, so the left side spans 85 to 92.5 and the right
        // side 107.5 to 115. At 0, the two sides meet at the center.
        var realSize = ActualAngleSize * OpenPercent / 2.0f;

        leftSideSegment.UpdateAngles(AngleLeftPoint, AnglePosition - realSize);
        rightSideSegment.UpdateAngles(AnglePosition + realSize, AngleRightPoint);

        LeftSide.SetSegmentAngles(leftSideSegment);
        RightSide.SetSegmentAngles(rightSideSegment);
    }

    public void OpenHole(float openingTime, System.Action callback = null)
    {       
        // If the hole is already open, or the time is zero, the callback runs in the same call.
        // Otherwise it runs when the tween completes.
        if (OpenPercent == 1.0f)
        {
            callback?.Invoke();
            return;
        }

        if (openingTime == 0.0f)
        {
            OpenPercent = 1.0f;
            callback?.Invoke();

            return;
        }

        LeanTween.value(gameObject, (float value) => { OpenPercent = value; }, 0, 1, openingTime).setOnComplete(callback);
    }

    public void OpenHoleWithDelay(float delay, float openingTime)
    {
        LeanTween.delayedCall(delay, () => { OpenHole(openingTime); });
    }

    public void CloseHole(float closingTime, System.Action callback = null)
    {
        // Mirrors OpenHole: an already-closed hole or a zero time runs the callback immediately.
        // Otherwise the tween runs from 1 to 0.
        if (OpenPercent == 0.0f)
        {
            callback?.Invoke();
            return;
        }

        if (closingTime == 0.0f)
        {
            OpenPercent = 0.0f;
            callback?.Invoke();

            return;
        }

        LeanTween.value(gameObject, (float value) => { OpenPercent = value; }, 1, 0, closingTime).setOnComplete(callback);
    }

    public void ScheduleAutoOpenClose()
    {
        // A final hole under remote-key settings never enters the auto cycle.
        if (HoleForFinal && LevelSettings.IsRemoteKey)
        {
            return;
        }

        var startDelay = HoleForFinal ? LevelSettings.FinalHoleAutoChangeStateStartDelay.Value : LevelSettings.HolesAutoChangeStateStartDelay.Value;

        // With a zero start delay, the cycle starts in this same call.
        if (startDelay == 0)
        {
            StartAutoOpenClose();
        }
        else
        {
            LeanTween.delayedCall(startDelay, StartAutoOpenClose);
        }
    }

    private void StartAutoOpenClose()
    {
        // The cycle starts with whichever change leads away from the current state. After that,
        // each completion schedules the next step: open over the change time, wait the opened
        // time, close, wait the closed time, and open again.
        if (OpenPercent == 1.0f)
        {
            CloseHoleWithCallback();
        }
        else
        {
            OpenHoleWithCallback();
        }
    }

    private void OpenHoleWithCallback()
    {
        OpenHole(GetChangeTime(), delegate ()
        {
            LeanTween.delayedCall(GetOpenedTime(), CloseHoleWithCallback);
        });
    }

    private void CloseHoleWithCallback()
    {
        CloseHole(GetChangeTime(), delegate ()
        {
            LeanTween.delayedCall(GetClosedTime(), OpenHoleWithCallback);
        });
    }

    private float GetChangeTime()
    {
        // The timing getters are read at each step, so settings changes take effect on the next
        // transition.
        return HoleForFinal ? LevelSettings.FinalHoleAutoChangeStateChangeTime : LevelSettings.HolesAutoChangeStateChangeTime;
    }

    private float GetOpenedTime()
    {
        return HoleForFinal ? LevelSettings.FinalHoleAutoChangeStateOpenedTime : LevelSettings.HolesAutoChangeStateOpenedTime;
    }

    private float GetClosedTime()
    {
        return HoleForFinal ? LevelSettings.FinalHoleAutoChangeStateClosedTime : LevelSettings.HolesAutoChangeStateClosedTime;
    }
}
