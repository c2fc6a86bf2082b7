/*
 * Key item that, when activated, either opens the final hole through GameManager or opens the
 * holes on its own ring; the flag given at init chooses which.
 */
using UnityEngine;

public class HoleKey : RingItem
{
    public bool FinalHoleKey { get; protected set; }

    public void InitHoleKey(bool finalHoleKey)
    {
        InitItem(GameSettings.HoleKeyAngleSize, 0.0f);
        gameObject.name = "Key";

        FinalHoleKey = finalHoleKey;
    }
    
    public override void SetRingRadius(RingRadiusType radiusType)
    {
        base.SetRingRadius(radiusType);

        // On the internal side both flips are set, which shows the sprite turned 180 degrees. This
        // method sets them only for Internal and never clears them.
        if(radiusType == RingRadiusType.Internal)
        {
            MainSprite.flipY = radiusType == RingRadiusType.Internal;
            MainSprite.flipX = radiusType == RingRadiusType.Internal;
        }
    }

    protected override void InternalActivate()
    {
        if (FinalHoleKey)
        {
            Singleton<GameManager>.Instance.OpenFinalHole();
        }
        else
        {
            ParentRing.OpenHoles();
        }
    }
}
