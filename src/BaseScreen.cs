/*
 * Base for full screens: showing and hiding toggle this object and the optional UIScreen together,
 * hiding runs the one-shot close listener and then clears it, and the close button forwards to
 * OnBackClicked.
 */
using System;
using UnityEngine;

public abstract class BaseScreen : MonoBehaviour
{
	[SerializeField]
	protected GameObject UIScreen;

	protected Action closeHandler;

	public virtual void ShowScreen()
	{
		gameObject.SetActive(true);
		if (UIScreen != null) {
			UIScreen.SetActive(true);
		}	
	}

	public virtual void HideScreen()
	{
		gameObject.SetActive(false);
		if (UIScreen != null) {
			UIScreen.SetActive(false);
		}

		if (closeHandler != null) {
			closeHandler();
		}
		closeHandler = null;
	}

	public virtual void OnCloseClicked()
	{
		OnBackClicked();
	}

	public void SetCloseListener(Action onClose)
	{
		closeHandler = onClose;
	}

	public abstract void OnBackClicked();
}
