/*
 * Scene-wide singleton that owns the two screens and every popup. It switches screens and tracks
 * open popups in the order they were shown. Popups open and close through ShowPopup and HidePopup,
 * which keep CurrentPopups in step. The Escape key sends a back action to the newest popup, or to
 * the current screen when no popup is open. Static GetScreen and GetPopup return the serialized
 * instance that matches a type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ViewManager : Singleton<ViewManager>
{
	/// <summary>
	/// These are the active and inactive text colors that ThemesPopup uses for its tabs.
	/// </summary>
	public static Color EnabledTextColor = new Color32(239, 233, 220, 255);
	public static Color DisabledTextColor = new Color32(156, 150, 144, 255);

	public Sprite CoinSprite = null;
	public Sprite CoinsX2Sprite = null;

	[SerializeField] private MainScreen MainScreen = null;
	[SerializeField] private GameScreen GameScreen = null;

	[SerializeField] private ThemesPopup ThemesPopup = null;
	[SerializeField] private MissionsPopup MissionsPopup = null;
	[SerializeField] private StaticTutorialPopup StaticTutorialPopup = null;
	[SerializeField] private SettingsPopup SettingsPopup = null;
	[SerializeField] private LockedPopup LockedPopup = null;
	[SerializeField] private RecordPopup ArcadeRecordPopup = null;

	[SerializeField] private MissionStartPopup MissionStartPopup = null;

	[SerializeField] private MissionCompletedPopup MissionCompletedPopup = null;
	[SerializeField] private TaskCompletedPopup TaskCompletedPopup = null;

	[SerializeField] private ThemePurchasePopup ThemePurchasePopup = null;
	[SerializeField] private PlayerPurchasePopup PlayerPurchasePopup = null;

	[SerializeField] private DailyRewardPopup DailyRewardPopup = null;
	[SerializeField] private DailyRewardPrizePopup DailyRewardPrizePopup = null;

	[SerializeField] private ContinueGamePopup ContinueGamePopup = null;

	/// <summary>
	/// Popups in the order they were shown. PerformBack treats the last element as the topmost.
	/// </summary>
	private List<BasePopup> CurrentPopups = new List<BasePopup>();

	public float ScreenRatio
	{
		get;
		private set;
	}

	public BaseScreen CurrentScreen
	{
		get;
		private set;
	}

	public BaseScreen PreviousScreen 
	{
		get;
		private set;
	}

	/// <summary>
	/// Matches T exactly against the two known screen types; any other type gives null.
	/// </summary>
	public static T GetScreen<T>() where T : BaseScreen
	{
		if (typeof(T) == typeof(MainScreen)) 
		{
			return Singleton<ViewManager>.Instance.MainScreen as T;
		}

		if (typeof(T) == typeof(GameScreen)) 
		{
			return Singleton<ViewManager>.Instance.GameScreen as T;
		}

		return null;
	}

	/// <summary>
	/// Each supported popup type maps to its one serialized field, with RecordPopup mapped to
	/// ArcadeRecordPopup. Unknown types and subclasses of the listed types give null.
	/// </summary>
	public static T GetPopup<T>() where T : BasePopup
	{
		if (typeof(T) == typeof(ThemesPopup)) 
		{
			return Singleton<ViewManager>.Instance.ThemesPopup as T;
		}
		if (typeof(T) == typeof(MissionsPopup))
		{
			return Singleton<ViewManager>.Instance.MissionsPopup as T;
		}
		if (typeof(T) == typeof(StaticTutorialPopup))
		{
			return Singleton<ViewManager>.Instance.StaticTutorialPopup as T;
		}
		if (typeof(T) == typeof(SettingsPopup))
		{
			return Singleton<ViewManager>.Instance.SettingsPopup as T;
		}
		if (typeof(T) == typeof(LockedPopup))
		{
			return Singleton<ViewManager>.Instance.LockedPopup as T;
		}
		if (typeof(T) == typeof(RecordPopup))
		{
			return Singleton<ViewManager>.Instance.ArcadeRecordPopup as T;
		}
		if (typeof(T) == typeof(MissionStartPopup))
		{
			return Singleton<ViewManager>.Instance.MissionStartPopup as T;
		}
		if (typeof(T) == typeof(MissionCompletedPopup))
		{
			return Singleton<ViewManager>.Instance.MissionCompletedPopup as T;
		}
		if (typeof(T) == typeof(TaskCompletedPopup))
		{
			return Singleton<ViewManager>.Instance.TaskCompletedPopup as T;
		}
		if (typeof(T) == typeof(ThemePurchasePopup))
		{
			return Singleton<ViewManager>.Instance.ThemePurchasePopup as T;
		}
		if (typeof(T) == typeof(PlayerPurchasePopup))
		{
			return Singleton<ViewManager>.Instance.PlayerPurchasePopup as T;
		}
		if (typeof(T) == typeof(DailyRewardPopup))
		{
			return Singleton<ViewManager>.Instance.DailyRewardPopup as T;
		}
		if (typeof(T) == typeof(DailyRewardPrizePopup))
		{
			return Singleton<ViewManager>.Instance.DailyRewardPrizePopup as T;
		}
		if (typeof(T) == typeof(ContinueGamePopup))
		{
			return Singleton<ViewManager>.Instance.ContinueGamePopup as T;
		}

		return null;
	}

	void Awake()
	{
		// Width over height. For example, 1080x1920 gives 0.5625; ThemesPopup reads this to choose
		// grid spacing.
		ScreenRatio = (float)Screen.width / Screen.height;
	}

	public void SwitchScreen(BaseScreen newScreen)
	{
		// Switching to the current screen is ignored, so that screen is not hidden and shown
		// again.
		if (newScreen == CurrentScreen)
			return;

		if (CurrentScreen != null)
		{
			CurrentScreen.HideScreen();
		}

		// PreviousScreen takes the old screen even when it was null. A null newScreen hides the
		// current screen and leaves none shown.
		PreviousScreen = CurrentScreen;
		CurrentScreen = newScreen;

		if (CurrentScreen != null)
		{
			CurrentScreen.ShowScreen();
		}
	}

	public void ShowPopup(BasePopup newPopup, bool immediate = false)
	{
		// A popup that is already listed is not shown twice or added again.
		if (CurrentPopups.Contains(newPopup))
			return;

		CurrentPopups.Add(newPopup);
		newPopup.ShowPopup(immediate);
	}

	public void HidePopup(BasePopup popup, bool immediate = false)
	{
		if (CurrentPopups.Contains(popup))
		{
			CurrentPopups.Remove(popup);
		}

		// HidePopup is called on the popup even when it was not tracked.
		popup.HidePopup(immediate);
	}

	public void CloseAllPopups()
	{
		// Hides each popup immediately, without animation. The list is emptied only after the
		// loop, because changing a List during foreach throws.
		foreach(BasePopup popup in CurrentPopups)
		{
			popup.HidePopup(true);
		}

		CurrentPopups.Clear();
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			PerformBack();
		}
	}

	private void PerformBack()
	{
		// LastOrDefault returns null on an empty list, which sends the back action to the screen.
		BasePopup topPopup = CurrentPopups.LastOrDefault();

		if (topPopup != null)
		{
			topPopup.OnBackClicked();
		}
		else
		{
			CurrentScreen.OnBackClicked();
		}
	}
}
