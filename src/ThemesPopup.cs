/*
 * Fullscreen grid that lists either players or themes, chosen by two tabs. The mode decides which
 * list SetListContent builds, which tab text is enlarged and highlighted, which progress counts
 * are shown and which event goes to AnalyticsManager. Items are instantiated from the prefab once
 * per mode and after that are only refreshed. A tab switch empties the caches so the other list
 * gets built. The coin counter tracks PlayerData.OnCoinsCountChanged while the popup is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ThemesPopup : FullscreenPopup
{
	private const int ActiveTabTextSize = 60;
	private const int PassiveTabTextSize = 45;

	[SerializeField] private RectTransform CoinsBlock = null;
	[SerializeField] private Text CoinsText = null;
	[SerializeField] private Text PlayerTabText = null;
	[SerializeField] private Text ThemeTabText = null;
	[SerializeField] private GridLayoutGroup Grid = null;
	[SerializeField] private GameObject PlayerItemPrefab = null;
	[SerializeField] private GameObject ThemeItemPrefab = null;

	[SerializeField] private Text ProgressText = null;
	[SerializeField] private Image ProgressFillImage = null;

	/// <summary>
	/// Show does not reset this, so reopening keeps the last chosen tab. Before any tab click it
	/// holds the enum's default value.
	/// </summary>
	private ThemesPlayersMode mode;
	/// <summary>
	/// These hold the items created under Grid. At most one of the two lists is filled at a time,
	/// because tab switches clear both.
	/// </summary>
	private List<PlayerItem> playerItems = new List<PlayerItem>();
	private List<ThemeItem> themeItems = new List<ThemeItem>();

	public void Show()
	{
		Singleton<ViewManager>.Instance.ShowPopup(this);

		// Narrow screens get less horizontal spacing. For example, 1080x2160 gives 0.5, which is
		// at most 0.54, so the spacing is 30 instead of 45.
		if(Singleton<ViewManager>.Instance.ScreenRatio <= 0.54f)
			Grid.spacing = new Vector2(30f, 80f);
		else
			Grid.spacing = new Vector2(45f, 80f);

		RefreshTabsState();
		SetListContent();
		UpdateCoins();

		if(mode == ThemesPlayersMode.Players)
			Singleton<AnalyticsManager>.Instance.RegisterPlayersOpened();
		else
			Singleton<AnalyticsManager>.Instance.RegisterThemesOpened();
	}

	public void OnEnable()
	{
		PlayerData.OnCoinsCountChanged += UpdateCoins;
	}

	public void OnDisable()
	{
		if(PlayerData.OnCoinsCountChanged != null)
		{
			PlayerData.OnCoinsCountChanged -= UpdateCoins;
		}
	}

	private void UpdateCoins()
	{
		CoinsText.text = PlayerData.CoinsCount.ToString();
		LayoutRebuilder.ForceRebuildLayoutImmediate(CoinsBlock);
	}

	private void RefreshTabsState()
	{
		if (mode == ThemesPlayersMode.Players)
		{
			PlayerTabText.fontSize = ActiveTabTextSize;
			PlayerTabText.color = ViewManager.EnabledTextColor;

			ThemeTabText.fontSize = PassiveTabTextSize;
			ThemeTabText.color = ViewManager.DisabledTextColor;
		}
		else
		{
			PlayerTabText.fontSize = PassiveTabTextSize;
			PlayerTabText.color = ViewManager.DisabledTextColor;

			ThemeTabText.fontSize = ActiveTabTextSize;
			ThemeTabText.color = ViewManager.EnabledTextColor;
		}
	}

	private void SetCurrentProgress(int current, int max)
	{
		// The fill is the unlocked fraction. For example, 3 of 12 gives 0.25 and the label "3/12".
		ProgressFillImage.fillAmount = (float)current / max;
		ProgressText.text = current.ToString() + "/" + max.ToString();
	}

	public void RefreshList()
	{
		SetListContent();
	}

	private void SetListContent()
	{
		if(mode == ThemesPlayersMode.Themes)
		{
			SetThemesList();
			SetCurrentProgress(Singleton<ThemesPlayersManager>.Instance.GetUnlockedThemesCount(), Singleton<ThemesPlayersManager>.Instance.Themes.Count);
		}
		else
		{
			SetPlayersList();
			SetCurrentProgress(Singleton<ThemesPlayersManager>.Instance.GetUnlockedPlayersCount(), Singleton<ThemesPlayersManager>.Instance.Players.Count);
		}
	}

	private void SetThemesList()
	{
		// The item set is fixed when first built; later calls only run RefreshState on each
		// existing item.
		if(themeItems.Count > 0)
		{
			foreach(ThemeItem item in themeItems)
			{
				item.RefreshState();
			}

			return;
		}

		for(int i = 0; i < Singleton<ThemesPlayersManager>.Instance.Themes.Count; i++)
		{
			GameTheme theme = Singleton<ThemesPlayersManager>.Instance.Themes[i];
			GameObject go = Instantiate(ThemeItemPrefab);
			// Passing false to SetParent keeps the prefab's local layout values rather than its
			// world position.
			go.transform.SetParent(Grid.transform, false);
			go.GetComponent<ThemeItem>().Init(theme);

			themeItems.Add(go.GetComponent<ThemeItem>());
		}
	}

	private void SetPlayersList()
	{
		if(playerItems.Count > 0)
		{
			foreach(PlayerItem item in playerItems)
			{
				item.RefreshState();
			}

			return;
		}

		for(int i = 0; i < Singleton<ThemesPlayersManager>.Instance.Players.Count; i++)
		{
			AbstractPlayer player = Singleton<ThemesPlayersManager>.Instance.Players[i];
			GameObject go = Instantiate(PlayerItemPrefab);
			go.transform.SetParent(Grid.transform, false);
			go.GetComponent<PlayerItem>().Init(player);

			playerItems.Add(go.GetComponent<PlayerItem>());
		}
	}

	private void ClearLists()
	{
		themeItems.Clear();
		playerItems.Clear();
		Grid.transform.Clear();
	}

	public void OnPlayerTabClicked()
	{
		// Clicking the tab that is already active does nothing, not even a sound.
		if(mode == ThemesPlayersMode.Players)
			return;

		Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);

		mode = ThemesPlayersMode.Players;
		// Clearing before SetListContent makes its Count > 0 check fail, so the new mode's items
		// get instantiated.
		ClearLists();
		RefreshTabsState();
		SetListContent();
		Singleton<AnalyticsManager>.Instance.RegisterPlayersOpened();
	}

	public void OnThemesTabClicked()
	{
		if(mode == ThemesPlayersMode.Themes)
			return;

		Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);

		mode = ThemesPlayersMode.Themes;
		ClearLists();
		RefreshTabsState();
		SetListContent();
		Singleton<AnalyticsManager>.Instance.RegisterThemesOpened();
	}

	public override void OnBackClicked()
	{
		Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
		Singleton<ViewManager>.Instance.HidePopup(this);
	}	
}
