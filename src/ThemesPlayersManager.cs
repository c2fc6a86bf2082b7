/*
 * Singleton that lists themes and players from the children of two container transforms. It picks
 * the theme for each ring and the player for a level. Inspector debug overrides take priority over
 * everything else. The default theme and player come from ids saved in PlayerData, falling back to
 * the first list entry when the id is null or unknown. In Mix mode the level cycles through its
 * theme list in blocks of rings, blending into each next theme just before its boundary.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

//----------------------------------------------------------------------------------------------

public class ThemesPlayersManager : Singleton<ThemesPlayersManager>
{
	/// <summary>
	/// These ids are GameObject names. PlayersTask compares against StartDefaultPlayerId to tell
	/// whether the player has switched.
	/// </summary>
	public const string StartDefaultThemeId = "YellowSimple";
	public const string StartDefaultPlayerId = "PurpleBall";

	[SerializeField]
	private Transform ThemesContainer;
	[SerializeField]
	private Transform PlayersContainer;

	[SerializeField]
	private GameTheme DebugTheme;
	[SerializeField]
	private AbstractPlayer DebugPlayer;

	private List<GameTheme> themes;
	private List<AbstractPlayer> players;

	public List<GameTheme> Themes
	{
		get { return this.themes; }
	}

	public List<AbstractPlayer> Players
	{
		get { return this.players; }
	}

	/// <summary>
	/// The index 0 fallback assumes the container has at least one theme child.
	/// </summary>
	private GameTheme DefaultTheme
	{
		get 
		{
			GameTheme defaultTheme = this.GetThemeById(PlayerData.DefaultThemeId);
			
			if (defaultTheme == null)
			{
				return this.themes[0];
			}

			return defaultTheme;
		}
	}

	private AbstractPlayer DefaultPlayer
	{
		get 
		{
			AbstractPlayer defaultPlayer = this.GetPlayerById(PlayerData.DefaultPlayerId);
			
			if (defaultPlayer == null)
			{
				return this.players[0];
			}

			return defaultPlayer;
		}
	}

	private void Awake()
	{
		this.FillThemesPlayers();
	}

	public GameTheme GetThemeForRing(Ring ring, LevelSettings levelSettings)
	{
		if (this.DebugTheme != null)
		{
			return this.DebugTheme;
		}

		switch (levelSettings.ThemeMode)
		{
			case LevelThemeMode.Default:
				return this.DefaultTheme;
			case LevelThemeMode.Special:
				if (levelSettings.SpecialTheme != null)
				{
					return levelSettings.SpecialTheme;
				}
				return this.DefaultTheme;
			// Outside Hell, mixing applies only while the saved default theme is still the
			// starting one; once another theme is chosen, that theme is used instead. Hell levels
			// always mix when the list is non-empty.
			case LevelThemeMode.Mix:
				if (!levelSettings.IsHell && PlayerData.DefaultThemeId != ThemesPlayersManager.StartDefaultThemeId)
				{
					return this.DefaultTheme;
				}
				if (levelSettings.MixThemesList == null || levelSettings.MixThemesList.Count == 0)
				{
					return this.DefaultTheme;
				}
				return this.GetThemeForRingMix(ring, levelSettings);
			default:
				return this.DefaultTheme;
		}
	}

	/// <summary>
	/// Each theme owns a block of MixOneThemeRings rings and blends in over its
	/// AdaptationRingsCount rings before the block ends. After the last theme the cycle wraps to
	/// the first. The loop needs MixOneThemeRings above 0 so the block end keeps growing.
	/// </summary>
	private GameTheme GetThemeForRingMix(Ring ring, LevelSettings levelSettings)
	{
		if (levelSettings.MixThemesList.Count == 1)
		{
			return levelSettings.MixThemesList[0];
		}

		var themesList = levelSettings.MixThemesList;
		GameTheme themeFrom = themesList[0];
		GameTheme themeTo = themesList[1];
		int indexFrom = 1;
		int currentMixEnd = levelSettings.MixOneThemeRings;
		int currentMixStart = currentMixEnd - themeTo.AdaptationRingsCount;

		while (true)
		{
			// Rings before the blend window get the from theme unchanged.
			if (ring.IndexFromStart < currentMixStart)
			{
				return themeFrom;
			}
			else if (ring.IndexFromStart < currentMixEnd)
			{
				// With blocks of 10 and an adaptation of 3, rings 7, 8 and 9 get stages 0.25, 0.5
				// and 0.75. Ring 10 starts the next block with the full theme, so neither 0 nor 1
				// is produced here.
				int currentMixRingIndex = ring.IndexFromStart - currentMixStart + 1;
				float mixStage = (float)currentMixRingIndex / (themeTo.AdaptationRingsCount + 1);
				return GameTheme.MixThemes(mixStage, themeFrom, themeTo);
			}
			else
			{
				themeFrom = themeTo;
				// The position is found with IndexOf, which returns the first match, so a theme
				// listed twice continues the cycle from its first occurrence.
				if (themeTo == themesList.Last())
				{
					themeTo = themesList.First();
				}
				else
				{
					themeTo = themesList[themesList.IndexOf(themeTo) + 1];
				}
				indexFrom++;
				currentMixEnd = levelSettings.MixOneThemeRings * indexFrom;
				currentMixStart = currentMixEnd - themeTo.AdaptationRingsCount;
			}
		}
	}

	/// <summary>
	/// Debug player first, then the default when there are no level settings, then the level's
	/// player mode.
	/// </summary>
	public AbstractPlayer GetCurrentPlayer(LevelSettings levelSettings)
	{
		if (this.DebugPlayer != null)
		{
			return this.DebugPlayer;
		}

		if (levelSettings == null)
		{
			return this.DefaultPlayer;
		}

		switch (levelSettings.PlayerMode)
		{
			case LevelPlayerMode.Default:
				return this.DefaultPlayer;
			case LevelPlayerMode.Special:
				if (levelSettings.SpecialPlayer != null)
				{
					return levelSettings.SpecialPlayer;
				}
				return this.DefaultPlayer;
			default:
				return this.DefaultPlayer;
		}
	}

	public PlayerTrailHolder GetCurrentPlayerTrailHolder(LevelSettings levelSettings)
	{
		AbstractPlayer currentPlayer = this.GetCurrentPlayer(levelSettings);
		if (currentPlayer != null)
		{
			return currentPlayer.PlayerTrailHolder;
		}

		return null;
	}

	/// <summary>
	/// Counts only entries whose PlayerData purchase flag is set for their id.
	/// </summary>
	public int GetUnlockedPlayersCount()
	{
		return this.Players.Where(p => PlayerData.IsPlayerPurchased(p.PlayerId)).Count();
	}

	public int GetUnlockedThemesCount()
	{
		return this.Themes.Where(t => PlayerData.IsThemePurchased(t.ThemeId)).Count();
	}

	private GameTheme GetThemeById(string themeId)
	{
		if (themeId == null)
		{
			return null;
		}

		return this.themes.FirstOrDefault(t => t.ThemeId == themeId);
	}

	private AbstractPlayer GetPlayerById(string playerId)
	{
		if (playerId == null)
		{
			return null;
		}

		return this.players.FirstOrDefault(p => p.PlayerId == playerId);
	}

	/// <summary>
	/// Child order sets list order, which fixes GetNumber values and which entry serves as the
	/// index 0 fallback. A child without the component adds null.
	/// </summary>
	private void FillThemesPlayers()
	{
		this.themes = new List<GameTheme>();
		this.players = new List<AbstractPlayer>();

		foreach (Transform theme in this.ThemesContainer)
		{
			this.themes.Add(theme.GetComponent<GameTheme>());
		}

		foreach (Transform player in this.PlayersContainer)
		{
			this.players.Add(player.GetComponent<AbstractPlayer>());
		}
	}
}

//----------------------------------------------------------------------------------------------
