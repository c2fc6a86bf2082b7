/*
 * Shows a sprite masked to the ring, scaled with the animated radius, and optionally turns it each
 * frame by Rotation degrees per second. When the scale exceeds half the screen diagonal, the
 * texture counts as covering the full screen. The mask is then switched off and the sprite draws
 * unmasked. The screen rectangle read in Awake feeds both that check and the sprite sizing.
 */
using UnityEngine;

public class RingTexture : ScaleAnimationSupported
{
	private const float MaskScaleCoeff = 0.18181819f;
	[SerializeField]
	protected SpriteMask Mask;
	[SerializeField]
	protected SpriteRenderer SpriteRenderer;
	private Rect screenRect;
	private float screenDiagonal;

	public bool IsActive
	{
		get
		{
			return gameObject.activeSelf;
		}
		set
		{
			gameObject.SetActive(value);
		}
	}

	public bool CoverFullScreen
	{
		get;
		protected set;
	}

	public Sprite Sprite
	{
		get
		{
			return SpriteRenderer.sprite;
		}
		set
		{
			SpriteRenderer.sprite = value;
		}
	}

	public Color Color
	{
		get
		{
			return SpriteRenderer.color;
		}
		set
		{
			SpriteRenderer.color = value;
		}
	}

	public float Rotation
	{
		get;
		set;
	}

	void Awake()
	{
		screenRect = ViewManager.GetScreen<GameScreen>().ScreenRect;
		screenDiagonal = (new Vector2(screenRect.xMax, screenRect.yMax) - new Vector2(screenRect.xMin, screenRect.yMin)).magnitude;
	}

	void Start()
	{
		SetSpriteScale();
	}

	protected override void ApplyNewAnimationParameters()
	{
		transform.localScale = new Vector3(MaskScaleCoeff * ActualScale, MaskScaleCoeff * ActualScale, 1f);
		CoverFullScreen = ActualScale > (screenDiagonal / 2f);
		SetSpriteScale();
		UpdateMaskVisibility();
	}

	void Update()
	{
		if (!IsActive || Rotation == 0f) return;
		transform.Rotate(0f, 0f, Rotation * Time.deltaTime);
	}

	public override void SetSortingOrder(int newOrder)
	{
		SpriteRenderer.sortingOrder = newOrder;
		Mask.frontSortingOrder = newOrder;
		// The mask's back order sits one below its front, so its range runs from newOrder − 1 to
		// newOrder.
		Mask.backSortingOrder = newOrder - 1;
	}

	private void SetSpriteScale()
	{
		float scale = 1f;
		// A rotating sprite has its shorter side stretched to the screen diagonal, so it spans the
		// diagonal at any angle. A still sprite takes the larger of the width and height ratios to
		// cover the screen, e.g. a 10×20 screen over a 5×5 sprite gives max(2, 4) = 4.
		if (Rotation != 0f)
		{
			float z = Mathf.Min(SpriteRenderer.size.x, SpriteRenderer.size.y);
			scale = screenDiagonal / z;
		} else {
			float x = screenRect.width / SpriteRenderer.size.x;
			float y = screenRect.height / SpriteRenderer.size.y;
			scale = Mathf.Max(x, y);
		}

		// Divides out this object's own y scale, e.g. 4 / 0.5 = 8, and skips the division at zero.
		if (transform.localScale.y != 0f) scale /= transform.localScale.y; 

		SpriteRenderer.transform.localScale = new Vector3(scale, scale, 1f);
	}

	private void UpdateMaskVisibility()
	{
		Mask.enabled = !CoverFullScreen;
		SpriteRenderer.maskInteraction = CoverFullScreen ? SpriteMaskInteraction.None : SpriteMaskInteraction.VisibleInsideMask;
	}
}
