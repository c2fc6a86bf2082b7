/*
 * Runs the daily reward spin. Show resets the popup and builds a horizontal line of prize blocks.
 * OnPlayClicked shrinks the play button and starts an eased tween that slides the line toward the
 * current day's prize. When the tween finishes, the prize is granted and DailyRewardPrizePopup
 * opens; closing that popup switches this one to the come-tomorrow view. Two line parts each hold
 * a copy of every prize and leapfrog each other during the spin, so the line never runs out. The
 * coin counter follows PlayerData while the popup is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPopup : StandartPopup {
    /// <summary>
    /// Number of whole line widths the mover travels before the offset to the chosen prize is
    /// added.
    /// </summary>
    private const int SpinFullLines = 4;
    /// <summary>
    /// Width assumed for each line part, both when wrapping a part behind the other and when
    /// computing the spin distance.
    /// </summary>
    private const int LineWidth = 1280;
    /// <summary>
    /// One block step along the line is this width plus PrizeBlockSpacing, 160 units.
    /// </summary>
    private const int PrizeBlockWidth = 100;
    private const int PrizeBlockSpacing = 60;
    /// <summary>
    /// Duration of the spin tween in seconds.
    /// </summary>
    private const float SpinTime = 5;

    /// <summary>
    /// Alpha of the prize blocks before the spin; OnPlayClicked raises them to 1. It is also passed
    /// as the play button shrink duration.
    /// </summary>
    private const float CanvasGroupAlpha = 0.2f;

    [SerializeField] private RectTransform CoinsBlock;
    [SerializeField] private Text CoinsText;

    [SerializeField] private GameObject PlayButtonBlock;
    [SerializeField] private RectTransform PlayButton;

    [SerializeField] private Button BackCloseButton;

    [SerializeField] private GameObject ComeTomorrowBlock;

    [SerializeField] private GameObject PrizeLineBlock;
    [SerializeField] private RectTransform PrizeLineMover;
    [SerializeField] private RectTransform PrizeLinePart1;
    [SerializeField] private RectTransform PrizeLinePart2;
    [SerializeField] private GameObject CenterCircle;
    /// <summary>
    /// Holds the blocks from both parts, two per prize, so OnPlayClicked can brighten all of them
    /// at once.
    /// </summary>
    private List<DailyRewardPrizeBlock> prizeBlocks;

    public void Show() {
        Singleton<ViewManager>.Instance.ShowPopup(this);
        Init();
        UpdateCoins();
    }

    public void OnEnable() {
        PlayerData.OnCoinsCountChanged += UpdateCoins;
    }

    /// <summary>
    /// Unsubscribes on disable so coin changes no longer write to this popup's text.
    /// </summary>
    public void OnDisable() {
        if (PlayerData.OnCoinsCountChanged != null) {
            PlayerData.OnCoinsCountChanged -= UpdateCoins;
        }
    }

    private void UpdateCoins() {
        CoinsText.text = PlayerData.CoinsCount.ToString();
        // Rebuilds the layout now, so the coins block resizes to the new text in the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(CoinsBlock);
    }

    /// <summary>
    /// Puts the popup in its pre-spin state and is also run by OnRespinClicked. The back/close
    /// button stays disabled until ShowComeTomorrow re-enables it.
    /// </summary>
    private void Init() {
        PreparePrizeLine();

        PrizeLineBlock.SetActive(true);
        CenterCircle.SetActive(false);

        PlayButtonBlock.SetActive(true);
        PlayButton.localScale = Vector3.one;

        ComeTomorrowBlock.SetActive(false);
        BackCloseButton.enabled = false;
    }

    private void PreparePrizeLine() {
        // Both parts are cleared first because Init can run again through OnRespinClicked.
        PrizeLinePart1.transform.Clear();
        PrizeLinePart2.transform.Clear();

        prizeBlocks = new List<DailyRewardPrizeBlock>();
        // Each prize is instantiated twice, once into each part, so either part alone shows the
        // whole prize sequence.
        foreach (DailyRewardPrize prize in Singleton<DailyRewardManager>.Instance.Prizes) {
            GameObject go = Instantiate<GameObject>(DailyRewardPrizeBlockPrefab);
            DailyRewardPrizeBlock block = go.GetComponent<DailyRewardPrizeBlock>();
            block.Fill(prize);
            block.SetCanvasGroupAlpha(CanvasGroupAlpha);
            block.transform.SetParent(PrizeLinePart1.transform, false);
            prizeBlocks.Add(block);

            go = Instantiate<GameObject>(DailyRewardPrizeBlockPrefab);
            block = go.GetComponent<DailyRewardPrizeBlock>();
            block.Fill(prize);
            block.SetCanvasGroupAlpha(CanvasGroupAlpha);
            block.transform.SetParent(PrizeLinePart2.transform, false);
            prizeBlocks.Add(block);
        }

        // Resets the mover to x 0 and places the parts one LineWidth apart. With these constants,
        // Part1 sits at -640 + 160 / 2 = -560 and Part2 at 640 + 80 = 720.
        PrizeLineMover.localPosition = new Vector3(0, PrizeLineMover.localPosition.y, PrizeLineMover.localPosition.z);
        PrizeLinePart1.localPosition = new Vector3(-640 + (PrizeBlockWidth + PrizeBlockSpacing) / 2, PrizeLinePart1.localPosition.y, PrizeLinePart1.localPosition.z);
        PrizeLinePart2.localPosition = new Vector3(640 + (PrizeBlockWidth + PrizeBlockSpacing) / 2, PrizeLinePart2.localPosition.y, PrizeLinePart2.localPosition.z);
    }

    [SerializeField] private GameObject DailyRewardPrizeBlockPrefab;

    private void StartSpin() {
        DailyRewardPrize prize = Singleton<DailyRewardManager>.Instance.GetCurrentDayPrize();
        int prizeIndex = Singleton<DailyRewardManager>.Instance.Prizes.IndexOf(prize);
        AnimateToPrize(prize, prizeIndex);
    }

    private void AnimateToPrize(DailyRewardPrize prize, int prizeIndex) {
        // The spin distance is SpinFullLines whole lines plus one block step per position up to
        // and including the prize. For example, prizeIndex 2 gives -(1280 * 4 + 3 * 160) = -5600.
        int targetValue = -(LineWidth * SpinFullLines + (prizeIndex + 1) * (PrizeBlockWidth + PrizeBlockSpacing));
        // These track each part's right edge by adding half a line to its local x: -560 + 640 = 80
        // for Part1 and 720 + 640 = 1360 for Part2.
        float part1MaxX = PrizeLinePart1.localPosition.x + LineWidth / 2;
        float part2MaxX = PrizeLinePart2.localPosition.x + LineWidth / 2;

        LeanTween.value(gameObject, value => {
            // twist part items
            float difference = value - PrizeLineMover.localPosition.x;
            // Only the mover is moved. The tracked edges shift by the same delta so they stay in
            // step without reading the parts' positions.
            PrizeLineMover.localPosition = new Vector3(value, PrizeLineMover.localPosition.y, PrizeLineMover.localPosition.z);
            part1MaxX += difference;
            part2MaxX += difference;
            // Once Part1 has scrolled past the left border, it is placed behind Part2 and its
            // tracked edge jumps one LineWidth beyond Part2's, keeping the two parts end to end.
            if (CheckPartOutOfScreen(PrizeLinePart1, part1MaxX, PrizeLinePart2, part2MaxX)) {
                part1MaxX = part2MaxX + LineWidth;
            }
            // Runs the same check for Part2, against Part1's edge as it stands after the check
            // above.
            if (CheckPartOutOfScreen(PrizeLinePart2, part2MaxX, PrizeLinePart1, part1MaxX)) {
                part2MaxX = part1MaxX + LineWidth;
            }
        }, 0, targetValue, SpinTime)
            .setEaseOutQuart()
            .setOnComplete(() => {
                // The prize is granted as soon as the tween ends, before the circle pulse and the
                // prize popup.
                PlayerData.ActivatePrize(prize);

                // circle animation
                LeanTween.scale(CenterCircle, new Vector3(1.1f, 1.1f, 1), 0.1f).setLoopPingPong(1);

                // After a half-second pause the prize popup opens, and its close listener switches
                // this popup to the come-tomorrow view. The day is marked as rewarded right after
                // the popup is shown.
                LeanTween.delayedCall(0.5f, () => {
                    DailyRewardPrizePopup prizePopup = ViewManager.GetPopup<DailyRewardPrizePopup>();
                    prizePopup.SetCloseListener(() => ShowComeTomorrow());
                    prizePopup.Show(prize);

                    Singleton<DailyRewardManager>.Instance.IsRewardGivenForCurrentDay = true;
                });
            });
    }

    /// <summary>
    /// Returns false while the part's right edge is still right of -(this rect's width / 2).
    /// Otherwise it moves the part one LineWidth right of the opposite part and returns true; the
    /// caller then resets the tracked edge.
    /// </summary>
    private bool CheckPartOutOfScreen(RectTransform part, float maxX, RectTransform oppositePart, float oppositeMaxX) {
        if (maxX > -((RectTransform)transform).rect.width / 2) {
            return false;
        }
        part.localPosition = new Vector3(oppositePart.localPosition.x + LineWidth, part.localPosition.y, part.localPosition.z);
        return true;
    }

    /// <summary>
    /// End state, reached when the prize popup closes. It hides the prize line and re-enables the
    /// back/close button that Init disabled.
    /// </summary>
    private void ShowComeTomorrow() {
        ComeTomorrowBlock.SetActive(true);
        PrizeLineBlock.SetActive(false);
        BackCloseButton.enabled = true;
    }

    public void OnPlayClicked() {
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);

        // The play button shrinks to zero over 0.2 seconds. Hiding the block, showing the circle,
        // brightening the blocks and starting the spin all wait for the tween to complete.
        LeanTween.scale(PlayButton, Vector3.zero, CanvasGroupAlpha)
            .setOnComplete(() => {
                PlayButtonBlock.SetActive(false);
                CenterCircle.SetActive(true);

                foreach (DailyRewardPrizeBlock block in prizeBlocks) {
                    block.SetCanvasGroupAlpha(1);
                }

                StartSpin();
            });
    }

    public override void OnBackClicked() {
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        Singleton<ViewManager>.Instance.HidePopup(this);
    }

    /// <summary>
    /// Rebuilds the prize line and restores the pre-spin view through the same Init used by Show.
    /// </summary>
    public void OnRespinClicked() {
        Init();
    }
}
