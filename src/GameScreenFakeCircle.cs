/*
 * A UI circle image used in the game-start intro. The ScaleColorAnimationSupported base drives its
 * scale and colour. Awake seeds ActualScale and ActualColor from the current transform and image,
 * and ApplyNewAnimationParameters writes them back. FinalScale gives the scale at which the circle
 * covers the outermost visible ring.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameScreenFakeCircle : ScaleColorAnimationSupported
{
    [SerializeField]
    private Image image;

    /// <summary>
    /// GetWorldCorners returns bottom-left, top-left, top-right, bottom-right, so corners[2].y -
    /// corners[0].y is the image's world height. The result is the ring's diameter over that height
    /// plus 10%; for example, a radius of 3 and a height of 2 give 3 * 2 / 2 * 1.1 = 3.3.
    /// </summary>
    public new float FinalScale
    {
        get
        {
            RingParameters ringParameters = Ring.GetRingParameters(-GameManager.VisibleRingsBefore);
            Vector3[] corners = new Vector3[4];
            ((RectTransform)base.transform).GetWorldCorners(corners);
            float height = corners[2].y - corners[0].y;
            return ringParameters.ExternalRadius * 2f / height * 1.1f;
        }
    }

    private void Awake()
    {
        base.ActualScale = base.transform.localScale.x;
        base.ActualColor = image.color;
    }

    protected override void ApplyNewAnimationParameters()
    {
        // Z scale stays 1 so only the UI plane is scaled.
        base.transform.localScale = new Vector3(base.ActualScale, base.ActualScale, 1f);
        image.color = base.ActualColor;
    }
}
