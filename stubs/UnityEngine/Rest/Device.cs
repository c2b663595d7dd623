// Engine stand-in: screen, device info, quality settings, movie playback and on-screen keyboard (values kept, nothing shown).
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static float dpi { get; set; } = 132f;
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static Resolution[] resolutions => new[] { currentResolution };
		public static Rect safeArea => new Rect(0f, 0f, width, height);
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		public static void SetResolution(int w, int h, bool full, int refreshRate) => SetResolution(w, h, full);
	}

	public static class SystemInfo
	{
		/// <summary>
		/// These values are fixed here and in the members below, apart from operatingSystem, which
		/// reports the host; Unity reads them from the device it runs on.
		/// </summary>
		public static string deviceModel => "StandIn";
		public static string deviceName => "StandIn";
		public static DeviceType deviceType => DeviceType.Handheld;
		public static string deviceUniqueIdentifier => "0000000000000000";
		public static string operatingSystem => System.Environment.OSVersion.ToString();
		public static bool supportsVibration => false;
		public static bool supportsGyroscope => false;
		public static bool supportsAccelerometer => false;
		public static int systemMemorySize => 2048;
		public static int graphicsMemorySize => 512;
		public static int processorCount => 1;
		public static string graphicsDeviceName => "StandIn";
		public static int maxTextureSize => 4096;
		public static bool supportsRenderTextures => true;
		public static bool supportsImageEffects => true;
	}

	public static class QualitySettings
	{
		/// <summary>
		/// A fixed list; Unity takes the level names from the project's quality settings.
		/// </summary>
		public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic", "Low", "Medium", "High" };
		static int _level = 3;
		public static int GetQualityLevel() => _level;
		public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { if (index >= 0 && index < names.Length) _level = index; }
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		public static int pixelLightCount { get; set; } = 2;
		public static int masterTextureLimit { get; set; }
		public static float shadowDistance { get; set; } = 50f;
		public static float lodBias { get; set; } = 1f;
	}

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path) => PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full);
		public static bool PlayFullScreenMovie(string path, Color bgColor) => PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full);
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) => PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
		/// <summary>
		/// Only logs the path and returns true at once; Unity plays the movie full screen on
		/// handheld platforms.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie " + path);
			return true;
		}
		public static void Vibrate() { }
	}

	public class TouchScreenKeyboard
	{
		public static bool visible { get; set; }
		public static bool isSupported => false;
		public static bool hideInput { get; set; }
		public static Rect area => new Rect();
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; set; }
		public static TouchScreenKeyboard Open(string text) => Open(text, TouchScreenKeyboardType.Default);
		/// <summary>
		/// Opens nothing: the returned keyboard only holds text, and the static visible stays
		/// unchanged.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string placeholder = "")
			=> new TouchScreenKeyboard { text = text };
	}
}
