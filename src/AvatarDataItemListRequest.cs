/// <summary>
/// How much item data to request; the shown loader picks NoItemList or FullItemList.
/// </summary>
public enum AvatarDataItemListRequest  
{
	NoItemList = 0,
	
	
	FullItemList,
	
	
	PartialItemList,
	CurrentAvatarDataListOnly
}
