/*
 * One theme cell, built like PlayerItem but against theme ownership and the default theme. Init
 * sets the icon, then RefreshState shows the default marker or the button with a price from
 * GetPrice or a lock. OnClick opens ThemePurchasePopup for the current default or switches the
 * default to another owned theme. For an unowned theme it opens the purchase popup and refreshes
 * ThemesPopup when that popup closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeItem : MonoBehaviour {
    [SerializeField] private Image BackImage;

    [SerializeField] private GameObject ButtonBlock;
    [SerializeField] private GameObject DefaultBlock;
    [SerializeField] private PriceBlock PriceBlock;
    [SerializeField] private GameObject LockBlock;

    private GameTheme theme;
    /// <summary>
    /// Ownership as of the last RefreshState; OnClick branches on this cached value.
    /// </summary>
    private bool purchased;

    public void Init(GameTheme theme) {
        this.theme = theme;
        theme.FillIcon(BackImage);

        RefreshState();
    }

    public void RefreshState() {
        // Every block is hidden before deciding, so an owned theme that is not the default shows
        // none of them.
        ButtonBlock.SetActive(false);
        DefaultBlock.SetActive(false);
        PriceBlock.gameObject.SetActive(false);
        LockBlock.SetActive(false);

        purchased = PlayerData.IsThemePurchased(theme.ThemeId);
        if (purchased) {
            if (theme.ThemeId == PlayerData.DefaultThemeId) {
                DefaultBlock.SetActive(true);
            }
        } else {
            ButtonBlock.SetActive(true);

            // Themes disabled for purchase show the lock instead of a price.
            if (!theme.DisabledForPurchase) {
                PriceBlock.gameObject.SetActive(true);
                PriceBlock.SetPrice(theme.GetPrice());
                LockBlock.gameObject.SetActive(false);
            } else {
                PriceBlock.gameObject.SetActive(false);
                LockBlock.gameObject.SetActive(true);
            }
        }
    }

    public void OnClick() {
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);

        if (purchased) {
            if (PlayerData.DefaultThemeId == theme.ThemeId) {
                ViewManager.GetPopup<ThemePurchasePopup>().Show(theme);
            } else {
                // An owned theme becomes the default at once, and refreshing ThemesPopup moves the
                // default marker.
                PlayerData.DefaultThemeId = theme.ThemeId;
                ViewManager.GetPopup<ThemesPopup>().RefreshList();
            }
        } else {
            ThemePurchasePopup tp = ViewManager.GetPopup<ThemePurchasePopup>();
            // Once the purchase popup closes, the list is refreshed to pick up any purchase or
            // default change.
            tp.SetCloseListener(() => ViewManager.GetPopup<ThemesPopup>().RefreshList());
            tp.Show(theme);
        }
    }
}
