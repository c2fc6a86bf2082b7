/*
 * Serializable style for one ring: colours for the background, wall, hole, enemy and coin, plus
 * wall width and object scales. MixStyles linearly blends every colour and scale from one style
 * toward another at mixStage. Unity's Lerp clamps the stage to 0..1, so 0.25 gives a quarter of
 * the way and anything above 1 gives to's values.
 */
using UnityEngine;

//----------------------------------------------------------------------------------------------

[System.Serializable]
public class RingStyle
{
	public int RelativeIndex = 0;
	public Color BackgroundColor = Color.white;
	public Color WallColor = Color.black;
	public float WallWidthScale = 1f;
	public Color HoleColor = Color.white;
	public float RingObjectScale = 1f;
	public Color EnemyColor = Color.black;
	public Color CoinColor = new Color(1.0f, 1.0f, 1.0f, 0.8f);

	public static RingStyle MixStyles(float mixStage, RingStyle from, RingStyle to)
	{
		// The blend keeps from's RelativeIndex, so mixed lists line up with the source theme's
		// ring indices.
		return new RingStyle()
		{
			RelativeIndex = from.RelativeIndex,
			BackgroundColor = Color.Lerp(from.BackgroundColor, to.BackgroundColor, mixStage),
			WallColor = Color.Lerp(from.WallColor, to.WallColor, mixStage),
			HoleColor = Color.Lerp(from.HoleColor, to.HoleColor, mixStage),
			EnemyColor = Color.Lerp(from.EnemyColor, to.EnemyColor, mixStage),
			CoinColor = Color.Lerp(from.CoinColor, to.CoinColor, mixStage),

			WallWidthScale = Mathf.Lerp(from.WallWidthScale, to.WallWidthScale, mixStage),
			RingObjectScale = Mathf.Lerp(from.RingObjectScale, to.RingObjectScale, mixStage)
		};
	}
}

//----------------------------------------------------------------------------------------------
