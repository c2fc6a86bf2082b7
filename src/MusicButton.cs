/// <summary>
/// Music on/off toggle. The state index is 1 when the music preference is on and 0 when it is off.
/// A click asks AudioManager for the opposite state, and AudioManager's change event then redraws
/// the sprite.
/// </summary>
public class MusicButton : SwitchButton
{
	protected override void SubscribeStateChangedEvent()
	{
		Singleton<AudioManager>.Instance.OnMusicStateChanged += UpdateVisualState;
	}

	protected override int GetCurrentStateIndex()
	{
		return Singleton<AudioManager>.Instance.GetOn(PlayerPrefsUtils.MusicPrefs) ? 1 : 0;
	}

	protected override void SetNextState()
	{
		Singleton<AudioManager>.Instance.OnOffMusic(GetCurrentStateIndex() == 0 ? true : false);
	}
}
