/*
 * ScriptableObject holding ring styles keyed by RelativeIndex plus background texture settings. It
 * can build a blended copy of two styles.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class GameStyle : ScriptableObject
{
	public int AdaptationRingsCount;

	public List<RingStyle> RingStyles = new List<RingStyle>();

	public Sprite BackTexture;
	public float TextureRotation;
	public Color TextureColor;

	public RingStyle GetStyleForRelativeIndex(int relativeIndex)
	{
		// An exact match wins. Otherwise an index below the lowest or above the highest entry
		// clamps to that end entry. An index that falls in a gap returns null: with entries 0 and
		// 2, asking for 1 gives null. An empty list makes First throw.
		RingStyle styleForIndex = this.RingStyles.FirstOrDefault(rs => rs.RelativeIndex == relativeIndex);

		if (styleForIndex == null)
		{
			var orderedRingStyles = this.RingStyles.OrderBy(rs => rs.RelativeIndex);
			if (relativeIndex < orderedRingStyles.First().RelativeIndex)
			{
				styleForIndex = orderedRingStyles.First();
			}
			else if (relativeIndex > orderedRingStyles.Last().RelativeIndex)
			{
				styleForIndex = orderedRingStyles.Last();
			}
		}

		return styleForIndex;
	}

	public static GameStyle MixStyles(float mixStage, GameStyle from, GameStyle to)
	{
		// Only RingStyles are blended. The texture fields and AdaptationRingsCount keep their
		// defaults on the new instance.
		var mixed = ScriptableObject.CreateInstance<GameStyle>();
		foreach (var styleFrom in from.RingStyles)
		{
			var styleTo = to.GetStyleForRelativeIndex(styleFrom.RelativeIndex);
			mixed.RingStyles.Add(RingStyle.MixStyles(mixStage, styleFrom, styleTo));
		}
		return mixed;
	}
}
