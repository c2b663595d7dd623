/*
 * Plays one AudioMusicDef track for AudioManager, loading its clip on demand and scaling the
 * volume by a fade factor every frame. Stop only sets a negative fade speed, so removal from
 * AudioManager and destruction happen in Update once the factor reaches 0.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// One music track of AudioManager: loads the track's clip, fades it in from a start time and fades it
/// out on Stop, then leaves AudioManager's list and destroys itself.
/// </summary>
public class RuntimeMusicObject : MonoBehaviour
{
	public AudioMusicDef audioMusicDef;

	AudioSource _source;
	float _fade = 1f;
	float _fadeSpeed;
	bool _stopping;

	float TargetVolume
	{
		get { return audioMusicDef.volume * AudioManager.instance.MusicVolume * AudioManager.instance.globalVolume; }
	}

	public void Play(float inFadeIn = 0f, float inStartTime = 0f)
	{
		_source = GetComponent<AudioSource>();
		if (_source == null) _source = gameObject.AddComponent<AudioSource>();
		_stopping = false;
		_fade = inFadeIn > 0f ? 0f : 1f;
		// A 2-second fade-in moves the factor by 0.5 per second, reaching full volume after 2
		// seconds.
		_fadeSpeed = inFadeIn > 0f ? 1f / inFadeIn : 0f;
		StartCoroutine(PlayRoutine(inStartTime));
	}

	IEnumerator PlayRoutine(float inStartTime)
	{
		if (_source.clip == null && audioMusicDef != null)
			yield return StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<AudioClip>(audioMusicDef.fullBundleID, (AudioClip c) => { _source.clip = c; }));
		// If Stop came during loading, the track never starts, and Update still removes it.
		if (_stopping) yield break;
		_source.volume = TargetVolume * _fade;
		_source.Play();
		_source.time = inStartTime;
	}

	public void Stop(bool inFadeOut = true, float? inFadeOutTime = null)
	{
		float fadeOut = inFadeOut ? (inFadeOutTime ?? audioMusicDef.fadeOutTime) : 0f;
		_stopping = true;
		if (_source == null) _source = GetComponent<AudioSource>();
		// Without a fade the factor drops to 0 at once, so the next Update removes the object.
		_fadeSpeed = fadeOut > 0f ? -1f / fadeOut : 0f;
		if (fadeOut <= 0f) _fade = 0f;
	}

	void Update()
	{
		if (_source == null) return;
		_fade = Mathf.Clamp01(_fade + _fadeSpeed * Time.deltaTime);
		// TargetVolume is read every frame, so manager volume changes apply while the track plays.
		_source.volume = TargetVolume * _fade;
		if (_stopping && _fade <= 0f)
		{
			_source.Stop();
			AudioManager.instance.RemoveActiveMusicObject(this);
			Destroy(gameObject);
			_source = null;
		}
	}
}
