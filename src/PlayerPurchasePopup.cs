/*
 * Player detail and purchase popup. Show stores the player and whether it was opened from a
 * mission recommendation, fills the icon, localized title and description, shows the popup, and
 * picks one of the unlock, price or lock buttons. OnPurchaseClicked spends the coins, marks the
 * player purchased and default, records analytics and hides the popup. If the player is disabled
 * for purchase or coins fall short, it shakes the screen instead. The coin counter follows
 * PlayerData while the popup is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPurchasePopup : StandartPopup {
    [SerializeField] private Text TitleText;
    [SerializeField] private Text DescriptionText;

    [SerializeField] private Image IconImage;

    [SerializeField] private RectTransform CoinsBlock;
    [SerializeField] private Text CoinsText;

    [SerializeField] private GameObject PriceButton;
    [SerializeField] private PriceBlock PriceBlock;

    [SerializeField] private GameObject LockButton;
    [SerializeField] private GameObject UnlockButton;

    [SerializeField] private ScreenShaker ScreenShaker;

    private AbstractPlayer player;
    /// <summary>
    /// Passed through to the purchase analytics event.
    /// </summary>
    private bool fromRecommend;

    public void Show(AbstractPlayer player, bool fromRecommend = false) {
        this.player = player;
        this.fromRecommend = fromRecommend;

        player.FillIcon(IconImage);
        TitleText.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("themesPlayers_Player_Title"), player.GetNumber());
        DescriptionText.text = player.GetDescription();

        Singleton<ViewManager>.Instance.ShowPopup(this);

        // All three buttons are hidden first, and exactly one is turned back on below: unlock if
        // owned, price if purchasable, lock otherwise.
        PriceButton.gameObject.SetActive(false);
        LockButton.gameObject.SetActive(false);
        UnlockButton.gameObject.SetActive(false);

        if (PlayerData.IsPlayerPurchased(player.PlayerId)) {
            UnlockButton.gameObject.SetActive(true);
        } else {
            if (!player.DisabledForPurchase) {
                PriceButton.gameObject.SetActive(true);
                PriceBlock.SetPrice(player.Price);
            } else {
                LockButton.gameObject.SetActive(true);
            }
        }

        UpdateCoins();
    }

    public void OnEnable() {
        PlayerData.OnCoinsCountChanged += UpdateCoins;
    }

    public void OnDisable() {
        // Unsubscribes on disable so coin changes stop updating this popup's text.
        if (PlayerData.OnCoinsCountChanged != null) {
            PlayerData.OnCoinsCountChanged -= UpdateCoins;
        }
    }

    private void UpdateCoins() {
        CoinsText.text = PlayerData.CoinsCount.ToString();
        LayoutRebuilder.ForceRebuildLayoutImmediate(CoinsBlock);
    }

    public void OnPurchaseClicked() {
        // Both conditions are checked again at click time. For example, 100 coins against a price
        // of 100 succeeds and leaves 0, while 90 coins plays the click sound and shakes.
        if (!player.DisabledForPurchase && PlayerData.CoinsCount >= player.Price) {
            Singleton<AudioManager>.Instance.PlaySound(SoundType.Buy);

            PlayerData.CoinsCount -= player.Price;
            PlayerData.SetPlayerPurchased(player.PlayerId);
            // A newly bought player becomes the default immediately.
            PlayerData.DefaultPlayerId = player.PlayerId;

            // Records whether the purchase came through a mission recommendation.
            Singleton<AnalyticsManager>.Instance.RegisterPlayerPurchase(player.PlayerId, fromRecommend);
        
            Singleton<ViewManager>.Instance.HidePopup(this);
        } else {
            Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
            ScreenShaker.Shake();
        }
    }

    public override void OnBackClicked() {
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        Singleton<ViewManager>.Instance.HidePopup(this);
    }
}
