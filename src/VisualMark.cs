/*
 * Marker sprite for a last-result or record position on a ring. It takes its angular size, object
 * name and sprite from the mark type and mirrors the sprite on the internal radius.
 */
using UnityEngine;

public class VisualMark : RingObject {

    #region Vars

    public VisualMarkType MarkType { get; protected set; }

    [SerializeField] protected Sprite LastResultSprite;
    [SerializeField] protected Sprite RecordSprite;

    #endregion

    #region Init

    public void InitVisualMark(VisualMarkType type) {
        // An unmatched type keeps size 0, and the safe zone is 0 for every mark.
        float size = 0;
        switch (type) {
            case VisualMarkType.LastResult:
                size = GameSettings.MarkLastResultAngleSize;

                gameObject.name = "LastResultMark";
                MainSprite.sprite = LastResultSprite;
                break;
            case VisualMarkType.Record:
                size = GameSettings.MarkRecordAngleSize;

                gameObject.name = "RecordMark";
                MainSprite.sprite = RecordSprite;
                break;
        }

        Init(size, 0);
        MarkType = type;
    }

    #endregion

    public override void SetRingRadius(RingRadiusType radiusType) {
        base.SetRingRadius(radiusType);

        // Internal marks flip vertically; only last-result marks also flip horizontally.
        MainSprite.flipY = radiusType == RingRadiusType.Internal;
        if (MarkType == VisualMarkType.LastResult)
            MainSprite.flipX = radiusType == RingRadiusType.Internal;
    }

}
