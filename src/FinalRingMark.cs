/*
 * Tints a mark sprite and an optional road sprite with the animated color and gives both the same
 * sorting order, showing the mark only while the parent ring's external radius is positive.
 */
using UnityEngine;

public class FinalRingMark : WidthColorAnimationSupported {

    [SerializeField] private SpriteRenderer MarkSprite;
    [SerializeField] private SpriteRenderer RoadSprite;

    protected override void ApplyNewAnimationParameters() {
        MarkSprite.gameObject.SetActive(ParentRing.GetRadiusValue(RingRadiusType.External) > 0);

        MarkSprite.color = ActualColor;

        if (RoadSprite != null)
            RoadSprite.color = ActualColor;
    }

    public override void SetSortingOrder(int newOrder) {
        MarkSprite.sortingOrder = newOrder;

        if (RoadSprite != null)
            RoadSprite.sortingOrder = newOrder;
    }

}
