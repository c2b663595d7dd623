[System.Serializable]
public class AchievementsDef : BaseDef
{
	public bool hidden;
	public string imageRef;
	public CurrencyType rewardType;
	public int rewardAmount;
	public string localizedName;
	public string localizedRefNew;
	public string localizedRefInProgress;
	public string localizedRefCompleted;
	public int targetValueInt;
	public float targetValueFloat;
	public string argument;
	public string actionRef;
	
	public override void LoadEntry()
	{
		base.LoadEntry();
		
		hidden = LoadBool("Hidden");
		imageRef = LoadString("ImageRef");
		// The chart stores the currency as an integer, so it must match the CurrencyType ordinals.
		rewardType = (CurrencyType) LoadInt("RewardType");
		rewardAmount = LoadInt("RewardAmount");
		localizedName = LoadString("LocalizedName");
		// Chart column names here use "Localize", not "Localized", and must match the data.
		localizedRefNew = LoadString("LocalizeRefNew");
		localizedRefInProgress = LoadString("LocalizeRefInProgress");
		localizedRefCompleted = LoadString("LocalizeRefCompleted");
		targetValueInt = LoadInt("TargetValueInt");
		targetValueFloat = LoadFloat("TargetValueFloat");
		argument = LoadString("Argument");
		actionRef = LoadString("ActionRef");
	}
}
