/*
 * Level HUD block that shows one of four readouts: score, rings left, uncollected coins or a
 * timer. SetMode hides every sub-block, records the mode and shows the chosen one, and each Update
 * method does nothing unless its mode is active. In score mode, the record flag picks between the
 * record and no-record blocks and the Text that receives the value, and each positive score plays
 * a ring that grows and fades. Start sizes that ring from the block's world height.
 */
using UnityEngine;

public class ScoreBlock : MonoBehaviour
{
	[SerializeField]
	private UnityEngine.UI.Image ScoreBack;

	// Record State
	[SerializeField]
	private GameObject ScoreRecordBlock;

	[SerializeField]
	private GameObject ScoreNoRecordBlock;

	[SerializeField]
	private UnityEngine.UI.Text ScoreRecordText;

	[SerializeField]
	private UnityEngine.UI.Text ScoreNoRecordText;

	// Rings Till Finish State
	[SerializeField]
	private GameObject RingsTillFinishBlock;

	[SerializeField]
	private UnityEngine.UI.Text RingsTillFinishText;

	// Unclolleted Coins State
	[SerializeField]
	private GameObject UncollectedCoinsBlock;

	[SerializeField]
	private UnityEngine.UI.Text UncollectedCoinsText;

	[SerializeField]
	private RectTransform CoinsBlockTransform;

	// Level Timer State
	[SerializeField]
	private GameObject LevelTimerBlock;

	[SerializeField]
	private UnityEngine.UI.Text LevelTimerText;

	[SerializeField]
	private UnityEngine.UI.Image TimerAnimationImage;

	// Record P\State Block
	[SerializeField]
	private GameObject CrownImage;

	[SerializeField]
	private GameObject HornsImage;

	// New Record animationBlock
	[SerializeField]
	private RingSegment ScoreAnimationCircle;

	private LevelInfoPanel infoMode;
	private bool recordState;
	private UnityEngine.UI.Text actualScoreText;

	private Vector3 originalAnimationScale;
	private Vector3 finalAnimationScale;

	void Start()
	{
		var worldCorners = new Vector3[4];
		((RectTransform)transform).GetWorldCorners(worldCorners);

		// The block's world-space height. Dividing by the lossy scale and by 2 gives the local
		// scale at which the unit-radius circle fits the block.
		var height = worldCorners[2].y - worldCorners[0].y;
		// Example: a world height of 4 with a lossy scale of 0.02 gives 4 / 0.02 / 2 = 100.
		var animationScale = height / transform.lossyScale.x / 2f;

		originalAnimationScale = new Vector3(animationScale, animationScale, 1f);
		finalAnimationScale = new Vector3(animationScale * GameSettings.ScoreAnimationScale, animationScale * GameSettings.ScoreAnimationScale, 1f);

		// Passing true draws exactly 360 degrees, a closed circle in the score background color.
		ScoreAnimationCircle.SetFullEllipse(GameSettings.ScoreAnimationRingWidth, ScoreBack.color, true);
		ScoreAnimationCircle.transform.localScale = originalAnimationScale;
	}

	public void SetMode(LevelInfoPanel infoMode)
	{
		// Everything is hidden first so that only the chosen mode's block remains visible.
		ScoreRecordBlock.gameObject.SetActive(false);
		ScoreNoRecordBlock.gameObject.SetActive(false);
		UncollectedCoinsBlock.gameObject.SetActive(false);
		RingsTillFinishBlock.gameObject.SetActive(false);
		LevelTimerBlock.gameObject.SetActive(false);
		TimerAnimationImage.enabled = false;

		this.infoMode = infoMode;

		switch (infoMode) {
			case LevelInfoPanel.PlayerScores:
				ScoreNoRecordBlock.gameObject.SetActive(true);
				// Picks the Text for the current record flag, so later score updates have a
				// target.
				UpdateBlocksState();
				break;
			case LevelInfoPanel.RingsTillFinish:
				RingsTillFinishBlock.gameObject.SetActive(true);
				break;
			case LevelInfoPanel.UncollectedCoins:
				UncollectedCoinsBlock.gameObject.SetActive(true);
				break;
			case LevelInfoPanel.LevelTimer:
				LevelTimerBlock.gameObject.SetActive(true);
				TimerAnimationImage.enabled = true;
				break;
			default:
				break;
		}
	}

	public void UpdateScore(int newValue, bool newRecord)
	{
		if (infoMode != LevelInfoPanel.PlayerScores) {
			return;
		}

		// The block state is refreshed when the record flag flips, or before the first score, when
		// no Text has been chosen yet.
		if (newRecord != recordState || actualScoreText == null) {
			recordState = newRecord;
			UpdateBlocksState();
		}

		actualScoreText.text = newValue.ToString();

		// A score of 0 updates the text without the ring pulse.
		if (newValue > 0) {
			AnimateCircle();
		}
	}

	public void UpdateRingsTillFinish(int newValue)
	{
		if (infoMode != LevelInfoPanel.RingsTillFinish) {
			return;
		}

		RingsTillFinishText.text = newValue.ToString();
	}

	public void UpdateUncollectedCoins(int newValue)
	{
		if (infoMode != LevelInfoPanel.UncollectedCoins) {
			return;
		}

		UncollectedCoinsText.text = newValue.ToString();
		UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(CoinsBlockTransform);
	}

	public void UpdateLevelTimer(float newValue)
	{
		if (infoMode != LevelInfoPanel.LevelTimer) {
			return;
		}

		// The whole part goes in the text and the fraction drives the fill: 3.25 shows 3 with a
		// quarter fill, and an exact 3.0 shows a full fill instead of an empty one.
		LevelTimerText.text = ((int)newValue).ToString();

		var animationFill = newValue - (int)newValue;
		if (animationFill <= 0f) {
			animationFill = 1f;
		}

		TimerAnimationImage.fillAmount = animationFill;
	}

	void UpdateBlocksState()
	{
		if (recordState) {
			// Icons are set only on the switch into the record state: horns for Hell levels and
			// the crown otherwise.
			if (!ScoreRecordBlock.activeSelf) {
				ScoreRecordBlock.SetActive(true);
				ScoreNoRecordBlock.SetActive(false);
				CrownImage.SetActive(false);
				HornsImage.SetActive(false);
				if (GameManager.LevelSettings.IsHell) {
					HornsImage.SetActive(true);
				} else {
					CrownImage.SetActive(true);
				}
			}

			actualScoreText = ScoreRecordText;
		} else {
			if (!ScoreNoRecordBlock.activeSelf) {
				ScoreRecordBlock.SetActive(false);
				ScoreNoRecordBlock.SetActive(true);
			}

			actualScoreText = ScoreNoRecordText;
		}
	}

	/// <summary>
	/// Two tweens of equal length run on the ring: one scales it from the original to the final
	/// size with a cubic ease-out, and the other fades white alpha from 0.5 to 0. Their completions
	/// restore the starting scale and the background color and hide the ring again.
	/// </summary>
	void AnimateCircle()
	{
		ScoreAnimationCircle.gameObject.SetActive(true);

		LeanTween.scale(ScoreAnimationCircle.gameObject, finalAnimationScale, GameSettings.ScoreAnimationTime).setEaseOutCubic().setOnComplete(() => {
			ScoreAnimationCircle.transform.localScale = originalAnimationScale;
			ScoreAnimationCircle.gameObject.SetActive(false);
		});

		LeanTween.value(ScoreAnimationCircle.gameObject, (value) => {
			ScoreAnimationCircle.SetSegmentWidthColor(GameSettings.ScoreAnimationRingWidth, new Color(1f, 1f, 1f, value));
		}, 0.5f, 0f, GameSettings.ScoreAnimationTime).setEaseOutQuad().setOnComplete(() => {
				ScoreAnimationCircle.SetSegmentWidthColor(GameSettings.ScoreAnimationRingWidth, ScoreBack.color);
			ScoreAnimationCircle.gameObject.SetActive(false);
		});
	}
}
