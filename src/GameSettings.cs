/*
 * Central tuning table for the game. It holds three easing curves for the scale, start-ring and
 * lose-shake animations, followed by constants for object angular sizes, ring hole placement,
 * timings for jumps, popups, masks and tutorial steps, and an A/B test switch. Other classes read
 * these values directly. For example, TutorialManager waits TutorialFirstStepDelay before its
 * first step and TutorialUIButtonActivationDelay before enabling its button.
 */
using UnityEngine;

public class GameSettings
{
    /// <summary>
    /// These three are static fields rather than const because a delegate value can't be a
    /// compile-time constant. Unlike the values below, they can be reassigned at runtime, and every
    /// later reader sees the new curve.
    /// </summary>
    public static EasingFunction.Function ScaleAnimationFunction = EasingFunction.Quadratic.InOut;
    public static EasingFunction.Function StartAnimationRingsFunction = EasingFunction.Exponential.InOut;
    public static EasingFunction.Function LoseShakeFunction = EasingFunction.Quadratic.In;

    /// <summary>
    /// Each const value below is copied into the code that reads it at compile time, so changing
    /// one takes effect only once that code is rebuilt.
    /// </summary>
    public const float PlayerStandartAngleSize = 10;
    public const float CircleEnemyStandartAngleSize = 9f;
    public const float SawEnemyStandartAngleSize = 10;
    public const float MarkLastResultAngleSize = 12;
    public const float MarkRecordAngleSize = 12;
    public const float CoinAngleSize = 6;
    public const float HoleKeyAngleSize = 6;
    public const float FinalRingHolePosition = 180;
    public const float FinalRingHoleSize = 30;
    public const float JumpThroughHoleMinimalAngleCoef = 0.5f;
    public const float SecondChanceTime = 5;
    public const float SecondChanceAddedTime = 5;
    public const float GodModeAfterCollideTime = 2;
    public const float IncidentActivateAngleChange = 0;
    public const float RingItemMagnetizedSpeed = 8f;
    public const float PlayDownscaleTime = 0.2f;
    public const float JumpAnimationTime = 0.06f;
    public const float JumpFixedAngle = 1f;
    public const float ExternalRadiusRotationMult = 2;
    public const float ScoreAnimationTime = 0.5f;
    public const float ScoreAnimationScale = 1.3f;
    public const float ScoreAnimationRingWidth = 0.03f;
    public const float RingScaleAnimationTime = 0.4f;
    public const float StartAnimationLogoAnimationTime = 0.3f;
    public const float StartAnimationRingsAnimationTime = 1f;
    public const float LoseShakeTime = 0.6f;
    public const float LoseShakeAmplitude = 10f;
    public const float GodModeBlinkTime = 0.1f;
    public const float PopupAppearTime = 0.4f;
    public const float PopupDisappearTime = 0.4f;
    public const float PopupBackAlpha = 0.8f;
    public const float ScreenMaskAppearTime = 0.4f;
    public const float ScreenMaskDisappearTime = 0.4f;
    public const float ActiveTaskOverlayTime = 3f;
    public const float TutorialFirstStepDelay = 1f;
    public const float TutorialSecondStepDelay = 1f;
    public const float TutorialThirdStepDelay = 1f;
    public const float TutorialFouthStepDelay = 1f;
    public const float TutorialUIButtonActivationDelay = 0.5f;
    public const float TutorialFirstRingHolePosition = 300;

    public const bool ABArcadeTestEnabled = true;
}
