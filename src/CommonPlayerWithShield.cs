/*
 * Adds a one-shot shield to CommonPlayer. When SpecialAbility is ShieldX1, the first unprotected
 * enemy hit is absorbed and grants timed god mode instead of damage. Later hits go to the normal
 * handler.
 */
using UnityEngine;
using System;

public class CommonPlayerWithShield : CommonPlayer
{
    [SerializeField]
    protected ParticleSystem ShieldEffect;

    protected int shieldCount;

    public override void InitPlayer()
    {
        base.InitPlayer();
        if (SpecialAbility == PlayerSpecialAbility.ShieldX1)
        {
            shieldCount = 1;
        }
        else
        {
            shieldCount = 0;
        }
    }

    protected override void OnCollision(BaseEnemy enemy)
    {
        if (Singleton<GameManager>.Instance.GameState != GameState.Playing)
        {
            return;
        }
        // Once a shield is used, god mode is on, so hits during that window reach the base
        // handler, which ignores them.
        if (!IsGodMode && shieldCount > 0)
        {
            UseShield();
        }
        else
        {
            base.OnCollision(enemy);
        }
    }

    protected virtual void UseShield()
    {
        shieldCount--;
        AnimateShieldActivation(null);
    }

    protected void AnimateShieldActivation(Action callback)
    {
        Singleton<AudioManager>.Instance.PlaySound(LoseSound);
        if (ShieldEffect != null)
        {
            ShieldEffect.Play();
        }
        // The absorbed hit gives the same god-mode time as a recall.
        SetGodMode(GameSettings.GodModeAfterCollideTime);
        if (callback != null)
        {
            callback();
        }
    }
}
