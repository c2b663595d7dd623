/*
 * Panel for the second topping: while it is showing, a choice goes to the game manager if there is
 * one, plays a sound through AudioManager.instance, and hides the panel.
 */
using UnityEngine;

public class HCMSecondaryToppingSelector : HCMSelector<HCMSecondaryToppingSelector>
{
    public enum SecondaryToppingType
    {
        ChocolateShavings,
        ChocolateSprinkles,
        ChocolateChips,
        CinnamonDust,
        CinnamonSticks,
        PeppermintSticks
    }
    
    public void Selected(SecondaryToppingType inType)
    {
        if (!IsShowing)
		{
			return;
		}
		
		HCMGameManager game = HCMGameManager.Instance;
        if (game)
        {
            game.Topping2Selected(inType);
        }
        
		// Plays through AudioManager.instance directly, with no null check here.
		AudioManager.instance.PlaySound("1933");
		
        Hide();
    }
    
    public override void Show()
    {
        base.Show();
    }
}
