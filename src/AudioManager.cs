/*
 * Singleton audio player. Sound effects play as one-shots and looping music plays on a separate
 * serialized AudioSource. Both are gated by on/off flags stored in PlayerPrefs. Toggling a flag
 * writes the pref and raises its event only when the value actually changes. Fades tween the music
 * volume between 0 and musicPower with LeanTween.
 */
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{

	/// <summary>
	/// Indexed by the integer value of SoundType, so the array order must match the enum order.
	/// </summary>
	public AudioClip[] sounds;
	
	public AudioClip music;
	
	[SerializeField]
	private
	AudioSource musicSource;
	
	[SerializeField]
	private
	AudioSource soundSource;

	public float soundPower = 1f;

	public float musicPower = 0.5f;

	public event System.Action OnSounsStateChanged = delegate {};
	public event System.Action OnMusicStateChanged = delegate {};

	void Start ()
	{
		soundSource.volume = soundPower;

		musicSource.volume = musicPower;
	}

	public void PlaySound(SoundType sound, bool forced = false)
	{
		// Passing forced plays the clip even when sound is switched off.
		if (!GetOn(PlayerPrefsUtils.SoundPrefs) && !forced) {
			return;
		}
		
		// Throws if the enum value is beyond the array length; a null slot only logs an error.
		var soundClip = sounds[(int)sound];
		
		if (soundClip) {
			soundSource.PlayOneShot(soundClip);
		} else {
			Debug.LogError("Audio clip not found " + this.name);
		}
	}

	public void StartMusic()
	{
		if (!GetOn(PlayerPrefsUtils.MusicPrefs)) {
			return;
		}
		musicSource.clip = music;
		musicSource.loop = true;
		musicSource.Play();
	}

	public void StopMusic()
	{
		musicSource.Stop();
	}

	public void ResumeMusic()
	{
		if (!GetOn (PlayerPrefsUtils.MusicPrefs)) {
			return;
		}

		// Only resumes a paused source. It doesn't assign the clip, so StartMusic must have set it
		// first.
		musicSource.UnPause();
	}
	
	public void PauseMusic()
	{
		if (musicSource.isPlaying) {
			musicSource.Pause();
		}
	}
	
	/// <summary>
	/// A missing key reads as 1, so sound and music stay on until the player switches them off.
	/// </summary>
	public bool GetOn(string musicOrSound)
	{
		return PlayerPrefs.GetInt(musicOrSound, 1) == 1;
	}
	
	public void OnOffSound(bool on)
	{
		if(GetOn(PlayerPrefsUtils.SoundPrefs) != on) {
			PlayerPrefs.SetInt(PlayerPrefsUtils.SoundPrefs, on ? 1 : 0);
			OnSounsStateChanged();
		}
	}
	
	public void OnOffMusic(bool on)
	{
		if(GetOn(PlayerPrefsUtils.MusicPrefs) != on) {
			PlayerPrefs.SetInt(PlayerPrefsUtils.MusicPrefs, on ? 1 : 0);
			OnMusicStateChanged();
		}
	}

	/// <summary>
	/// Lowers volume from musicPower to 0 over 0.1 s, then runs the callback if one is given.
	/// </summary>
	public void FadeOutMusic(System.Action callback)
	{
		LeanTween.value(gameObject, (float value) => {
			musicSource.volume = value;
		}, musicPower, 0f, 0.1f).setOnComplete(() => {
			if (callback != null) {
				callback();
			}
		});
	}

	/// <summary>
	/// Mirror of FadeOutMusic: goes from 0 up to musicPower over 0.1 s, with no callback.
	/// </summary>
	public void FadeInMusic()
	{
		LeanTween.value(gameObject, value => {
			musicSource.volume = value;
		}, 0f, musicPower, 0.1f);
	}

}
