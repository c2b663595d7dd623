/// <summary>
/// Short string codes for discipline kinds: chat, trading and gifting, and ban.
/// </summary>
public static class DisciplineType
{
	public const string Chat = "fc";
	public const string TradeAndGifting = "fg";
	public const string Ban = "fb";
}
