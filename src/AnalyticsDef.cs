[System.Serializable]
public class AnalyticsDef : BaseDef 
{
	public string AnalyticsURI;
	public string AnalyticsParam;
	public bool AnalyticsEvent = false;
	public bool AnalyticsUseParam = false;
	public bool AnalyticsURIArgument = false;
	
	public override void LoadEntry()
	{
		base.LoadEntry();
		
		AnalyticsURI = LoadString("URI");
		AnalyticsParam = LoadString("Param");
		AnalyticsEvent = LoadBool("Event", false);
		AnalyticsUseParam = LoadBool("UseParam", false);
		AnalyticsURIArgument = LoadBool("URIArgument", false);
	}
}
