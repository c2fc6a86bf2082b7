/*
 * Collectible placed on a ring. Activate rolls a miss chance, plays a sound, runs the subclass
 * effect and detaches the item from its ring. Each update ticks a forbidden list in the same way
 * as Hole. While magnetizing, the item moves toward the player until it is close enough to
 * activate itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class RingItem : RingObject
{
    /// <summary>
    /// Same encoding as Hole: ForbiddenAlways is permanent, ForbiddenTillCollide lasts until no
    /// longer touching, other values are seconds remaining.
    /// </summary>
    protected Dictionary<MoveableRingObject, float> forbiddenObjects = new Dictionary<MoveableRingObject, float>();

    public void InitItem(float size, float safeZone)
    {
        Init(size, safeZone);
    }

    public virtual bool Activate(float missChance, SoundType sound)
    {
        // The miss chance is a probability: 0.3 fails when Random.value is below 0.3, about 30% of
        // calls. Zero skips the roll. A miss returns false with no sound and no effect.
        if (missChance != 0)
        {
            var rndValue = Random.value;
            if (rndValue < missChance)
            {
                return false;
            }
        }

        Singleton<AudioManager>.Instance.PlaySound(sound);
        // The effect runs before the item is detached, so subclasses can still reach ParentRing;
        // HoleKey relies on this.
        InternalActivate();
        ParentRing.DetachFromRing(this, true);

        return true;
    }

    protected abstract void InternalActivate();

    public override void UpdateRAObject()
    {
        base.UpdateRAObject();

        ManageForbiddenList();

        if (isMagnetizing)
        {
            FollowMagnetizing();
        }
    }

    public bool IsItemAvailableForObject(MoveableRingObject mro)
    {
        // Only the forbidden list is checked here, with no size or distance test.
        if (IsObjectForbidden(mro))
        {
            return false;
        }


        return true;
    }

    public bool IsItemTouchedObject(MoveableRingObject mro)
    {
        // Unlike Hole, the center-based test is used for every moving type.
        return RingObjectUtils.IsTouchedCenter(mro, this);
    }

    public void AddForbiddenTillCollideObject(MoveableRingObject ringObject)
    {
        forbiddenObjects[ringObject] = RingObject.ForbiddenTillCollide;
    }

    public bool IsObjectForbidden(MoveableRingObject ringObject)
    {
        return forbiddenObjects.ContainsKey(ringObject);
    }

    protected void ManageForbiddenList()
    {
        var removableList = new List<MoveableRingObject>();
        foreach (var key in forbiddenObjects.Keys.ToList())
        {
            if (forbiddenObjects[key] == RingObject.ForbiddenAlways)
            {
                continue;
            }
            else if (forbiddenObjects[key] == RingObject.ForbiddenTillCollide)
            {
                // Till-collide entries clear once the object no longer touches the item. Entries
                // with any other value count down as seconds.
                if (!IsItemTouchedObject(key))
                {
                    removableList.Add(key);
                }
            }
            else
            {
                forbiddenObjects[key] -= Time.deltaTime;
                if (forbiddenObjects[key] <= 0)
                {
                    removableList.Add(key);
                }
            }
        }

        removableList.ForEach(ro => forbiddenObjects.Remove(ro));
    }

    private bool isMagnetizing = false;

    public void StartMagnetizing()
    {
        // Repeated calls are ignored. The first call sets both flags, after which every update
        // pulls the item toward the player.
        if (isMagnetizing)
        {
            return;
        }

        isMagnetizing = true;
        IsAnimating = true;
    }

    protected void FollowMagnetizing()
    {
        // The step is frame time times the magnet speed, so the pull rate doesn't depend on frame
        // rate, and MoveTowards doesn't overshoot the player.
        var followSpeed = Time.deltaTime * GameSettings.RingItemMagnetizedSpeed;
        transform.position = Vector3.MoveTowards(transform.position, GameManager.Instance.Player.transform.position, followSpeed);

        // Within 0.01 units, the item activates with zero miss chance and the player's coin sound.
        if (Vector3.Distance(transform.position, GameManager.Instance.Player.transform.position) < 0.01)
        {
            Activate(0, GameManager.Instance.Player.GetCoinSound());
        }
    }
}
