/*
 * Base for components tied to a ring. Assigning a non-null ring runs the attach hook and then sets
 * the sorting order from the ring's absolute index; subclasses override the empty per-update hook.
 */
using UnityEngine;

public class RingAttachedObject : MonoBehaviour
{
	[SerializeField]
	private Ring parentRing;

	public virtual Ring ParentRing
	{
		get
		{
			return parentRing;
		}
		set
		{
			parentRing = value;
			if (parentRing != null)
			{
				OnAttachedNewRing();
				SetSortingOrder(parentRing.AbsoluteIndex);
			}
		}
	}

	protected virtual void OnAttachedNewRing()
	{

	}

	public virtual void SetSortingOrder(int newOrder)
	{

	}

	public virtual void UpdateRAObject()
	{

	}
}
