/*
 * RingSegmentInfo stores an arc as start and finish angles in degrees, raising the finish by 360
 * when it is not past the start. RingSegment draws an arc on a unit circle with a LineRenderer,
 * one vertex per degree, with angles measured clockwise from the top: 0 maps to (0, 1) and 90 maps
 * to (1, 0). Its color and width setters write both ends of the line.
 */
using UnityEngine;

public class RingSegmentInfo
{
	public RingSegmentInfo(float startAngle, float finishAngle)
	{
		StartAngle = startAngle;
		FinishAngle = finishAngle;
		Normalize();
	}

	public float StartAngle { get; private set; }
	public float FinishAngle { get; private set; }

	public void UpdateAngles(float startAngle, float finishAngle)
	{
		StartAngle = startAngle;
		FinishAngle = finishAngle;
		Normalize();
	}

	void Normalize()
	{
		// Example: (350, 10) becomes 350 to 370, crossing the top; equal angles such as (30, 30)
		// become a full turn.
		if (FinishAngle <= StartAngle) {
			FinishAngle += 360f;
		}
	}

	public RingSegmentInfo MakeCopy()
	{
		return new RingSegmentInfo(StartAngle, FinishAngle);
	}
}

public class RingSegment : MonoBehaviour
{
	[SerializeField]
	private LineRenderer LineRenderer;

	public float StartAngle { get; private set; }
	public float FinishAngle { get; private set;}	

	public Color Color {
		get {
			return LineRenderer.startColor;
		}
		private set {
			LineRenderer.startColor = value;
			LineRenderer.endColor = value;
		}
	}

	public float Width {
		get {
			return LineRenderer.widthMultiplier;
		}
		private set {
			LineRenderer.widthMultiplier = value;
		}
	}

	public int SortingOrder {
		get {
			return LineRenderer.sortingOrder;
		}
		set {
			LineRenderer.sortingOrder = value;
		}
	}

	public string SortingLayer {
		get {
			return LineRenderer.sortingLayerName;
		}
		set {
			LineRenderer.sortingLayerName = value;
		}
	}

	public void SetSegmentAngles(float startAngle, float finishAngle)
	{
		// Points are rebuilt only when an angle changes; these angles are used as given, without
		// the normalization that RingSegmentInfo applies.
		if (startAngle != StartAngle || finishAngle != FinishAngle) {
			StartAngle = startAngle;
			FinishAngle = finishAngle;
			RebuildPoints();
		}
	}

	public void SetSegmentAngles(RingSegmentInfo segmentInfo)
	{
		SetSegmentAngles(segmentInfo.StartAngle, segmentInfo.FinishAngle);
	}

	public void SetSegmentWidthColor(float width, Color color)
	{
		Width = width;
		Color = color;
	}

	public void SetFullEllipse(float width, Color color, bool points360 = false)
	{
		// With points360 the arc has 361 points, 0 through 360; otherwise it has 362 points that
		// overlap by one degree.
		SetSegmentAngles(0f, points360 ? 360 : 361); // 361 - because of renderer strange behaviour
		SetSegmentWidthColor(width, color);
	}

	void RebuildPoints()
	{
		// The integer span plus one: 0 to 90 gives 91 points.
		LineRenderer.positionCount = (int)(FinishAngle - StartAngle) + 1;

		var index = 0;
		var angle = StartAngle;
		var step = 1;

		while (angle <= FinishAngle) {
			if (index == LineRenderer.positionCount) {
				LineRenderer.positionCount++; // this moment only for 361*
			}

			var vertexX = Mathf.Sin(Mathf.Deg2Rad * angle);
			var vertexY = Mathf.Cos(Mathf.Deg2Rad * angle);
			LineRenderer.SetPosition(index, new Vector3(vertexX, vertexY, 0f));

			angle += step;
			index += 1;
		}
	}
}
