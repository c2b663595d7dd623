/*
 * Plays one sound of an AudioDef and keeps the def's shared runtime state (last play time,
 * instance count, clip rotation) current. Play applies the def's throttle and instance cap,
 * registers with AudioManager and starts PlayRoutine. PlayRoutine waits out the delays, builds the
 * source in SetupSource, picks and loads a clip, sets volume and pitch, and waits for the end.
 * Finish is reached at the end, on a refusal or on Stop. It undoes the count and flags removal,
 * which Update carries out a frame later.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// One playing sound of an AudioDef: picks a clip, loads source and clip from bundles, plays it after
/// its delay and, when destroyWhenFinished, removes itself once done. Registered with AudioManager while active.
/// </summary>
public class RuntimeAudioObject : MonoBehaviour
{
	public AudioDef audioDef;
	public float delay;
	public bool destroyWhenFinished = true;
	public bool cloneAudioSource = true;

	AudioSource _source;
	AudioSource _customSource;
	AudioClip _customClip;
	bool _active;
	bool _started;
	bool _removePending;
	int _playCount;

	public bool isPlaying
	{
		// True from Play onward, including while waiting on the delay or loading; after the clip
		// starts it follows the source.
		get { return _active && (!_started || (_source != null && _source.isPlaying)); }
	}

	public void Reset()
	{
		StopAllCoroutines();
		_active = false;
		_started = false;
		_playCount = 0;
		if (_source != null) _source.Stop();
	}

	public void SetCustomSource(AudioSource inSource)
	{
		_customSource = inSource;
	}

	public void SetCustomClip(AudioClip inClip)
	{
		_customClip = inClip;
	}

	public void Play()
	{
		if (audioDef == null) { Finish(); return; }
		float now = Time.realtimeSinceStartup;
		// With minTimeBetweenPlay 0.5 and a last play at 10.0, a call at 10.3 finishes at once. A
		// def never played (time 0) always passes.
		if (audioDef.runtimeLastPlayedTime > 0 && now - audioDef.runtimeLastPlayedTime < audioDef.minTimeBetweenPlay) { Finish(); return; }
		// The cap counts objects already registered for the def. DontPlayWhenOverCount refuses
		// this play, and KillOldestAndPlay first kills the oldest.
		if (audioDef.maxInstanceCount > 0 && AudioManager.instance.GetActiveAudioObjectsWithDefID(audioDef.defID).Count >= audioDef.maxInstanceCount)
		{
			if (audioDef.instanceLimitMode == AudioInstanceLimitMode.DontPlayWhenOverCount) { Finish(); return; }
			if (audioDef.instanceLimitMode == AudioInstanceLimitMode.KillOldestAndPlay) AudioManager.instance.KillOldestActiveAudioObjectWithDefID(audioDef.defID);
		}
		audioDef.runtimeLastPlayedTime = now;
		if (!_active)
		{
			_active = true;
			audioDef.runtimeInstanceCount++;
			// If it is replayed before Update has removed it, its list entry still exists, so the
			// pending removal is cancelled instead of adding it twice.
			if (_removePending) _removePending = false;
			else AudioManager.instance.AddActiveAudioObject(this);
		}
		StartCoroutine(PlayRoutine());
	}

	IEnumerator PlayRoutine()
	{
		_started = false;
		// The two delays add up: 0.2 on the object and 0.3 on the def wait 0.5 seconds.
		float wait = delay + audioDef.delay;
		if (wait > 0) yield return new WaitForSeconds(wait);
		if (_source == null) yield return StartCoroutine(SetupSource());
		AudioClipDef clipDef = PickClipDef();
		AudioClip clip = _customClip;
		// A custom clip takes priority, but the pick still runs and advances the def's rotation.
		if (clip == null && clipDef != null)
			yield return StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<AudioClip>(clipDef.localizedFullBundleID, (AudioClip c) => { clip = c; }));
		float category = audioDef.runtimeCategoryDef != null ? audioDef.runtimeCategoryDef.runtimeVolume : 1f;
		_source.clip = clip;
		_source.loop = audioDef.looping;
		// Def 0.8, clip 1, category 0.5 and both manager volumes at 1 give 0.4.
		_source.volume = audioDef.volume * (clipDef != null ? clipDef.volume : 1f) * category * AudioManager.instance.SoundVolume * AudioManager.instance.globalVolume;
		// With shift 0.1 and random 0.05, the pitch falls between 1.05 and 1.15. Without a clip
		// def the pitch is left as it was.
		if (clipDef != null) _source.pitch = 1f + clipDef.pitchShift + Random.Range(-clipDef.pitchRandom, clipDef.pitchRandom);
		_source.Play();
		_started = true;
		while (_source != null && _source.isPlaying) yield return null;
		// A looping source never stops by itself, so for loops this point is reached only through
		// Stop ending the routine.
		_playCount++;
		Finish();
	}

	IEnumerator SetupSource()
	{
		AudioSource template = _customSource;
		if (template == null && !string.IsNullOrEmpty(audioDef.audioSourceFullBundleID))
			yield return StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<AudioSource>(audioDef.audioSourceFullBundleID, (AudioSource s) => { template = s; }));
		// The custom source is used as-is only when cloneAudioSource is false. Otherwise the
		// template's whole GameObject is cloned at this pose and parented here.
		if (template != null && !cloneAudioSource && template == _customSource)
			_source = template;
		else if (template != null)
			_source = ((GameObject)Instantiate(template.gameObject, transform.position, transform.rotation)).GetComponent<AudioSource>();
		if (_source != null && _source.transform != transform) _source.transform.SetParent(transform, true);
		if (_source == null) _source = gameObject.AddComponent<AudioSource>();
		_source.playOnAwake = false;
	}

	AudioClipDef PickClipDef()
	{
		int count = audioDef.clipDefIDs.Count;
		if (count == 0) return null;
		int index = 0;
		if (audioDef.randomMode == AudioRandomMode.NotSameTwice)
		{
			// The pool refills with every index except the last one played: 3 clips after index 1
			// give {0, 2}. Picks are removed, so the pool empties before a repeat. A single clip
			// is always allowed.
			if (audioDef.runtimeAvailableRandomClips.Count == 0)
				for (int i = 0; i < count; i++) if (i != audioDef.runtimeLastPlayedClipIndex || count == 1) audioDef.runtimeAvailableRandomClips.Add(i);
			int pick = Random.Range(0, audioDef.runtimeAvailableRandomClips.Count);
			index = audioDef.runtimeAvailableRandomClips[pick];
			audioDef.runtimeAvailableRandomClips.RemoveAt(pick);
		}
		else
		{
			int last;
			// The sequence continues from the index AudioManager stores per defID. With nothing
			// stored, last is -1, or a random value from -1 to count-2 for SequenceRandomStart.
			// With 4 clips, index 3 wraps to 0.
			if (!AudioManager.storedSequenceClipIndices.TryGetValue(audioDef.defID, out last))
				last = audioDef.randomMode == AudioRandomMode.SequenceRandomStart ? Random.Range(0, count) - 1 : -1;
			index = (last + 1) % count;
			AudioManager.storedSequenceClipIndices[audioDef.defID] = index;
		}
		audioDef.runtimeLastPlayedClipIndex = index;
		return AudioClipChartData.GetDefWithDefID(audioDef.clipDefIDs[index]);
	}

	public void Stop(bool inFadeOut = false)
	{
		StopAllCoroutines();
		if (_source != null) _source.Stop();
		Finish();
	}

	/// <summary>
	/// Waits until the sound has played through once, or was stopped.
	/// </summary>
	public IEnumerator WaitForOnePlay()
	{
		int count = _playCount;
		while (_active && _playCount == count) yield return null;
	}

	/// <summary>
	/// Leaves AudioManager's list a frame later (or on destroy), so loops over that list can stop each entry.
	/// </summary>
	void Finish()
	{
		// The guard stops a second Finish, such as a Stop after the end, from decrementing the
		// count twice.
		if (_active)
		{
			_active = false;
			audioDef.runtimeInstanceCount--;
			_removePending = true;
		}
		// Unity's this != null is false once the object is destroyed.
		if (destroyWhenFinished && this != null) Destroy(gameObject);
	}

	void Update()
	{
		// Carries out the deferred removal; OnDestroy covers objects destroyed before this runs.
		if (_removePending && AudioManager.instance != null) AudioManager.instance.RemoveActiveAudioObject(this);
		_removePending = false;
	}

	void OnDestroy()
	{
		if (AudioManager.instance != null) AudioManager.instance.RemoveActiveAudioObject(this);
		_active = false;
	}
}
