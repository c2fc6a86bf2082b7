/*
 * One player cell in the themes/players list. Init stores the player, sets its icon, and shows a
 * crown for special players; RefreshState then sets the state blocks from ownership. Owned players
 * show the default marker only if they are the default. Unowned ones show the button with either a
 * price or a lock. OnClick opens the player popup for the current default, makes another owned
 * player the default, or opens the purchase popup for an unowned one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerItem : MonoBehaviour {
    [SerializeField] private Image IconImage;
    [SerializeField] private Image CrownImage;

    [SerializeField] private GameObject ButtonBlock;
    [SerializeField] private GameObject DefaultBlock;
    [SerializeField] private PriceBlock PriceBlock;
    [SerializeField] private GameObject LockBlock;

    private AbstractPlayer player;
    /// <summary>
    /// Ownership as of the last RefreshState; OnClick branches on this cached value.
    /// </summary>
    private bool purchased;

    public void Init(AbstractPlayer player) {
        this.player = player;
        
        player.FillIcon(IconImage);
        CrownImage.gameObject.SetActive(player.IsSpecial);

        RefreshState();
    }

    public void RefreshState() {
        // Every block is hidden first, so an owned non-default player ends up showing none of
        // them.
        ButtonBlock.SetActive(false);
        DefaultBlock.SetActive(false);
        PriceBlock.gameObject.SetActive(false);
        LockBlock.SetActive(false);

        purchased = PlayerData.IsPlayerPurchased(player.PlayerId);
        if (purchased) {
            if (player.PlayerId == PlayerData.DefaultPlayerId) {
                DefaultBlock.SetActive(true);
            }
        } else {
            ButtonBlock.SetActive(true);

            // Players disabled for purchase show the lock instead of a price.
            if (!player.DisabledForPurchase) {
                PriceBlock.gameObject.SetActive(true);
                PriceBlock.SetPrice(player.Price);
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
            if (PlayerData.DefaultPlayerId == player.PlayerId) {
                // False here means the popup is not opened from a mission recommendation.
                ViewManager.GetPopup<PlayerPurchasePopup>().Show(player, false);
            } else {
                // Switching to another owned player takes effect at once, and ThemesPopup is
                // refreshed so the default marker moves.
                PlayerData.DefaultPlayerId = player.PlayerId;
                ViewManager.GetPopup<ThemesPopup>().RefreshList();
            }
        } else {
            PlayerPurchasePopup pp = ViewManager.GetPopup<PlayerPurchasePopup>();
            // Once the purchase popup closes, the list is refreshed to pick up any purchase or
            // default change.
            pp.SetCloseListener(() => ViewManager.GetPopup<ThemesPopup>().RefreshList());
            pp.Show(player);
        }
    }
}
