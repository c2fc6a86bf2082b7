/*
 * Gives AbstractPlayer its visuals using the LeanTween tweening library: sprite orientation, a
 * blinking god-mode tint, death and recall animations, the two-tween jump, and a particle trail
 * taken from each ring the player joins. InitPlayer must run first, because it stores the sprite's
 * normal colour and scale, and later animations restore both. The god-mode blink is a chain of
 * delayed calls whose latest handle is kept so StopGodModeAnimation can cancel it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class CommonPlayer : AbstractPlayer
{
    [Header("Player Visual Parameters")]
    [SerializeField]
    protected bool Oriented;
    [SerializeField]
    protected Sprite NormalSprite;
    [SerializeField]
    protected Animator MoveAnimator;
    [SerializeField]
    protected Sprite DeathSprite;
    [SerializeField]
    protected Color DeathSpriteColor;
    [SerializeField]
    protected ParticleSystem DeathEffect;
    [SerializeField]
    protected float DeathTime;
    [SerializeField]
    protected bool NoRotateDeathSprite;
    [SerializeField]
    protected PlayerTrailHolder PlayerTrailHolderTemplate;

    /// <summary>
    /// The trail holder of the current ring, which can be null; the player moves it every frame.
    /// </summary>
    protected PlayerTrailHolder PlayerTrailHolderAttached;

    protected Color mainSpriteNormalColor;
    protected Color mainSpriteGodModeColor;
    /// <summary>
    /// Handle of the next pending blink step; non-null means blinking is under way.
    /// </summary>
    protected LTDescr godModeAnimation;
    protected Vector3 mainSpriteNormalScale;

    /// <summary>
    /// Exposes the serialized template, not the holder attached from the ring.
    /// </summary>
    public override PlayerTrailHolder PlayerTrailHolder { get { return PlayerTrailHolderTemplate; } }

    public override void InitPlayer()
    {
        base.InitPlayer();
        SaveColors();
    }

    protected void SaveColors()
    {
        if (MainSprite != null)
        {
            mainSpriteNormalColor = MainSprite.color;
            // Same colour with alpha at 40%; for example alpha 1 gives 0.4.
            mainSpriteGodModeColor = new Color(mainSpriteNormalColor.r, mainSpriteNormalColor.g, mainSpriteNormalColor.b, mainSpriteNormalColor.a * 0.4f);
            mainSpriteNormalScale = MainSprite.transform.localScale;
        }
    }

    public override void StartMoveAnimation()
    {
        MainSprite.sprite = NormalSprite;
        MainSprite.color = mainSpriteNormalColor;
        UpdateOrientation();
        if (MoveAnimator != null)
        {
            MoveAnimator.enabled = true;
        }
    }

    public override void StopMoveAnimation()
    {
        if (MoveAnimator != null)
        {
            MoveAnimator.enabled = false;
        }
        MainSprite.sprite = NormalSprite;
    }

    protected override void StartGodModeAnimation()
    {
        // A blink already in progress is left alone, so repeated SetGodMode calls do not start
        // parallel chains.
        if (godModeAnimation != null)
        {
            return;
        }
        // Passing true starts the alternating chain: each colour schedules the other after
        // GodModeBlinkTime.
        SetGodModeColor(true);
    }

    protected override void StopGodModeAnimation()
    {
        if (godModeAnimation != null)
        {
            // Cancelling the stored handle breaks the chain, since each step only schedules the
            // next.
            LeanTween.cancel(godModeAnimation.uniqueId);
        }
        godModeAnimation = null;
        SetNormalColor();
    }

    protected void SetNormalColor(bool recursive = false)
    {
        if (MainSprite != null)
        {
            MainSprite.color = mainSpriteNormalColor;
        }
        if (recursive)
        {
            // The handle is replaced on every step, so it always names the one call still pending.
            godModeAnimation = LeanTween.delayedCall(GameSettings.GodModeBlinkTime, () => SetGodModeColor(recursive));
        }
    }

    protected void SetGodModeColor(bool recursive = false)
    {
        if (MainSprite != null)
        {
            MainSprite.color = mainSpriteGodModeColor;
        }
        if (recursive)
        {
            godModeAnimation = LeanTween.delayedCall(GameSettings.GodModeBlinkTime, () => SetNormalColor(recursive));
        }
    }

    public override void AnimateDeath(Action callback)
    {
        StopMoveAnimation();
        if (DeathSprite == null)
        {
            // With no death sprite the token is simply hidden; AnimateRecall turns it back on.
            MainSprite.enabled = false;
        }
        else
        {
            MainSprite.sprite = DeathSprite;
            MainSprite.color = DeathSpriteColor;
            // The death sprite grows from zero to the saved normal scale over 0.2 seconds.
            MainSprite.transform.localScale = Vector3.zero;
            if (NoRotateDeathSprite)
            {
                // Counter-rotates by the object's own z rotation, cancelling it so the death
                // sprite is not turned with the object.
                MainSprite.transform.localRotation = Quaternion.Euler(0, 0, -transform.localRotation.eulerAngles.z);
            }
            LeanTween.scale(MainSprite.gameObject, mainSpriteNormalScale, 0.2f);
        }
        if (DeathEffect != null)
        {
            DeathEffect.gameObject.SetActive(true);
            DeathEffect.Play();
        }
        Singleton<AudioManager>.Instance.PlaySound(LoseSound);
        // The callback fires only after DeathTime, once the effect has been paused.
        LeanTween.delayedCall(DeathTime, () =>
        {
            if (DeathEffect != null)
            {
                DeathEffect.Pause();
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    public override void AnimateRecall(Action callback)
    {
        if (DeathEffect != null)
        {
            DeathEffect.Play();
        }
        if (DeathSprite != null)
        {
            // Shrinks the sprite 0.1 seconds before the delayed reset below restores its scale.
            LeanTween.scale(MainSprite.gameObject, Vector3.zero, DeathTime - 0.1f);
        }
        Singleton<AudioManager>.Instance.PlaySound(RecallSound);
        LeanTween.delayedCall(DeathTime, () =>
        {
            if (DeathEffect != null)
            {
                DeathEffect.Stop();
                DeathEffect.gameObject.SetActive(false);
            }
            MainSprite.enabled = true;
            MainSprite.transform.localScale = mainSpriteNormalScale;
            StartMoveAnimation();
            // After recall the player gets timed god mode, so it cannot be hit again at once.
            SetGodMode(GameSettings.GodModeAfterCollideTime);
            if (callback != null)
            {
                callback();
            }
        });
    }

    protected override void AnimateJump(Vector3 finishPositionTransform, Vector3 finishPositionSprite, Action callback)
    {
        // Two tweens with the same duration: one moves the whole object, the other the sprite's
        // local offset. The completion callback is attached only to the first.
        LeanTween.moveLocal(gameObject, finishPositionTransform, GameSettings.JumpAnimationTime).setOnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
            // Runs after the callback, which may have changed side or direction, so the flips
            // match the landing state.
            UpdateOrientation();
        });
        LeanTween.moveLocal(MainSprite.gameObject, finishPositionSprite, GameSettings.JumpAnimationTime);
    }

    protected override void OnAttachedNewRing()
    {
        base.OnAttachedNewRing();
        UpdateOrientation();
        ChangeTrail();
    }

    protected void UpdateOrientation()
    {
        if (!Oriented)
        {
            return;
        }
        MainSprite.flipY = RingRadiusType == RingRadiusType.External;
        MainSprite.flipX = RingMovingDirection == RingMovingDirection.CounterClockWise;
    }

    public override void UpdateRAObject()
    {
        base.UpdateRAObject();
        if (PlayerTrailHolderAttached != null)
        {
            bool isPlaying = (Singleton<GameManager>.Instance.GameState == GameState.Playing);
            // A hidden trail is re-enabled and restarted when play resumes. Otherwise its active
            // state just follows whether the game is playing.
            if (!PlayerTrailHolderAttached.PlayerTrail.gameObject.activeSelf && isPlaying)
            {
                PlayerTrailHolderAttached.PlayerTrail.gameObject.SetActive(true);
                PlayerTrailHolderAttached.PlayerTrail.Play();
            }
            else
            {
                PlayerTrailHolderAttached.PlayerTrail.gameObject.SetActive(isPlaying);
            }
            PlayerTrailHolderAttached.UpdatePosition(transform, MainSprite.transform.localPosition);
        }
    }

    protected override void ApplyNewAnimationParameters()
    {
        // Scales x and y by ActualScale and keeps z at 1.
        transform.localScale = new Vector3(ActualScale, ActualScale, 1);
    }

    private void ChangeTrail()
    {
        if (PlayerTrailHolderAttached != null)
        {
            // The old ring's trail is stopped but its object is kept active.
            PlayerTrailHolderAttached.PlayerTrail.Stop();
            PlayerTrailHolderAttached.PlayerTrail.gameObject.SetActive(true);
        }
        // The new ring may have no trail holder, which leaves PlayerTrailHolderAttached null.
        PlayerTrailHolderAttached = ParentRing.PlayerTrailHolder;
        if (PlayerTrailHolderAttached != null)
        {
            PlayerTrailHolderAttached.UpdatePosition(transform, MainSprite.transform.localPosition);
            PlayerTrailHolderAttached.PlayerTrail.Play();
        }
    }
}
