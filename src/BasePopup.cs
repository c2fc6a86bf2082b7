/*
 * Base popup that shows and hides either through a subclass animation or at once; subclasses
 * supply the four appear and disappear hooks and the back handling. Animated paths hold the
 * ScreenLock from the start until the subclass invokes the completion callback. After hiding, the
 * close listener runs once and is cleared.
 */
using System;
using UnityEngine;

public abstract class BasePopup : MonoBehaviour
{
	protected Action closeHandler;

	public virtual void ShowPopup(bool immediate = false)
	{
		if (immediate) {
			AppearImmediate();
		} else {
			Appear();
		}
	}

	public virtual void HidePopup(bool immediate = false)
	{
		if (immediate) {
			DisappearImmediate();
		} else {
			Disappear();
		}
	}

	public virtual void OnCloseClicked()
	{
		OnBackClicked();
	}

	public void SetCloseListener(Action onClose)
	{
		closeHandler = onClose;
	}

	protected void Appear()
	{
		// An already active popup is left as it is, so a repeated show neither relocks the screen
		// nor restarts the animation.
		if (gameObject.activeSelf) {
			return; // thread insertion protection
		}

		Singleton<ScreenLock>.Instance.Activate();
		gameObject.SetActive(true);

		AppearWithAnimation(() => {
			Singleton<ScreenLock>.Instance.Deactivate();
		});
	}

	protected void AppearImmediate()
	{
		if (gameObject.activeSelf) {
			return; // thread insertion protection
		}

		gameObject.SetActive(true);
		AppearNoAnimation();
	}

	protected void Disappear()
	{
		Singleton<ScreenLock>.Instance.Activate();

		// Deactivation and the close listener wait for the animation's callback; a subclass that
		// never invokes it leaves the screen locked.
		DisappearWithAnimation(() => {
			Singleton<ScreenLock>.Instance.Deactivate();
			gameObject.SetActive(false);
			if (closeHandler != null) {
				closeHandler();
			}
			closeHandler = null;
		});
	}

	protected void DisappearImmediate()
	{
		DisappearNoAnimation();
		gameObject.SetActive(false);

		if (closeHandler != null) {
			closeHandler();
		}
		closeHandler = null;
	}

	public abstract void OnBackClicked();
	protected abstract void AppearWithAnimation(Action afterAnimation);
	protected abstract void AppearNoAnimation();
	protected abstract void DisappearWithAnimation(Action afterAnimation);
	protected abstract void DisappearNoAnimation();
}
