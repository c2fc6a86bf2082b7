/*
 * Draws a ring wall as arc segments that fill the gaps between holes and animates their end
 * angles. SetHolesParameters either applies the targets at once, which also creates the segment
 * objects the first time, or stores them for UpdateHolesParametersAnimation. That method
 * interpolates between the initial and target angles. Width and colour animations apply to every
 * segment alike.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RingWall : WidthColorAnimationSupported
{
	private List<RingSegment> wallSegments = new List<RingSegment>();
	/// <summary>
	/// The actual, initial and target lists run parallel to wallSegments and are indexed by the
	/// same position.
	/// </summary>
	private List<RingSegmentInfo> actualSegmentsInfo = new List<RingSegmentInfo>();
	private List<RingSegmentInfo> initialSegmentsInfo = new List<RingSegmentInfo>();
	private List<RingSegmentInfo> targetSegmentsInfo = new List<RingSegmentInfo>();
	[SerializeField]
	private GameObject RingSegmentPrefab;
	[SerializeField]
	private bool IsExternal;
	private int currentSortingLayer;

	public void SetHolesParameters(IEnumerable<Hole> externalHoles, bool animation = true)
	{
		if (animation)
		{
			targetSegmentsInfo = GetRingSegments(externalHoles.ToList());
			// Snapshots the current angles as the animation's starting point.
			CopyList(actualSegmentsInfo, initialSegmentsInfo);
		}
		else
		{
			actualSegmentsInfo = GetRingSegments(externalHoles.ToList());
			CopyList(actualSegmentsInfo, initialSegmentsInfo);
			CopyList(actualSegmentsInfo, targetSegmentsInfo);
			// Segment objects are made only when none exist, so their count stays at the segment
			// count of the first immediate call.
			if (wallSegments.Count == 0)
			{
				FillWallSegments();
			}
			for (int i = 0; i < wallSegments.Count; i++)
			{
				wallSegments[i].SetSegmentAngles(actualSegmentsInfo[i]);
				// Segments are hidden while the ring's external radius is not positive.
				wallSegments[i].gameObject.SetActive(ParentRing.GetRadiusValue(RingRadiusType.External) > 0f);
			}
		}
	}

	public void UpdateHolesParametersAnimation(float animationStage)
	{
		for (int i = 0; i < wallSegments.Count; i++)
		{
			// Linear interpolation, e.g. a start angle moving from 30 toward 50 at stage 0.25
			// gives 35.
			float sa = Mathf.Lerp(initialSegmentsInfo[i].StartAngle, targetSegmentsInfo[i].StartAngle, animationStage);
			float fa = Mathf.Lerp(initialSegmentsInfo[i].FinishAngle, targetSegmentsInfo[i].FinishAngle, animationStage);
			actualSegmentsInfo[i].UpdateAngles(sa, fa);
			wallSegments[i].SetSegmentAngles(actualSegmentsInfo[i]);
			wallSegments[i].gameObject.SetActive(ParentRing.GetRadiusValue(RingRadiusType.External) > 0f);
		}
		// Copying the target into initial at the end makes a later animation start from the angles
		// just reached.
		if (animationStage >= 1f)
		{
			CopyList(targetSegmentsInfo, initialSegmentsInfo);
		}
	}

	private List<RingSegmentInfo> GetRingSegments(List<Hole> holes)
	{
		List<RingSegmentInfo> segmentList = new List<RingSegmentInfo>();
		if (holes.Count == 0)
		{
			// With no holes, the wall is one segment from 0 to 361.
			segmentList.Add(new RingSegmentInfo(0f, 361));
		} else {
			// Holes are sorted by angle. Each segment runs from a hole's right point to the next
			// hole's left point, with the last wrapping to the first, so holes A, B, C give A→B,
			// B→C and C→A.
			holes.Sort((h1, h2) => { return h1.AnglePosition.CompareTo(h2.AnglePosition); });
			foreach (var hole in holes)
			{
				float startAngle = hole.AngleRightPoint;
				float finishAngle = (holes.Last() == hole) ? holes[0].AngleLeftPoint : holes[holes.IndexOf(hole) + 1].AngleLeftPoint;
				segmentList.Add(new RingSegmentInfo(startAngle, finishAngle));
			}
		}
		return segmentList;
	}

	private void CopyList(List<RingSegmentInfo> fromList, List<RingSegmentInfo> toList)
	{
		toList.Clear();
		fromList.ForEach(rsi =>
		{
			toList.Add(rsi.MakeCopy());
		});
	}

	private void FillWallSegments()
	{
		foreach (var segmentInfo in actualSegmentsInfo)
		{
			var segmentObj = GameObject.Instantiate(RingSegmentPrefab);
			segmentObj.transform.SetParent(transform);
			segmentObj.transform.localScale = Vector3.one;
			segmentObj.transform.localPosition = Vector3.zero;
			var ringComponent = segmentObj.GetComponent<RingSegment>();
			// Uses the order stored by SetSortingOrder, since segments may be created after it
			// ran.
			ringComponent.SortingOrder = currentSortingLayer;
			if (IsExternal) ringComponent.SortingLayer = ApplicationManager.GameWallsSortingLayer;
			else ringComponent.SortingLayer = ApplicationManager.GameRingsSortingLayer;
			wallSegments.Add(ringComponent);
		}
	}

	protected override void ApplyNewAnimationParameters()
	{
		for (int i = 0; i < wallSegments.Count; i++)
		{
			wallSegments[i].SetSegmentWidthColor(ActualWidth, ActualColor);
		}
	}
	public override void SetSortingOrder(int newOrder)
	{
		currentSortingLayer = newOrder;
		foreach (var segment in wallSegments)
		{
			segment.SortingOrder = currentSortingLayer;
		}
	}
}
