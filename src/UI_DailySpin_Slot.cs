/*
 * Prepares one slot of the daily spin wheel each time it is enabled. It takes the first UISprite
 * and UILabel found on the object or its children, sizes the sprite to 130, and writes the prize
 * amount for the slot's reward.
 */
using UnityEngine;

[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_DailySpin_Slot : ManagedBehaviour
{
	[RootSelector("Prize Chest ID", "PrizeChestChartData", false, false)]
	public string prizeChestDefID;

	public UI_Window_DailySpin.EDailySpinRewards reward;

	/// <summary>
	/// Looked up again on every enable, so replacing child widgets between enables is picked up.
	/// </summary>
	private UISprite _sprite;
	private UILabel _label;

	public UILabel label
	{
		get { return _label; }
	}

	public override void MOnEnable()
	{
		_sprite = this.gameObject.GetComponentInChildren<UISprite>();
		_label = this.gameObject.GetComponentInChildren<UILabel>();
		SharedUtils.SetWidgetSize(_sprite, 130);

		if (_label != null)
		{
			SetLabel();
		}
	}


	private void SetLabel()
	{
		// Amounts are fixed here rather than read from data. A reward not listed keeps whatever
		// text the label already had.
		switch (reward)
		{
		case UI_Window_DailySpin.EDailySpinRewards.GemPileSmall:
			_label.text = "25";
			break;

		case UI_Window_DailySpin.EDailySpinRewards.GemPileLarge:
			_label.text = "50";
			break;

		case UI_Window_DailySpin.EDailySpinRewards.GemBagSmall:
			_label.text = "75";
			break;

		case UI_Window_DailySpin.EDailySpinRewards.GemBagLarge:
			_label.text = "100";
			break;

		case UI_Window_DailySpin.EDailySpinRewards.GemJackpot:
			_label.text = "500";
			break;

		case UI_Window_DailySpin.EDailySpinRewards.TreasureChest:
			_label.text = "1";
			break;
		}
	}

}
