/// <summary>
/// Sound on/off toggle. The state index is 1 when the sound preference is on and 0 when it is off.
/// A click asks AudioManager for the opposite state, and AudioManager's change event then redraws
/// the sprite.
/// </summary>
public class SoundButton : SwitchButton
{
	protected override void SubscribeStateChangedEvent()
	{
		Singleton<AudioManager>.Instance.OnSounsStateChanged += UpdateVisualState;
	}

	protected override int GetCurrentStateIndex()
	{
		return Singleton<AudioManager>.Instance.GetOn(PlayerPrefsUtils.SoundPrefs) ? 1 : 0;
	}

	protected override void SetNextState()
	{
		Singleton<AudioManager>.Instance.OnOffSound(GetCurrentStateIndex() == 0 ? true : false);
	}
}
