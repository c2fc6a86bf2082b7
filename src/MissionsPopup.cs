/*
 * Fullscreen grid of all missions with a coin counter. Show displays the popup, picks the grid
 * spacing by screen ratio, builds or refreshes the mission items, and logs an analytics open
 * event. Items are created once from LevelManager's mission list and kept in missionItems; later
 * opens only refresh their completion colours. The counter follows PlayerData while the popup is
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionsPopup : FullscreenPopup {
    [SerializeField] private RectTransform CoinsBlock;
    [SerializeField] private Text CoinsText;
    [SerializeField] private GridLayoutGroup Grid;

    [SerializeField] private GameObject MissionItemPrefab;

    /// <summary>
    /// Cache of the created items; a non-empty list means the grid is already built.
    /// </summary>
    private List<MissionItem> missionItems = new List<MissionItem>();

    public void Show(string selectedMissionId = null, bool immediate = false) {
        Singleton<ViewManager>.Instance.ShowPopup(this, immediate);
        // Ratios of 0.54 or less get a horizontal spacing of 30 instead of 45; vertical spacing
        // stays at 45 either way.
        if (Singleton<ViewManager>.Instance.ScreenRatio <= 0.54f) {
            Grid.spacing = new Vector2(30, 45);
        } else {
            Grid.spacing = new Vector2(45, 45);
        }
        SetPopupContent();
        UpdateCoins();

        Singleton<AnalyticsManager>.Instance.RegisterMissionsOpened();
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
        // Rebuilds now so the coins block fits the new number in the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(CoinsBlock);
    }

    private void SetPopupContent() {
        // If the grid is already built, only the colours are refreshed, so the item count is fixed
        // at the first build.
        if (missionItems.Count > 0) {
            foreach (MissionItem missionItem in missionItems) {
                missionItem.RefreshState();
            }
            return;
        }

        for (int i = 0; i < Singleton<LevelManager>.Instance.Missions.Count; i++) {
            GameObject go = Instantiate<GameObject>(MissionItemPrefab);
            go.transform.SetParent(Grid.transform, false);
            // Each new item is parented with worldPositionStays false so the grid layout controls
            // its placement, and it is initialised with the mission at the same index.
            go.GetComponent<MissionItem>().Init(Singleton<LevelManager>.Instance.Missions[i]);

            missionItems.Add(go.GetComponent<MissionItem>());
        }
    }

    public override void OnBackClicked() {
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        Singleton<ViewManager>.Instance.HidePopup(this);
    }
}
