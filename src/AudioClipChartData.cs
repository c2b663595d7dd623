/// <summary>
/// Chart table of sound clip defs rooted under the audio sounds folder.
/// </summary>
public class AudioClipChartData : ChartDataObject<AudioClipDef, AudioClipChartData>
{
	public override string BundleRoot
	{
		get
		{
			return "Audio/Sounds/";
		}
	}
}
