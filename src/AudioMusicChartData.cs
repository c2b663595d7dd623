/// <summary>
/// Chart table of music defs rooted under the audio music folder.
/// </summary>
public class AudioMusicChartData : ChartDataObject<AudioMusicDef, AudioMusicChartData>
{
	public override string BundleRoot
	{
		get
		{
			return "Audio/Music/";
		}
	}
}
