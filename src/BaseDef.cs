using System;


[Serializable]
public class BaseDef : CSVReaderItemBase
{
	public string defName = "-1";
	public string lowerDefName = "-1"; //hack: case sensitive issue with names, so enforcing lower to conform to frontend naming
	public string defID = "-1";
	public int integerDefID = -1;
	
	public override void LoadEntry()
	{
		base.LoadEntry();
		
		defID = LoadString("DefID").ToLower(); //hack: case sensitive issue with UUIDs, so enforcing lower to conform to DataEditor UUIDs
		// TryParse writes 0 on failure, so a non-numeric ID such as a UUID ends with integerDefID
		// 0, not -1.
		int.TryParse(defID, out integerDefID);
		defName = LoadString("DefName");
		lowerDefName = defName.ToLower(); //hack: case sensitive issue with names, so enforcing lower to conform to frontend naming
	}
}
