/*
 * Base for a button whose sprite shows a state. Subclasses supply the current index into
 * stateSprites and the action for a click. Start subscribes first and then draws once. ChangeState
 * plays a click sound and calls SetNextState, leaving the redraw to the subclass's event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class SwitchButton : MonoBehaviour
{
	[SerializeField] private Image buttonSprite = null;
	[SerializeField] private List<Sprite> stateSprites = null;
	
	protected abstract int GetCurrentStateIndex();
	protected abstract void SetNextState();

    private void Start()
	{
		SubscribeStateChangedEvent();
		UpdateVisualState();
	}

	protected virtual void SubscribeStateChangedEvent()
	{

	}

	protected virtual void UpdateVisualState()
	{
		// The index from GetCurrentStateIndex must be within stateSprites, so two sprites are
		// needed for the 0/1 subclasses.
		buttonSprite.sprite = stateSprites[GetCurrentStateIndex()];
	}

	public void ChangeState()
	{
		Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick, this is SoundButton);
		SetNextState();
	}
}
