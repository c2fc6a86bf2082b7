/*
 * Purchase popup for one GameTheme. Show stores the theme, fills the icon and the localized title,
 * opens the popup through ViewManager and shows exactly one of three buttons. The coin counter
 * follows PlayerData.OnCoinsCountChanged while the popup is enabled. A purchase goes through only
 * when the theme is purchasable and the coins cover its price; otherwise the screen shakes.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class ThemePurchasePopup : StandartPopup 
{
	[SerializeField] private Text  TitleText   = null;
	[SerializeField] private Image BackImage   = null;
	[SerializeField] private RectTransform CoinsBlock = null;
	[SerializeField] private Text  CoinsText   = null;

	[SerializeField] private GameObject PriceButton = null;
	[SerializeField] private PriceBlock PriceBlock = null;
	[SerializeField] private GameObject LockButton  = null;
	[SerializeField] private GameObject UnlockButton = null;

	[SerializeField] private ScreenShaker ScreenShaker = null;
	private GameTheme theme = null;

	public void Show(GameTheme theme)
	{
		// The theme is kept for OnPurchaseClicked, which reads its price and id later.
		this.theme = theme;
		theme.FillIcon(BackImage);

		TitleText.text = string.Format(LanguageManager.Instance.GetTextValue("themesPlayers_Theme_Title"), theme.GetNumber());

		Singleton<ViewManager>.Instance.ShowPopup(this);

		// All three buttons are hidden first, then the branch below enables one. Owned themes get
		// Unlock, purchasable ones get the price, and the rest get Lock.
		PriceButton.gameObject.SetActive(false);
		LockButton.gameObject.SetActive(false);
		UnlockButton.gameObject.SetActive(false);

		if (PlayerData.IsThemePurchased(theme.ThemeId)) 
		{
			UnlockButton.gameObject.SetActive(true);
		} 
		else if (!theme.DisabledForPurchase) 
		{
			PriceButton.gameObject.SetActive(true);
			PriceBlock.SetPrice(theme.GetPrice());
		}
		else 
		{
			LockButton.gameObject.SetActive(true);
		}

		UpdateCoins();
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

	public void OnPurchaseClicked()
	{
		// The conditions from Show are checked again here. A failed attempt plays the click sound
		// and starts ScreenShaker, and no coins are charged.
		if(!theme.DisabledForPurchase && PlayerData.CoinsCount >= theme.GetPrice())
		{
			Singleton<AudioManager>.Instance.PlaySound(SoundType.Buy);
			// Coins are taken first, then the theme is marked purchased and made the default,
			// analytics records it, and the popup closes.
			PlayerData.CoinsCount -= theme.GetPrice();
			PlayerData.SetThemePurchased(theme.ThemeId);
			PlayerData.DefaultThemeId = theme.ThemeId;
			Singleton<AnalyticsManager>.Instance.RegisterThemePurchase(theme.ThemeId);

			Singleton<ViewManager>.Instance.HidePopup(this);
		}
		else
		{
			Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
			ScreenShaker.Shake();
		}
	}

	public override void OnBackClicked()
	{
		Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
		Singleton<ViewManager>.Instance.HidePopup(this);
	}
}
