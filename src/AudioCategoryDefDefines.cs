/// <summary>
/// Holds audio category IDs as string constants; the seven from 2958 to 2964 are declared out of
/// numeric order.
/// </summary>
public class AudioCategoryDefDefines
{
	/// <summary>
	/// References must keep this identifier's spelling as it stands.
	/// </summary>
	public const string MUSIC_GERNEAL = "2959";

	public const string SOUNDFX = "2958";

	public const string SFX = "2962";

	public const string UI = "2961";

	public const string JAMAA_SOUNDFX = "2960";

	public const string AMBIENCE = "2964";

	public const string MINIGAMES = "2963";

	public const string TUTORIAL = "19706";

	public const string AMBIENT_OBJECT = "16953";

	public const string EBOOK = "19828";

	public AudioCategoryDefDefines()
	{
	}
}
