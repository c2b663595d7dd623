/// <summary>
/// Encoded charts are not read: this project ships its charts plain.
/// </summary>
public static class CDNParser
{
	public static string DeProcess(string inText)
	{
		Dbg.LogError("Encoded charts are not supported; ship the chart as plain CSV");
		return string.Empty;
	}
}
