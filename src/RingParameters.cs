/// <summary>
/// Per-ring radii, width, hole and object scales, and the object rotation multiplier.
/// </summary>
public class RingParameters {

    public float ExternalRadius;
    public float BaseRadius;
    public float InternalRadius;
    public float RingWidth;

    public float HoleScale;
    public float RingObjectScale;

    public float RingObjectRotationMult;

}
