/*
 * Drives a player token that runs around concentric rings: it jumps between a ring's inner and
 * outer sides, drops through holes onto the neighbouring ring, and reacts to enemies and pickups.
 * Jump picks a plain jump or a two-phase hole jump, and the subclass's AnimateJump callbacks
 * commit the new radius, angle and ring. A jump asked for while IsAnimating is true is stored and
 * replayed when the flag goes false. Attaching to a new ring updates MaxRingIndex, speed and
 * score. A god-mode timer, ticked in UpdateRAObject, suppresses enemy damage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractPlayer : MoveableRingObject
{
    public int Price = 1;

    [Header("Player Item Parameters")]
    public Sprite Icon;
    public bool IsSpecial;
    public bool DisabledForPurchase;
    public string DescriptionKey;

    [Header("Player Specific Parameters")]
    [SerializeField]
    protected float PersonalSpeedCoef = 1;
    
    [SerializeField]
    public PlayerSpecialAbility SpecialAbility;
    [SerializeField]
    protected float CoinMissChance;

    [Header("Player Custom Sounds")]
    [SerializeField]
    protected SoundType JumpSound = SoundType.CommonJump;
    [SerializeField]
    protected SoundType HoleSound = SoundType.CommonHole;
    [SerializeField]
    protected SoundType LoseSound = SoundType.CommonLose;
    [SerializeField]
    protected SoundType RecallSound = SoundType.CommonRecall;
    [SerializeField]
    protected SoundType CoinSound = SoundType.CommonCoin;

    /// <summary>
    /// Zero means god mode is off, a positive value is the seconds left, and a negative value
    /// (SetGodMode's default) never counts down, so god mode stays on until the timer is set again.
    /// </summary>
    private float godModeTimer = 0f;

    /// <summary>
    /// Set by Jump when a tap arrives mid-animation; holds at most one pending jump.
    /// </summary>
    private bool lazyJump = false;

    public string PlayerId { get { return gameObject.name; } }

    /// <summary>
    /// -1 marks "no ring reached yet" so CheckForNewRing records the first ring without scoring.
    /// </summary>
    public int MaxRingIndex { get; protected set; }

    public bool IsGodMode { get { return godModeTimer != 0.0f; } }

    public Hole LastUsedHole { get; protected set; }

	protected Ring PreviousRing { get; private set; }

	public override Ring ParentRing
	{
        set
		{
			// Captures the ring being left before the base setter replaces it, so
			// OnAttachedNewRing can compare old and new ring indices.
			PreviousRing = ParentRing;	
			base.ParentRing = value;		
		}
        get
		{
			return base.ParentRing;
		}
	}

    public virtual PlayerTrailHolder PlayerTrailHolder { get { return null; } }
	
	protected override bool IsAnimating
	{
		get { return base.IsAnimating; }
		set
		{
			base.IsAnimating = value;
			// Ending an animation replays a buffered tap, so taps during a jump are not lost but
			// are chained one at a time.
			if (!value && lazyJump)
			{
				lazyJump = false;
				Jump();
			}
		}
	}

    public virtual void InitPlayer()
    {
        // InitMoveable sets the start direction to clockwise, and the rest of this method clears
        // state from any earlier run.
        InitMoveable(GameSettings.PlayerStandartAngleSize, LevelSettings.PlayerSpeedSettings, RingMovingDirection.ClockWise, RingMovingType.Normal, 0f);
        MaxRingIndex = -1;
        LastUsedHole = null;
        godModeTimer = 0f;
        lazyJump = false;
    }

    protected override void InitSpeedValues()
    {
        SpeedSettings speedSettings = SpeedSettings;
        // Example: StartSpeed 4 with PersonalSpeedCoef 1.25 gives 5.
        StartSpeed = speedSettings.StartSpeed.Value * PersonalSpeedCoef;
        MaxSpeed = SpeedSettings.MaxSpeed * PersonalSpeedCoef;
    }

    public void Jump()
    {
        if (Singleton<GameManager>.Instance.GameState != GameState.Playing)
        {
            return;
        }
        // Without a NextRing there is no inward ring to drop onto, so no jump of any kind is
        // allowed.
        if (ParentRing.NextRing == null)
        {
            return;
        }
        if (IsAnimating)
        {
            lazyJump = true;
            return;
        }
        RingRadiusType nextRadius = RingObjectUtils.GetOppositeRadius(RingRadiusType);
        // The landing angle moves forward by a fixed step in the current direction, scaled by the
        // direction's integer value.
        float nextAnglePosition = AnglePosition + GameSettings.JumpFixedAngle * (int)RingMovingDirection;
        if(IsJumpToHole(nextRadius, nextAnglePosition))
        {
            JumpThroughHoleStart(nextRadius, nextAnglePosition);
        }
        else
        {
            SimpleJump(nextRadius, nextAnglePosition);
        }
    }

	protected bool IsJumpToHole(RingRadiusType nextRadius, float nextAnglePosition)
	{
        // Only holes on the side being jumped towards are considered.
        IEnumerable<Hole> holes = nextRadius == RingRadiusType.External ? ParentRing.GetExternalHoles() : ParentRing.GetInternalHoles();
        foreach (Hole hole in holes)
        {
            if (IsCollide(hole))
            {
                // Measures how far the landing angle lies from the nearer hole edge.
                float distance = Mathf.Min(RingObjectUtils.AngleDistance(hole.AngleLeftPoint, nextAnglePosition), RingObjectUtils.AngleDistance(hole.AngleRightPoint, nextAnglePosition));
                // Example: ActualAngleSize 10 and coefficient 1.5 need at least 7.5 degrees from
                // the nearer edge; closer than that and the tap becomes a plain jump.
                if (distance >= ActualAngleSize / 2f * GameSettings.JumpThroughHoleMinimalAngleCoef)
                {
					// A hole passed by a tap is the used hole too, like one fallen through.
					LastUsedHole = hole;
					return true;
                }
            }
        }
		return false;
	}

	protected void SimpleJump(RingRadiusType nextRadius, float nextAnglePosition)
	{
        Vector3 finishPositionTransform = CalculateMainTransformPosition(nextRadius, nextAnglePosition, true);
        Vector3 finishPositionSprite = new Vector3(0, CalculateSpriteOffset(nextRadius), MainSprite.transform.localPosition.z);
		IsAnimating = true;
        // While in the air the token sits on neither side; the callback below sets the real side
        // on landing.
        RingRadiusType = RingRadiusType.Base;
        Singleton<AudioManager>.Instance.PlaySound(JumpSound);
        AnimateJump(finishPositionTransform, finishPositionSprite, () =>
        {
            // Radius and angle are committed only once the animation finishes, and clearing
            // IsAnimating may fire a buffered jump.
            RingRadiusType = nextRadius;
			AnglePosition = nextAnglePosition;
			IsAnimating = false;
            UpdatePosition();
        });
	}

	protected void JumpThroughHoleStart(RingRadiusType nextRadius, float nextAnglePosition)
	{
        Vector3 finishPositionTransform = CalculateMainTransformPosition(nextRadius, nextAnglePosition, true);
		// The first phase ends with no sprite offset, putting the token on the ring line at the
		// hole.
		Vector3 finishPositionSprite = new Vector3(0, 0, MainSprite.transform.localPosition.z);
		IsAnimating = true;
		RingRadiusType = RingRadiusType.Base;
        Singleton<AudioManager>.Instance.PlaySound(JumpSound);
		AnimateJump(finishPositionTransform, finishPositionSprite, () => JumpThroughHoleFinish(nextRadius, nextAnglePosition));
	}

	protected void JumpThroughHoleFinish(RingRadiusType nextRadius, float nextAnglePosition)
	{
		AnglePosition = nextAnglePosition;
		// Going outward attaches to PreviousRing and going inward to NextRing, so the ring
		// ordering runs from outer to inner.
		if (nextRadius == RingRadiusType.External)
		{
			ParentRing.PreviousRing.AttachToRing(this);
		}
		else
		{
			ParentRing.NextRing.AttachToRing(this);
		}
		// The second phase steps forward again from the angle held after attaching.
		nextAnglePosition = AnglePosition + GameSettings.JumpFixedAngle * (int)RingMovingDirection;
        Vector3 finishPositionTransform = CalculateMainTransformPosition(nextRadius, nextAnglePosition, true);
        Vector3 finishPositionSprite = new Vector3(0, CalculateSpriteOffset(nextRadius), MainSprite.transform.localPosition.z);
        AnimateJump(finishPositionTransform, finishPositionSprite, () =>
		{
            RingRadiusType = nextRadius;
			AnglePosition = nextAnglePosition;
			// Each pass through a hole reverses the running direction.
			SwitchDirection();
			IsAnimating = false;
            UpdatePosition();
		});
	}

    public void SetGodMode(float time = -1)
    {
        godModeTimer = time;
        StartGodModeAnimation();
    }

    /// <summary>
    /// Only positive timers count down. When a timer drops below zero it is clamped to 0, which
    /// turns god mode off.
    /// </summary>
    protected void UpdateGodModeTimer()
    {
        if (godModeTimer > 0)
        {
            godModeTimer -= Time.deltaTime;
            if (godModeTimer < 0)
            {
                godModeTimer = 0;
                StopGodModeAnimation();
            }
        }
    }

    public override void SetSortingOrder(int newOrder)
    {

    }

    public override void UpdateRAObject()
    {
        base.UpdateRAObject();
        UpdateGodModeTimer();
    }

    protected override void OnAttachedNewRing()
    {
        base.OnAttachedNewRing();
        CheckForNewRing();
        // Moving to a ring with a higher AbsoluteIndex, or the first attach, counts as going up.
        bool isPlayerGoUp = (PreviousRing == null || PreviousRing.AbsoluteIndex < ParentRing.AbsoluteIndex);
        Singleton<GameManager>.Instance.HandlePlayerRingChanged(isPlayerGoUp);
    }

    protected void CheckForNewRing()
    {
        if (MaxRingIndex == -1)
        {
            MaxRingIndex = ParentRing.IndexFromStart;
        }
        else
        {
            // && binds tighter than ||, so this reads as two full conditions: InsideRings levels
            // progress when the index grows, OutsideRings levels when it shrinks.
            if (MaxRingIndex < ParentRing.IndexFromStart && LevelSettings.LevelDirection == LevelDirectionMode.InsideRings || MaxRingIndex > ParentRing.IndexFromStart && LevelSettings.LevelDirection == LevelDirectionMode.OutsideRings)
            {
                MaxRingIndex = ParentRing.IndexFromStart;
                IncreaseSpeedByRing();
                Singleton<GameManager>.Instance.IncreasePlayerScore();
            }
            else
            {
                // Returning to a ring no deeper than the best one scores nothing and only plays
                // the hole sound.
                Singleton<AudioManager>.Instance.PlaySound(HoleSound);
            }
        }
    }

    protected override void OnCollision(Hole hole)
    {
        base.OnCollision(hole);
        LastUsedHole = hole;
    }

    protected override void OnCollision(BaseEnemy enemy)
    {
        // Enemy hits are ignored outside the Playing state, before the base handler runs.
        if (Singleton<GameManager>.Instance.GameState != GameState.Playing)
        {
            return;
        }
        base.OnCollision(enemy);
        if (!IsGodMode)
        {
            // Depending on the level, an unprotected hit either resets speed or ends the game.
            if (LevelSettings.PlayerCollideEnemyMode == PlayerCollideEnemyMode.Slowing)
            {
                ResetSpeed();
            }
            else
            {
                Singleton<GameManager>.Instance.LoseGame(LoseCause.EnemyCollide, true);
            }
        }
    }

    protected override void OnCollision(RingItem item)
    {
        float coinMissChance = SpecialAbility == PlayerSpecialAbility.CoinsMiss && item is Coin ? CoinMissChance : 0.0f;
        // When the item refuses to activate, it ignores this player until their contact ends, so
        // it does not retry every frame.
        if (!item.Activate(coinMissChance, CoinSound))
        {
            item.AddForbiddenTillCollideObject(this);
        }
    }

    public abstract void StartMoveAnimation();

    public abstract void StopMoveAnimation();

    protected abstract void StartGodModeAnimation();

    protected abstract void StopGodModeAnimation();

    public abstract void AnimateDeath(Action callback);

    public abstract void AnimateRecall(Action callback);

    protected abstract void AnimateJump(Vector3 finishPositionTransform, Vector3 finishPositionSprite, Action callback);

    #region helper

    public SoundType GetHoleSound()
    {
        return HoleSound;
    }

    public SoundType GetCoinSound()
    {
        return CoinSound;
    }

    public int GetNumber()
    {
        // Position in the themes list counting from 1; a player not in the list gives 0.
        return Singleton<ThemesPlayersManager>.Instance.Players.IndexOf(this) + 1;
    }

    public string GetDescription()
    {
        // A missing localisation key yields an empty string instead of a lookup.
        return SmartLocalization.LanguageManager.Instance.HasKey(DescriptionKey) ? SmartLocalization.LanguageManager.Instance.GetTextValue(DescriptionKey) : string.Empty;
    }

    public void FillIcon(Image iconImage)
    {
        // With no icon the image is hidden rather than left showing an old sprite.
        if (Icon == null)
        {
            iconImage.gameObject.SetActive(false);
        }
        else
        {
            iconImage.gameObject.SetActive(true);
            iconImage.sprite = Icon;
        }
    }

    #endregion
}
