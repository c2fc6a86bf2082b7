/*
 * Scene component describing a purchasable theme identified by its GameObject name. It carries an
 * icon, ring styles keyed by relative index, background texture settings and a price tier. The
 * ring lookup clamps the same way as GameStyle. MixThemes produces a blended theme that
 * ThemesPlayersManager uses while a level transitions between themes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

//----------------------------------------------------------------------------------------------

public class GameTheme : MonoBehaviour
{
	public Sprite Icon;
	public bool IsSpecial;
	public bool DisabledForPurchase;

	public List<RingStyle> RingStyles = new List<RingStyle>();

	public int AdaptationRingsCount;

	public Sprite BackTexture;
	public float TextureRotation;
	public Color TextureColor;
	public Color StartBackColor;

	public string ThemeId
	{
		get { return this.gameObject.name; }
	}

	public RingStyle GetStyleForRelativeIndex(int relativeIndex)
	{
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

	/// <summary>
	/// Each of from's ring styles is blended with to's style at the same index, so to must resolve
	/// a style for every such index. Only RingStyles are filled; the icon, texture settings,
	/// colours and AdaptationRingsCount keep their defaults.
	/// </summary>
	public static GameTheme MixThemes(float mixStage, GameTheme from, GameTheme to)
	{
		var mixed = new GameTheme();
		foreach (var styleFrom in from.RingStyles)
		{
			var styleTo = to.GetStyleForRelativeIndex(styleFrom.RelativeIndex);
			mixed.RingStyles.Add(RingStyle.MixStyles(mixStage, styleFrom, styleTo));
		}
		return mixed;
	}

	public int GetPrice()
	{
		// The price comes from PricesManager's special or standard value, chosen by IsSpecial.
		return this.IsSpecial ? Singleton<PricesManager>.Instance.SpecialThemePrice : Singleton<PricesManager>.Instance.StandartThemePrice;
	}

	public int GetNumber()
	{
		return Singleton<ThemesPlayersManager>.Instance.Themes.IndexOf(this) + 1;
	}

	public void FillIcon(Image iconImage)
	{
		iconImage.sprite = this.Icon;
	}
}

//----------------------------------------------------------------------------------------------
