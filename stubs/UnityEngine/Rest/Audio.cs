// Engine stand-in: audio. Nothing is heard; sources keep their settings and report playing for the clip's length.
namespace UnityEngine
{
	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

	public class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
		public bool loadInBackground { get; set; }
		public AudioDataLoadState loadState { get; set; } = AudioDataLoadState.Loaded;
		float[] _data;
		public bool LoadAudioData() => true;
		public bool UnloadAudioData() => true;
		public bool GetData(float[] data, int offsetSamples) { if (_data != null && data != null) System.Array.Copy(_data, offsetSamples, data, 0, System.Math.Min(data.Length, System.Math.Max(0, _data.Length - offsetSamples))); return true; }
		public bool SetData(float[] data, int offsetSamples) { if (data == null) return false; if (_data == null || _data.Length < offsetSamples + data.Length) System.Array.Resize(ref _data, offsetSamples + data.Length); System.Array.Copy(data, 0, _data, offsetSamples, data.Length); return true; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float panStereo { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float dopplerLevel { get; set; } = 1f;
		public float spread { get; set; }
		public int priority { get; set; } = 128;
		public float reverbZoneMix { get; set; } = 1f;
		public bool bypassEffects { get; set; }
		public bool bypassListenerEffects { get; set; }
		public bool bypassReverbZones { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }

		[System.NonSerialized] bool _playing, _paused;
		[System.NonSerialized] float _start, _pausedAt;
		static float Now => Time.realtimeSinceStartup;
		float Elapsed => ((_paused ? _pausedAt : Now) - _start) * Mathf.Abs(pitch);

		public bool isPlaying
		{
			get
			{
				if (!_playing || _paused || clip == null) return false;
				float e = Elapsed;
				if (e < 0f) return false;
				if (loop || e < clip.length) return true;
				_playing = false;
				return false;
			}
		}

		public float time
		{
			get { if (!_playing || clip == null) return 0f; float e = Mathf.Max(0f, Elapsed); return loop && clip.length > 0f ? e % clip.length : Mathf.Min(e, clip.length); }
			set { float p = Mathf.Abs(pitch) > 0f ? Mathf.Abs(pitch) : 1f; _start = (_paused ? _pausedAt : Now) - value / p; }
		}
		public int timeSamples { get => clip == null ? 0 : (int)(time * clip.frequency); set { if (clip != null && clip.frequency > 0) time = (float)value / clip.frequency; } }

		void OnEnable() { if (playOnAwake && !_playing) Play(); }
		public void Play() => PlayDelayed(0f);
		public void Play(ulong delay) => PlayDelayed(delay / 44100f);
		public void PlayDelayed(float delay) { if (clip == null) return; _playing = true; _paused = false; _start = Now + delay; }
		/// <summary>
		/// The scheduled time t is ignored and playback starts at once; Unity starts at that point
		/// on the audio DSP clock.
		/// </summary>
		public void PlayScheduled(double t) => PlayDelayed(0f);
		/// <summary>
		/// Does nothing, so the clip is not heard and neither isPlaying nor time reflects it; Unity
		/// plays the clip once over whatever the source is playing, without changing clip.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Pause() { if (_playing && !_paused) { _paused = true; _pausedAt = Now; } }
		public void UnPause() { if (_paused) { _paused = false; _start += Now - _pausedAt; } }
		public void Stop() { _playing = false; _paused = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
		/// <summary>
		/// Leaves samples untouched, as GetSpectrumData below also does; Unity fills the array with
		/// the source's current output samples or its spectrum.
		/// </summary>
		public void GetOutputData(float[] samples, int channel) { }
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { }
	}

	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }
}
